/*
 * Coordinates three TweenTaskQuestPanelHandler panels like an accordion. Clicking a small or
 * normal panel expands it to state 1 and shrinks the other two to -1, while clicking the expanded
 * panel returns all three to state 0. Each handler is scaled before it is moved, because MovePanel
 * reads the state that ScalePanel stores. Clicks are locked for 0.5 seconds, and each handled
 * click raises OnTaskHighlighted with 0 and then with the clicked task's XP if that task is not
 * done.
 */
using UnityEngine;

/// <summary>
/// This Class manages the three task/quest small panels.
/// By clicking on one it calls serveral functions that scales and moves the panels with tween animations.
/// </summary>

public class TweenTaskQuestPanelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awoken instance overwrites any earlier one.
    /// </summary>
    public static TweenTaskQuestPanelManager Instance;

    public TweenTaskQuestPanelHandler QuestPanel1;
    public TweenTaskQuestPanelHandler QuestPanel2;
    public TweenTaskQuestPanelHandler QuestPanel3;
    public GameObject RewardCoinFx;
    public GameObject RewardXpFx;

    private GameObject fxParent;

    /// <summary>
    /// Panel index 1 to 3 of the last matched click; it keeps its old value when a name matches
    /// none of them.
    /// </summary>
    private int clickedPanelIndex;
    private int clickedPanelActualState;

    private bool buttonsLocked = false;

    public delegate void TaskHighlightedAction(int xp);
    public static event TaskHighlightedAction OnTaskHighlighted;

    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Called from parent panel clicked events.
    /// This function handles the small panel specific setting first and the switches over the amount of panels.
    /// </summary>
    /// <param name="name">Name.</param>

    public void OnPanelClicked(string name, bool playFx = false)
    {
        fxParent = null;
        
        if (!this.buttonsLocked)
        {
            this.buttonsLocked = true;

            //Panel 1
            if (name.Contains("1"))
            {
                this.clickedPanelIndex = 1;
                this.clickedPanelActualState = this.QuestPanel1.ActualScaleState;
                fxParent = QuestPanel1.gameObject;
            }
            //Panel 2
            else if (name.Contains("2"))
            {
                this.clickedPanelIndex = 2;
                this.clickedPanelActualState = this.QuestPanel2.ActualScaleState;
                fxParent = QuestPanel2.gameObject;
            }
            //Panel 3
            else if (name.Contains("3"))
            {
                this.clickedPanelIndex = 3;
                this.clickedPanelActualState = this.QuestPanel3.ActualScaleState;
                fxParent = QuestPanel3.gameObject;
            }

			FingerAnimationController.Instance.RemoveFingerAnimation();

            switch (this.clickedPanelIndex)
            {
                case 1:
                    if (this.clickedPanelActualState == -1 || this.clickedPanelActualState == 0)
                    {
                        QuestPanel1.ScalePanel(1);
                        // Panel 1 expanded: panel 2 moves 140 down, panel 3 moves 70 down, and
                        // panel 1's rewards sit 10 down.
                        QuestPanel1.MovePanel(0, 0, -10);

                        QuestPanel2.ScalePanel(-1);
                        QuestPanel2.MovePanel(-140, -140, 0);

                        QuestPanel3.ScalePanel(-1);
                        QuestPanel3.MovePanel(-70, -70, 0);

						// During quest 0 a finger pointer is placed on the Go button of the first
						// panel while its task is unfinished.
						if(TaskQuestController.Instance.GetCurrentQuestID()==0 && !QuestPanel1.GetComponent<TaskGUI>().ActualTask.IsDone()){
							FingerAnimationController.Instance.StartFingerAnimationAtGameObject(this.QuestPanel1.GetComponent<TaskGUI>().PanelButtonToGo, false, false, false, false);
						}
                    }
                    else
                    {
                        // Clicking the already expanded panel returns all three panels to normal.
                        ScaleAllPanelsToNormal();
                    }
                    break;
                case 2:
                    if (this.clickedPanelActualState == -1 || this.clickedPanelActualState == 0)
                    {
                        QuestPanel1.ScalePanel(-1);
                        QuestPanel2.ScalePanel(1);
                        QuestPanel3.ScalePanel(-1);

                        QuestPanel1.MovePanel(0, 0, 0);
                        QuestPanel2.MovePanel(70, 70, 60);
                        QuestPanel3.MovePanel(-70, -70, 0);
                    }
                    else
                    {
                        ScaleAllPanelsToNormal();
                    }
                    break;
                case 3:
                    if (this.clickedPanelActualState == -1 || this.clickedPanelActualState == 0)
                    {
                        QuestPanel1.ScalePanel(-1);
                        QuestPanel2.ScalePanel(-1);
                        QuestPanel3.ScalePanel(1);

                        QuestPanel1.MovePanel(0, 0, 0);
                        QuestPanel2.MovePanel(70, 70, 0);
                        QuestPanel3.MovePanel(140, 140, 130);
                    }
                    else
                    {
                        ScaleAllPanelsToNormal();
                    }
                    break;
            }



            if (playFx)
            {
                // Effects are created under the clicked panel's coin and XP labels and then
                // reparented to this object's parent. Assigning transform.parent keeps their world
                // position, so they start at the labels but no longer move with the panel.
                var coinFx = NGUITools.AddChild(fxParent.GetComponent<TaskGUI>().CoinLabel.gameObject, RewardCoinFx);
                var xpFx = NGUITools.AddChild(fxParent.GetComponent<TaskGUI>().XpLabel.gameObject, RewardXpFx);

                coinFx.transform.parent = this.transform.parent;
                xpFx.transform.parent = this.transform.parent;
            }

            //Reset

            if (OnTaskHighlighted != null)
            {
                // 0 is sent first to clear any earlier highlight, then the clicked task's XP if
                // the task is open; this happens whether the click expanded or collapsed the
                // panels.
                OnTaskHighlighted(0);
                switch (this.clickedPanelIndex)
                {
                    case 1:
                        if (!this.QuestPanel1.IsDone())
                        {
                            OnTaskHighlighted(this.QuestPanel1.GetXPValue());
                        }
                        break;

                    case 2:
                        if (!this.QuestPanel2.IsDone())
                        {
                            OnTaskHighlighted(this.QuestPanel2.GetXPValue());
                        }
                        break;
                    case 3:
                        if (!this.QuestPanel3.IsDone())
                        {
                            OnTaskHighlighted(this.QuestPanel3.GetXPValue());
                        }
                        break;
                }
            }
        }

        // Scheduled on every call, including clicks ignored while locked, so each click adds
        // another unlock 0.5 seconds later.
        Invoke("UnlockButtons", 0.5f);
    }

    /// <summary>
    /// Scales the all panels to normal.
    /// </summary>

    public void ScaleAllPanelsToNormal(bool firstStart = false)
    {
        // With firstStart true the method does nothing.
        if (!firstStart)
        {
            QuestPanel1.ScalePanel(0);
            QuestPanel2.ScalePanel(0);
            QuestPanel3.ScalePanel(0);

            QuestPanel1.MovePanel(0, 0, 0, true);
            QuestPanel2.MovePanel(0, 0, 0, true);
            QuestPanel3.MovePanel(0, 0, 0, true);
        }
    }

    private void UnlockButtons(){
        this.buttonsLocked = false;
    }
}
