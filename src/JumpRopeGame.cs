using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The jump rope mini game. The rope turns round the frog; a tap makes the frog jump, and a jump
/// that is in the air when the rope passes the feet scores. A rope that hits the feet makes the
/// frog fall and costs a life; the third lost life ends the game. Every jump uses up some
/// endurance, which comes back over time, and a frog without endurance can not jump. Counted by
/// rope turns, a sequence of jump events (faster, slower, other direction, a fly to catch) comes
/// along, each announced a few turns before by an indicator. Every ten jumps the rope gets faster.
/// </summary>
public class JumpRopeGame : MiniGameManager
{
	public enum JumpEvent
	{
		None,
		SpeedUp,
		SlowDown,
		ChangeDirection,
		Fly
	}

	public enum Indicator
	{
		None,
		PayAttention
	}

	public enum PlayState
	{
		Idle,
		Play,
		Fallen,
		Pause,
		Stop,
		Exit
	}

	public static JumpRopeGame Instance;

	public PlayState CurrentPlayState = PlayState.Idle;

	public Transform Rope;
	public GameObject FlyPrefab;
	public AudioSource[] LandSounds = new AudioSource[0];
	public string AudioJump;
	public string AudioRopeHit;

	public List<JumpSequence> JumpSequences = new List<JumpSequence>();

	// Degrees per second at level 0 (half a turn per second) and the rise per level.
	public float RopeSpeed = 180f;
	public float RopeSpeedPerLevel = 30f;
	public float SpeedChangeFactor = 1.25f;
	public int JumpsPerLevel = 10;
	public int MaxLevel = 5;
	public float JumpTime = 0.7f;
	public float JumpEnduranceCost = 0.1f;
	public float EnduranceRecoveryPerSecond = 0.08f;
	public float StandUpTime = 2f;
	public int PointsPerJump = 10;
	public int PointsPerFly = 100;
	public float FlyStartX = 4f;

	private float ropeAngle;
	private int ropeDirection = 1;
	private float speedFactor = 1f;
	private int spinCount;
	private int jumpCount;
	private int missCounter;
	private float endurance = 1f;
	private float airborneUntil;
	private float standUpAt;
	private PlayState stateBeforePause = PlayState.Play;
	private int sequenceIndex;
	private JumpSequence nextEvent;
	private int nextEventSpin;
	private bool indicatorShown;
	private GameObject currentFly;

	public bool IsSpinning
	{
		get { return CurrentPlayState == PlayState.Play; }
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		if (CurrentPlayState == PlayState.Fallen && Time.time >= standUpAt)
		{
			CurrentPlayState = PlayState.Play;
		}
		if (CurrentPlayState != PlayState.Play)
		{
			return;
		}
		endurance = Mathf.Clamp01(endurance + EnduranceRecoveryPerSecond * Time.deltaTime);
		if (MiniGameJumpRopeGui.Instance != null)
		{
			MiniGameJumpRopeGui.Instance.SetEnduranceLevel(endurance);
		}
		if (Input.GetMouseButtonDown(0))
		{
			Jump();
		}
		TurnRope(Time.deltaTime);
	}

	#region MiniGameManager

	public override void StartGame()
	{
		Level = 0;
		ResetRound();
		missCounter = 0;
		jumpCount = 0;
		CurrentPlayState = PlayState.Idle;
		MiniGameController.Instance.ResetGUI();
		if (MiniGameJumpRopeGui.Instance != null)
		{
			MiniGameJumpRopeGui.Instance.ShowUi();
			MiniGameJumpRopeGui.Instance.SetPayAttentionLabel(false);
			MiniGameJumpRopeGui.Instance.SetEnduranceLevel(endurance);
		}
		FrogIk.Instance.Animator.SetBool(AnimatorParams.PlayJumpRopeHash, true);
		MiniGameController.Instance.StartMiniGameCounter();
	}

	public override void StartNewRound()
	{
		CurrentPlayState = PlayState.Play;
	}

	public override void PrepareForGameOverScreen()
	{
		DestroyFly();
		if (MiniGameJumpRopeGui.Instance != null)
		{
			MiniGameJumpRopeGui.Instance.SetPayAttentionLabel(false);
		}
	}

