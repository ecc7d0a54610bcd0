/*
 * Runs a timed memory pairs mini-game. It loads a card prefab and builds a grid that grows with
 * the level. Each sprite is dealt to two cards, and matches are checked as cards report taps back
 * through CheckRotatedCard. InitGameStartCounter deals a board, then timed Invokes slide the cards
 * in, turn them face down and call StartNewRound, which starts the clock and sets WaitingForTap.
 * Update counts down only in the two waiting states, and on timeout it records a miss and either
 * stops or deals again. Clearing a board carries the remaining time forward, raises the level and
 * loops back through MoveAllCardsOutOfScene to InitGameStartCounter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Enums;

public class MiniGameMemoryController : MiniGameManager
{

	//Prefabs
	private GameObject Card;
	/// <summary>
	/// Duration in seconds of the punch-scale tween on the score counter or timer when a bonus card
	/// is matched.
	/// </summary>
	private float timeForPunshTween = 2f;
	/// <summary>
	/// Seconds left in the round, recomputed each frame by SetTimerAndClock; it is copied into
	/// bonusTime when a board is cleared.
	/// </summary>
	private float timeToPlay;

	//Audio
	public string AudioCardMovement, AudioCardShuffle, AudioCardShake, AudioCardTurn,	AudioCardTurnBack, AudioCardFinishedRound, AudioClockStarted, 
				  AudioClockTick1, AudioClockTick2, AudioClockFinished, AudioExtraCoins, AudioExtraTime, AudioCardSwitch, 
				  AudioXRayStart, AudioXRayEnd;

	//FX
	public GameObject TimeBonusFx;

	/// <summary>
	/// Drives Update and the delayed callbacks. The countdown runs only in WaitingForTap and
	/// WaitingForTapCheck, and SetWaitingForTap never leaves Pause.
	/// </summary>
	public enum PlayState {
		Init,
		InitTimer,
		InitCards,
		WaitingForTap,
		WaitingForTapCheck,
		Play,
		Pause,
		Miss,
		Stop
	};

	// Game possibly variables
	private int level, coinCounter, missCounter, chainCounter; // GameValues
	/// <summary>
	/// sessionTime is the Time.time at which the clock started, and sessionTimer is the allowed
	/// number of seconds. The round times out once Time.time - sessionTime exceeds sessionTimer.
	/// bonusTime is the leftover time carried into the next board.
	/// </summary>
	private float sessionTime, sessionTimer, bonusTime; // Timer
	private MiniGameMemoryCard[] cards; // Cards
	/// <summary>
	/// Base seconds per board before any carried-over bonus time or time-bonus card is added.
	/// </summary>
	private float startTime = 30f;

	// card values and items
	public UIAtlas ItemAtlas;
	/// <summary>
	/// Sprite names usable as card faces, indexed by pair id: two cards with Index k both show
	/// cardSprites[k].
	/// </summary>
	private BetterList<string> cardSprites; 
	/// <summary>
	/// Working copy that SortSpriteListByRandom draws from without replacement while shuffling.
	/// </summary>
	private List<string> tmpCardSprites;
	private List<string> newCardSpriteList;
	private int randomSpriteNumber;
	private int cardCount = 8;
	private UnityEngine.Vector2 completePlaySizeStatic = new UnityEngine.Vector2(350f,450f);
	/// <summary>
	/// x is the number of cards along y and y is the number along x, so level 0 has 4 × 3 = 12
	/// cards, three across. Levels 1 to 3 give 20, 30 and 42 cards, all even, so every pair id is
	/// dealt exactly twice.
	/// </summary>
	private UnityEngine.Vector2 rowToColumnLevel0 = new UnityEngine.Vector2(4f,3f); 
	private UnityEngine.Vector2 rowToColumnLevel1 = new UnityEngine.Vector2(5f,4f);
	private UnityEngine.Vector2 rowToColumnLevel2 = new UnityEngine.Vector2(6f,5f); 
	private UnityEngine.Vector2 rowToColumnLevel3 = new UnityEngine.Vector2(7f,6f);
	private Vector3 spriteSize;
	private Vector3 startPosition;
	/// <summary>
	/// tmpRandomNumbers holds the pair ids still to be dealt. Each id appears twice and is removed
	/// as it is dealt.
	/// </summary>
	private int[] randomNumbers;
	private List<int> tmpRandomNumbers;
	/// <summary>
	/// Spacing between card centres. SetSpriteSizeAndPosition overwrites it as sprite width plus
	/// 10.
	/// </summary>
	private float cardOffset = 10f;
	private int randomNumber;

	// tap and turn checking
	private int tmpCardTappedNumber;
	/// <summary>
	/// Count of cards in solved pairs. The board is cleared when it equals cardCount.
	/// </summary>
	private int totalCardTappedNumber;
	/// <summary>
	/// The *Index fields hold pair ids, which are compared to detect a match. The *Number fields
	/// hold grid positions, used to index cards.
	/// </summary>
	private int firstCardIndex;
	private int firstCardNumber;
	private int secondCardIndex;
	private int secondCardNumber;
	/// <summary>
	/// Delays before accepting the next tap: after a normal turn, after an X-ray match (the length
	/// of the reveal), and the slide-in or slide-out tween time.
	/// </summary>
	private float waitingForTapTime = 0.05f;
	private float waitingForSpecialXRay = 3f;
	private float waitingForCardMovement = 0.8f;

	/// <summary>
	/// Elapsed time and time budget captured on pause, so the paused span can be removed from the
	/// clock on resume.
	/// </summary>
	private float saveSessionTime;
	private float saveSessionTimer;

	/// <summary>
	/// Last whole second for which a clock sound was played, so each tick sounds once per second.
	/// </summary>
	private int playSoundSec;
	public MiniGameMemoryController.PlayState playState;

	/// <summary>
	/// Card objects found by tag after a board is built; they are hidden and shown on pause and
	/// resume.
	/// </summary>
	private GameObject[] memoryCards;

	private bool isInTutorialMode;
	/// <summary>
	/// While true, the next InitGameStartCounter resets level, misses and coins. ResetAllCards sets
	/// it from its restartGame argument.
	/// </summary>
	private bool firstStart = true;
	/// <summary>
	/// Cleared by the first mismatch or the first match, so the first-match task is reported only
	/// when no mismatch came before it.
	/// </summary>
	private bool checkIfFirstTryIsSuccessfull = true;
	void Awake ()
	{
		// The prefab is loaded once here and cloned by InitCard for every card on every board.
		Card = Resources.Load ("Prefabs/MiniGames/MiniGameMemoryCard") as GameObject;
	}

	void Update ()
	{
		switch (playState) {
		case MiniGameMemoryController.PlayState.Init:
			break;
		case MiniGameMemoryController.PlayState.InitTimer:
			break;
		case MiniGameMemoryController.PlayState.InitCards:
			break;
		case MiniGameMemoryController.PlayState.Play:
			break;
		case MiniGameMemoryController.PlayState.WaitingForTap:
			// In tutorial mode the clock does not run until the first card is tapped (see
			// CheckRotatedCard).
			if (!isInTutorialMode) {
				// GameTimer
				if (Time.time - sessionTime <= sessionTimer) {
					SetTimerAndClock ();
				} else {// Miss
					// Pre-increment records the miss first. missCounter is set to 2 at every start
					// and second chance, so one timeout reaches 3 and stops the game.
					MiniGameController.Instance.PlayMissAnimation (++missCounter);
					PlayRandomCardSetLosed ();
					// Deactivating the object also stops Update from counting; StartNewRound
					// reactivates it.
					gameObject.SetActive (false);
					if (missCounter == 3) {
						playState = MiniGameMemoryController.PlayState.Stop;
						// ResetAllCards(true) also sets firstStart, so the next deal starts again
						// from level 0.
						ResetAllCards (true);
					} else {
						playState = MiniGameMemoryController.PlayState.InitCards;
						ResetAllCards (false);
						Invoke ("InitGameStartCounter", 1.3f);
					}
				}
			}
			break;
		case MiniGameMemoryController.PlayState.WaitingForTapCheck:
			// GameTimer
			if (!isInTutorialMode && (Time.time - sessionTime <= sessionTimer)) {
				SetTimerAndClock ();
			}
			break;
		case MiniGameMemoryController.PlayState.Stop:
			break;
		}
	}

	#region GameControll

	public override void StartGame ()
	{
		MiniGameMemoryGUIHandler.Instance.Recenter ();
		InitValues ();
	}

	private void InitValues ()
	{
		gameObject.SetActive (true);
		playState = MiniGameMemoryController.PlayState.Init;
		MiniGameGui.Instance.SetTimer (30);

		if (firstStart) {
			// New players are placed in tutorial mode while their high score for this game is
			// below 200.
			if(HighScoreController.Instance.GetHighScore(MiniGame.Memory) < 200)
			{
				isInTutorialMode = true;
			}
			Walker.Instance.JumpOutOfScene (-1, true, -4f);
			// The first start waits 1 second before dealing; a restart deals at once after
			// destroying the old cards.
			SetMiniGameController (1f);
		} else {
			ResetAllCards ();
			SetMiniGameController (0f);
		}
	}

	public void SetMiniGameController (float delay)
	{
		//Set Statics for Lifes and Statics
		MiniGameController.Instance.ResetGUI();
		MiniGameController.Instance.ResetLifes();  
		// Two misses are preset, leaving room for a single timeout before missCounter reaches 3.
		missCounter = 2;
		Invoke ("InitGameStartCounter", delay);
	}

	private void InitGameStartCounter ()
	{
		playState = MiniGameMemoryController.PlayState.InitCards;
		// The card pool is rebuilt from the atlas on every deal, so the filtering below is
		// repeated each board.
		cardSprites = ItemAtlas.GetListOfSprites ();
		BetterList<string> removeables = new BetterList<string> ();
		// remove unneeded sprites for randomizer
		for (int i = 0; i < cardSprites.size; i++) {
			// Excludes UI and special sprites from the ordinary card faces. The coin, glasses and
			// time sprites are looked up separately below and inserted deliberately.
			if ( cardSprites [i].Contains ("ScrollBack") ||
				 cardSprites [i].Contains ("bodycolors") ||
				 cardSprites [i].Contains ("tabItem") ||
				 cardSprites [i].Contains ("itemtab") ||
				 cardSprites [i].Contains ("ribbon") ||
				 cardSprites [i].Contains ("iconLock") ||
				 cardSprites [i].Contains ("iconCrossSign") ||
				 cardSprites [i].Contains ("memory_coin") ||
				 cardSprites [i].Contains ("memory_time") ||
				 cardSprites [i].Contains ("memory_wasp") ||
				 cardSprites [i].Contains ("future_glasses") ||
				 cardSprites [i].Contains ("Icon_Potion") ||
				 cardSprites [i].Contains ("quest_visit_daytime") ||
				 cardSprites [i].Contains ("iconShopSponge00") ||
				 cardSprites [i].Contains ("iconShopSponge01") ||
				 cardSprites [i].Contains ("iconShopSponge03") ||
				 cardSprites [i].Contains ("iconShopSponge04") ||
				 cardSprites [i].Contains ("Icon_Set_Ordinary_Big_04") ||
				 cardSprites [i].Contains ("Icon_Set_Rocky_Big_01") ||
				 cardSprites [i].Contains ("buttonViolett") ||
				 cardSprites[i].Contains ("Icon_Set_Fun_Big_01")
			)			
			{
				removeables.Add (cardSprites [i]);
			}
		}
		for (int i = 0; i < removeables.size; i++) {
			cardSprites.Remove (removeables [i]);
		}
		string memory_coin = string.Empty;
		string future_glasses = string.Empty;
		string memory_time = string.Empty;
		// Finds the three special sprites by substring. If several names match, the last one in
		// atlas order wins.
		for (int i = 0; i < ItemAtlas.GetListOfSprites ().size; i++) {
			if (ItemAtlas.GetListOfSprites () [i].Contains ("memory_coin")) {
				memory_coin = ItemAtlas.GetListOfSprites () [i];
			} 
			if (ItemAtlas.GetListOfSprites () [i].Contains ("future_glasses")) {
				future_glasses = ItemAtlas.GetListOfSprites () [i];
			}
			if (ItemAtlas.GetListOfSprites () [i].Contains ("memory_time")) {
				memory_time = ItemAtlas.GetListOfSprites () [i];
			} 
		}

		// init some values
		tmpCardTappedNumber = 0;
		totalCardTappedNumber = 0;
		firstCardIndex = 0;
		firstCardNumber = 0;
		secondCardIndex = 0;
		secondCardNumber = 0;
		// The previous round's remaining time is added before bonusTime is cleared; reversing
		// these two lines would drop the carry-over. For example, clearing a board with 12.4 s
		// left gives the next board 42.4 s.
		sessionTimer = startTime + bonusTime;
		bonusTime = 0f;
		// Check if is new game
		if (firstStart) {
			level = 0;					// level of the game
			missCounter = 2; 			// missCounter of the game
			coinCounter = 0;
		} else {
			// This runs before cardCount is changed below, so the cards of the previous board size
			// are destroyed.
			ResetAllCards (false);
		}

		// GameBoard
		if (level < 2) {
			cardCount = (int)(rowToColumnLevel0.x * rowToColumnLevel0.y);
			InitAllCards (0);
		} else if (level < 4) {
			cardCount = (int)(rowToColumnLevel1.x * rowToColumnLevel1.y);
			InitAllCards (1);	
		} else if (level < 6) {
			cardCount = (int)(rowToColumnLevel2.x * rowToColumnLevel2.y);
			InitAllCards (2);
		} else if (level >= 6) {
			cardCount = (int)(rowToColumnLevel3.x * rowToColumnLevel3.y);
			InitAllCards (3);
		}

		// Builds pair ids 0,0,1,1,2,2,…. For example, 12 cards give ids 0 to 5, each twice; even i
		// maps to i/2 and odd i to (i-1)/2.
		tmpRandomNumbers = new List<int> ();
		for (int i = 0; i < cardCount; i++) {
			if (i % 2 == 0) {
				if (i == 0) {
					tmpRandomNumbers.Add (i);
				} else {
					tmpRandomNumbers.Add (i / 2);
				}
			} else {
				if (i == 1) {
					tmpRandomNumbers.Add (i - 1);
				} else {
					tmpRandomNumbers.Add ((i - 1) / 2);
				}
			}
		}

		tmpCardSprites = new List<string>();
		for(int i = 0; i < cardSprites.size; i++)
		{
			tmpCardSprites.Add(cardSprites[i]);
		}

		newCardSpriteList = new List<string>();
		// Each call moves one random sprite into newCardSpriteList, so cardSprites.size calls
		// produce a full random permutation with no repeats.
		for(int i = 0; i < cardSprites.size; i++)
		{
			SortSpriteListByRandom();
		}

		for(int i = 0; i < cardSprites.size; i++)
		{
			cardSprites[i] = newCardSpriteList[i];
		}
		

		// chance if coins are on menu
		if (UnityEngine.Random.value > 0.5f) {
			cardSprites [0] = memory_coin;
		}
		// random chance if magnifier is on the menu
		if (UnityEngine.Random.value > 0.25f + level / 10f) {
			cardSprites [2] = future_glasses;
		}
		// random chance for icon_hourglass
		if (UnityEngine.Random.value > 0.25f + level / 15f) {
			cardSprites [3] = memory_time;
		}

		for(int i = 0; i < cardCount; i++)
		{
			InitSpritesAndIndicesToCards(i);
		}

		MoveAllCardsToScene ();
		// HideAllCards runs at 1.8 s. Even the last of 42 cards has finished sliding by then (0.82
		// s delay + 0.8 s tween). Play begins at 4 s.
		Invoke("HideAllCards", waitingForCardMovement + 1f);
		Invoke ("StartNewRound", 4.0f);
		firstStart = false;
	}

	/// <summary>
	/// Inits all cards. Levelbasics.
	/// </summary>
	private void InitAllCards (int currentLevel)
	{
		// For each index, the column is i divided by the cards per column and the row is i modulo
		// that count. Because InitCard takes (index, column, row) but is called with (i, row,
		// column), i % n ends up driving x and i / n driving y.
		int column = 0;
		int row = 0;
		// The old array is discarded here, not destroyed; ResetAllCards must already have removed
		// the previous cards.
		cards = null;
		cards = new MiniGameMemoryCard[cardCount];
		switch (currentLevel) {
		case 0:
			SetSpriteSizeAndPosition (rowToColumnLevel0);
			for (int i = 0; i < cardCount; i++) {
				if (i < 3) {
					column = 0;
				} else if (i < 6) {
					column = 1;
				} else if (i < 9) {
					column = 2;
				} else if (i < 12) {
					column = 3;
				}
				if (i % 3 == 0) {
					row = 0;
				} else if (i % 3 == 1) {
					row = 1;
				} else if (i % 3 == 2) {
					row = 2;
				} 
				InitCard (i, row, column);

			}
			break;
		case 1:
			SetSpriteSizeAndPosition (rowToColumnLevel1);
			for (int i = 0; i < cardCount; i++) {
				if (i < 4) {
					column = 0;
				} else if (i < 8) {
					column = 1;
				} else if (i < 12) {
					column = 2;
				} else if (i < 16) {
					column = 3;
				} else if (i < 20) {
					column = 4;
				}
				if (i % 4 == 0) {
					row = 0;
				} else if (i % 4 == 1) {
					row = 1;
				} else if (i % 4 == 2) {
					row = 2;
				} else if (i % 4 == 3) {
					row = 3;
				}
				InitCard (i, row, column);
			}
			break;
		case 2:
			SetSpriteSizeAndPosition (rowToColumnLevel2);
			for (int i = 0; i < cardCount; i++) {
				if (i < 5) {
					column = 0;
				} else if (i < 10) {
					column = 1;
				} else if (i < 15) {
					column = 2;
				} else if (i < 20) {
					column = 3;
				} else if (i < 25) {
					column = 4;
				} else if (i < 30) {
					column = 5;
				}
				if (i % 5 == 0) {
					row = 0;
				} else if (i % 5 == 1) {
					row = 1;
				} else if (i % 5 == 2) {
					row = 2;
				} else if (i % 5 == 3) {
					row = 3;
				} else if (i % 5 == 4) {
					row = 4;
				}
				InitCard (i, row, column);
			}
			break;
		case 3:
			SetSpriteSizeAndPosition (rowToColumnLevel3);
			for (int i = 0; i < cardCount; i++) {
				if (i < 6) {
					column = 0;
				} else if (i < 12) {
					column = 1;
				} else if (i < 18) {
					column = 2;
				} else if (i < 24) {
					column = 3;
				} else if (i < 30) {
					column = 4;
				} else if (i < 36) {
					column = 5;
				} else if (i < 42) {
					column = 6;
				}
				if (i % 6 == 0) {
					row = 0;
				} else if (i % 6 == 1) {
					row = 1;
				} else if (i % 6 == 2) {
					row = 2;
				} else if (i % 6 == 3) {
					row = 3;
				} else if (i % 6 == 4) {
					row = 4;
				} else if (i % 6 == 5) {
					row = 5;
				}
				InitCard (i, row, column);
			}
			break;
		}
		// Only active objects with this tag are found, so this must run after the cards have been
		// created.
		memoryCards = GameObject.FindGameObjectsWithTag ("MemoryCard");
	}

	/// <summary>
	/// sprite to scene
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="column">Column.</param>
	/// <param name="row">Row.</param>
	private void InitCard (int index, int column, int row)
	{	
		// Each card is created 800 units left of its grid spot and face-down (rotated 180° about
		// y). MoveAllCardsToScene slides it into place.
		GameObject _GO = NGUITools.AddChild(MiniGameMemoryGUIHandler.Instance.gameObject , Card);
		cards[index] = _GO.GetComponent<MiniGameMemoryCard>();
		cards[index].Manager = this;
		// CardNumber is the card's position in cards. Its pair id (Index) is assigned later in
		// InitSpritesAndIndicesToCards.
		cards[index].CardNumber = index;
		cards[index].isSolved = false;
		cards[index].name = "MemoryCard" + index;
		cards[index].transform.localPosition = new Vector3 (startPosition.x - 800 + column * cardOffset,startPosition.y - cardOffset * row, cards[index].transform.position.z);
		cards[index].EndPosition = new Vector3 (cards[index].StartPosition.x, cards[index].StartPosition.y, cards[index].StartPosition.z);

		cards[index].GetComponent<MiniGameMemoryCard> ().SetSizeOfAllComponents(spriteSize);

		// Rotation initialisation
		cards [index].transform.eulerAngles = new Vector3 (0f, 180f, 0f);
	}

	private void SortSpriteListByRandom()
	{
		// Random.Range with int arguments excludes the upper bound, so any remaining entry can be
		// picked.
		randomSpriteNumber = UnityEngine.Random.Range(0,tmpCardSprites.Count);
		newCardSpriteList.Add(tmpCardSprites[randomSpriteNumber]);
		tmpCardSprites.RemoveAt(randomSpriteNumber);
	}

	private void InitSpritesAndIndicesToCards(int index)
	{
		// Picks a remaining pair id at random and removes it, so the pairs are scattered across
		// the grid. A card whose sprite is special also receives its special type here.
		randomNumber = UnityEngine.Random.Range(0,tmpRandomNumbers.Count);
		cards[index].Index = tmpRandomNumbers[randomNumber];
		if (cardSprites [tmpRandomNumbers[randomNumber]].Contains ("memory_coin")) {
			cards [index].SetReward (RewardType.Coins, 4);
			cards [index].SetSpecial (MiniGameMemoryCard.SpecialCard.Bonus);
		}

		if (cardSprites [tmpRandomNumbers[randomNumber]].Contains ("future_glasses")) {
			cards [index].SetSpecial (MiniGameMemoryCard.SpecialCard.XRay);
		}

		if (cardSprites [tmpRandomNumbers[randomNumber]].Contains ("memory_time")) {
			cards [index].SetSpecial (MiniGameMemoryCard.SpecialCard.TimeBonus);
		}
		cards[index].SetSpriteName(cardSprites[tmpRandomNumbers[randomNumber]]);
		tmpRandomNumbers.RemoveAt(randomNumber);
	}

	private void MoveAllCardsToScene ()
	{
		float newPosition;
		// The stagger is i × 0.02 s, so later cards start later. For 12 cards, the last starts
		// after 0.22 s.
		for (int i = cardCount - 1; i > -1; i--) {
			newPosition = cards[i].transform.localPosition.x + 800f;
			iTween.MoveTo (cards [i].gameObject, iTween.Hash (
							"delay", i * 0.02f,
							"x", newPosition,
							"isLocal", true,
							"easetype", iTween.EaseType.easeOutBack,
							"looptype", iTween.LoopType.none,
							"time", waitingForCardMovement));
		}
		SoundController.Instance.PlayOneShot (AudioCardMovement);
	}

	private void HideAllCards ()
	{
		// hide all cards
		for (int i = 0; i < cardCount; i++) {
			cards [i].InitStartRotation ();
		}
		SoundController.Instance.PlayOneShot (AudioCardShuffle);
	}

	private void SetSpriteSizeAndPosition ( UnityEngine.Vector2 rowToColumnLevel)
	{
		// Width is the play area width divided by the cards across, plus Level. For example, level
		// 0 gives 350 / 3 ≈ 116.7 plus Level. The start x centres the row of cards on screen.
		spriteSize.x = (completePlaySizeStatic.x / (rowToColumnLevel.y)) + (float)Level;
		spriteSize.y = spriteSize.x;
		spriteSize.z = 1f;
		cardOffset = spriteSize.x + 10f;
		startPosition.x = UIHelper.Instance.GetWidth()/2f - ((rowToColumnLevel.y * cardOffset - 0.01f) / 2 )+ spriteSize.x / 2;
		startPosition.y = UIHelper.Instance.GetHeight()/2f + 160f - spriteSize.y / 2;
	}

	private void SetTimerAndClock ()
	{
		// Remaining time is the budget minus the elapsed time. The cast truncates, so 9.7 s shows
		// 9.
		timeToPlay = (sessionTimer - (Time.time - sessionTime));
		MiniGameGui.Instance.SetTimer ((int)timeToPlay);
		
		
		if (playSoundSec != (int)timeToPlay) {
			playSoundSec = (int)timeToPlay;
			
			// Ticks alternate for seconds 9 down to 1: even seconds play Tick1 and odd seconds
			// play Tick2. A single finished sound plays once the truncated value drops below 1.
			if (playSoundSec < 10 && playSoundSec >= 1) {
				if (playSoundSec % 2 == 0) {
					SoundController.Instance.PlayOneShot (AudioClockTick1);
				} else {
					SoundController.Instance.PlayOneShot (AudioClockTick2);
				}
			}

			if (playSoundSec < 1) {
				SoundController.Instance.PlayOneShot (AudioClockFinished);
			}
		}
	}

	public override void StartNewRound ()
	{
		// Init round Variable
		chainCounter = 0;
		
		// Start New Value Settings for Cards
		gameObject.SetActive (true);
		// Activate pause button for this session
		FirstThreeMinutesGuiController.Instance.MinigamePauseButton.SetActive (true);

		// The tutorial is forced the first time this game is ever played, recorded in PlayerPrefs,
		// and also when InitValues selected it. It stays on until the first card tap.
		if (isInTutorialMode || PlayerPrefs.GetInt ("TutorialMemorySeen", 0) == 0) {
			PlayerPrefs.SetInt ("TutorialMemorySeen", 1);
			isInTutorialMode = true;
			StartCoroutine (ShowRandomFingerAndCycle());
		}

		// Tap and Real time is only on output when its not in Tutorial!
		if (!isInTutorialMode) {
			// Initialize Time
			sessionTime = Time.time;
			// Audio
			SoundController.Instance.PlayOneShot (AudioClockStarted);
		}
		// Set playState to WaitingForTap
		playState = MiniGameMemoryController.PlayState.WaitingForTap;
	}

	/// <summary>
	/// Resets misses to 2 and deals a fresh board at the current level without resetting the score.
	/// firstStart is false, so the old cards are destroyed first.
	/// </summary>
	public override void SecondChance ()
	{
		missCounter = 2;
		firstStart = false;
		InitGameStartCounter ();
	}
	#endregion

	#region GameLogikAndChecking

	public override void PrepareForGameOverScreen ()
	{
	}

	/// <summary>
	/// Points the finger at one of cards 0–4 every 2 seconds by restarting itself. The chain ends
	/// once the first tap clears isInTutorialMode.
	/// </summary>
	IEnumerator ShowRandomFingerAndCycle()
	{
		if (isInTutorialMode) {
			int randomCard = UnityEngine.Random.Range (0, 5);
			Vector3 fingerOffset = new Vector3(30f, -20f, -4f);
			Vector3 pos = cards[randomCard].transform.localPosition + fingerOffset;
			FingerAnimationController.Instance.ShowFingerAnimationForMinigame(0, pos);
			yield return new WaitForSeconds(2f);
			StartCoroutine (ShowRandomFingerAndCycle());
		}
	}

	/// <summary>
	/// Called by a card after it is turned, with its pair id (index) and grid position (cardN). The
	/// first call stores the card; the second compares pair ids.
	/// </summary>
	public void CheckRotatedCard (int index, int cardN)
	{
		SoundController.Instance.PlayOneShot (AudioCardTurn);
		playState = MiniGameMemoryController.PlayState.WaitingForTapCheck;
		// finished when tapped two cards
		if (++tmpCardTappedNumber == 2) {
			// first solution only in first try
			secondCardIndex = index;
			secondCardNumber = cardN;

			if (firstCardIndex == secondCardIndex) {
				if (checkIfFirstTryIsSuccessfull) {
					TaskQuestController.Instance.CheckTask(TaskType.MemoryFirstMatch, 0, 1);
					checkIfFirstTryIsSuccessfull = false;
				}
				// show cards solved
				cards [firstCardNumber].isSolved = true;
				cards [secondCardNumber].isSolved = true;
				totalCardTappedNumber += 2;

				// add to Coin and points by checking GameLevel
				int addedScore = GetCoinsForLevel();

				bool isSpecialCardFound = false;
				// Check If Picked Card is a specialCard 
				// Set Special card Coins + 
				if(cards[firstCardNumber].specialCard.Equals(MiniGameMemoryCard.SpecialCard.Bonus) && cards[firstCardNumber].RewardType == RewardType.Coins )
				{
					TaskQuestController.Instance.CheckTask(TaskType.MemoryCollectBonusCard, 3, 1);
					SoundController.Instance.PlayOneShot(AudioExtraCoins);
					// The bonus adds the base times RewardValue on top of the base. For example,
					// at level 0 with a RewardValue of 4, the match gives 10 + 40 = 50. The chain
					// multiplier is skipped for bonus matches.
					addedScore += GetCoinsForLevel() * cards[firstCardNumber].RewardValue;
					// Shakes every card whose pair id matches, which means both cards of the pair.
					StartCoroutine(ShakeCard(index, 0.2f));

					iTween.PunchScale(MiniGameGui.Instance.PointCounter.gameObject,iTween.Hash(
						"amount", new Vector3(1.1f,1.1f,0f),
						"isLocal", true,
						"easetype", iTween.EaseType.linear,
						"looptype", iTween.LoopType.none,
						"time", timeForPunshTween
						));
					NGUITools.AddChild(MiniGameGui.Instance.PointCounter.gameObject, TimeBonusFx);

					MinigameUiEffects.Instance.ShowMessageBar (Localization.Get("Bonus.ScoreBonus"),3f,MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
					MinigameUiEffects.Instance.FadeInOutFullscreenOverlayBackgroundColor(new Color32(120,238,79,255),0.5f,3f);
					Vector2 pos = cards[secondCardNumber].transform.localPosition;
					MinigameUiEffects.Instance.ShowScreenEffectAtScreenPoint(pos, "iconCoin", "+" + cards[firstCardNumber].RewardValue, 0.1f, 2f);
					isSpecialCardFound = true;
				}

				// if Give out Coin
				if (addedScore > 0) {
					chainCounter++;
					if(!isSpecialCardFound)
					{
						MiniGameGui.Instance.SetPointMuliplier(chainCounter);
						Vector2 pos = cards[secondCardNumber].transform.localPosition;
						// From the second match in a row the points are multiplied. For example,
						// the third consecutive match at level 2 gives 20 × 3 = 60.
						if(chainCounter > 1)
						{
							MinigameUiEffects.Instance.ShowPointChainAtScreenPoint(pos, addedScore, chainCounter, 0.05f, 0.4f, 1.5f);
							addedScore *= chainCounter;
						}
						else
						{
							MinigameUiEffects.Instance.ShowPointsAtScreenPoint(pos, addedScore, 0.05f, 0.4f, 1.5f);
						}
					}

					// chance for animation motivation
					if (UnityEngine.Random.Range (0, 10) == 0) {
						MiniGameController.Instance.ShowMotivationEffectAtScreenPoint(new Vector2(cards[secondCardNumber].transform.localPosition.x,cards[secondCardNumber].transform.localPosition.y), new Vector2 (0f,+100));
					}
					MiniGameController.Instance.PlayHitAnimation (new Vector3 (0.05f, 2.05f, -5f), addedScore, false, 1.5f);
				} 
				coinCounter += addedScore;
				
				// X-ray briefly spins every unsolved card face up; the reveal lasts
				// waitingForSpecialXRay.
				if (cards[firstCardNumber].specialCard.Equals(MiniGameMemoryCard.SpecialCard.XRay)){
					TaskQuestController.Instance.CheckTask(TaskType.MemoryCollectBonusCard, 1, 1);
					SoundController.Instance.PlayOneShot(AudioXRayStart);
					for(int i=0; i<cardCount; i++)
					{
						if(!cards[i].isSolved)
						{
							StartCoroutine(SpinCard(i, 0.2f));
						}
					}
					MinigameUiEffects.Instance.ShowMessageBar (Localization.Get("Bonus.XRay"),"Icon_Memory_XRay",0,3f,MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
					MinigameUiEffects.Instance.FadeInOutFullscreenOverlayBackgroundColor(new Color32(229,149,254,255),0.5f,3f);
				}

				// Check if Card is timeBonus
				if (cards [firstCardNumber].specialCard.Equals (MiniGameMemoryCard.SpecialCard.TimeBonus)) {
					TaskQuestController.Instance.CheckTask(TaskType.MemoryCollectBonusCard, 2, 1);
					SoundController.Instance.PlayOneShot (AudioExtraTime);
					StartCoroutine (ShakeCard (index, 0.2f));
					// A time-bonus match extends the current round by 10 seconds.
					sessionTimer += 10f;

					iTween.PunchScale(MiniGameGui.Instance.GameTimer.gameObject,iTween.Hash(
						"amount", new Vector3(1.1f,1.1f,0f),
						"isLocal", true,
						"easetype", iTween.EaseType.linear,
						"looptype", iTween.LoopType.none,
						"time", timeForPunshTween
						));
					NGUITools.AddChild(MiniGameGui.Instance.GameTimer.gameObject, TimeBonusFx);

					MinigameUiEffects.Instance.ShowMessageBar (Localization.Get("Bonus.Time"),"Icon_Memory_Time",10,3f,MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
					MinigameUiEffects.Instance.FadeInOutFullscreenOverlayBackgroundColor(new Color32(0,223,254,255),0.5f,3f);
				}

				int totalCardNumber = cardCount;
				if (totalCardTappedNumber == totalCardNumber) {
					FirstThreeMinutesGuiController.Instance.MinigamePauseButton.SetActive (false);
					// The unused seconds are saved for InitGameStartCounter to add to the next
					// board's time.
					bonusTime = timeToPlay;
					SoundController.Instance.PlayOneShot (AudioCardFinishedRound);
					// Setting Stop halts the clock. The chain ShakeAllCardsAfterWin →
					// MoveAllCardsOutOfScene → InitGameStartCounter then deals the next level.
					playState = MiniGameMemoryController.PlayState.Stop;
					Invoke ("ShakeAllCardsAfterWin", 0.6f);
					MinigameUiEffects.Instance.ShowLevelUpMessageOverlay(3f);
					level++;
					chainCounter = 0;
					MiniGameGui.Instance.SetPointMuliplier(1f);
					PlayRandomCardSetFinished ();
				} else {
					if (cards [firstCardNumber].specialCard.Equals (MiniGameMemoryCard.SpecialCard.XRay)) {
						Invoke ("PlayAudioXRayEnd", waitingForSpecialXRay - 0.5f);
						// Taps are blocked until the X-ray reveal ends; the end sound plays half a
						// second before that.
						Invoke ("SetWaitingForTap", waitingForSpecialXRay);
					} else {
						Invoke ("SetWaitingForTap", waitingForTapTime);
					}
					tmpCardTappedNumber = 0;
					if(UnityEngine.Random.Range(0,9)< 5)
					{
						PlayRandomRightCardSound();
					}
				}
			} else {
				if(chainCounter > 1)
				{
					MinigameUiEffects.Instance.ShowMessageBar (Localization.Get("MiniGameUiEffects.MultiplierLost"),2.5f,MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
					MiniGameGui.Instance.SetPointMuliplier(1f);
				}
				chainCounter = 0;
				// wrong hit
				cards [firstCardNumber].isSolved = false;
				cards [secondCardNumber].isSolved = false;
				checkIfFirstTryIsSuccessfull = false;
				float turnTime = 0.5f;
				// The swap chance grows with level. At level 0 it needs a value above 1 and does
				// not happen; at level 4 it is about 10%.
				if (UnityEngine.Random.value > 1f - (level / 40f)) {
					SoundController.Instance.PlayOneShot (AudioCardSwitch);
					Vector3 tmpPos = cards [firstCardNumber].transform.localPosition;
					cards [firstCardNumber].MoveCard (cards [secondCardNumber].transform.localPosition);
					cards [secondCardNumber].MoveCard (tmpPos);
					// A swap adds a second, making turnTime 1.5 s, so the cards finish moving
					// before they turn back and taps resume.
					turnTime++;
				}
				tmpCardTappedNumber = 0;
				Invoke ("SetWaitingForTap", turnTime);
				Invoke ("HideCardsAfterWrongDecision", turnTime);
			}
		} else {
			// first
			firstCardIndex = index;
			firstCardNumber = cardN;
			Invoke ("SetWaitingForTap", waitingForTapTime);
			if (isInTutorialMode) {
				sessionTime = Time.time;
				isInTutorialMode = false;
			}
		}
	}

	bool IsSpecialCard (MiniGameMemoryCard card)
	{
		switch(card.specialCard)
		{
		case MiniGameMemoryCard.SpecialCard.XRay:
		case MiniGameMemoryCard.SpecialCard.TimeBonus:
		case MiniGameMemoryCard.SpecialCard.Bonus:
			return true;
		default:
			return false;
		}
	}

	private IEnumerator SpinCard (int index, float waitingTime)
	{
		// Waits in 0.1 s steps. A 0.2 s wait takes two steps, or three if float rounding leaves a
		// small positive remainder.
		while (waitingTime > 0) {
			waitingTime -= 0.1f;
			yield return new WaitForSeconds (0.1f);
		}
		cards [index].SpinCardShow ();
	}

	private IEnumerator ShakeCard(int index, float waitingTime)
	{
		while (waitingTime > 0) {
			waitingTime -= 0.1f;
			yield return new WaitForSeconds (0.1f);
		}
		for (int i = 0; i < cardCount; i++) {
			if (cards [i].Index == index) {
				cards [i].ShakeCard ();
			}
		}
	}

	private void PlayRandomRightCardSound ()
	{
	}

	private void PlayRandomCardSetFinished ()
	{
		
	}

	private void PlayRandomCardSetLosed ()
	{
	}

	private int GetCoinsForLevel ()
	{
		if (level < 2) {
			return 10;
		} else if (level < 4) {
			return 20;
		} else if (level < 6) {
			return 30;
		} else {
			return 40;
		}
	}

	private void PlayAudioXRayEnd ()
	{
		SoundController.Instance.PlayOneShot (AudioXRayEnd);
	}

	private void SetWaitingForTap ()
	{
		// A delayed call that arrives during a pause does not resume play; ResumeGame restores the
		// state instead.
		if (playState != MiniGameMemoryController.PlayState.Pause) {
			playState = MiniGameMemoryController.PlayState.WaitingForTap;
		}
	}

	private void HideCardsAfterWrongDecision ()
	{
		SoundController.Instance.PlayOneShot (AudioCardTurnBack);
		cards [firstCardNumber].RotateCard (true);
		cards [secondCardNumber].RotateCard (true);
	}

	private void ShakeAllCardsAfterWin ()
	{
		for (int i = 0; i < cardCount; i++) {
			cards [i].ShakingCardsAfterWin ();
		}
		SoundController.Instance.PlayOneShot (AudioCardShake);
		Invoke ("MoveAllCardsOutOfScene", 1.1f);
	}

	//functions to delete cards
	public void ResetAllCards (bool restartGame = true)
	{
		chainCounter = 0;
		
		if (restartGame && level >= 6) {
			TaskQuestController.Instance.CheckTask(TaskType.MemoryReachLastLevel, 0, 1);
		}

		checkIfFirstTryIsSuccessfull = restartGame;
		firstStart = restartGame;
		// Uses the current cardCount, so this must run before cardCount is set for a new board
		// size.
		for (int i = 0; i < cardCount; i++) {
			if (cards [i]) {
				Destroy (cards [i].gameObject);
			}
		}
	}
	
	public void MoveAllCardsOutOfScene ()
	{
		float newPosition;
		for (int i = 0; i < cardCount; i++) {
			newPosition = cards [i].transform.localPosition.x - 800f;
			iTween.MoveTo (cards [i].gameObject, iTween.Hash (
							"delay", i * 0.02f,
							"x", newPosition,
							"isLocal", true,
							"easetype", iTween.EaseType.easeInBack,
							"looptype", iTween.LoopType.none,
							"time", waitingForCardMovement));
		}
		// The next board is dealt 2.1 s later, after the 0.8 s slide-out tween has finished.
		Invoke ("PlayCardMovingOutAudio", waitingForCardMovement / 2f);
		Invoke ("InitGameStartCounter", waitingForCardMovement + 1.3f);
	}

	void PlayCardMovingOutAudio ()
	{
		SoundController.Instance.PlayOneShot (AudioCardMovement);
	}

	#endregion

	#region pauseAndLevelReward

	public override void ResumeGame (bool resume, bool enablePausePanel = true)
	{
		if (!resume) {
			playState = MiniGameMemoryController.PlayState.Pause;
			// hide Cards
			for(int i = 0 ; i < memoryCards.Length; i++ )
			{
				if(memoryCards[i] != null)
				{
					memoryCards[i].SetActive(false);
				}
			}
			// The elapsed time is stored rather than the start time, so on resume sessionTime can
			// be shifted forward by the length of the pause.
			saveSessionTime = Time.time - sessionTime;
			saveSessionTimer = sessionTimer;
			MiniGameController.Instance.ResumeTimer (false, false);
		} else {
			playState = MiniGameMemoryController.PlayState.WaitingForTap;
			// check if is was Xray card, then CoroutineStop
			if(cards[firstCardNumber].specialCard.Equals(MiniGameMemoryCard.SpecialCard.XRay) && MiniGameMemoryCard.IsXRayStarted)
			{
				for(int i = 0; i < cardCount; i++)
				{
					if(!cards[i].isSolved)
					{
						cards[i].RotateCard(false);
						MiniGameMemoryCard.IsXRayStarted = false;
					}
				}
			}
			// For example, if 12 s had elapsed and play resumes at Time.time 100, sessionTime
			// becomes 88, so 12 s still count as elapsed.
			sessionTime = Time.time - saveSessionTime;
			sessionTimer = saveSessionTimer;
			// show Cards
			if(memoryCards != null)
			{
				for(int i = 0 ; i < memoryCards.Length ; i++ )
				{
					if(memoryCards[i] != null)
					{
						memoryCards[i].SetActive(true);
					}
				}
			}
			MiniGameController.Instance.ResumeTimer (true, false);
		}
	}

	public void EndGame ()
	{
		// Acts only after the third miss.
		if (missCounter == 3) {
			playState = MiniGameMemoryController.PlayState.Stop;
			ResetAllCards ();
		}
	}

	public override void ExitMiniGame ()
	{
		Walker.Instance.JumpBackIntoScene ();
		ResetAllCards ();
		missCounter = 0;
		MiniGameController.Instance.ExitMinigame (Level);
	}

	#region getter and setter
	public bool IsInTutorialMode {
		get {
			return isInTutorialMode;
		}
		set {
			isInTutorialMode = value;
		}
	}
	#endregion

    public override bool IsPause()
    {
        return playState == PlayState.Pause;
    }

    public override bool IsPlay()
    {
        // Both waiting states count as playing, because the clock runs in each of them.
        return playState == PlayState.WaitingForTap || playState == PlayState.WaitingForTapCheck;
    }

    public override bool IsStop()
    {
        return playState == PlayState.Stop;
    }
	#endregion

}
