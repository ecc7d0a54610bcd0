/*
 * Shows a summary of pending compensations. On opening, it nets all coin and karma entries into
 * two signed totals, lists up to three item rewards in a grid, and lays the panel out in a tall or
 * a compact form depending on what is present. Once the layout settles, the items and the OK
 * button pop in from near-zero scale, and the button's background then pulses. Entries of type
 * Compensation add to the totals and show items normally; any other type subtracts and shows its
 * items dimmed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompensationGui : GUIPanelView
{
    public UILabel CoinsLabel;
    public UILabel KarmaLabel;
    public GameObject CoinsSprite;
    public GameObject KarmaSprite;
    public GameObject CoinsPanel;
    public GameObject KarmaPanel;
    public UISprite Background;
    public GameObject CurrencyPanel;
    public GameObject Grid;
    public GameObject LevelUpItem;
    public GameObject OkButton;
    public GameObject OkButtonBackground;
    public GameObject OkButtonLabel;

    /// <summary>
    /// Duration in seconds of each pop-in tween and of the waits between the OK button steps.
    /// </summary>
    private float timeForTweening = 0.3f;
    /// <summary>
    /// Item rows created for the current opening, in grid order; the animation methods index into
    /// this list.
    /// </summary>
    private List<GameObject> items;
    /// <summary>
    /// Factor applied by ScaleBy; with ping-pong the target swings between its normal size and this
    /// stretch.
    /// </summary>
    private Vector3 okButtonBigScale = new Vector3(0.95f, 1.05f, 1f);
    private float timeForButtonTweening = 0.8f;
    /// <summary>
    /// Number of item rows shown, capped at 3.
    /// </summary>
    private int rewardCounter;
    public string AudioClipReward;

    protected override void CreateView()
    {
        // Rewards are fetched once, when the view is created; the coroutine lays out the panel and
        // then starts the animations.
        StartCoroutine(this.SetCompensationGui(CompensationController.Instance.GetAllRewardsFromPendingCompensations()));
    }

    private void CloseView()
    {
        GUIController.Instance.CloseLevelUpGuiPanel(gameObject, false, true);
    }

    public void ActionClose()
    {
        this.CloseView();
    }

    private IEnumerator SetCompensationGui(List<Compensation> compensations)
    {
        SoundController.Instance.PlayOneShot(AudioClipReward, SoundController.SoundLayer.Fx, 0, 1, 0, false);

        // Removes rows left from an earlier opening before new ones are added.
        this.DeleteGrid();

        // Every element is reset to the tall layout with both currencies visible, so a reopened
        // panel keeps nothing from before; the code below changes only what differs.
        CoinsLabel.text = string.Empty;
        KarmaLabel.text = string.Empty;
        CoinsLabel.enabled = true;
        KarmaLabel.enabled = true;
        CoinsSprite.SetActive(true);
        KarmaSprite.SetActive(true);
        CurrencyPanel.SetActive(true);
        CurrencyPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        OkButton.transform.localPosition = new Vector3(0f, -220f, 0f);
        Background.gameObject.transform.localPosition = new Vector3(0f, -39f, 0f);
        Background.SetDimensions(384, 456);
        CoinsPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        KarmaPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        this.rewardCounter = 0;
        this.items = new List<GameObject>();

        // A null list skips the whole layout and leaves the tall default with empty labels, but
        // the OK button still animates in.
        if (compensations != null)
        {
            int coinValue = 0;
            int karmaValue = 0;
            // Example: a 50-coin compensation and a 20-coin revoke give coinValue 30; the revoke
            // alone would give -20.
            foreach (Compensation compensation in compensations)
            {
                Reward reward = compensation.Reward;

                switch (reward.GetRewardType())
                {
                    case RewardType.Coins:
                        if (compensation.CompensationType == CompensationType.Compensation)
                        {
                            coinValue = coinValue + reward.GetRewardValue();
                        }
                        else
                        {
                            coinValue = coinValue - reward.GetRewardValue();
                        }
                        break;
                    case RewardType.Karma:
                        if (compensation.CompensationType == CompensationType.Compensation)
                        {
                            karmaValue = karmaValue + reward.GetRewardValue();
                        }
                        else
                        {
                            karmaValue = karmaValue - reward.GetRewardValue();
                        }
                        break;
                    case RewardType.Item:
                        int itemID = reward.GetRewardValue();
                        // Item rewards past the third are dropped without being counted, so the
                        // grid never holds more than three rows.
                        if (rewardCounter < 3)
                        {
                            Item item = ItemController.Instance.GetItemByID(itemID);

                            GameObject levelUpItemGo = NGUITools.AddChild(this.Grid, this.LevelUpItem);
                            LevelUpItem levelUpItem = levelUpItemGo.GetComponent<LevelUpItem>();

                            levelUpItem.InitLevelUpItem(item);

                            if (compensation.CompensationType == CompensationType.Revoke)
                            {
                                levelUpItem.ItemIcon.alpha = 0.3f;
                                levelUpItem.Ribbon.SetActive(false);
                                levelUpItem.Label.SetActive(false);
                            }

                            // Rows start almost invisible; StartItemAnimation later scales them up
                            // to full size.
                            levelUpItem.transform.localScale = Vector3.one * 0.0005f;

                            this.items.Add(levelUpItemGo);
                            this.rewardCounter++;
                        }

                        break;

                    default:
                        DebugController.LogWarning("RewardType " + reward.GetRewardType() + " not possible!");
                        break;
                }
            }

            // Only positive totals get a '+'; a negative total brings its own minus sign when the
            // int is appended, giving for example '+30' or '-20'. A zero total hides the label and
            // sprite, though the text still becomes '0'.
            if (coinValue > 0)
            {
                CoinsLabel.text = "+";
            }
            else if (coinValue == 0)
            {
                CoinsLabel.enabled = false;
                CoinsSprite.SetActive(false);
            }
            CoinsLabel.text = CoinsLabel.text + coinValue;

            if (karmaValue > 0)
            {
                KarmaLabel.text = "+";
            }
            else if (karmaValue == 0)
            {
                KarmaLabel.enabled = false;
                KarmaSprite.SetActive(false);
            }
            KarmaLabel.text = KarmaLabel.text + karmaValue;

            // When only one currency is nonzero, its panel is shifted 80 units: karma to the left,
            // coins to the right.
            if (karmaValue != 0 && coinValue == 0)
            {
                KarmaPanel.transform.localPosition = new Vector3(-80f, 0f, 0f);
            }
            if (coinValue != 0 && karmaValue == 0)
            {
                CoinsPanel.transform.localPosition = new Vector3(80f, 0f, 0f);
            }
            if (coinValue == 0 && karmaValue == 0)
            {
                CurrencyPanel.SetActive(false);
            }

            // Compact layout when there are no item rows or no currency totals: the background
            // shrinks from 456 to 321 tall and the OK button rises from -220 to -90.
            if (this.rewardCounter == 0 || (coinValue == 0 && karmaValue == 0))
            {
                CurrencyPanel.transform.localPosition = new Vector3(0f, 130f, 0f);
                OkButton.transform.localPosition = new Vector3(0f, -90f, 0f);
                Background.gameObject.transform.localPosition = new Vector3(0f, 22f, 0f);                
                Background.SetDimensions(384, 321);
            }

            Vector3 gridPosition = this.Grid.transform.localPosition;

            // The grid moves 55 units left for each row beyond the first: one row sits at 0, two
            // at -55, three at -110, and no rows leaves it where it was.
            switch (this.rewardCounter)
            {
                case 1:
                    this.Grid.transform.localPosition = new Vector3(0f, gridPosition.y, gridPosition.z);
                    break;
                case 2:
                    this.Grid.transform.localPosition = new Vector3(-55f, gridPosition.y, gridPosition.z);
                    break;
                case 3:
                    this.Grid.transform.localPosition = new Vector3(-110f, gridPosition.y, gridPosition.z);
                    break;
            }

            // Waiting for the end of the frame lets Unity's deferred Destroy remove the old rows
            // first, so UIGrid repositions only the new ones.
            yield return new WaitForEndOfFrame();
            this.Grid.GetComponent<UIGrid>().repositionNow = true;
        }

        this.ResetAllAnimationObjects();

        StartCoroutine(this.StartLevelAnimations());
    }

    private void DeleteGrid()
    {
        // Destroy takes effect later in the frame, so children can be removed while the transform
        // is being iterated.
        foreach (Transform tr in this.Grid.transform)
        {
            Destroy(tr.gameObject);
        }
    }

    private void ResetAllAnimationObjects()
    {
        // The button starts almost invisible, and its background and label go back to normal size,
        // undoing any pulse scaling from an earlier opening.
        this.OkButton.transform.localScale = Vector3.one * 0.0005f;
        this.OkButtonBackground.transform.localScale = Vector3.one;
        this.OkButtonLabel.transform.localScale = Vector3.one;
    }

    private IEnumerator StartLevelAnimations()
    {
        yield return new WaitForSeconds(1.0f);
        // Both coroutines start together; the button coroutine first waits 0.3 s, so it begins as
        // the items finish growing.
        StartCoroutine(this.StartItemAnimation());
        StartCoroutine(this.StartOkayButtonAnimation());
    }

    private IEnumerator StartItemAnimation()
    {
        if (this.items.Count >= 1)
        {
            // Up to three rows scale up at the same moment, each under its own tween name.
            iTween.ScaleTo(this.items[0], iTween.Hash("name", "ScaleUp1", "scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
        }
        if (this.items.Count >= 2)
        {
            iTween.ScaleTo(this.items[1], iTween.Hash("name", "ScaleUp2", "scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
        }
        if (this.items.Count >= 3)
        {
            iTween.ScaleTo(this.items[2], iTween.Hash("name", "ScaleUp3", "scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
        }
        yield return new WaitForSeconds(this.timeForTweening);
    }

    private IEnumerator StartOkayButtonAnimation()
    {
        yield return new WaitForSeconds(this.timeForTweening);
        iTween.ScaleTo(this.OkButton, iTween.Hash("scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
        yield return new WaitForSeconds(this.timeForTweening);
        // Stopping the tween and then setting the scale to exactly one leaves the button at full
        // size before the background pulse starts.
        iTween.Stop(this.OkButton);
        yield return new WaitForSeconds(this.timeForTweening);
        this.OkButton.transform.localScale = Vector3.one;
        // Every 0.8 s the background swings to (0.95, 1.05) times its size and back again,
        // repeating without end.
        iTween.ScaleBy(this.OkButtonBackground, iTween.Hash("amount", this.okButtonBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", this.timeForButtonTweening));
    }

    private void StartLevelUpItemAnimation(int index)
    {
        // Pulses four parts of the row at index in the same way as the OK button background; index
        // must be below items.Count.
        iTween.ScaleBy(this.items[index].GetComponent<LevelUpItem>().Background.gameObject, iTween.Hash("amount", this.okButtonBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", this.timeForButtonTweening));
        iTween.ScaleBy(this.items[index].GetComponent<LevelUpItem>().ItemIcon.gameObject, iTween.Hash("amount", this.okButtonBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", this.timeForButtonTweening));
        iTween.ScaleBy(this.items[index].GetComponent<LevelUpItem>().Label, iTween.Hash("amount", this.okButtonBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", this.timeForButtonTweening));
        iTween.ScaleBy(this.items[index].GetComponent<LevelUpItem>().Ribbon, iTween.Hash("amount", this.okButtonBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", this.timeForButtonTweening));
    }
}