	public override void SecondChance()
	{
		missCounter = 0;
		endurance = 1f;
		stateBeforePause = PlayState.Play;
		CurrentPlayState = PlayState.Pause;
	}

	public override void ResumeGame(bool resume, bool enablePausePanel = true)
	{
		if (!resume)
		{
			if (CurrentPlayState == PlayState.Play || CurrentPlayState == PlayState.Fallen)
			{
				stateBeforePause = PlayState.Play;
				CurrentPlayState = PlayState.Pause;
				MiniGameController.Instance.ResumeTimer(false, false);
			}
			return;
		}
		if (CurrentPlayState == PlayState.Pause)
		{
			CurrentPlayState = stateBeforePause;
			MiniGameController.Instance.ResumeTimer(true, false);
		}
	}

	public override void ExitMiniGame()
	{
		CurrentPlayState = PlayState.Exit;
		DestroyFly();
		FrogIk.Instance.Animator.SetBool(AnimatorParams.PlayJumpRopeHash, false);
		if (MiniGameJumpRopeGui.Instance != null)
		{
			MiniGameJumpRopeGui.Instance.SetPayAttentionLabel(false);
			MiniGameJumpRopeGui.Instance.HideUi();
		}
		MiniGameController.Instance.ExitMinigame(Level);
		MiniGameController.Instance.SessionCoinCounter = 0;
		Level = 0;
	}

	public override bool IsPause()
	{
		return CurrentPlayState == PlayState.Pause;
	}

	public override bool IsStop()
	{
		return CurrentPlayState == PlayState.Stop;
	}

	public override bool IsPlay()
	{
		return CurrentPlayState == PlayState.Play || CurrentPlayState == PlayState.Fallen;
	}

	#endregion

