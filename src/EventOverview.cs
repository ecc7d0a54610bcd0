/*
 * Drives the event overview screen. Every enable resets the countdown state, chooses between the
 * first-quest panel and the colorize panel, fills one target tile per collect task, writes the
 * reward values and slides the time panel in after a delay. While updateEventTime is set, Update
 * refreshes the time left until EventController's end date on every frame and spins the two clock
 * hands. Within the last 30 minutes it also starts a looping pulse on the clock. Instance is set
 * on Awake so other code can reach this screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EventOverview : MonoBehaviour {

    public static EventOverview Instance;

    public GameObject PanelQuest1;
    public GameObject PanelQuest2;
    public Transform PanelTime;
    public UILabel Days;
    public UILabel Hours;
    public UILabel Minutes;
    public UILabel Seconds;

    private bool updateEventTime;
    private TimeSpan eventTimeSpan;

    public GameObject Clock;
    public Transform ClockCounterBig;
    public Transform ClockCounterSmall;
    private bool last30MinutesAnimationIsActive;
    private Vector3 bigClockScale = new Vector3(1.3f, 1.3f, 1.3f);
    private float timeForTweening = 0.5f;

    public UILabel RewardKarmaValue;
    public UISprite RewardItemSprite;
    public UILabel RewardItemValue;
    public UILabel RewardCoinValue;

    public EventOverviewTarget[] EventTargetFields;

    public UILabel ButtonLabel;

    public UIAtlas EventAtlas;
    public UIAtlas ItemAtlas;

    void Awake(){
        Instance = this;
    }

    void OnEnable(){
        // The time panel starts 150 units below its resting place. MoveTimePanelToInitPosition
        // lifts it to local y 20 after 0.8 s, and easeOutBack overshoots slightly before it
        // settles.
        PanelTime.localPosition = new Vector3(0, -150, 0);
        eventTimeSpan = new TimeSpan(0, 0, 0, 0);
        updateEventTime = true;
        last30MinutesAnimationIsActive = false;
        // The quest panel is chosen first because it may load the next event quest. The target
        // tiles below then read whichever quest is current afterwards.
        InitQuestPanelAndButton();
        InitEventTargetItems();
        InitEventRewards();
        StartCoroutine(MoveTimePanelToInitPosition());
    }

    private IEnumerator MoveTimePanelToInitPosition(){
        yield return new WaitForSeconds(0.8f);
        iTween.MoveTo(PanelTime.gameObject, iTween.Hash(
            "y", 20.0f,
            "easeType", iTween.EaseType.easeOutBack,
            "isLocal", true,
            "time", 0.4f));
    }

    void Update () {
        if (updateEventTime){
            SetEventTime();
            AnimateClock();
            CheckForLast30MinutesAnimation();
        }
    }

    private void SetEventTime(){
        eventTimeSpan = EventController.Instance.GetEventEndDate().Subtract(DateTime.Now);
        // The labels show the span's components, not totals: 1 day 2 h 3 min 4 s remaining reads
        // 1, 2, 3, 4. Once the end date has passed, the components turn negative.
        Days.text = eventTimeSpan.Days.ToString();
        Hours.text = eventTimeSpan.Hours.ToString();
        Minutes.text = eventTimeSpan.Minutes.ToString();
        Seconds.text = eventTimeSpan.Seconds.ToString();
    }

    private void AnimateClock(){
        // At 480 degrees per second the big hand turns once every 0.75 s, ten times faster than
        // the small hand at 48.
        ClockCounterBig.Rotate(0, 0, -Time.deltaTime * 480);
        ClockCounterSmall.Rotate(0, 0, -Time.deltaTime*48);
    }

    private void CheckForLast30MinutesAnimation(){
        // This also holds after the end date, when the remaining minutes are negative.
        if (EventController.Instance.GetEventEndDate().Subtract(DateTime.Now).TotalMinutes <= 30){
            StartClockTween();
        }
    }

    private void StartClockTween(){
        // The flag, reset in OnEnable, keeps the looping ping-pong tween from being started again
        // on every frame.
        if (!last30MinutesAnimationIsActive){
            last30MinutesAnimationIsActive = true;
            iTween.ScaleTo(Clock, iTween.Hash(
                "scale", bigClockScale,
                "isLocal", true,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.pingPong,
                "time", timeForTweening));
        }
        else{
            Clock.transform.localScale = Vector3.one;
        }

    }

    private void InitQuestPanelAndButton(){
        // Quest ID 0 shows the first quest panel with an Ok button unless all its tasks are
        // solved. Any other quest goes straight to the colorize panel.
        if (EventController.Instance.GetCurrentEventQuest().GetQuestID() == 0){
            if (EventController.Instance.AllTaskOfEventQuestSolved()){
                EventController.Instance.LoadNextEventQuest();
                //Statt Quests wird direkt die Overview eingebl√§ndet
                ShowPanelForQuest2();
            }
            else{
                PanelQuest1.SetActive(true);
                PanelQuest2.SetActive(false);
                ButtonLabel.text = "Ok";
            }
        }
        else{
            ShowPanelForQuest2();
        }
    }

    private void ShowPanelForQuest2(){
        PanelQuest1.SetActive(false);
        PanelQuest2.SetActive(true);
        ButtonLabel.text = "Colorize";
    }

    private void InitEventTargetItems(){
        int index = 0;
        int miniGameTypeId = (int)MiniGame.ClapHands;
        Quest quest = EventController.Instance.GetCurrentEventQuest();
        List<EventMinigameCondition> minigameConditions = EventController.Instance.GetEventMinigameConditions();
        // Each CollectEventItem task takes the next EventTargetFields slot in order, so the array
        // needs at least as many slots as there are such tasks. The first condition containing the
        // task's target ID supplies the minigame.
        foreach (Task eventTask in quest.GetQuestTasks()){
            if (eventTask.GetTaskType() == TaskType.CollectEventItem){
                foreach (EventMinigameCondition condition in minigameConditions){
                    if (condition.ContainsCollectableEventItem(eventTask.GetTaskCondition().GetTargetId())){
                        miniGameTypeId = (int)condition.MiniGame;
                        break;
                    }
                }
                InitCollectableEventItem(miniGameTypeId, (CollectableEventItemType) eventTask.GetTaskCondition().GetTargetId(), eventTask.IsDone(), index);
                index++;
            }
        }
    }

    private void InitEventRewards(){
        List<Reward> rewards = EventController.Instance.GetEventRewards();
        foreach (Reward reward in rewards){
            switch (reward.RewardType){
                case RewardType.Coins:
                    RewardCoinValue.text = reward.GetRewardValue().ToString();
                    break;

                case RewardType.Karma:
                    RewardKarmaValue.text = reward.GetRewardValue().ToString();
                    break;

                case RewardType.Item:
                    // Item rewards use the reward's item ID to look up both the icon and the
                    // localized name.
                    RewardItemSprite.spriteName = ItemController.Instance.GetItemByID(reward.GetRewardItemID()).IconName;
                    RewardItemValue.text = Localization.Get(ItemController.Instance.GetItemByID(reward.GetRewardItemID()).ItemName);
                    break;
            }
        }
    }

    private void InitCollectableEventItem(int miniGameId, CollectableEventItemType collectableEventItemType, bool taskIsDone, int index){
        string spriteName;
        UIAtlas atlas;

        // Enum names complete the sprite name, so a finished Blue task shows Icon_Color_Bag_Blue
        // from the event atlas. Unfinished tasks show their minigame's icon from the item atlas,
        // and an unknown minigame shows the silhouette bag.
        if (taskIsDone){
            atlas = EventAtlas;
            spriteName = "Icon_Color_Bag_" + collectableEventItemType;
        }
        else{
            switch ((MiniGame) miniGameId){
                case MiniGame.ClapHands:
                    atlas = ItemAtlas;
                    spriteName = "high_four";
                    break;
                case MiniGame.Worm:
                    atlas = ItemAtlas;
                    spriteName = "whac_a_worm";
                    break;
                case MiniGame.JumpRope:
                    atlas = ItemAtlas;
                    spriteName = "jump_rope";
                    break;
                default:
                    atlas = EventAtlas;
                    spriteName = "Icon_Color_Bag_Siluet";
                    break;

            }
        }
        EventTargetFields[index].InitTargetField(miniGameId, collectableEventItemType, atlas, spriteName, taskIsDone);
    }
}
