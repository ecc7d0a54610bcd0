/*
 * Shows a prompt to turn on location use, with two city photos and two weather icons animating in.
 * Each button stores the choice in the "LocationService" preference, the enable button also turns
 * on GPS, and every button closes through CloseView, which branches on the tutorial state.
 */
using UnityEngine;

public class EnableGpsGui : GUIPanelView
{

    #region Fields
    public GameObject StarEndlessFx;
    public UITexture TexturePhotoSydney;
    public UITexture TexturePhotoLondon;
    public UISprite SpriteRain;
    public UISprite SpriteSun;
    #endregion
    

    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        StarEndlessFx.SetActive(true);

        // Each photo starts ten times its size and fully transparent, so the tweens below shrink
        // it to normal size while fading it in.
        TexturePhotoLondon.gameObject.transform.localScale = Vector3.one * 10f;
        TexturePhotoLondon.alpha = 0f;

        TexturePhotoSydney.gameObject.transform.localScale = Vector3.one * 10f;
        TexturePhotoSydney.alpha = 0f;

        SpriteRain.gameObject.transform.localScale = Vector3.one * 0.001f;
        SpriteSun.gameObject.transform.localScale = Vector3.one * 0.001f;

        // Entrances are staggered by half a second: London at 1.0 s, Sydney at 1.5 s, rain at 2.0
        // s and sun at 2.5 s.
        iTween.ScaleTo(TexturePhotoLondon.gameObject, iTween.Hash("delay", 1.0f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuint, "time", 1.0f));
        // iTween calls the onupdate method by its name on this panel's object, so the string must
        // match the method exactly, including "FadeInOutPhotoSyndey".
        iTween.ValueTo(TexturePhotoLondon.gameObject, iTween.Hash("delay", 1.0f, "from", 0.0f, "to", 1.0f, "time", 0.75f, "easetype", iTween.EaseType.easeOutQuint, "onupdate", "FadeInOutPhotoLondon", "onupdatetarget", this.gameObject));

        iTween.ScaleTo(TexturePhotoSydney.gameObject, iTween.Hash("delay", 1.5f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuint, "time", 1.0f));
        iTween.ValueTo(TexturePhotoSydney.gameObject, iTween.Hash("delay", 1.5f, "from", 0.0f, "to", 1.0f, "time", 0.75f, "easetype", iTween.EaseType.easeOutQuint, "onupdate", "FadeInOutPhotoSyndey", "onupdatetarget", this.gameObject));

        iTween.ScaleTo(SpriteRain.gameObject, iTween.Hash("delay", 2.0f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 0.75f));
        iTween.ScaleTo(SpriteSun.gameObject, iTween.Hash("delay", 2.5f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 0.75f));
    }

    private void FadeInOutPhotoLondon(float value)
    {
        TexturePhotoLondon.alpha = value;
    }

    private void FadeInOutPhotoSyndey(float value)
    {
        TexturePhotoSydney.alpha = value;
    }

    /// <summary>
    /// Fires if the user pressed on the close button
    /// </summary>
    public void ActionClose()
    {
        CloseView();
    }

    /// <summary>
    /// Fires if the user pressed on the enable button
    /// </summary>
    public void ActionEnable()
    {
        // Boolean GetHashCode gives 1 for true and 0 for false, so the preference holds 1 here and
        // 0 after ActionDisable.
        PlayerPrefs.SetInt("LocationService", true.GetHashCode());
        GPSInfo.Instance.EnableGps();
        CloseView();
    }
    
    /// <summary>
    /// Fires if the user pressed on the disable button
    /// </summary>
    public void ActionDisable()
    {
        PlayerPrefs.SetInt("LocationService", false.GetHashCode());
        CloseView();
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        // During the tutorial the panel closes with its second flag false and then starts the
        // checkpoint 8 end animation. Outside the tutorial only that flag differs.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            GUIController.Instance.CloseFullScreenPanel(gameObject, false, false, false, true);
            FirstThreeMinutesController.Instance.InitEndAnimationCheckpoint8();
        }
        else
        {
            GUIController.Instance.CloseFullScreenPanel(gameObject, true, false, false, true);
        }
    }
    #endregion
}
