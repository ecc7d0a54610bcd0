using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "Remember it" quiz mini game. Each round the frog is dressed with other items behind closed
/// curtains; the curtains open and the player memorizes the look until the timer runs out (or skips
/// it). Then the curtains close and one question asks which item of one category the frog wore,
/// with two to four answers. A right answer scores (more with time left), a wrong answer or a
/// timeout costs a life, and the third lost life ends the game. Every few right answers the game
/// moves to the next stage: more changed items, more answers and less time to memorize. Each of
/// the four jokers can be used once per game. MG7_GUIManager runs the screens and timers.
/// </summary>
public class RememberItGame : MiniGameManager
{
	public enum PlayState
	{
		Idle,
		Remember,
		PlayerAnswering,
		Result,
		Pause,
		Stop,
		Exit
	}

	public enum QuestionCategories
	{
		Hat,
		Glasses,
		BodyColor,
		EyeColor
	}

	public enum RememberItJoker
	{
		FiftyFifty,
		Eckie,
		Time,
		Blur
	}

	public static RememberItGame Instance;

	public PlayState playState = PlayState.Idle;
	public bool _debug;

	public string SoundAnswerRightPath;
	public string SoundFlyInPath;
	public string SoundFlyOutPath;
	public string AudioCurtains;

	// Active while the curtains are closed and hide the frog.
	public GameObject Curtains;

	// Per stage: seconds to memorize, number of answers, number of items changed on the frog.
	public float[] SecondsToRememberPerStage = { 10f, 8f, 7f, 6f };
	public int[] AnswersPerStage = { 2, 3, 4, 4 };
	public int[] ChangedItemsPerStage = { 1, 2, 3, 4 };
	public int RightAnswersPerStage = 3;
	public int SecondsToAnswer = 10;
	public int PointsPerAnswer = 50;
	public float MinColorDeltaE = 12f;
	public float BlurPeekTime = 1.5f;

