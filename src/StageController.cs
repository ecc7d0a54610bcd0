/*
 * Keeps the world's current stage among four stages read from a Stage.xml balancing asset, and
 * turns the environment and weather system to it, either as a timed iTween rotation or instantly
 * from saved data. ChangeStage and GoToStage pass a row of guards, then InitRotation switches the
 * logical stage first and starts RotateWorld, which uses actualStageMode as a lock until the tween
 * ends. After start-up, SetNewStage sets actualStage and raises OnStageChanged for every switch.
 * The current stage id is stored in PlayerPrefs under Stage, and LoadValues reapplies it through
 * SetStageInstantly, which needs InitStage to have set stage 0 first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class StageController : MonoBehaviour, ISaveController {

	/// <summary>
	/// Raised by SetNewStage with the new stage each time it runs, even when the index is
	/// unchanged.
	/// </summary>
	public delegate void OnStageChangedHandler(Stage stage);
	public static event OnStageChangedHandler OnStageChanged;

	/// <summary>
	/// Stage ids wrap around modulo this count in SetNewStageParamsByDirection and RotateWorld.
	/// </summary>
	private const int MaxStages = 4;

	public static StageController Instance;

	public enum StageMode
	{
		Static,
		Rotation
	}
	
	public TextAsset DefaultTextAsset;

	public GameObject CameraTriggerUp;
	public GameObject CameraTriggerDown;

	public GameObject UnlockStageFx;
	private GameObject environment;
	private GameObject weatherSystem;

	public string AudioStageUnlock;
	public string AudioStageChange;

	/// <summary>
	/// Turn per stage step, in iTween RotateBy units of full turns, so 0.25 is 90 degrees.
	/// </summary>
	public float RotationDegree = 0.25f;
	/// <summary>
	/// Length of one rotation tween, and also how long the frog animator runs at 1.2 speed.
	/// </summary>
	private float timeForTweening = 0.65f;

	private Animator animator;

	public DateTime TimeOutTime;

	private Dictionary<int, Stage> Stages = new Dictionary<int, Stage>();
	private Stage actualStage;
	private int unlockStageIndex;
	/// <summary>
	/// When set, ChangeStage and GoToStage do nothing outside the tutorial.
	/// </summary>
	public bool IsStageChangeLocked;
	
	private StageMode actualStageMode;

	private void Awake()
	{
		Instance = this;
		
		LaunchController.InitAwake += InitAwake;
	}

	/// <summary>
	/// Runs on LaunchController.InitAwake. Stages must be read before InitStage indexes Stages[0],
	/// so the XML must define a stage with StageID 0.
	/// </summary>
	private void InitAwake()
	{
		ReadXmlValues();
		StartCoroutine(InitStage());
	}

	private IEnumerator InitStage()
	{
		// Every start or re-init begins at stage 0 in Static mode; LoadValues then turns to the saved stage.
		actualStage = Stages[0];
		actualStageMode = StageMode.Static;
		environment = GameObject.FindGameObjectWithTag("Environment");
		weatherSystem = GameObject.FindGameObjectWithTag("WeatherSystem");
		
		yield break;
	}

	public void ReInitStage()
	{
		StartCoroutine(InitStage());
	}
	
	/// <summary>
	/// direction is the signed number of stage steps, such as -1 or 1, or the stage difference
	/// passed by GoToStage. The guards run in order: the lock outside the tutorial, a lifted frog
	/// without the mouse held, a timebreaker, then a running rotation.
	/// </summary>
	public void ChangeStage(int direction, bool withJumpAnimation = true)
	{ 
		if(IsStageChangeLocked && !FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;
		}
		if (MenuCamera.Instance.FrogIsLiftedUp && !Input.GetMouseButton(0))
		{
			return;
		}
		if (TimebreakerController.Instance.IsInTimebreaker)
		{
			return;
		}
		// A change is refused while the world still turns to the last one.
		if (actualStageMode == StageMode.Rotation)
		{
			return;
		}
		
		// The bubble is hidden before the jump-animation check, so a call stopped by that check
		// still hides it.
		BubbleFeedbackAnimationController.Instance.HideBubble();
	
		// Outside environment customization, a frog on the ground must be able to play its stage
		// jump; a lifted frog or environment mode skips this check.
		if (!MenuCamera.Instance.FrogIsLiftedUp
			&& EnvironmentCustomizationController.Instance.GetCurrentEnvironmentCustomizationMode() != EnvironmentCustomizationController.EnvironmentCustomizationMode.Environment
			&& !AnimationController.Instance.CanPlayStageJumpAnimation()
			)
		{
			return;
		}
		
		GUIController.Instance.HideToolTipps();
		
		if (!MenuCamera.Instance.FrogIsLiftedUp) 
		{			
			if(EnvironmentCustomizationController.Instance.GetCurrentEnvironmentCustomizationMode() 
				== EnvironmentCustomizationController.EnvironmentCustomizationMode.Environment)
			{
				// The hedgehog rolls left for direction -1 and right for any other value, for the
				// length of the tween.
				HedgehogController.Instance.InstantPlayRollWhileNotMoving(timeForTweening, direction == -1 ? Enums.Direction.Left: Enums.Direction.Right); 
			}

			InitRotation(direction, withJumpAnimation);
			
			StageGuiController.Instance.SetStageGuiDependingOnState(StageGuiController.StageGuiState.FrogNormalInUnlockedStage);
		}
		else
		{
			InitRotation(direction, withJumpAnimation);
				
			StageGuiController.Instance.SetStageGuiDependingOnState(StageGuiController.StageGuiState.FrogLiftUpInUnlockedStage);
		}
		
		SoundController.Instance.PlayOneShot(AudioStageChange, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0.0f);
	}

	/// <summary>
	/// The stage is switched before RotateWorld starts, which is why RotateWorld recovers the
	/// previous stage from direction. Level buttons are rebuilt only in environment mode.
	/// </summary>
	private void InitRotation(int direction, bool withJumpAnimation)
	{
		SetNewStageParamsByDirection(direction);
		
		if(withJumpAnimation) AnimateFrog();
		
		StartCoroutine(RotateWorld(direction));

		if(EnvironmentCustomizationController.Instance.GetCurrentEnvironmentCustomizationMode()
			== EnvironmentCustomizationController.EnvironmentCustomizationMode.Environment)
		{
			StartCoroutine(FindLevelButtons(true));
		}
	}
	
	public void UnlockStage()
	{
		StageGuiController.Instance.SetStageGuiDependingOnState(StageGuiController.StageGuiState.FrogNormalInUnlockedStage);
	}
	
	/// <summary>
	/// The rotation runs 4.5 s longer than usual, and the logical stage is switched only after a
	/// 4.5 s wait.
	/// </summary>
	public IEnumerator GoToStageInTutorial(int direction)
	{
		DebugController.Log("### GoToStageInTutorial");
		WaterfallHills.Instance.EnableAllStages();
		StartCoroutine(RotateWorld(direction, 4.5f));
		yield return new WaitForSeconds(4.5f);
		SetNewStageParamsByDirection(direction);
	}
	
	public void GoToStage(int stage, bool withFrogAnimation = true)
	{
		if (IsStageChangeLocked && !FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;
		}
		if (stage == actualStage.StageID)
		{
			return;
		}
		// Example: going from stage 1 to stage 3 gives direction 2, and RotateWorld turns the
		// world by -2 * 0.25 turns.
		int direction = stage - actualStage.StageID;
	
		if(withFrogAnimation) AnimateFrog();
	
		ChangeStage(direction);
	}
	
	public void SetStageInstantly(int stageID)
	{
		// The table gives the Z turn from the current stage to the target, for example West to
		// South -270. For the current stage itself the degree stays 0 and no rotation is applied.
		float degree = 0;
		Stage.StageDirection newStageDirection = (Stage.StageDirection)stageID;
		Stage.StageDirection actualStageDirection = (Stage.StageDirection)actualStage.StageID;
		
		switch (actualStageDirection)
		{
		case Stage.StageDirection.South:
			switch (newStageDirection)
			{
			case Stage.StageDirection.West: degree = -90; break;
			case Stage.StageDirection.North: degree = -180; break;
			case Stage.StageDirection.East: degree = -270; break;
			}
			break;
			
		case Stage.StageDirection.West:
			switch (newStageDirection)
			{
			case Stage.StageDirection.South: degree = -270; break;
			case Stage.StageDirection.North: degree = -90; break;
			case Stage.StageDirection.East: degree = -180; break;
			}
			break;
			
		case Stage.StageDirection.North:
			switch (newStageDirection)
			{
			case Stage.StageDirection.South: degree = -180; break;
			case Stage.StageDirection.West: degree = -270; break;
			case Stage.StageDirection.East: degree = -90; break;
			}
			break;
			
		case Stage.StageDirection.East:
			switch (newStageDirection)
			{
			case Stage.StageDirection.South: degree = -90; break;
			case Stage.StageDirection.West: degree = -180; break;
			case Stage.StageDirection.North: degree = -270; break;
			}
			break;
		}

		// A zero degree, meaning the target is the current stage, skips both transforms, so the
		// environment keeps its current angle.
		if (Math.Abs(degree) > Single.Epsilon)
		{
			if (environment)
			{
				environment.transform.localEulerAngles = new Vector3(environment.transform.localEulerAngles.x, environment.transform.localEulerAngles.y, environment.transform.localEulerAngles.z + degree);
			}

			if (weatherSystem)
			{
				// Unlike the environment's relative turn, the weather system's y angle is set
				// absolutely to the direction index times -90.
				weatherSystem.transform.localEulerAngles = new Vector3(weatherSystem.transform.localEulerAngles.x, ((int)newStageDirection) * -90, weatherSystem.transform.localEulerAngles.z);
			}
		}
		// For valid ids the difference stays within -3..3, and adding it to the current id lands
		// exactly on stageID without wrapping.
		SetNewStageParamsByDirection(stageID - actualStage.StageID);
	}
	
	/// <summary>
	/// True only outside a timebreaker, when the jump animation can play and the target differs
	/// from the current stage; IsStageChangeLocked is not checked here.
	/// </summary>
	public bool CanGoToStageByButton(int goToStage)
	{
		if (TimebreakerController.Instance.IsInTimebreaker ||
		         !AnimationController.Instance.CanPlayStageJumpAnimation() || goToStage == GetActualStageIndex())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Checkpoint 3 turns to 90 degrees in 2 s. Checkpoint 4 turns to 180 degrees in 3 s when the
	/// current stage is not 0, and to -90 degrees in 2 s otherwise. Any other checkpoint turns both
	/// objects back to 0 in 2 s. These are absolute angles set through RotateTo, z for the
	/// environment and y for the weather system.
	/// </summary>
	public void GoInstantlyToStageInTutorial(int checkPoint)
	{
		float degree = 0.0f;
		int newStage = 0;
		float time = 2.0f;
		
		switch(checkPoint)
		{
			case 3:
				degree = 90.0f;
				newStage = 3;
				break;
			
			case 4:
			if(GetActualStageIndex() != 0)
			{
				degree = 180.0f;
				time = 3.0f;
			}
			else
			{
				degree = -90.0f;
			}
				newStage = 1;
				break;
		}

		if (this.environment)
		{
			iTween.RotateTo(environment, iTween.Hash("z", degree, "easetype", iTween.EaseType.easeOutQuint, "time", time));
		}

		if (this.weatherSystem)
		{
			iTween.RotateTo(weatherSystem, iTween.Hash("y", degree, "easetype", iTween.EaseType.easeOutQuint, "time", time));
		}
	}

	private IEnumerator RotateWorld(int direction, float timeIncrease = 0.0f)
	{
		// A second rotation request during a tween is dropped; ChangeStage refuses one before it
		// switches the logical stage.
		if(this.actualStageMode == StageMode.Rotation)
		{
			yield break;
		}
		
		actualStageMode = StageMode.Rotation;
		
		// This wait adds to the time the mode stays Rotation, which is 0.1 s plus the tween time.
		yield return new WaitForSeconds(0.1f);		
		// Recovers the stage before the switch because actualStage was already updated. Example:
		// current 2 after direction 1 gives 1, current 0 after direction 1 gives 3.
		var realCurrentStageId = ((GetActualStageIndex() - direction) % MaxStages + MaxStages) % MaxStages;
		var nextStageId = GetActualStageIndex();
		
		// Customization slots on the stage being left start their rotation animation at once,
		// while those on the stage being entered receive timeForTweening / 2 as a second argument.
		var currentStageCustomizationSlots = EnvironmentCustomizationController.Instance.GetStageCustomizationSlotsForStageId(realCurrentStageId);
		foreach (var currentStageCustomizationSlot in currentStageCustomizationSlots) {
			var dynEnvAniHandler = currentStageCustomizationSlot.gameObject.GetComponentInChildren<DynamicEnvAnimationHandler>();
			if (dynEnvAniHandler != null)
			{
				dynEnvAniHandler.PlayStageRotationAnimation(direction);
			}
		}		
		var nextStageCustomizationSlots = EnvironmentCustomizationController.Instance.GetStageCustomizationSlotsForStageId(nextStageId);
		foreach (var nextStageCustomizationSlot in nextStageCustomizationSlots) {
			var dynEnvAniHandler = nextStageCustomizationSlot.gameObject.GetComponentInChildren<DynamicEnvAnimationHandler>();
			if (dynEnvAniHandler != null)
			{				
				dynEnvAniHandler.PlayStageRotationAnimation(direction, timeForTweening / 2f);
			}
		}
		
		if (environment)
		{
			// RotateBy is relative, so each call adds -direction quarter turns to the current
			// angle: z for the environment and y for the weather system.
			iTween.RotateBy(environment, iTween.Hash("z", -direction * RotationDegree, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", timeForTweening + timeIncrease));

		}
		
		if (weatherSystem)
		{
			iTween.RotateBy(weatherSystem, iTween.Hash("y", -direction * RotationDegree, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", timeForTweening + timeIncrease));
		}
		
		// The mode returns to Static only after the tween time, and only then do ChangeStage and
		// StageFrogCollider accept a new change.
		yield return new WaitForSeconds(timeForTweening + timeIncrease);
		
		actualStageMode = StageMode.Static;
	}
	
	/// <summary>
	/// Speeds the Player animator up to 1.2 for the stage jump and schedules ResetAnimator after
	/// the tween time to restore 1.0; both methods look up the Player-tagged object anew.
	/// </summary>
	private void AnimateFrog()
	{
		animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
	
		animator.speed = 1.2f;	
	
		AnimationController.Instance.StartStageJump();
	
		Invoke("ResetAnimator", timeForTweening);
	}
	
	private void ResetAnimator()
	{
		animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
		
		animator.speed = 1.0f;	
	}
	
	public void SetNewStageParamsByDirection(int direction)
	{
		// Example: stage 3 with direction 1 gives 4 % 4 = 0, and stage 0 with direction -1 gives
		// -1, which the check below turns into 3.
		int stageIndex = (actualStage.StageID + direction) % MaxStages;
		if(stageIndex < 0)
		{
			stageIndex = MaxStages - 1;
		}
		if(stageIndex > MaxStages - 1)
		{
			stageIndex = 0;
		}
		SetNewStage(stageIndex);
	}
	
	public void SetNewStage(int newStageIndex)
	{
		actualStage = Stages[newStageIndex];
		if (OnStageChanged != null)
		{
			OnStageChanged(actualStage);
		}
	}
	
	/// <summary>
	/// Removes the current level bubbles at once, then shows the customization level buttons after
	/// the tween time, or after 0.9 s when called after a stage exchange.
	/// </summary>
	public IEnumerator FindLevelButtons(bool afterStageExchange = false)
	{
		CustomizationGuiController.Instance.DestroyCurrentLevelBubbles(true);

		if(!afterStageExchange)
		{
			yield return new WaitForSeconds (timeForTweening);
		}
		else 
		{
			yield return new WaitForSeconds (0.9f);
		}

		CustomizationGuiController.Instance.ShowCustomizationLevelButtons();
	}

	public StageMode ActualStageMode
	{
		get
		{
			return actualStageMode;
		}
		set
		{
			actualStageMode = value;
		}
	}
	
	public Stage.StageDirection GetActualStageDirection()
	{
		return actualStage.Direction;
	}
	
	public Stage GetStageWithID(int stageID)
	{
		return Stages[stageID];
	}
	
	public int GetActualStageIndex()
	{
		return actualStage.StageID;
	}
	
	public Dictionary<int, Stage> GetStages()
	{
		return Stages;
	}

    public Stage GetActualStage()
	{
		return actualStage;
	}

	#region Save and Load
	
	public void LoadValues(bool afterPause = false)
	{
        // The XML is read here when no stages exist yet. A missing PlayerPrefs entry parses as an
        // empty object without currentStage, so the stage stays as it is.
        if (Stages.Count < 1)
		{
			ReadXmlValues();
		}
		WaterfallHills.Instance.DeactivateInvisibleEnvironmentSlots();
		JSONObject saved = new JSONObject(PlayerPrefs.GetString("Stage", "{}"));
		if (saved.HasField("currentStage")) SetStageInstantly((int)saved.GetField("currentStage").n);
	}

	public void SerializeValues(ref JSONObject json)
	{
		// The saved stage string is URL-escaped into the backup JSON; DeserializeValues unescapes
		// it back into PlayerPrefs for LoadValues to apply.
		json.AddField("Stage", WWW.EscapeURL(PlayerPrefs.GetString("Stage", string.Empty)));
	}

	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("Stage"))
		{
			PlayerPrefs.SetString("Stage", WWW.UnEscapeURL(json.GetField("Stage").str));
		}
	}

	/// <summary>
	/// Writes currentStage plus an array holding only each stage's id; LoadValues reads back only
	/// currentStage.
	/// </summary>
	public void SaveValues()
	{
		JSONObject stageJson = new JSONObject(JSONObject.Type.OBJECT);
		stageJson.AddField("currentStage", actualStage.StageID);
		
		JSONObject stagesJson = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach (Stage stage in Stages.Values)
		{
			stagesJson.Add(SaveStage(stage));
		}
		
		stageJson.AddField("stages", stagesJson);
		PlayerPrefs.SetString("Stage", stageJson.ToString());
	}
	
	private JSONObject SaveStage(Stage stage)
	{
		JSONObject stageJson = new JSONObject(JSONObject.Type.OBJECT);
		stageJson.AddField("id", stage.StageID);
		
		return stageJson;
	}

	#endregion
	
	#region XmlReading
	
	/// <summary>
	/// Falls back to DefaultTextAsset when the balancing asset is missing; with neither available,
	/// no stages are added.
	/// </summary>
	private void ReadXmlValues()
	{
		TextAsset stageXml = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Stage.xml");
		
		if (stageXml == null)
		{
			stageXml = DefaultTextAsset;
		}
		
		if (stageXml != null)
		{
			XmlDocument stageDoc = new XmlDocument();
			stageDoc.LoadXml(stageXml.text);
			
			XmlNodeList stageList = stageDoc.GetElementsByTagName("Stage");
			
			foreach (XmlNode stage in stageList)
			{
				ReadStageFromkXml(stage);
			}
		}
	}
	
	private void ReadStageFromkXml(XmlNode stageNode)
	{
		// Direction is cast from StageID, so ids must follow the StageDirection enum values.
		// StageEffect accepts an enum name or a number through Enum.Parse. A duplicate StageID
		// makes Dictionary.Add throw.
		Stage stage = new Stage();
		
		foreach (XmlNode node in stageNode.ChildNodes)
		{	
			switch (node.Name)
			{
				case "StageID":
					stage.StageID = int.Parse(node.InnerText);
					stage.Direction = (Stage.StageDirection)stage.StageID;
				break;
				
				case "StageEffect":
					stage.StageEffect = (EffectType)(int)Enum.Parse(typeof(EffectType), node.InnerText);
				break;
				
				case "StageTitle":
					stage.StageTitle = node.InnerText;
				break;
			}
		}
		
		Stages.Add(stage.StageID, stage);
	}
	
	#endregion
}
