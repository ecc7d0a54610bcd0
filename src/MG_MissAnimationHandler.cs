/*
 * Drives the three life icons of a mini-game HUD from events raised by the mini-game controller. A
 * miss hides one icon and spawns the lost-life effect under the placeholder that matches it. A
 * full reset puts all icons back on their placeholders at their starting scale. A life reset shows
 * as many icons and placeholders as the count it is given.
 */
using UnityEngine;

public class MG_MissAnimationHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the handler that awoke most recently.
    /// </summary>
    public static MG_MissAnimationHandler Instance;
    public GameObject MissImage1;
    public GameObject MissImage2;
    public GameObject MissImage3;
    public GameObject MissImageDummy1;
    public GameObject MissImageDummy2;
    public GameObject MissImageDummy3;
    private Vector3 missSpawnScale;

    void Awake()
    {
        Instance = this;
        // Handlers are subscribed in Awake and removed in OnDestroy.
        MiniGameController.OnStartMissAnimation += OnStartMissAnimation;
        MiniGameController.OnResetMissObjects += OnResetMissObjects;
        MiniGameController.OnResetLifes += OnResetLifes;
        // The first icon's scale is read before any change and is later applied to all three
        // icons.
        missSpawnScale = MissImage1.transform.localScale;
    }

    void OnDestroy()
    {
        MiniGameController.OnStartMissAnimation -= OnStartMissAnimation;
        MiniGameController.OnResetMissObjects -= OnResetMissObjects;
        MiniGameController.OnResetLifes -= OnResetLifes;
    }
    public void OnStartMissAnimation(int heartNumber)
    {
        // The mapping runs in reverse: 0 removes the third icon and 2 removes the first. Any other
        // value does nothing. The effect prefab becomes a child of the placeholder, while the icon
        // is only deactivated.
        switch (heartNumber)
        {
            case 0:
                NGUITools.AddChild(MissImageDummy3, MiniGameController.Instance.FxLostLife);
                MissImage3.SetActive(false);
                break;
            case 1:
                NGUITools.AddChild(MissImageDummy2, MiniGameController.Instance.FxLostLife);
                MissImage2.SetActive(false);
                break;
            case 2:
                NGUITools.AddChild(MissImageDummy1, MiniGameController.Instance.FxLostLife);
                MissImage1.SetActive(false);
                break;
        }
    }

    public void OnResetMissObjects()
    {
        MissImage1.GetComponent<UISprite>().spriteName = "iconGamesLife01";
        // Each icon is moved to its placeholder's world position before it is switched back on.
        MissImage1.transform.position = MissImageDummy1.transform.position;
        MissImage1.SetActive(true);

        MissImage2.GetComponent<UISprite>().spriteName = "iconGamesLife01"; ;
        MissImage2.transform.position = MissImageDummy2.transform.position;
        MissImage2.SetActive(true);

        MissImage3.GetComponent<UISprite>().spriteName = "iconGamesLife01";
        MissImage3.transform.position = MissImageDummy3.transform.position;
        MissImage3.SetActive(true);

        MissImage1.transform.localScale = missSpawnScale;
        MissImage2.transform.localScale = missSpawnScale;
        MissImage3.transform.localScale = missSpawnScale;

        // Finishes by applying three lives, which also re-enables all three placeholders.
        OnResetLifes(3);
    }
    /// <summary>
    /// Only 1, 2 and 3 change anything; any other value, 0 included, leaves every icon and
    /// placeholder as it was.
    /// </summary>
    public void OnResetLifes(int life)
    {
        if (life == 1)
        {
            MissImage1.SetActive(true);
            MissImage2.SetActive(false);
            MissImage3.SetActive(false);

            MissImageDummy1.SetActive(true);
            MissImageDummy2.SetActive(false);
            MissImageDummy3.SetActive(false);
        }
        if (life == 2)
        {
            MissImage1.SetActive(true);
            MissImage2.SetActive(true);
            MissImage3.SetActive(false);

            MissImageDummy1.SetActive(true);
            MissImageDummy2.SetActive(true);
            MissImageDummy3.SetActive(false);
        }
        if (life == 3)
        {
            MissImage1.SetActive(true);
            MissImage2.SetActive(true);
            MissImage3.SetActive(true);

            MissImageDummy1.SetActive(true);
            MissImageDummy2.SetActive(true);
            MissImageDummy3.SetActive(true);
        }
    }
}
