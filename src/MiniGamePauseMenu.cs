/*
 * Fills the pause panel for the current mini game and animates its flag banner. CreateView
 * schedules three steps by Invoke. After 0.02 s, InitPauseMenu writes the points, high score, life
 * icons and button styles; at 0.5 s the star effect is shown; at 0.6 s the flag animation starts.
 * Update then runs that animation every frame until OnDisable stops it.
 */
using UnityEngine;
using System.Collections;

public class MiniGamePauseMenu : GUIPanelView
{
    public UISprite Life1;
    public UISprite Life2;
    public UISprite Life3;
    public UILabel ActualPoints;
    public UILabel Highscore;
    public GameObject StarsFx;
    private GameObject minigameEffect;
    public GameObject FxStarsBig;
    public UISprite ButtonRetryBackgroundSprite;
    public UISprite ButtonRetrySprite;
    public UISprite ButtonContinueBackgroundSprite;
    public UILabel ButtonContinueLabel;
    public Transform Flag1;
    public Transform Text1;
    /// <summary>
    /// Set by StartFlagAnimation and cleared in OnDisable; Update moves the flag and text only
    /// while it is true.
    /// </summary>
    private bool animateFlag;
    private float animationTime;

    public GameObject BoostModeBatch;

    private bool deactivateBonusBoostMode;

    string spriteNameLive = "iconGamesLife01";
    string spriteNameMiss = "iconGamesLife02";

    protected override void CreateView()
    {

        Invoke("InitPauseMenu", 0.02f);
        Invoke("ShowEffect", 0.5f);
        Invoke("StartFlagAnimation", 0.6f);
    }
    void OnDisable()
    {
        DestroyPauseEffect();
        animateFlag = false;
    }
    void Update()
    {
        if (this.animateFlag)
        {
            // Each frame the flag and text rotate by cos(3t)*0.04 degrees and move by
            // sin(3t)*0.0003 in y, a sway with a period of about 2.1 s. Resetting local x to 0
            // afterwards keeps the translation along the rotated axes from drifting sideways.
            this.animationTime += Time.deltaTime;
            this.Flag1.Rotate(Vector3.back, Mathf.Cos(this.animationTime * 3f) * 0.04f);
            this.Flag1.Translate(new Vector3(0f, Mathf.Sin(this.animationTime * 3f) * 0.0003f, 0f));
            this.Flag1.transform.localPosition = new Vector3(0f, this.Flag1.transform.localPosition.y, this.Flag1.transform.localPosition.z);
            this.Text1.Rotate(Vector3.back, Mathf.Cos(this.animationTime * 3f) * 0.04f);
            this.Text1.Translate(new Vector3(0f, Mathf.Sin(this.animationTime * 3f) * 0.0003f, 0f));
            this.Text1.transform.localPosition = new Vector3(0f, this.Text1.transform.localPosition.y, this.Text1.transform.localPosition.z);
        }
    }

    private void StartFlagAnimation()
    {
        // Resets pose and time so each opening starts the sway from the same position.
        this.Flag1.transform.localEulerAngles = Vector3.zero;
        this.Flag1.transform.localPosition = new Vector3(0f, -140f, 0f);
        this.Text1.transform.localEulerAngles = Vector3.zero;
        this.Text1.transform.localPosition = Vector3.zero;
        this.animationTime = 0f;
        this.animateFlag = true;
    }

    private void ShowEffect()
    {
        StarsFx.SetActive(true);
    }
    private void DestroyPauseEffect()
    {
        if (minigameEffect)
        {
            Destroy(minigameEffect);
        }
    }
    private void InitPauseMenu()
    {
        ActualPoints.text = MiniGameController.Instance.PointCounter.ToString();
        // The MiniGame value is the integer of ItemCategory.Minigame plus the current mini game
        // number.
        Highscore.text = HighScoreController.Instance.GetHighScore((MiniGame)((int)ItemCategory.Minigame + (int)MiniGameController.Instance.ActualMiniGameNumber)).ToString();

        // MissCounter 0, 1 and 2 show three, two and one live icons; any other count leaves the
        // sprites as previously set.
        switch (MiniGameController.Instance.MissCounter)
        {
            case 0:
                Life1.spriteName = spriteNameLive;
                Life2.spriteName = spriteNameLive;
                Life3.spriteName = spriteNameLive;
                break;
            case 1:
                Life1.spriteName = spriteNameLive;
                Life2.spriteName = spriteNameLive;
                Life3.spriteName = spriteNameMiss;
                break;
            case 2:
                Life1.spriteName = spriteNameLive;
                Life2.spriteName = spriteNameMiss;
                Life3.spriteName = spriteNameMiss;
                break;
        }
        // Hidden first, so it shows only when the retry button turns gold.
        BoostModeBatch.SetActive(false);

        // In bonus mode with its intro pending, or in a game started in bonus boost mode, only
        // Continue turns gold. In bonus mode otherwise, both buttons turn gold and the boost badge
        // appears. In all other cases both keep their normal styles.
        if (BonusBoostController.Instance.IsInBonusMode())
        {
            if (BonusBoostController.Instance.IsBonusBoostIntroPending)
            {
                StartCoroutine(SetButtonContinue(true));
                StartCoroutine(SetButtonRetry(false));
            }
            else
            {
                StartCoroutine(SetButtonContinue(true));
                StartCoroutine(SetButtonRetry(true));
            }
        }
        else if (MiniGameController.Instance.StartMiniGameAtBonusBoostMode)
        {
            StartCoroutine(SetButtonContinue(true));
            StartCoroutine(SetButtonRetry(false));

        }
        else
        {
            StartCoroutine(SetButtonContinue(false));
            StartCoroutine(SetButtonRetry(false));
        }
    }

    /// <summary>
    /// The normal style applies at once; the gold style waits one second, then adds a star effect
    /// child and recolors the label outline.
    /// </summary>
    IEnumerator SetButtonContinue(bool continueButtonIsSpecial)
    {

        if (!continueButtonIsSpecial)
        {
            ButtonContinueBackgroundSprite.spriteName = "buttonBlue";
            ButtonContinueLabel.effectColor = new Color32(0, 48, 114, 255);
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            NGUITools.AddChild(ButtonContinueBackgroundSprite.gameObject, FxStarsBig);
            ButtonContinueBackgroundSprite.spriteName = "buttonGold";
            ButtonContinueLabel.effectColor = new Color32(163, 65, 0, 255);
        }
    }

    /// <summary>
    /// Same timing as SetButtonContinue; the gold style also swaps the replay icon and shows the
    /// boost badge.
    /// </summary>
    IEnumerator SetButtonRetry(bool retryButtonIsSpecial)
    {

        if (!retryButtonIsSpecial)
        {
            ButtonRetryBackgroundSprite.spriteName = "buttonGreen";
            ButtonRetrySprite.spriteName = "iconGamesReplay";
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            NGUITools.AddChild(ButtonRetryBackgroundSprite.gameObject, FxStarsBig);
            ButtonRetryBackgroundSprite.spriteName = "buttonGold";
            ButtonRetrySprite.spriteName = "iconGamesReplayGold";
            BoostModeBatch.SetActive(true);
        }
    }
}
