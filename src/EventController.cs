/*
 * Runs a single timed game event read from balancing XML: it tracks the active quest and the event
 * state, changes the scene when the event starts or ends, and stores progress in PlayerPrefs.
 * Awake subscribes InitAwake to LaunchController. InitAwake parses the first Event element and
 * selects quest 0. StartEvent spawns the intro bird and locks the scene; tapping that bird,
 * handled in HoliBird, sets the state to Started. Minigames ask this controller for collectable
 * conditions and targets. StartEventEndSequence moves to the next quest and plays a screenshot
 * coroutine. CompleteEvent marks the event Finished and grants the rewards.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System;

public class EventController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Singleton set in Awake; HoliBird and StartEventEndSequence reach the controller through it.
	/// </summary>
	public static EventController Instance;

    public TextAsset EventXmlFile;

	/// <summary>
	/// Cached result of IsInEventTimeCheck, which StartEventFromCheatButton can also force to true;
	/// CheckForCollectableItem and CheckQuestForCollectableEventItem return nothing while it is
	/// false.
	/// </summary>
	public bool IsInEventTime;

    /// <summary>
    /// Prefab that ShowCompleteColorPuzzleFx adds under the object tagged GUIController.
    /// </summary>
    public GameObject CompleteColorPuzzleFx;

    private GameObject StartIndroductionBirdPrefab; 
    private GameObject CustomScreenshotBirdPrefab; 

    /// <summary>
    /// Quest 0 after parsing, then replaced by LoadNextEventQuest (ID + 1) or by LoadValues; it is
    /// null when the event has no quest with the requested ID.
    /// </summary>
    private Quest currentQuest;

	private GameEvent gameEvent;
	/// <summary>
	/// Public because HoliBird sets it to Started; CompleteEvent sets Finished, which makes
	/// IsInEventTimeCheck return false from then on.
	/// </summary>
	public GameEventState EventState;

	void Awake()
	{
		Instance = this;

        StartIndroductionBirdPrefab = Resources.Load("Prefabs/Characters/Holi_Event_Bird") as GameObject;
        CustomScreenshotBirdPrefab = Resources.Load("Prefabs/Characters/Holi_Event_Screenshot_Bird") as GameObject;

        // The XML read waits for LaunchController's InitAwake event because ReadEventFromXml
        // fetches the balancing asset through LaunchController.Instance.
        LaunchController.InitAwake += InitAwake;
    }

    void InitAwake()
    {
        ReadEventFromXml();
        if (gameEvent != null)
        {
            IsInEventTimeCheck(true);
        }
    }

	/// <summary>
	/// These context-menu entries appear on the component in the Inspector and call the real
	/// methods directly, without the state or time checks the game applies.
	/// </summary>
	[ContextMenu("StartEvent")]
	void TestStartEvent()
	{
		StartEvent();
    }

	[ContextMenu("CheckEMC")]
	void CheckEmc()
	{
		CheckQuestForCollectableEventItem(MiniGame.Worm);
	}

	[ContextMenu("ChangeEnvironment")]
	void TestChangeEnvironment()
	{
		ChangeEnvironmentForEvent(true);
	}

	[ContextMenu("CompleteEvent")]
	void TestCompleteEvent()
	{
		CompleteEvent();
	}

	[ContextMenu("FinishEvent")]
	void TestFinishEvent()
	{
		StartEventEndSequence();
	}

	/// <summary>
	/// Passes task progress on to the current quest and does nothing when there is no quest.
	/// </summary>
	public void CheckEventTask(TaskType taskType, int id = 0, int value = 0)
	{
        if (currentQuest != null)
        {
		    currentQuest.CheckQuest(taskType, id, value);
        }
    }

    /// <summary>
    /// Returns false without a quest and true once every task reports IsDone; a quest with no tasks
    /// therefore counts as solved.
    /// </summary>
    public bool AllTaskOfEventQuestSolved()
    {
        if (currentQuest == null)
        {
            return false;
        }

        bool result = true;

        List<Task> tasks = currentQuest.GetQuestTasks();
        for (int i = 0; i < tasks.Count; i++)
        {
            if (!tasks[i].IsDone())
            {
                result = false;
                break;
            }
        }

        return result;
    }

	/// <summary>
	/// Assumes quest IDs are consecutive: with quests 0 and 1, moving on from quest 1 asks for 2,
	/// GetQuest returns null, and later task checks become no-ops.
	/// </summary>
	public void LoadNextEventQuest()
	{
        if (gameEvent != null)
        {
            int newQuest = currentQuest.GetQuestID() + 1;
            currentQuest = gameEvent.GetQuest(newQuest);
        }
    }

    /// <summary>
    /// Three steps run in order, and the last two can only clear the flag. With the date inside the
    /// window, the state Started and ChangeLogSeen below CurrentBundleVersion.Version, the result
    /// is still false until the intro bird is tapped. When gameEvent is null, the previous value,
    /// including a cheat-forced true, is kept.
    /// </summary>
    public bool IsInEventTimeCheck(bool checkForChangelogScreenSeen = true)
	{
		if (gameEvent != null)
		{
			IsInEventTime = gameEvent.CheckEventTime();
		}

		if (EventState == GameEventState.Finished)
		{
            IsInEventTime = false;
        }

        // Defaults to 0; HoliBird writes the current bundle version here once the player taps the
        // intro bird.
        int changeLogSeen = PlayerPrefs.GetInt("ChangeLogSeen", 0);

        if (checkForChangelogScreenSeen)
        {
            if (changeLogSeen < CurrentBundleVersion.Version)
            {
                IsInEventTime = false;
            }
        }

		return IsInEventTime;
    }

	/// <summary>
	/// Spawns the intro only for a NotStarted event whose intro has not yet been seen in this
	/// bundle version; it does not consult IsInEventTime.
	/// </summary>
	public void StartEvent()
	{
        if (EventState == GameEventState.NotStarted)
	    {
	        int changeLogSeen = PlayerPrefs.GetInt("ChangeLogSeen", 0);

	        if (changeLogSeen < CurrentBundleVersion.Version)
	        {
		        ShowBirdAndLockFrog();
	        }
        }
    }

    /// <summary>
    /// Skips the state, date and changelog checks.
    /// </summary>
    public void StartEventFromCheatButton()
    {
        IsInEventTime = true;
        ShowBirdAndLockFrog();
    }

    /// <summary>
    /// Each lock set here (stage change, frog collider, behaviour animations, gestures, Walker at
    /// 0.5) is undone by HoliBird when the bird is tapped; the environment swap stays.
    /// </summary>
    void ShowBirdAndLockFrog()
    {
        Instantiate(StartIndroductionBirdPrefab);

        StageController.Instance.IsStageChangeLocked = true;
        FrogIk.Instance.SetFrogCollider( false);
        AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
        AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = false;
        Walker.Instance.JumpTo(0.5f);
        ChangeEnvironmentForEvent(true);
    }

	public GameEventState GetCurrentEventState()
	{
		return EventState;
	}

	public GameEventType GetCurrentEventType()
	{
		if (gameEvent != null)
		{
			return gameEvent.GetGameEventType();
		}

		return GameEventType.None;
	}

	/// <summary>
	/// Marks every task whose ID matches; an unknown ID or a missing quest changes nothing.
	/// </summary>
	public void SetEventTaskToDone(int taskID)
	{
        if (currentQuest != null)
	    {
	        foreach (Task task in currentQuest.GetQuestTasks())
	        {
	            if (task.GetTaskID() == taskID)
	            {
	                task.SetIsDone(true);
	            }
	        }
        }

	}

	/// <summary>
	/// True when a finished CollectEventItem task targets the integer value of this item type.
	/// </summary>
	public bool ItemIsStillCollected(CollectableEventItemType collectableEventItemType)
	{
		Quest currentQuest = GetCurrentEventQuest();

		foreach (Task task in currentQuest.GetQuestTasks())
		{
			if (task.GetTaskType() == TaskType.CollectEventItem)
			{
				if (task.GetTaskCondition().GetTargetId() == (int) collectableEventItemType && task.IsDone())
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Only Minigame-category items can be collectable; the answer is whether the item's minigame
	/// currently offers a needed event item.
	/// </summary>
	public bool CheckForCollectableItem(Item item)
	{
		if (IsInEventTime)
		{
			if (item.Category == ItemCategory.Minigame)
			{
				EventMinigameCondition minigameCondition = CheckQuestForCollectableEventItem(item.ToyItem.MiniGame);

				if (minigameCondition != null)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the minigame's condition as soon as one unfinished CollectEventItem task targets an
	/// item type listed in it. For example, a task with target 3 and a condition listing types
	/// whose integer values are 1 and 3 returns the condition. Done tasks are skipped, so the
	/// result becomes null once every such task is solved.
	/// </summary>
	public EventMinigameCondition CheckQuestForCollectableEventItem(MiniGame miniGame)
	{
		if (IsInEventTime)
		{
			if (gameEvent != null)
			{
				EventMinigameCondition currentCondition = gameEvent.GetEventMinigameCondition(miniGame);

				if (currentQuest != null && currentCondition != null)
				{
					foreach (Task task in currentQuest.GetQuestTasks())
					{
						if (!task.IsDone())
						{
							if (task.GetTaskType() == TaskType.CollectEventItem)
							{
								TaskCondition taskCondition = task.GetTaskCondition();

								if (currentCondition.ContainsCollectableEventItem(taskCondition.GetTargetId()))
								{
									return currentCondition;
								}
							}
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// ConditionType selects the counter that is compared, and reaching the target counts (&gt;=).
	/// For example, Count with TargetValue 20 and pointCounter 20 returns true, while Survive
	/// compares timeBeforeLostFirstLife instead. Unlisted condition types return false.
	/// </summary>
	public bool MiniGameEventTargetIsReached(MiniGame miniGame, int pointCounter, int clapCounter, float timeBeforeLostFirstLife, float playTime)
	{
		EventMinigameCondition miniGameCondition = gameEvent.GetEventMinigameCondition(miniGame);

		switch (miniGameCondition.ConditionType)
		{
			case MinigameConditionType.Count:
				if (pointCounter >= (int) miniGameCondition.TargetValue)
				{
					return true;
				}
				else
				{
					return false;
				}
			case MinigameConditionType.Survive:
				if (timeBeforeLostFirstLife >= miniGameCondition.TargetValue)
				{
					return true;
				}
				else
				{
					return false;
				}
			case MinigameConditionType.Time:
				if (playTime >= miniGameCondition.TargetValue)
				{
					return true;
				}
				else
				{
					return false;
				}
			case MinigameConditionType.ClapCounter:
				if (clapCounter >= miniGameCondition.TargetValue)
				{
					return true;
				}
				else
				{
					return false;
				}
			default:
				return false;
		}
    }

    /// <summary>
    /// Returns the int TargetValue widened to float; this needs a parsed event and a condition for
    /// the minigame.
    /// </summary>
    public float GetMiniGameEventTarget(MiniGame miniGame)
	{
        return gameEvent.GetEventMinigameCondition(miniGame).TargetValue;
	}

    /// <summary>
    /// Looks up an environment asset named "WaterfallHills_" plus the event type's enum name. If
    /// none exists, the current environment is kept. Otherwise the object tagged Environment is
    /// destroyed and the asset is instantiated, and withRecustomize then reapplies slot
    /// customizations and reinitialises the stage on the new environment.
    /// </summary>
    private void ChangeEnvironmentForEvent(bool withRecustomize)
    {
        GameObject targetEnvironmentState = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, "WaterfallHills_" + gameEvent.GetGameEventType());

	    if ( targetEnvironmentState != null)
	    {
            GameObject oldEnvironmentState = GameObject.FindGameObjectWithTag( "Environment");
	        if (oldEnvironmentState != null)
	        {
                Destroy(oldEnvironmentState);
            }

            Instantiate( targetEnvironmentState);
            
	        if (withRecustomize)
	        {
		        EnvironmentCustomizationController.Instance.ReCustomizeSlots();

		        StageController.Instance.ReInitStage();
	        }
		}
    }

	/// <summary>
	/// Sets Finished before rewards are handed out, so any IsInEventTimeCheck after this returns
	/// false; the state is written only when SaveValues next runs.
	/// </summary>
	public void CompleteEvent()
	{
		EventState = GameEventState.Finished;
		GiveEventRewards();
	}

	void GiveEventRewards()
	{
        if (gameEvent != null)
        {
            gameEvent.GiveRewards();
        }
    }

    /// <summary>
    /// The quest advances before the effects start, so currentQuest already refers to the next
    /// quest while the coroutine plays.
    /// </summary>
    public void StartEventEndSequence()
    {
        Instance.LoadNextEventQuest();

        ShowCompleteColorPuzzleFx();

        StartCoroutine(InitBirdPrefab());
    }

    void ShowCompleteColorPuzzleFx()
    {
        NGUITools.AddChild(GameObject.FindGameObjectWithTag("GUIController"), CompleteColorPuzzleFx);
    }

    /// <summary>
    /// Timeline: camera depth 5 and flare off; bird spawned after 0.4 s; puzzle trigger and happy
    /// mood 3 s later; look target 2 s later; screenshot after another 4.5 s; two frames later the
    /// bird is removed and depth 1 and the flare are restored.
    /// </summary>
    IEnumerator InitBirdPrefab()
    {
        Camera.main.depth = 5;

        // The FlareLayer is looked up by name and may be missing, so both uses check it for null.
        Behaviour flareLayer = (Behaviour)Camera.main.GetComponent("FlareLayer");
        if( flareLayer != null)
        {
            flareLayer.enabled = false;
        }

        yield return new WaitForSeconds(0.4f);

        GameObject bird = Instantiate(CustomScreenshotBirdPrefab) as GameObject;

        yield return new WaitForSeconds(3f);

        Animator birdAnimator = bird.GetComponentInChildren<Animator>();

        birdAnimator.SetTrigger(Animator.StringToHash("StartSolvePuzzle"));

        Walker.Instance.JumpTo(0.5f);

        FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartHappyMoodHash);

        yield return new WaitForSeconds(2f);

        LookController.Instance.SetLookScreenTarget(new Vector3(-20.0f, 0.0f));

        yield return new WaitForSeconds(2.5f);

        yield return new WaitForSeconds(2f);

        ScreenshotTaker.Instance.TakeAScreenShot(ScreenshotTaker.ScreenshotType.FinalPhoto, true, "Birdie");

        // The bird stays in the scene for two more rendered frames after TakeAScreenShot is called
        // before it is destroyed.
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        Destroy(bird);

        Walker.Instance.JumpTo(0f);

        Camera.main.depth = 1;

        if (flareLayer != null)
        {
            flareLayer.enabled = true;
        }
    }

	/// <summary>
	/// These three getters return null when no event was parsed.
	/// </summary>
	public List<EventMinigameCondition> GetEventMinigameConditions()
	{
        if (gameEvent != null)
	    {
	        return gameEvent.GetMinigameConditions();
	    }

        return null;
	}

	public EventMinigameCondition GetEventConditionForMinigame(MiniGame miniGame)
	{
        if (gameEvent != null)
        {
            return gameEvent.GetEventMinigameCondition(miniGame);
        }

        return null;
    }

    public List<Reward> GetEventRewards()
    {
        if (gameEvent != null)
        {
            return gameEvent.GetRewards();
        }

        return null;
    }

	/// <summary>
	/// These read gameEvent without a null check, so they need ReadEventFromXml to have found an
	/// Event element.
	/// </summary>
	public DateTime GetEventStartDate()
	{
		return gameEvent.EventStart;
	}

	public DateTime GetEventEndDate()
	{
		return gameEvent.EventEnd;
    }

    /// <summary>
    /// The raw date check only; it ignores the Finished state and the changelog rule and leaves
    /// IsInEventTime unchanged.
    /// </summary>
    public bool InEventTime()
    {
        return gameEvent.CheckEventTime();
    }

	public Quest GetCurrentEventQuest()
	{
		return currentQuest;
	}

	/// <summary>
	/// Stores the event type name, the state name and, when a quest is active, its ID and its own
	/// save data as a JSON string under GameEvent; nothing is written without a parsed event.
	/// </summary>
	public void SaveValues()
	{
        if (gameEvent != null)
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("event", gameEvent.GetGameEventType().ToString());
            json.AddField("state", EventState.ToString());
            if (currentQuest != null)
            {
                json.AddField("eventQuestID", currentQuest.GetQuestID());
                json.AddField("eventQuest", currentQuest.SaveQuest());
            }

            PlayerPrefs.SetString("GameEvent", json.ToString());
        }
    }

	public void LoadValues(bool afterPause = false)
	{
		string json = PlayerPrefs.GetString("GameEvent", string.Empty);

		if (!string.IsNullOrEmpty(json))
		{
			JSONObject jsonObj = new JSONObject(json);

			JSONObject eventTypeJsonObj = jsonObj.GetField("event");
			if (eventTypeJsonObj != null)
			{
				// A name that is not in GameEventType makes Enum.Parse throw ArgumentException.
				GameEventType eventType = (GameEventType) Enum.Parse(typeof(GameEventType), eventTypeJsonObj.str);

                // Saved progress is applied only to the same event type as the parsed XML, so data
                // from an earlier event leaves the defaults in place.
                if (gameEvent != null && eventType == gameEvent.GetGameEventType())
                {
                    JSONObject stateJsonObj = jsonObj.GetField("state");
                    if (stateJsonObj != null)
                    {
                        EventState = (GameEventState)Enum.Parse(typeof(GameEventState), stateJsonObj.str);
                    }

                    JSONObject questIDJsonObj = jsonObj.GetField("eventQuestID");
                    JSONObject questJsonObj = jsonObj.GetField("eventQuest");

                    if (questIDJsonObj != null && questJsonObj != null)
                    {
                        // The JSON number field is truncated to int to select the quest; an ID
                        // missing from the XML leaves currentQuest null.
                        int questID = (int) questIDJsonObj.n;
                        currentQuest = gameEvent.GetQuest(questID);
                        if (currentQuest != null)
                        {
                            currentQuest.LoadQuest(questJsonObj);
                        }
                    }

                    // Recomputed after the state is restored so a Finished event is treated as
                    // outside event time; the environment is swapped only for a Started event that
                    // is still in time.
                    IsInEventTimeCheck(true);

                    if (IsInEventTime)
                    {
                        if (EventState == GameEventState.Started)
                        {
                            ChangeEnvironmentForEvent(true);
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// The stored JSON is URL-escaped so it can be nested as a plain string field;
	/// DeserializeValues only writes it back to PlayerPrefs, and it takes effect when LoadValues
	/// next runs.
	/// </summary>
	public void SerializeValues(ref JSONObject json)
	{
		json.AddField("GameEvent", WWW.EscapeURL(PlayerPrefs.GetString("GameEvent", string.Empty)));
	}

	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("GameEvent"))
		{
			PlayerPrefs.SetString("GameEvent", WWW.UnEscapeURL(json.GetField("GameEvent").str));
		}
	}

	/// <summary>
	/// Uses the Balancing "GameEvents" asset and falls back to EventXmlFile when that asset is
	/// missing or empty. Only the first Event element is parsed. Without any Event element
	/// gameEvent stays null and every null-guarded method becomes inert.
	/// </summary>
	void ReadEventFromXml()
	{
        TextAsset balancingTextAsset = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "GameEvents");
        if (balancingTextAsset == null || string.IsNullOrEmpty(balancingTextAsset.text)) {
            balancingTextAsset = EventXmlFile;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(balancingTextAsset.text);

        XmlNodeList nodes = doc.GetElementsByTagName("Event");

        if (nodes.Count > 0)
		{
			gameEvent = GameEventParser.ParseGameEvent(nodes[0]);

            currentQuest = gameEvent.GetQuest(0);
		}
    }
}