	/// <summary>
	/// The frog jumps if it is standing and has the endurance for it.
	/// </summary>
	public void Jump()
	{
		if (CurrentPlayState != PlayState.Play || Time.time < airborneUntil)
		{
			return;
		}
		if (endurance < JumpEnduranceCost)
		{
			return;
		}
		endurance -= JumpEnduranceCost;
		airborneUntil = Time.time + JumpTime;
		FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartJumpUpHash);
		if (!string.IsNullOrEmpty(AudioJump))
		{
			SoundController.Instance.PlayOneShot(AudioJump, SoundController.SoundLayer.Frog);
		}
	}

	public void HitFly()
	{
		if (currentFly == null)
		{
			return;
		}
		JumpRopeFly fly = currentFly.GetComponent<JumpRopeFly>();
		if (fly != null && !string.IsNullOrEmpty(fly.AudioHit))
		{
			SoundController.Instance.PlayOneShot(fly.AudioHit, SoundController.SoundLayer.Fx);
		}
		MiniGameController.Instance.PlayHitAnimation(currentFly.transform.position, PointsPerFly);
		// The fly shrinks and removes itself.
		currentFly.SendMessage("ScaleObjectDown", SendMessageOptions.DontRequireReceiver);
		currentFly = null;
	}

	private void ResetRound()
	{
		ropeAngle = 0f;
		ropeDirection = 1;
		speedFactor = 1f;
		spinCount = 0;
		endurance = 1f;
		airborneUntil = 0f;
		sequenceIndex = 0;
		indicatorShown = false;
		ScheduleNextEvent();
	}

	// The rope angle is 0 at the top and 180 at the feet.
	private void TurnRope(float deltaTime)
	{
		float speed = (RopeSpeed + RopeSpeedPerLevel * Level) * speedFactor;
		float previous = ropeAngle;
		ropeAngle += speed * deltaTime;
		if (Rope != null)
		{
			Rope.localEulerAngles = new Vector3(ropeAngle * ropeDirection, 0f, 0f);
		}
		if (previous < 180f && ropeAngle >= 180f)
		{
			RopeAtFeet();
		}
		if (ropeAngle >= 360f)
		{
			ropeAngle -= 360f;
			spinCount++;
			OnSpin();
		}
	}

	private void RopeAtFeet()
	{
		if (Time.time < airborneUntil)
		{
			jumpCount++;
			MiniGameController.Instance.PlayHitAnimation(PointsPerJump * (Level + 1), false);
			TaskQuestController.Instance.CheckTask(TaskType.JumpTheRopeJump, 0, 1);
			if (jumpCount % JumpsPerLevel == 0 && Level < MaxLevel)
			{
				Level++;
			}
			return;
		}
		// The rope hits the feet: the frog falls the way the rope turns and stands up again.
		FrogIk.Instance.Animator.SetTrigger(ropeDirection > 0 ? AnimatorParams.StartJumpRopeFallFrontHash : AnimatorParams.StartJumpRopeFallBackHash);
		if (!string.IsNullOrEmpty(AudioRopeHit))
		{
			SoundController.Instance.PlayOneShot(AudioRopeHit, SoundController.SoundLayer.Fx);
		}
		missCounter++;
		MiniGameController.Instance.PlayMissAnimation(missCounter);
		if (missCounter >= 3)
		{
			CurrentPlayState = PlayState.Stop;
			return;
		}
		CurrentPlayState = PlayState.Fallen;
		standUpAt = Time.time + StandUpTime;
	}

	private void OnSpin()
	{
		if (nextEvent == null)
		{
			return;
		}
		if (!indicatorShown && nextEvent.Indicator != Indicator.None && spinCount >= nextEventSpin - nextEvent.IndicatorSpinCoutOffset)
		{
			indicatorShown = true;
			if (MiniGameJumpRopeGui.Instance != null)
			{
				MiniGameJumpRopeGui.Instance.SetPayAttentionLabel(true);
			}
		}
		if (spinCount < nextEventSpin)
		{
			return;
		}
		if (indicatorShown && MiniGameJumpRopeGui.Instance != null)
		{
			MiniGameJumpRopeGui.Instance.SetPayAttentionLabel(false);
		}
		indicatorShown = false;
		PlayEvent(nextEvent.JumpEvent);
		ScheduleNextEvent();
	}

	private void PlayEvent(JumpEvent jumpEvent)
	{
		switch (jumpEvent)
		{
			case JumpEvent.SpeedUp:
				speedFactor *= SpeedChangeFactor;
				break;
			case JumpEvent.SlowDown:
				speedFactor = Mathf.Max(1f, speedFactor / SpeedChangeFactor);
				break;
			case JumpEvent.ChangeDirection:
				ropeDirection = -ropeDirection;
				break;
			case JumpEvent.Fly:
				SpawnFly();
				break;
		}
	}

	// Takes the sequences set on the prefab in turn and starts over at the end; without any, a
	// random event comes every three to six turns, announced one turn before.
	private void ScheduleNextEvent()
	{
		if (JumpSequences != null && JumpSequences.Count > 0)
		{
			nextEvent = JumpSequences[sequenceIndex % JumpSequences.Count];
			sequenceIndex++;
		}
		else
		{
			nextEvent = new JumpSequence();
			nextEvent.SpinCountDiffToLastEvent = Random.Range(3, 7);
			nextEvent.JumpEvent = (JumpEvent)Random.Range(1, 5);
			nextEvent.Indicator = Indicator.PayAttention;
			nextEvent.IndicatorSpinCoutOffset = 1;
		}
		nextEventSpin = spinCount + Mathf.Max(1, nextEvent.SpinCountDiffToLastEvent);
	}

	private void SpawnFly()
	{
		if (FlyPrefab == null || currentFly != null)
		{
			return;
		}
		// The fly starts at one side at the frog's height and crosses to the other.
		int side = Random.value < 0.5f ? -1 : 1;
		Vector3 position = Player.Instance != null ? Player.Instance.transform.position : transform.position;
		position.x = FlyStartX * side;
		position.y += 1f;
		currentFly = Instantiate(FlyPrefab, position, Quaternion.identity) as GameObject;
		JumpRopeFly fly = currentFly.GetComponent<JumpRopeFly>();
		if (fly != null)
		{
			fly.FlyDirection = -side;
		}
	}

	private void DestroyFly()
	{
		if (currentFly != null)
		{
			Destroy(currentFly);
			currentFly = null;
		}
	}
}