	private readonly List<RememberItJoker> usedJokers = new List<RememberItJoker>();
	private readonly List<Item> answers = new List<Item>();
	private readonly List<int> hiddenAnswers = new List<int>();
	private QuestionCategories questionCategory;
	private int rightAnswer;
	private int rightAnswersInStage;
	private int missCounter;
	private bool jokerUsed;
	private PlayState stateBeforePause = PlayState.Idle;
	private float rememberEndTime;
	private float rememberTimeLeft;
	private float pauseStartTime;
	private bool newRoundAfterPause;
	private bool startAfterPause;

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
		if (playState == PlayState.Remember && MG7_GUIManager.Instance != null)
		{
			MG7_GUIManager.Instance.SetTimerAndClock();
		}
	}

	#region MiniGameManager

	public override void StartGame()
	{
		// A restart drops whatever the last game still had running.
		StopAllCoroutines();
		Level = 0;
		missCounter = 0;
		rightAnswersInStage = 0;
		jokerUsed = false;
		usedJokers.Clear();
		playState = PlayState.Idle;
		MiniGameController.Instance.ResetGUI();
		MG7_GUIManager gui = MG7_GUIManager.Instance;
		gui.StopAllGuiTasks();
		gui.ResetGui();
		gui.SetAllJokerAvailable();
		gui.SetAllTimerVisibility(false);
		gui.SetAnswerGuiInvisible();
		gui.SetSecoundsToAnswer(SecondsToAnswer);
		SetCurtains(false);
		MiniGameController.Instance.StartMiniGameCounter();
	}

	public override void StartNewRound()
	{
		InitNextRound(0, true);
	}

	public override void PrepareForGameOverScreen()
	{
		StopAllCoroutines();
		MG7_GUIManager.Instance.StopAllGuiTasks();
		MG7_GUIManager.Instance.SetAllTimerVisibility(false);
		MG7_GUIManager.Instance.SetAnswerGuiInvisible();
	}

	public override void SecondChance()
	{
		missCounter = 0;
		newRoundAfterPause = true;
		playState = PlayState.Pause;
	}

	public override void ResumeGame(bool resume, bool enablePausePanel = true)
	{
		if (!resume)
		{
			if (playState == PlayState.Pause || playState == PlayState.Stop || playState == PlayState.Exit)
			{
				return;
			}
			stateBeforePause = playState;
			pauseStartTime = Time.time;
			rememberTimeLeft = Mathf.Max(0f, rememberEndTime - Time.time);
			playState = PlayState.Pause;
			MiniGameController.Instance.ResumeTimer(false, false);
			return;
		}

		if (playState != PlayState.Pause)
		{
			return;
		}
		MiniGameController.Instance.ResumeTimer(true, false);
		if (newRoundAfterPause)
		{
			newRoundAfterPause = false;
			playState = PlayState.Idle;
			MG7_GUIManager.Instance.StopAllGuiTasks();
			MG7_GUIManager.Instance.SetAllTimerVisibility(false);
			MG7_GUIManager.Instance.SetAnswerGuiInvisible();
			InitNextRound(0, true);
			return;
		}
		playState = stateBeforePause;
		if (playState == PlayState.Remember)
		{
			// The memorize clock restarts with the time that was left when the game was paused.
			StartRememberTimer(Mathf.Ceil(rememberTimeLeft));
		}
		else if (playState == PlayState.Idle && startAfterPause)
		{
			startAfterPause = false;
			ReadyToPlay();
		}
		else if (playState == PlayState.PlayerAnswering)
		{
			// The answer clock runs on wall time, so the paused seconds are given back.
			MG7_GUIManager.Instance.IncreaseAnswerTime(Time.time - pauseStartTime);
		}
	}

	public override void ExitMiniGame()
	{
		playState = PlayState.Exit;
		StopAllCoroutines();
		MG7_GUIManager.Instance.StopAllGuiTasks();
		ItemController.Instance.ReCustomize();
		SetCurtains(true);
		MiniGameController.Instance.ExitMinigame(Level);
		MiniGameController.Instance.SessionCoinCounter = 0;
		Level = 0;
	}

	public override bool IsPause()
	{
		return playState == PlayState.Pause;
	}

	public override bool IsStop()
	{
		return playState == PlayState.Stop;
	}

	public override bool IsPlay()
	{
		return playState == PlayState.Remember || playState == PlayState.PlayerAnswering || playState == PlayState.Result;
	}

	#endregion

	#region Rounds

	/// <summary>
	/// Dresses the frog for the next question behind the closed curtains. The memorize phase starts
	/// at once (after the delay) when startAtOnce is set, otherwise when the player taps the next
	/// question button (ReadyToPlay). Nothing happens once the game is over.
	/// </summary>
	public void InitNextRound(float delay, bool startAtOnce)
	{
		if (playState == PlayState.Stop || playState == PlayState.Exit)
		{
			return;
		}
		PrepareQuestion();
		if (playState == PlayState.Pause)
		{
			// The round was prepared during a pause: it waits there and starts on resume.
			stateBeforePause = PlayState.Idle;
			startAfterPause = startAtOnce;
			return;
		}
		playState = PlayState.Idle;
		if (startAtOnce)
		{
			StartCoroutine(ReadyToPlayAfter(delay));
		}
	}

	private IEnumerator ReadyToPlayAfter(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		ReadyToPlay();
	}

	public void ReadyToPlay()
	{
		if (playState != PlayState.Idle)
		{
			return;
		}
		playState = PlayState.Remember;
		SetCurtains(true);
		StartRememberTimer(GetStageValue(SecondsToRememberPerStage));
	}

	private void StartRememberTimer(float seconds)
	{
		rememberEndTime = Time.time + seconds;
		MG7_GUIManager.Instance.StartRememberTimer(seconds);
	}

	/// <summary>
	/// Called when the question screen opens: fills in the question and the answers and lets the
	/// player answer.
	/// </summary>
	public void QuestionGuiOpened()
	{
		MG7_GUIManager gui = MG7_GUIManager.Instance;
		gui.ResetGui();
		gui.SetSecoundsToAnswer(SecondsToAnswer);
		gui.SetQuestionAndLocalize(Localization.Get("Minigame.RememberIt.Question." + questionCategory));
		gui.SetNumberOfAnswers(answers.Count);
		for (int i = 0; i < answers.Count; i++)
		{
			gui.SetAnswers(i + 1, answers[i], questionCategory);
		}
		hiddenAnswers.Clear();
		playState = PlayState.PlayerAnswering;
		if (_debug)
		{
			DebugController.Log("RememberIt: question " + questionCategory + ", right answer " + rightAnswer);
		}
	}

	/// <summary>
	/// answer is 1 to 4, or -1 when the time ran out.
	/// </summary>
	public void PlayerAnswered(int answer)
	{
		if (playState != PlayState.PlayerAnswering)
		{
			return;
		}
		playState = PlayState.Result;
		MG7_GUIManager gui = MG7_GUIManager.Instance;
		bool isRight = answer == rightAnswer;
		gui.SetButtonResult(answer, isRight);
		if (isRight)
		{
			// Up to twice the points for an answer given at once, falling with the time used.
			float timeLeft = Mathf.Clamp01(gui.GetAnswerTimePercentageLeft());
			int points = Mathf.RoundToInt(PointsPerAnswer * (Level + 1) * (1f + timeLeft));
			MiniGameController.Instance.PlayHitAnimation(points, false);
			gui.ShowSparksAtAnswer(answer);
			if (!jokerUsed)
			{
				TaskQuestController.Instance.CheckTask(TaskType.RememberItWithoutJoker, 0, 1);
			}
			rightAnswersInStage++;
			if (rightAnswersInStage >= RightAnswersPerStage && Level < AnswersPerStage.Length - 1)
			{
				rightAnswersInStage = 0;
				Level++;
				if (Level == AnswersPerStage.Length - 1)
				{
					TaskQuestController.Instance.CheckTask(TaskType.RememberItFinalStage, 0, 1);
				}
			}
		}
		else
		{
			missCounter++;
			MiniGameController.Instance.PlayMissAnimation(missCounter);
			if (missCounter >= 3)
			{
				playState = PlayState.Stop;
			}
		}
		gui.HideQuestionGui(playState != PlayState.Stop);
	}

	private void PrepareQuestion()
	{
		int numberOfAnswers = GetStageValue(AnswersPerStage);
		List<QuestionCategories> categories = new List<QuestionCategories>();
		foreach (QuestionCategories category in System.Enum.GetValues(typeof(QuestionCategories)))
		{
			if (ItemController.Instance.GetItemListByCategory(GetItemCategory(category)).Count >= numberOfAnswers)
			{
				categories.Add(category);
			}
		}
		answers.Clear();
		rightAnswer = -1;
		if (categories.Count == 0)
		{
			DebugController.LogWarning("RememberIt: no item category has " + numberOfAnswers + " items");
			return;
		}
		Helpers.Shuffle(categories);
		int changedItems = Mathf.Clamp(GetStageValue(ChangedItemsPerStage), 1, categories.Count);
		List<QuestionCategories> changed = categories.GetRange(0, changedItems);
		List<Item> worn = new List<Item>();
		foreach (QuestionCategories category in changed)
		{
			int currentID = GetCurrentItemID(category);
			List<Item> picked = ItemController.Instance.GetListOfRandomItemsOfCategory(GetItemCategory(category), 1, new int[] { currentID }, MinColorDeltaE);
			Item item = picked.Count > 0 ? picked[0] : ItemController.Instance.GetItemByID(currentID);
			PutOn(category, item);
			worn.Add(item);
		}
		int asked = Random.Range(0, changed.Count);
		questionCategory = changed[asked];
		Item rightItem = worn[asked];
		answers.AddRange(ItemController.Instance.GetListOfRandomItemsOfCategory(GetItemCategory(questionCategory), numberOfAnswers - 1, new int[] { rightItem.ID }, MinColorDeltaE));
		int position = Random.Range(0, answers.Count + 1);
		answers.Insert(position, rightItem);
		rightAnswer = position + 1;
	}

	private static ItemCategory GetItemCategory(QuestionCategories category)
	{
		switch (category)
		{
			case QuestionCategories.Hat:
				return ItemCategory.Hat;
			case QuestionCategories.Glasses:
				return ItemCategory.Glasses;
			case QuestionCategories.BodyColor:
				return ItemCategory.CustomizeColor;
			default:
				return ItemCategory.CustomizeEyeColor;
		}
	}

	private static int GetCurrentItemID(QuestionCategories category)
	{
		switch (category)
		{
			case QuestionCategories.Hat:
				return ItemController.Instance.GetCurrentCustomizationHatID();
			case QuestionCategories.Glasses:
				return ItemController.Instance.GetCurrentCustomizationGlassesID();
			case QuestionCategories.BodyColor:
				return ItemController.Instance.GetCurrentCustomizationColorID();
			default:
				return ItemController.Instance.GetCurrentCustomizationEyeColorID();
		}
	}

	// Only a preview: the player's own look comes back with ItemController.ReCustomize at exit.
	private static void PutOn(QuestionCategories category, Item item)
	{
		if (item == null)
		{
			return;
		}
		switch (category)
		{
			case QuestionCategories.Hat:
				ItemController.Instance.CustomizeHatPreview(item);
				break;
			case QuestionCategories.Glasses:
				ItemController.Instance.CustomizeGlassesPreview(item);
				break;
			case QuestionCategories.BodyColor:
				ItemController.Instance.CustomizeBodyColorPreview(item);
				break;
			default:
				ItemController.Instance.CustomizeEyeColorPreview(item);
				break;
		}
	}

	private T GetStageValue<T>(T[] values)
	{
		return values[Mathf.Clamp(Level, 0, values.Length - 1)];
	}

	/// <summary>
	/// Opens (true) or closes (false) the curtains in front of the frog.
	/// </summary>
	public void SetCurtains(bool open)
	{
		if (Curtains != null && Curtains.activeSelf == open)
		{
			Curtains.SetActive(!open);
			if (!string.IsNullOrEmpty(AudioCurtains))
			{
				SoundController.Instance.PlayOneShot(AudioCurtains, SoundController.SoundLayer.Fx);
			}
		}
	}

	#endregion

	#region Jokers

	public bool IsJokerAvailable(RememberItJoker joker)
	{
		return !usedJokers.Contains(joker);
	}

	public void UseJoker(RememberItJoker joker)
	{
		if (!IsJokerAvailable(joker) || playState != PlayState.PlayerAnswering)
		{
			return;
		}
		usedJokers.Add(joker);
		jokerUsed = true;
		MG7_GUIManager gui = MG7_GUIManager.Instance;
		gui.SetJokerAvailable(joker, false);
		switch (joker)
		{
			case RememberItJoker.FiftyFifty:
				// Half of the answers go, all of them wrong ones: 4 answers keep 2, 3 and 2 answers lose 1.
				List<int> wrong = GetVisibleWrongAnswers();
				Helpers.Shuffle(wrong);
				int toHide = (answers.Count) / 2;
				for (int i = 0; i < toHide && i < wrong.Count; i++)
				{
					hiddenAnswers.Add(wrong[i]);
					gui.HideAnswer(wrong[i]);
				}
				break;
			case RememberItJoker.Eckie:
				// Eckie is sure to the degree of the assurance and names the right answer that often.
				float assurance = Random.Range(0.25f, 1f);
				int hint = rightAnswer;
				List<int> others = GetVisibleWrongAnswers();
				if (others.Count > 0 && Random.value > assurance)
				{
					hint = others[Random.Range(0, others.Count)];
				}
				gui.SetJokerEckieAnswer(hint, assurance);
				break;
			case RememberItJoker.Time:
				gui.ResetTime();
				break;
			case RememberItJoker.Blur:
				StartCoroutine(Peek());
				break;
		}
	}

	// The curtains open for a moment; the answer time used for the look is given back.
	private IEnumerator Peek()
	{
		SetCurtains(true);
		MG7_GUIManager.Instance.IncreaseAnswerTime(BlurPeekTime);
		yield return new WaitForSeconds(BlurPeekTime);
		if (playState != PlayState.Exit)
		{
			SetCurtains(false);
		}
	}


	private List<int> GetVisibleWrongAnswers()
	{
		List<int> wrong = new List<int>();
		for (int i = 1; i <= answers.Count; i++)
		{
			if (i != rightAnswer && !hiddenAnswers.Contains(i))
			{
				wrong.Add(i);
			}
		}
		return wrong;
	}

	#endregion
}
