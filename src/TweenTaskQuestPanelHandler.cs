/*
 * Animates one task/quest panel between three states chosen by TweenTaskQuestPanelManager: -1
 * small (background height 80, icon hidden), 0 normal (height 150) and 1 big (height 290, full
 * content). ScalePanel stores the state, tweens the background height and icon scale, and
 * schedules a delayed content reveal. MovePanel then offsets the background, top panel, title and
 * rewards from positions captured in OnEnable, and it reads the stored state, so ScalePanel must
 * run first. GetXPValue and IsDone use the TaskGUI reference that ScalePanel fetches.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// This class is linked to the GUIs in the task/quest panel to add tween animations.
/// The functions of this class get called from the TweenTaskQuestPanelManager.
/// </summary>

public class TweenTaskQuestPanelHandler : MonoBehaviour
{

    public Transform Background;
    public Transform Title;
    public Transform TopPanel;
    public Transform QuestionCheckPanel;
    public GameObject TaskButton;
    public GameObject TaskContent;
    public Transform PanelRewards;
    public GameObject PanelContent;
    public GameObject PanelDone;
    public GameObject PanelAmount;
    public GameObject Description;
    public GameObject PanelTaskIcon;
    private Vector3 panelTaskIconInvisibleScale;
    private Vector3 panelTaskIconNormalScale;
    public Transform TaskToGoBackground;
    public UILabel TaskToGoLabel;
    public GameObject TaskGoToRibbon;
    public UILabel TaskGoToRibbonLabel;

    //Panel sizes
    private int panelNormalSize;
    private int panelSmallSize;
    private int panelBigHeight;

    //Positions
    private Vector3 spawnPositionBackground;
    private Vector3 spawnPositionTopPanel;
    private Vector3 spawnPositionTitle;
    private Vector3 spawnPositionRewardPanel;

    /// <summary>
    /// Current state: -1 small, 0 normal, 1 big. It is reset to 0 on enable, written by ScalePanel
    /// or the ActualScaleState setter, and read by MovePanel and by the manager.
    /// </summary>
    private int actualScaleState;

    //Positions to move Data
    private Vector3 moveToPositionBackground;
    private Vector3 moveToPositionTopPanel;
    private Vector3 moveToPositionTitle;
    private Vector3 moveToPositionRewards;
	private Vector3 spawnTitlePosition;

    private TaskGUI taskGuiScript;
    private TweenHeight backgroundTweener;
    /// <summary>
    /// Duration in seconds of the height and move tweens; icon scaling and the delayed content
    /// reveal use half of it, 0.25 s with this value.
    /// </summary>
    private float timeForTweening = 0.5f;

	/// <summary>
	/// Cleared after the first ScalePanel call and never set again, and OnEnable does not reset it,
	/// so only that first call snaps heights and icon scale instead of tweening.
	/// </summary>
	private bool scaleForFirstStart = true;
	/// <summary>
	/// Same rule for MovePanel: only its first call on this instance snaps positions, and every
	/// later call tweens.
	/// </summary>
	private bool moveForFirstStart = true;

    /// <summary>
    /// Re-captures the spawn positions each time the object is enabled, so wherever the elements
    /// sit at that moment becomes the origin that MovePanel offsets from and returns to.
    /// </summary>
    void OnEnable()
    {
        SetTransformValuesForFirstStart();
    }

    /// <summary>
    /// Returns the value of the first XP reward of the task, or 0 when there is none. taskGuiScript
    /// is assigned only in ScalePanel, so this needs at least one ScalePanel call beforehand.
    /// </summary>
    public int GetXPValue()
    {
        foreach (Reward reward in taskGuiScript.actualTask.GetRewards())
        {
            RewardType rewardType = reward.GetRewardType();
            if (rewardType == RewardType.XP)
            {
                return reward.GetRewardValue();
            }
        }
        
        return 0;
    }

    public bool IsDone()
    {
        return this.taskGuiScript.actualTask.IsDone();
    }

    /// <summary>
    /// Sets the transform values.
    /// </summary>

    private void SetTransformValuesForFirstStart()
    {
        // Background heights for the three states: 150 for state 0, 80 for state -1 and 290 for
        // state 1.
        panelNormalSize = 150;
        panelSmallSize = 80;
        panelBigHeight = 290;

        spawnPositionBackground = Background.localPosition;
        spawnPositionTopPanel = TopPanel.localPosition;
        spawnPositionTitle = Title.localPosition;
        spawnPositionRewardPanel = PanelRewards.localPosition;

        // The hidden icon is scaled to a tiny non-zero size and grows back to full scale in states
        // 0 and 1.
        panelTaskIconInvisibleScale = Vector3.one*0.0005f;
        panelTaskIconNormalScale = Vector3.one;

        actualScaleState = 0;
    }

    /// <summary>
    /// Scales the panel to the given size.
    /// </summary>
    /// <param name="scaleToState">Scale to state.</param>

    public void ScalePanel(int scaleToState)
    {
        this.actualScaleState = scaleToState;
        // Fetched on every call; the content reveals, the ribbon logic, GetXPValue and IsDone all
        // use this reference.
        this.taskGuiScript = GetComponent<TaskGUI>();

        switch (scaleToState)
        {
            case -1:
                //Hide all gui elements
                CancelInvoke("ShowContentAfterScaleToNormal");
                CancelInvoke("ShowContentAfterScaleToBig");
                PanelRewards.gameObject.SetActive(false);

                // The Go button's pulse tween is stopped only when the content that holds it is
                // currently shown.
                if (this.PanelContent.activeSelf)
                {
                    this.taskGuiScript.PanelButtonToGo.GetComponent<TweenBuyButton>().StopBuyButtonTween();
                }
                
                this.PanelContent.SetActive(false);
                this.PanelDone.SetActive(false);
                this.Description.SetActive(false);
                this.PanelAmount.SetActive(false);

	            if (!scaleForFirstStart)
	            {
                    // Tweens from the current height rather than a fixed start, so a click during
                    // a running tween continues from where the background is; each step goes to
                    // ScaleBackground.
                    iTween.ValueTo(Background.gameObject, iTween.Hash("to",
                        (float)panelSmallSize, "from",
                        (float)Background.GetComponent<UISprite>().height, "easetype",
                        iTween.EaseType.easeOutBack, "onupdate", "ScaleBackground", "onupdatetarget", this.gameObject, "time", timeForTweening));
                    iTween.ScaleTo(this.PanelTaskIcon.gameObject,
		                iTween.Hash("scale", panelTaskIconInvisibleScale, "isLocal", true, "easetype",
		                    iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time",
		                    timeForTweening/2));
	            }
	            else
	            {
                    // First call only: heights and icon scale are set immediately, with no tween.
                    Background.GetComponent<UISprite>().height = panelSmallSize;
		            PanelTaskIcon.transform.localScale = panelTaskIconInvisibleScale;

	            }
                break;
            case 0:
                //Start height tween and scale panel icon
                //After tween zoom in and show content
                CancelInvoke("ShowContentAfterScaleToBig");

                if (this.PanelContent.activeSelf)
                {
                    this.taskGuiScript.PanelButtonToGo.GetComponent<TweenBuyButton>().StopBuyButtonTween();
                }
                
                this.PanelContent.SetActive(false);

                this.PanelDone.SetActive(false);

	            if (!scaleForFirstStart)
	            {
                    iTween.ValueTo(Background.gameObject, iTween.Hash("to",
                        (float)panelNormalSize, "from",
                        (float)Background.GetComponent<UISprite>().height, "easetype",
                        iTween.EaseType.easeOutBack, "onupdate", "ScaleBackground", "onupdatetarget", this.gameObject, "time", timeForTweening));
                    iTween.ScaleTo(this.PanelTaskIcon.gameObject,
		                iTween.Hash("scale", panelTaskIconNormalScale, "isLocal", true, "easetype",
		                    iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
		                    timeForTweening/2));

                    // Content appears halfway through the height tween, after 0.25 s with the
                    // default duration.
                    Invoke("ShowContentAfterScaleToNormal", timeForTweening / 2);
	            }
	            else
	            {
                    Background.GetComponent<UISprite>().height = panelNormalSize;
		            PanelTaskIcon.transform.localScale = panelTaskIconNormalScale;
                    // Without a tween the reveal runs immediately within the same call.
                    ShowContentAfterScaleToNormal();
	            }
                break;
            case 1:
                //Show all gui elements and start quest panel scale
                CancelInvoke("ShowContentAfterScaleToNormal");
	            if (!scaleForFirstStart)
	            {
                    iTween.ValueTo(Background.gameObject, iTween.Hash("to",
                        (float)panelBigHeight, "from",
                        (float)Background.GetComponent<UISprite>().height, "easetype",
                        iTween.EaseType.easeOutBack, "onupdate", "ScaleBackground", "onupdatetarget", this.gameObject, "time", timeForTweening));
                    iTween.ScaleTo(this.PanelTaskIcon.gameObject,
		                iTween.Hash("scale", panelTaskIconNormalScale, "isLocal", true, "easetype",
		                    iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
		                    timeForTweening/2));
                    Invoke("ShowContentAfterScaleToBig", timeForTweening / 2);
	            }
	            else
	            {
                    Background.GetComponent<UISprite>().height = panelBigHeight;
		            PanelTaskIcon.transform.localScale = panelTaskIconNormalScale;
                    ShowContentAfterScaleToBig();
	            }
	            break;
        }
        scaleForFirstStart = false;
    }

    /// <summary>
    /// Tweens the height of the background.
    /// </summary>
    /// <param name="scaleValue">Height.</param>

    private void ScaleBackground(float scaleValue)
    {
        // iTween passes the interpolated value, and the int cast truncates it; for example 149.7
        // becomes height 149.
        Background.GetComponent<UISprite>().height = (int)scaleValue;
    }

    /// <summary>
    /// Reveal for state 0: rewards and description are shown, plus the amount panel when TaskGUI
    /// asks for it, while the task content itself stays hidden.
    /// </summary>
    private void ShowContentAfterScaleToNormal()
    {
        //Enable Rewards and Description
        PanelRewards.gameObject.SetActive(true);
        Description.SetActive(true);

        //Show amount panel if defined
        if (taskGuiScript.ShowAmountPanel)
        {
            PanelAmount.SetActive(true);
        }
    }

    /// <summary>
    /// Reveal for state 1. A finished task shows PanelDone in place of the content, and an open
    /// task shows the content and then decides whether the Go button can be used.
    /// </summary>
    private void ShowContentAfterScaleToBig()
    {
        PanelRewards.gameObject.SetActive(true);

        //Check if task is already done
        if (this.taskGuiScript.ActualTask.IsDone())
        {
            if (this.PanelContent.activeSelf)
            {
                this.taskGuiScript.PanelButtonToGo.GetComponent<TweenBuyButton>().StopBuyButtonTween();    
            }

            this.PanelContent.SetActive(false);
            this.PanelDone.SetActive(true);
        }
        else
        {
            this.PanelContent.SetActive(true);
            // The go background is put back to full scale each time the content opens.
            this.TaskToGoBackground.localScale = Vector3.one;
            //enable go panel and disable "Go" button
            int daytimeConditionID = this.taskGuiScript.ActualTask.GetTargetIdOfDaytimeCondition();
            // -1 means the task has no daytime condition, so the Go button stays enabled.
            // Otherwise the button is disabled and the ribbon names the required daytime, unless
            // the current daytime already matches.
            if (daytimeConditionID != -1)
            {
                //Show ribbon if daytime is not right
                //Set actual daytime text on ribbon
                if (DaytimeController.Instance.IsCurrentDayTime(daytimeConditionID))
                {
                    HideTaskGoToRibbon();
                }
                else
                {
                    SetTaskGoToRibbon();
                }
            }
            else
            {
                HideTaskGoToRibbon();
            }

            //Check if it is because guest not on stage or customer not have any
            if (this.taskGuiScript.ActualTask.GetTaskType() == TaskType.Special &&
                this.taskGuiScript.ActualTask.GetTaskCondition().GetTargetId() == 2) //continously exchange
            {
                if (this.taskGuiScript.ActualTask.GetSkipValue() > 0) //It is because customer do not have any
                {
                    SetTaskGoToRibbon(true); //Show different ribbon if the task is special and there are no ribbons
                }
                else
                {
                    HideTaskGoToRibbon();
                }
            }

            this.PanelDone.SetActive(false);
        }

        Description.SetActive(true);

        //Show amount panel if defined
        if (taskGuiScript.ShowAmountPanel)
        {
            PanelAmount.SetActive(true);
        }

        // Recentering is deferred by 0.02 seconds instead of running in this call, after the
        // panels above have been switched on.
        Invoke("RecenterDescription", 0.02f);
    }

    private void RecenterDescription()
    {
        taskGuiScript.RecenterSkipButtonInfos();
    }

    /// <summary>
    /// Disables the Go button by turning off its collider and stopping its pulse, dims the go
    /// background and label to alpha 0.6, and shows the ribbon. With specialWaitOrKarma false the
    /// ribbon text is the daytime from the task's daytime condition, otherwise a fixed localized
    /// string.
    /// </summary>
    private void SetTaskGoToRibbon(bool specialWaitOrKarma = false)
    {
        taskGuiScript.PanelButtonToGo.GetComponent<TweenBuyButton>().StopBuyButtonTween();
        this.taskGuiScript.PanelButtonToGo.GetComponent<BoxCollider>().enabled = false;
        TaskToGoBackground.GetComponent<UISprite>().alpha = 0.6f;
        TaskToGoLabel.alpha = 0.6f;
        this.TaskGoToRibbon.SetActive(true);
        TaskGoToRibbonLabel.gameObject.SetActive(true);
        if (!specialWaitOrKarma)
        {
            TaskGoToRibbonLabel.text = DaytimeController.Instance.GetLocalizedDayTimeForDaytimeID(this.taskGuiScript.ActualTask.GetTargetIdOfDaytimeCondition());
        }
        else
        {
            //Your ad is not on stage   
            TaskGoToRibbonLabel.text = Localization.Get("TaskQuest.Free.Title");
        }
    }

    /// <summary>
    /// Reverses SetTaskGoToRibbon: the collider is re-enabled, the pulse restarted, both alphas go
    /// back to 1, and the ribbon and its label are hidden.
    /// </summary>
    private void HideTaskGoToRibbon()
    {
        this.taskGuiScript.PanelButtonToGo.GetComponent<BoxCollider>().enabled = true;
        this.taskGuiScript.PanelButtonToGo.GetComponent<TweenBuyButton>().StartBuyButtonTween();
        TaskToGoBackground.GetComponent<UISprite>().alpha = 1f;
        TaskToGoLabel.alpha = 1f;
        TaskGoToRibbon.SetActive(false);
        TaskGoToRibbonLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the panel to new designated y pos.
    /// </summary>
    /// <param name="yOffsetBackground">Y offset background.</param>
    /// <param name="yOffsetTitle">Y offset title.</param>
    /// <param name="yOffsetRewardPanel">Y offset reward panel.</param>
    /// <param name="toOrigin">If set to <c>true</c> move back to origin.</param>

    public void MovePanel(float yOffsetBackground, float yOffsetTitle, float yOffsetRewardPanel,
                          bool toOrigin = false)
    {
        // Targets are the spawn positions plus a y offset. yOffsetTitle moves TopPanel, while
        // Title gets a fixed shift chosen by state. Example: MovePanel(70, 70, 60) in state 1
        // tweens the background and top panel 70 up from spawn and snaps the rewards 60 up.
        if (!toOrigin)
        {
            this.moveToPositionBackground = this.spawnPositionBackground + new Vector3(0, yOffsetBackground, 0);
            this.moveToPositionTopPanel = this.spawnPositionTopPanel + new Vector3(0, yOffsetTitle, 0);
            this.moveToPositionRewards = this.spawnPositionRewardPanel + new Vector3(0, yOffsetRewardPanel, 0);

            if (this.actualScaleState == -1)
            {
                // Small panels shift the title by (-85, -10); every other state keeps it at its
                // spawn position.
                this.moveToPositionTitle = this.spawnPositionTitle + new Vector3(-85, -10, 0);
            }
            else
            {
                this.moveToPositionTitle = this.spawnPositionTitle + new Vector3(0, 0, 0);
            }

            if (!moveForFirstStart)
            {
                iTween.MoveTo(this.Background.gameObject,
                              iTween.Hash("position", this.moveToPositionBackground, "isLocal", true, "easetype",
                                          iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
                                          this.timeForTweening));
                iTween.MoveTo(this.TopPanel.gameObject,
                              iTween.Hash("position", this.moveToPositionTopPanel, "isLocal", true, "easetype",
                                          iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
                                          this.timeForTweening));
                iTween.MoveTo(this.Title.gameObject,
                              iTween.Hash("position", this.moveToPositionTitle, "isLocal", true, "easetype",
                                          iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
                                          this.timeForTweening));
            }
            else
            {
                this.Background.transform.localPosition = this.moveToPositionBackground;
                this.TopPanel.transform.localPosition = this.moveToPositionTopPanel;
                this.Title.transform.localPosition = this.moveToPositionTitle;
            }

            //Move reward panel only if this panel is selected
            if (this.actualScaleState == 1)
            {
                this.PanelRewards.localPosition = this.moveToPositionRewards;
            }

            //Hide question mark
            if (this.actualScaleState == 1)
            {
                HideQuestionMark();
            }
            else
            {
                ShowQuestionMark();
            }
        }
        else
        {
            //Show question mark
            if (this.actualScaleState == 1)
            {
                HideQuestionMark();
            }
            else
            {
                ShowQuestionMark();
            }
            //Move back to origin
            if (!moveForFirstStart)
            {
                iTween.MoveTo(this.Background.gameObject,
                              iTween.Hash("position", this.spawnPositionBackground, "isLocal", true, "easetype",
                                          iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
                                          this.timeForTweening));
                iTween.MoveTo(this.TopPanel.gameObject,
                              iTween.Hash("position", this.spawnPositionTopPanel, "isLocal", true, "easetype",
                                          iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
                                          this.timeForTweening));
                iTween.MoveTo(this.Title.gameObject,
                              iTween.Hash("position", this.spawnPositionTitle, "isLocal", true, "easetype",
                                          iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time",
                                          this.timeForTweening));
            }
            else
            {
                this.Background.transform.localPosition = this.spawnPositionBackground;
                this.TopPanel.transform.localPosition = this.spawnPositionTopPanel;
                this.Title.transform.localPosition = this.spawnPositionTitle;
            }

            // On return to origin the rewards snap back to spawn in every state.
            this.PanelRewards.localPosition = this.spawnPositionRewardPanel;
        }
	    moveForFirstStart = false;
    }

    /// <summary>
    /// Shows the question mark on the small panels.
    /// </summary>

    private void ShowQuestionMark()
    {
        // The bool cast uses Unity's object check, so nothing happens when no panel is assigned or
        // it has been destroyed.
        if ((bool)QuestionCheckPanel)
        {
            QuestionCheckPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the question mark on the big panel.
    /// </summary>

    private void HideQuestionMark()
    {
        if ((bool)QuestionCheckPanel)
        {
            QuestionCheckPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the task button.
    /// </summary>

    private void ShowTaskButton()
    {
        if ((bool)TaskButton)
        {
            TaskButton.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the task content.
    /// </summary>

    private void ShowTaskContent()
    {
        if ((bool)TaskContent)
        {
            TaskContent.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the task content.
    /// </summary>

    private void HideTaskContent()
    {
        if ((bool)TaskContent)
        {
            TaskContent.SetActive(false);
        }
    }

    /// <summary>
    /// The manager reads this before a click to choose between expanding this panel and returning
    /// all panels to normal. The setter changes only the stored state, with no animation.
    /// </summary>
    public int ActualScaleState
    {
        get { return actualScaleState; }
        set { actualScaleState = value; }
    }
}
