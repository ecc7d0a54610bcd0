/*
 * Shows and hides the four direction slots of the hill scene by calling SetActive on twelve
 * inspector references. Each slot is a stage object plus a big and a small environment object.
 * Stage change events, menu entry, football mode, rotation and minigame exits all decide which
 * slots stay visible. They either toggle slots at once through the per-direction Set helpers and
 * direct SetActive calls, or hand them to the DisableStage and EnableStage coroutines.
 * DisableStage hides its object after a one-second delay and is started by name. Every entry point
 * except the two Deactivate methods therefore first calls StopCoroutine with that name, cancelling
 * pending switch-offs before choosing what stays visible.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Waterfall hills.
/// </summary>
public class WaterfallHills : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one instance wakes, the one whose Awake runs last is kept.
    /// </summary>
    public static WaterfallHills Instance;
    /// <summary>
    /// The twelve slot fields form four groups of three (stage, big environment, small
    /// environment), and each Set helper toggles one group together; every one must be assigned,
    /// since the methods call SetActive on them directly.
    /// </summary>
    public GameObject StageNorth;
    public GameObject StageSouth;
    public GameObject StageEast;
    public GameObject StageWest;

    public GameObject EnvironmentBigNorth;
    public GameObject EnvironmentBigSouth;
    public GameObject EnvironmentBigEast;
    public GameObject EnvironmentBigWest;

    public GameObject EnvironmentSmallNorth;
    public GameObject EnvironmentSmallSouth;
    public GameObject EnvironmentSmallEast;
    public GameObject EnvironmentSmallWest;

    public GameObject FoliageStandard;
    public GameObject FoliageSoccer;
    /** World space canvas containing spawn UI elements */
    public GameObject WorldGuiSpawnPanel;


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;   

        LaunchController.InitAwake += InitAwake;
    }


    /// <summary>
    /// Inits the on awake.
    /// </summary>
    private void InitAwake()
    {
    }


    /// <summary>
    /// Deactivates the invisible environment slots.
    /// </summary>
    public void DeactivateInvisibleEnvironmentSlots()
    {
        // The condition reduces to "not in the tutorial, or CurrentCheckPoint above 0", so at
        // tutorial checkpoint 0 nothing is switched.
        if (!FirstThreeMinutesController.Instance.IsInTutorial() || (FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint > 0))
        {
            // Stage index maps 0 to South, 1 to West, 2 to North and 3 to East, and the matching
            // group is shown while the other three are hidden at once. Example: index 2 enables
            // North and disables South, West and East; an index outside 0 to 3 hides all four.
            if (StageController.Instance.GetActualStageIndex() == 0)
            {
                SetSouth(true);
            }
            else
            {
                SetSouth(false);
            }
			
            if (StageController.Instance.GetActualStageIndex() == 1)
            {
                SetWest(true);
            }
            else
            {
                SetWest(false);
            }
			
            if (StageController.Instance.GetActualStageIndex() == 2)
            {
                SetNorth(true);
            }
            else
            {
                SetNorth(false);
            }
			
            if (StageController.Instance.GetActualStageIndex() == 3)
            {
                SetEast(true);
            }
            else
            {
                SetEast(false);
            }
        }
    }
	
	
    /// <summary>
    /// Deactivates all stages.
    /// </summary>
    public void DeactivateAllStages()
    {
        // Hides all four groups immediately without stopping pending DisableStage coroutines;
        // those can only switch objects off, so the result stays all hidden.
        SetSouth(false);       
        SetEast(false);
        SetNorth(false);
        SetWest(false);
    }


    /// <summary>
    /// Actives all for rotation.
    /// </summary>
    public void ActivateAllForRotation()
    {
        // Cancelled first so a switch-off still waiting out its one-second delay does not hide a
        // group right after it is shown here.
        StopCoroutine("DisableStage");
	   		
        SetSouth(true);
        SetEast(true);
        SetNorth(true);
        SetWest(true);
    }


    /// <summary>
    /// Sets the south.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void SetSouth(bool isActive)
    {
        StageSouth.SetActive(isActive);
        EnvironmentBigSouth.SetActive(isActive);
        EnvironmentSmallSouth.SetActive(isActive);
    }


    /// <summary>
    /// Sets the east.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void SetEast(bool isActive)
    {
        StageEast.SetActive(isActive);
        EnvironmentBigEast.SetActive(isActive);
        EnvironmentSmallEast.SetActive(isActive);
    }


    /// <summary>
    /// Sets the north.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void SetNorth(bool isActive)
    {
        StageNorth.SetActive(isActive);
        EnvironmentBigNorth.SetActive(isActive);
        EnvironmentSmallNorth.SetActive(isActive);
    }


    /// <summary>
    /// Sets the west.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void SetWest(bool isActive)
    {
        StageWest.SetActive(isActive);
        EnvironmentBigWest.SetActive(isActive);
        EnvironmentSmallWest.SetActive(isActive);
    }


    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // Subscribed only while the component is enabled, so stage changes during that time are
        // not applied; EnableStageAfterMinigame can replay the current stage.
        StageController.OnStageChanged += OnStageChanged;
    }


    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        StageController.OnStageChanged -= OnStageChanged;
    }


    /// <summary>
    /// Setting active/inactive states of visible stages only
    /// </summary>
    public void SetStagesForFootball(bool activate)
    {
        StopCoroutine("DisableStage");

        // Only the two side groups of the current direction are toggled by activate; the current
        // and the opposite groups keep their state.
        Stage.StageDirection stage = StageController.Instance.GetActualStageDirection();

        switch (stage)
        {
            case Stage.StageDirection.South:                
                SetEast(activate);
                SetWest(activate);

                // These environment pieces are forced off even when activate is true. Example: for
                // South with activate true, StageEast, EnvironmentBigEast, StageWest and
                // EnvironmentBigWest end up on, while both small East and West pieces are off.
                EnvironmentSmallEast.SetActive(false);
                EnvironmentSmallWest.SetActive(false);

                break;

            case Stage.StageDirection.East:
                SetSouth(activate);
                SetNorth(activate);

                // The forced-off pieces differ per direction: here the big South and small North
                // environments, leaving the other parts of those groups as activate set them.
                EnvironmentBigSouth.SetActive(false);
                EnvironmentSmallNorth.SetActive(false);
                break;

            case Stage.StageDirection.North:
                SetWest(activate);
                SetEast(activate);

                EnvironmentBigEast.SetActive(false);
                EnvironmentBigWest.SetActive(false);
                break;

            case Stage.StageDirection.West:
                SetNorth(activate);
                SetSouth(activate);

                EnvironmentSmallSouth.SetActive(false);
                EnvironmentBigNorth.SetActive(false);

                break;
        }
    }
    
    /// <summary>
    /// Setting active/inactive states of visible stages only
    /// </summary>
    public void SetStagesForMenu(Enums.StageNeedSlotType menuType)
    {
        StopCoroutine("DisableStage");
		
        // Each menu type keeps one or two groups visible at once and hides the rest through
        // DisableStage, so they vanish a second later. Food keeps South and West, Hygiene keeps
        // East and North, Fun keeps only West, and Energy keeps North and West. Any other value
        // changes nothing beyond cancelling pending switch-offs.
        switch (menuType)
        {
            case Enums.StageNeedSlotType.Food:
                StageSouth.SetActive(true);
                EnvironmentBigSouth.SetActive(true);
                EnvironmentSmallSouth.SetActive(true);
                StageWest.SetActive(true);
                EnvironmentBigWest.SetActive(true);
                EnvironmentSmallWest.SetActive(true);
				
                // Started by name, one coroutine per object, so a single
                // StopCoroutine("DisableStage") elsewhere cancels all of them together.
                StartCoroutine("DisableStage", StageNorth);
                StartCoroutine("DisableStage", StageEast);
                StartCoroutine("DisableStage", EnvironmentBigNorth);
                StartCoroutine("DisableStage", EnvironmentBigEast);
                StartCoroutine("DisableStage", EnvironmentSmallNorth);
                StartCoroutine("DisableStage", EnvironmentSmallEast);
                break;
            case Enums.StageNeedSlotType.Hygiene:
                StageEast.SetActive(true);
                EnvironmentBigEast.SetActive(true);
                EnvironmentSmallEast.SetActive(true);
                StageNorth.SetActive(true);
                EnvironmentBigNorth.SetActive(true);
                EnvironmentSmallNorth.SetActive(true);
				
                StartCoroutine("DisableStage", StageSouth);
                StartCoroutine("DisableStage", StageWest);
                StartCoroutine("DisableStage", EnvironmentBigSouth);
                StartCoroutine("DisableStage", EnvironmentBigWest);
                StartCoroutine("DisableStage", EnvironmentSmallSouth);
                StartCoroutine("DisableStage", EnvironmentSmallWest);
                break;
            case Enums.StageNeedSlotType.Fun:
                StageWest.SetActive(true);
                EnvironmentBigWest.SetActive(true);
                EnvironmentSmallWest.SetActive(true);
				
                StartCoroutine("DisableStage", StageNorth);
                StartCoroutine("DisableStage", StageSouth);
                StartCoroutine("DisableStage", StageEast);
                StartCoroutine("DisableStage", EnvironmentBigNorth);
                StartCoroutine("DisableStage", EnvironmentBigSouth);
                StartCoroutine("DisableStage", EnvironmentBigEast);
                StartCoroutine("DisableStage", EnvironmentSmallNorth);
                StartCoroutine("DisableStage", EnvironmentSmallSouth);
                StartCoroutine("DisableStage", EnvironmentSmallEast);
                break;
            case Enums.StageNeedSlotType.Energy:
                StageNorth.SetActive(true);
                EnvironmentBigNorth.SetActive(true);
                EnvironmentSmallNorth.SetActive(true);
                StageWest.SetActive(true);
                EnvironmentBigWest.SetActive(true);
                EnvironmentSmallWest.SetActive(true);
				
                StartCoroutine("DisableStage", StageSouth);
                StartCoroutine("DisableStage", EnvironmentBigSouth);
                StartCoroutine("DisableStage", EnvironmentSmallSouth);
                StartCoroutine("DisableStage", StageEast);
                StartCoroutine("DisableStage", EnvironmentBigEast);
                StartCoroutine("DisableStage", EnvironmentSmallEast);
                break;
        }
    }


    /// <summary>
    /// Raises the stage changed event.
    /// </summary>
    /// <param name="stage">Stage.</param>
    private void OnStageChanged(Stage stage)
    {
        // Cancelled before the early return, so even a skipped change drops switch-offs scheduled
        // by an earlier call.
        StopCoroutine("DisableStage");
			
        // In menu panel animation, no need to change during this animation process 
        if ((CameraPathController.Instance.IsInMenuPosition) || (CameraPathController.Instance.IsMovingCamera))
        {
            return;
        }
        
        // The new direction's group is shown at once, and all nine objects of the other three
        // groups are scheduled to hide after one second. Example: a change to West enables the
        // three West objects and queues the South, North and East ones.
        switch (stage.Direction)
        {
            case Stage.StageDirection.South:
                StageSouth.SetActive(true);
                EnvironmentBigSouth.SetActive(true);
                EnvironmentSmallSouth.SetActive(true);
                StartCoroutine("DisableStage", StageWest);
                StartCoroutine("DisableStage", StageNorth);
                StartCoroutine("DisableStage", StageEast);
                StartCoroutine("DisableStage", EnvironmentBigWest);
                StartCoroutine("DisableStage", EnvironmentBigNorth);
                StartCoroutine("DisableStage", EnvironmentBigEast);
                StartCoroutine("DisableStage", EnvironmentSmallWest);
                StartCoroutine("DisableStage", EnvironmentSmallNorth);
                StartCoroutine("DisableStage", EnvironmentSmallEast);
                break;
            case Stage.StageDirection.West:
                StageWest.SetActive(true);
                EnvironmentBigWest.SetActive(true);
                EnvironmentSmallWest.SetActive(true);
                StartCoroutine("DisableStage", StageSouth);
                StartCoroutine("DisableStage", StageNorth);
                StartCoroutine("DisableStage", StageEast);
                StartCoroutine("DisableStage", EnvironmentBigSouth);
                StartCoroutine("DisableStage", EnvironmentBigNorth);
                StartCoroutine("DisableStage", EnvironmentBigEast);
                StartCoroutine("DisableStage", EnvironmentSmallSouth);
                StartCoroutine("DisableStage", EnvironmentSmallNorth);
                StartCoroutine("DisableStage", EnvironmentSmallEast);
                break;
            case Stage.StageDirection.North:
                StageNorth.SetActive(true);
                EnvironmentBigNorth.SetActive(true);
                EnvironmentSmallNorth.SetActive(true);
                StartCoroutine("DisableStage", StageSouth);
                StartCoroutine("DisableStage", StageWest);
                StartCoroutine("DisableStage", StageEast);
                StartCoroutine("DisableStage", EnvironmentBigSouth);
                StartCoroutine("DisableStage", EnvironmentBigWest);
                StartCoroutine("DisableStage", EnvironmentBigEast);
                StartCoroutine("DisableStage", EnvironmentSmallSouth);
                StartCoroutine("DisableStage", EnvironmentSmallWest);
                StartCoroutine("DisableStage", EnvironmentSmallEast);
                break;
            case Stage.StageDirection.East:
                StageEast.SetActive(true);
                EnvironmentBigEast.SetActive(true);
                EnvironmentSmallEast.SetActive(true);

                StartCoroutine("DisableStage", StageWest);
                StartCoroutine("DisableStage", StageNorth);
                StartCoroutine("DisableStage", StageSouth);
                StartCoroutine("DisableStage", EnvironmentBigWest);
                StartCoroutine("DisableStage", EnvironmentBigNorth);
                StartCoroutine("DisableStage", EnvironmentBigSouth);
                StartCoroutine("DisableStage", EnvironmentSmallWest);
                StartCoroutine("DisableStage", EnvironmentSmallNorth);
                StartCoroutine("DisableStage", EnvironmentSmallSouth);
                break;
        }        
    }


    /// <summary>
    /// Disables the stage.
    /// </summary>
    /// <returns>The stage.</returns>
    /// <param name="stage">Stage.</param>
    private IEnumerator DisableStage(GameObject stage)
    {
        // The delay gives any later stage change or StopCoroutine call one second to cancel this
        // switch-off.
        yield return new WaitForSeconds(1f);
		
        // prevent to early deactivate stage
        if (AnimationController.Instance.IsPlayingMinigames && MiniGameController.Instance.ActualMiniGame == MiniGame.SkateboardJump)
        {
            // While the skateboard jump minigame plays, the object stays active and no retry is
            // scheduled; it remains visible until some later call hides it.
            yield break;
        }
        
        // The message is sent before deactivating because Unity does not deliver SendMessage-style
        // calls to inactive objects; DontRequireReceiver avoids an error when no component handles
        // it.
        stage.BroadcastMessage("DisableAnimation", SendMessageOptions.DontRequireReceiver);
        stage.SetActive(false);
    }


    /// <summary>
    /// Enables all stages.
    /// </summary>
    public void EnableAllStages()
    {
        // Pending DisableStage coroutines are stopped first, so none still waiting switches a slot
        // off after this enables it.
        StopCoroutine("DisableStage");
        // Each slot is enabled by its own EnableStage coroutine rather than directly, so the
        // activation lands on a later frame.
        StartCoroutine("EnableStage", StageSouth);
        StartCoroutine("EnableStage", StageWest);
        StartCoroutine("EnableStage", StageNorth);
        StartCoroutine("EnableStage", StageEast);
        StartCoroutine("EnableStage", EnvironmentBigSouth);
        StartCoroutine("EnableStage", EnvironmentBigWest);
        StartCoroutine("EnableStage", EnvironmentBigNorth);
        StartCoroutine("EnableStage", EnvironmentBigEast);
        StartCoroutine("EnableStage", EnvironmentSmallSouth);
        StartCoroutine("EnableStage", EnvironmentSmallWest);
        StartCoroutine("EnableStage", EnvironmentSmallNorth);
        StartCoroutine("EnableStage", EnvironmentSmallEast);
    }


    /// <summary>
    /// Enables the stage after minigame.
    /// </summary>
    public void EnableStageAfterMinigame()
    {
        // Replays the current stage through OnStageChanged, so the same camera check applies:
        // nothing is shown while the camera is in menu position or moving.
        OnStageChanged(StageController.Instance.GetActualStage());
    }


    /// <summary>
    /// Enables the stage.
    /// </summary>
    /// <returns>The stage.</returns>
    /// <param name="stage">Stage.</param>
    private IEnumerator EnableStage(GameObject stage)
    {
        // A zero-second wait still suspends the coroutine until a later frame, so activation is
        // deferred rather than immediate.
        yield return new WaitForSeconds(0);

        // Activated before broadcasting so the object and its children are active and receive
        // ActivateAnimation.
        stage.SetActive(true);
        stage.BroadcastMessage("ActivateAnimation", SendMessageOptions.DontRequireReceiver);
    }
}
