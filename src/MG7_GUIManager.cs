/*
 * Runs the question screen of a memory minigame in three phases. A memorize countdown, driven by
 * repeated SetTimerAndClock calls, ends at zero or on skip and starts a coroutine sequence. That
 * sequence slides the question and up to four answer buttons in, then starts a wall-clock answer
 * countdown that Update checks every frame. A button click and a timeout both end in CheckAnswer,
 * which locks the buttons, stops the clock and passes the chosen index to RememberItGame. Public
 * methods then show the result, and a hide sequence slides the panels out and asks the game for
 * the next round. The playSoundSec field is shared by both countdowns to detect each change of
 * whole second.
 */
using System;
using System.Collections;
using UnityEngine;

public class MG7_GUIManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one that other code
	/// reaches.
	/// </summary>
	public static MG7_GUIManager Instance;
	
	/// <summary>
	/// Each state selects one background sprite name in SetButtonColor.
	/// </summary>
	private enum ButtonState {
		Unselected,
		Selected,
		Right,
		Wrong
	}
	
	//hold all question
	public GameObject AnswerGui;
	public UILabel QuestionLabel;
	public GameObject ContainerQuestion;
	public GameObject ContainerAnswers;
	public GameObject ContainerNextQuestion;
	
	//hold the answer text
	public UILabel Answer1;
	public UILabel Answer2;
	public UILabel Answer3;
	public UILabel Answer4;
	
	//hold the categorie question text
	public UILabel CategorieAnswer1;
	public UILabel CategorieAnswer2;
	public UILabel CategorieAnswer3;
	public UILabel CategorieAnswer4;
	
	//hold the eckie answer
	public GameObject JokerEckieBubble;
	public UILabel JokerEckieAnswer;
	public UISprite EckieIconAnswer1;
	public UISprite EckieIconAnswer2;
	public UISprite EckieIconAnswer3;
	public UISprite EckieIconAnswer4;
	
	//hold the answer sprite
	public UISprite AnswerSprite1;
	public UISprite AnswerSprite2;
	public UISprite AnswerSprite3;
	public UISprite AnswerSprite4;
	
	//holds the background sprite
	public UISprite AnswerBackground1;
	public UISprite AnswerBackground2;
	public UISprite AnswerBackground3;
	public UISprite AnswerBackground4;
	
	//holds the gamobject for the answers
	public GameObject ButtonAnswer1;
	public GameObject ButtonAnswer2;
	public GameObject ButtonAnswer3;
	public GameObject ButtonAnswer4;
	public GameObject NextQuestionButton;
	
	//hold the gameobject for the jokers
	public GameObject JokerEckie;
	public GameObject Joker50;
	public GameObject JokerTime;
	public GameObject JokerBlur;
	
	//hold joker labels
	public UILabel JockerEckieLable;
	public UILabel JokerTimeLable;
	
	//Fx
	public GameObject SparkExplosionFx;
	
	//originalSizes
	Vector3 answerButtonDefaultSize;
	
	//answer time
	int secondsToAnswer = 10;
	/// <summary>
	/// Wall-clock moment the answer countdown started; ResetTime and IncreaseAnswerTime move this
	/// value instead of changing secondsToAnswer.
	/// </summary>
	DateTime answerStartTime;
	bool doAnswer = false;
	/// <summary>
	/// Holds the seconds elapsed since answerStartTime, not the seconds left; Update and
	/// GetAnswerTimePercentageLeft both recompute it.
	/// </summary>
	double remainingSeconds;
	
	//Timer
	public GameObject RememberTimerContainer;
	public GameObject AnswerTimerContainer;
	public UILabel RememberTimerLabel;
	public UILabel AnswerTimerLabel;
	
	//Sound
	public string AudioClockTick1;
	public string AudioClockTick2;
	public string AudioClockFinished;
	
	//Other
	float timeToPlay = 0;
	float sessionTimer;
	/// <summary>
	/// Last whole-second value seen by either countdown; SetTimerAndSound and SetTimerAndClock both
	/// compare against it, so each acts once per change of second.
	/// </summary>
	int playSoundSec;
	float timeForPunshTween = 2f;
	/// <summary>
	/// Time.time at which memorizing ends, set in StartRememberTimer; this is scaled game time,
	/// while the answer clock uses DateTime.Now.
	/// </summary>
	float sessionEndTime;
	
	/// <summary>
	/// Kept so that a new request or StopAllGuiTasks can stop a sequence that is still running
	/// before another one starts.
	/// </summary>
	TaskManagerTask showQuestionGuiTask;
	TaskManagerTask hideQuestionGuiTask;
	
	/// <summary>
	/// Stores the first answer button's scale, which SetNumberOfAnswers later applies to all four
	/// buttons to undo HideAnswer's shrink.
	/// </summary>
	void Awake() {
		Instance = this;
		
		//save widget original size
		answerButtonDefaultSize = ButtonAnswer1.transform.localScale;
	}
	
	void Update()
	{
		// The answer countdown is only checked while a game exists and is neither paused nor idle.
		if(RememberItGame.Instance == null) return;
		if(RememberItGame.Instance.playState == RememberItGame.PlayState.Pause || RememberItGame.Instance.playState == RememberItGame.PlayState.Idle) return;
		
		//AnswerTimer
		if(doAnswer){
			remainingSeconds = DateTime.Now.Subtract(answerStartTime).TotalSeconds;
			// Once elapsed time passes the limit, the timeout path runs a single time, because
			// doAnswer is cleared right after it.
			if(remainingSeconds > secondsToAnswer){
				PlayerFailedToAnswer();
				doAnswer=false;
			}else{
				// Example: with a 10 s limit and 3.2 s elapsed, 6.8 rounds up and the label shows
				// "7s"; during the first partial second it still shows "10s".
				SetTimerAndSound(AnswerTimerLabel, Mathf.Ceil((float)(secondsToAnswer-remainingSeconds)));
			}
		}
	}
	
	/// <summary>
	/// Returns the fraction of answer time left, e.g. 3.2 s elapsed of 10 gives 0.68; it goes below
	/// zero after the limit and also refreshes remainingSeconds.
	/// </summary>
	public float GetAnswerTimePercentageLeft(){
		remainingSeconds = DateTime.Now.Subtract(answerStartTime).TotalSeconds;
		return ((float)secondsToAnswer - (float)remainingSeconds) / (float)secondsToAnswer;
	}
	
	void SetTimerAndSound(UILabel label, float secounds){
		if(label == null) return;
		
		label.text = secounds+"s";

		// The sound logic runs only when the rounded second differs from the last one seen, so a
		// tick plays once per second and not on every frame.
		if(playSoundSec != Mathf.Ceil(secounds)){
			playSoundSec = (int)Mathf.Ceil(secounds);
			//enable sounds
			if (playSoundSec < 10 && playSoundSec >= 1){
				SoundController.Instance.PlayOneShot(playSoundSec % 2 == 0 ? AudioClockTick1 : AudioClockTick2, SoundController.SoundLayer.Fx);
			}
			// At 1 the finished clip plays on top of that second's tick.
			if (playSoundSec == 1){
				SoundController.Instance.PlayOneShot(AudioClockFinished, SoundController.SoundLayer.Fx);
			}
		}
		
	}
		
	/// <summary>
	/// Shows the full answer time before the countdown starts, e.g. 10 gives "10s".
	/// </summary>
	void InitAnswerTimerDisplay(float timeToAnswer){
		AnswerTimerLabel.text = Mathf.Ceil(timeToAnswer) + "s";
	}
	/// <summary>
	/// Setting doAnswer makes Update start counting from the time just recorded.
	/// </summary>
	void StartAnswerTimer(){
		SetTimerVisibility(AnswerTimerContainer, true);
		
		answerStartTime = DateTime.Now;
		doAnswer = true;
	}
	
	/// <summary>
	/// Also locks the answer buttons and jokers, so no click can arrive after the clock has
	/// stopped.
	/// </summary>
	void StopAnswerTimer(){
		doAnswer = false;
		SetButtonsAvailable(false);
	}
	
	public void SetAnswerGuiInvisible(){
		AnswerGui.SetActive(false);
	}
	
	public void SetAllTimerVisibility(bool visible) {
		SetTimerVisibility(AnswerTimerContainer, visible, false);
		SetTimerVisibility(RememberTimerContainer, visible, false);
	}
	
	/// <summary>
	/// With animated false the timer is just switched on or off; otherwise it pops between
	/// near-zero and full scale over half a second with easeOutBack.
	/// </summary>
	public void SetTimerVisibility(GameObject timer, bool visible, bool animated = true){
		if(!animated){
			timer.SetActive(visible);
			return;
		}
		
		//start from hidden 
		if(visible){
			// The start scale is forced so the tween always runs from the opposite end, whatever
			// scale an earlier tween left behind.
			timer.transform.localScale = Vector3.one * 0.001f ; 
		}else{
			timer.transform.localScale = Vector3.one;
		}
		
		//scale to full size
		Hashtable args = iTween.Hash("scale", visible ? Vector3.one : Vector3.one * 0.001f , "easeType", iTween.EaseType.easeOutBack, "time", 0.5f);
		
		//if hide then add call back for deactivation of timer
		if(!visible){
			// A hidden timer is deactivated only after the shrink finishes: iTween calls
			// DeactivateUiElement on this object and passes the timer as the parameter.
			args.Add("oncompletetarget", gameObject);
			args.Add("oncomplete", "DeactivateUiElement");
			args.Add("oncompleteparams", timer);
		}
		
		// The timer is activated even when hiding, so an inactive timer still shows the scale
		// animation.
		timer.SetActive(true);
		iTween.ScaleTo(timer, args); 
		
	}
	
	/**
	  * Loclize question, set text 
	  */
	public void SetQuestionAndLocalize(string question){
		QuestionLabel.text = question;
		
		// Joker label fields that are not assigned are skipped.
		if(JockerEckieLable){
			JockerEckieLable.text = Localization.Get( "Minigame.RememberIt.Joker.Eckie.Name" );
		}
		
		if(JokerTimeLable){
			JokerTimeLable.text = Localization.Get( "Minigame.RememberIt.Joker.Time.Name" );
		}
	}
	
	/// <summary>
	/// Set the background color of the anwser button
	/// </summary>
	/// <param name='buttonNumer'>
	/// Button numer.
	/// </param>
	/// <param name='buttonState'>
	/// Button state.
	/// </param>
	void SetButtonColor(int buttonNumber, ButtonState buttonState){
		// Button numbers outside 1 to 4 match no case and change nothing, so ResetGui's call with
		// 0 has no effect.
		string icon = string.Empty;
		
		switch(buttonState){
			case ButtonState.Unselected : icon = "bgMemory_01"; break;
			case ButtonState.Selected : icon = "bgRemember_01"; break;
			case ButtonState.Right : icon = "bgRemember_03"; break;
			case ButtonState.Wrong : icon = "bgRemember_02"; break;
		}
		
		switch(buttonNumber){
			case 1 : AnswerBackground1.spriteName = icon; break;
			case 2 : AnswerBackground2.spriteName = icon; break;
			case 3 : AnswerBackground3.spriteName = icon; break;
			case 4 : AnswerBackground4.spriteName = icon; break;
		}
	}

	/// <summary>
	/// Fills one answer slot from an item: name and category are localized and the icon is set. The
	/// icon is tinted with the item colour for colour and eye-colour items and reset to white for
	/// all others. An index outside 1 to 4 changes no slot.
	/// </summary>
	public void SetAnswers(int answerIndex, Item item, RememberItGame.QuestionCategories questionCategorie){
		switch(answerIndex){
			case 1:
				Answer1.text = Localization.Get(item.ItemName);
				AnswerSprite1.spriteName = item.IconName;
				// The category key is built from the enum value's name, in the form
				// "Minigame.RememberIt.Category.<name>.Name".
				CategorieAnswer1.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				if(item.Category == ItemCategory.CustomizeColor || item.Category == ItemCategory.CustomizeEyeColor){
					AnswerSprite1.color = item.ColorItem.Color;
				}else{
					AnswerSprite1.color = Color.white;
				}
				// The icon's alpha is restored to fully opaque each time a slot is filled.
				AnswerSprite1.alpha = 1;
				break;
			case 2:
				Answer2.text = Localization.Get(item.ItemName);
				AnswerSprite2.spriteName = item.IconName;
				CategorieAnswer2.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				
				if(item.Category == ItemCategory.CustomizeColor || item.Category == ItemCategory.CustomizeEyeColor){
					AnswerSprite2.color = item.ColorItem.Color;
				}else{
					AnswerSprite2.color = Color.white;
				}
				AnswerSprite2.alpha = 1;
				break;
			case 3:
				Answer3.text = Localization.Get(item.ItemName);
				AnswerSprite3.spriteName = item.IconName;
				CategorieAnswer3.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				if(item.Category == ItemCategory.CustomizeColor || item.Category == ItemCategory.CustomizeEyeColor){
					AnswerSprite3.color = item.ColorItem.Color;
				}else{
					AnswerSprite3.color = Color.white;
				}
				AnswerSprite3.alpha = 1;
				break;
			case 4:
				Answer4.text = Localization.Get(item.ItemName);
				AnswerSprite4.spriteName = item.IconName;
				CategorieAnswer4.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				if(item.Category == ItemCategory.CustomizeColor || item.Category == ItemCategory.CustomizeEyeColor){
					AnswerSprite4.color = item.ColorItem.Color;
				}else{
					AnswerSprite4.color = Color.white;
				}
				AnswerSprite4.alpha = 1;
				break;
		}
	}
	
	/// <summary>
	/// Works like the item overload, but takes an explicit sprite name and localization key, and
	/// the icon is always left untinted white.
	/// </summary>
	public void SetAnswers(int answerIndex, string spriteName, string localizationKey, RememberItGame.QuestionCategories questionCategorie){
		switch(answerIndex){
			case 1:
				Answer1.text = Localization.Get(localizationKey);
				AnswerSprite1.spriteName = spriteName;
				CategorieAnswer1.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");				
				AnswerSprite1.color = Color.white;	
				AnswerSprite1.alpha = 1;
				break;
			case 2:
				Answer2.text = Localization.Get(localizationKey);
				AnswerSprite2.spriteName = spriteName;
				CategorieAnswer2.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				AnswerSprite2.color = Color.white;									
				AnswerSprite2.alpha = 1;				
				break;
			case 3:
				Answer3.text = Localization.Get(localizationKey);
				AnswerSprite3.spriteName = spriteName;
				CategorieAnswer3.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				AnswerSprite3.color = Color.white;									
				AnswerSprite3.alpha = 1;				
				break;
			case 4:
				Answer4.text = Localization.Get(localizationKey);
				AnswerSprite4.spriteName = spriteName;
				CategorieAnswer4.text = Localization.Get("Minigame.RememberIt.Category." + questionCategorie + ".Name");
				AnswerSprite4.color = Color.white;									
				AnswerSprite4.alpha = 1;				
				break;
		}
	}
	
	/// <summary>
	/// Values outside 1 to 4 become 4. A value of 1 passes the check but matches no case, so button
	/// activity stays as it was. All scales are restored first, because HideAnswer shrinks buttons
	/// to near zero.
	/// </summary>
	public void SetNumberOfAnswers(int number){
		if(number < 1 || number > 4){
			number = 4; //default
		}
		
		//reset size
		ButtonAnswer1.transform.localScale = answerButtonDefaultSize;
		ButtonAnswer2.transform.localScale = answerButtonDefaultSize;
		ButtonAnswer3.transform.localScale = answerButtonDefaultSize;
		ButtonAnswer4.transform.localScale = answerButtonDefaultSize;
	
		
		switch (number){
		case 2:
			//show 2
			ButtonAnswer1.SetActive(true);
			ButtonAnswer2.SetActive(true);
			ButtonAnswer3.SetActive(false);
			ButtonAnswer4.SetActive(false);
			break;
		case 3:
			//show 3
			ButtonAnswer1.SetActive(true);
			ButtonAnswer2.SetActive(true);
			ButtonAnswer3.SetActive(true);
			ButtonAnswer4.SetActive(false);
			break;
		case 4:
			//show 4
			ButtonAnswer1.SetActive(true);
			ButtonAnswer2.SetActive(true);
			ButtonAnswer3.SetActive(true);
			ButtonAnswer4.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// The timeout is ignored unless the game is in the PlayerAnswering state.
	/// </summary>
	void PlayerFailedToAnswer(){
		if(RememberItGame.Instance.playState != RememberItGame.PlayState.PlayerAnswering) return;
		
		if(RememberItGame.Instance._debug) {
			DebugController.Log("PlayerFailedToAnswer!");
		}
		
		AnswerTimerLabel.text = "0";
		
		// -1 matches no button, so no background changes, and the game receives -1 as the player's
		// answer.
		CheckAnswer(-1);
	}
	
	/// <summary>
	/// Player sets an answer and checks if it is right. 
	/// </summary>
	public void CheckAnswer(int id){
		SetButtonsAvailable(false);
		
		//set background for selcted button
		SetButtonColor(id, ButtonState.Selected);
		StopAnswerTimer();
		
		//check answer
		RememberItGame.Instance.PlayerAnswered(id);
	}
	
	/// <summary>
	/// Sets the result in korripsond to the player click.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	/// <param name='isAnswer'>
	/// If set to <c>true</c> right button get green.
	/// </param>
	public void SetButtonResult(int id, bool isAnswer){
		// Sets the right or wrong background sprite on that button; right answers also play the
		// game's right-answer sound on the GUI layer when a path is set.
		SetButtonColor(id, isAnswer ? ButtonState.Right : ButtonState.Wrong);
		
		if(isAnswer && !string.IsNullOrEmpty(RememberItGame.Instance.SoundAnswerRightPath)){
			SoundController.Instance.PlayOneShot(RememberItGame.Instance.SoundAnswerRightPath, SoundController.SoundLayer.GUI);
		}
	}
	
	/// <summary>
	/// Ids outside 1 to 4 return before any effect is placed.
	/// </summary>
	public void ShowSparksAtAnswer(int id){
		
		//set Fx behind the collider of one of the answer buttons
		GameObject o = null;

		switch(id){
			case 1:
				o = ButtonAnswer1;
				break;
			case 2:
				o = ButtonAnswer2;
				break;
			case 3:
				o = ButtonAnswer3;
				break;
			case 4:
				o = ButtonAnswer4;
				break;
			default:
				return;
		}
		
		SparkExplosionFx.transform.localPosition = o.transform.localPosition;
		SparkExplosionFx.SetActive(true);
		
		// The motivation effect point is the button's local position shifted by half of UIHelper's
		// width and height.
		Vector3 vec = o.transform.localPosition;
		vec.x += UIHelper.Instance.GetWidth() / 2;
		vec.y += UIHelper.Instance.GetHeight() / 2;
		
		Zeitgeist.MiniGameController.MiniGameController.Instance.ShowMotivationEffectAtScreenPoint(vec);
		
		//punsh effect for button usw
		iTween.ShakeRotation(o, iTween.Hash("amount", new Vector3(0f,0f,10f), "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none , "time", 1f));
		
		//wait for fx
		Invoke("DeactivateFx", 5f);
	}
	
	/// <summary>
	/// Run by Invoke 5 s after each ShowSparksAtAnswer call; every call schedules its own
	/// deactivation.
	/// </summary>
	void DeactivateFx(){
		SparkExplosionFx.SetActive(false);
	}
	
	/// <summary>
	/// Restores the backgrounds and hides the hint icons and bubble. It stops the answer countdown
	/// without changing button colliders.
	/// </summary>
	public void ResetGui() {
		// Starts at 0, which SetButtonColor ignores, so only buttons 1 to 4 are reset.
		for (var i = 0; i <= 4; i++) {
			SetButtonColor(i, ButtonState.Unselected);
		}

		EckieIconAnswer1.gameObject.SetActive(false);
		EckieIconAnswer2.gameObject.SetActive(false);
		EckieIconAnswer3.gameObject.SetActive(false);
		EckieIconAnswer4.gameObject.SetActive(false);
		
		JokerEckieBubble.SetActive(false);
		
		doAnswer = false;
	}
	
	/// <summary>
	/// Answer buttons follow the flag directly. Each joker is enabled only if the game still
	/// reports it available, so passing true never re-enables a used joker.
	/// </summary>
	private void SetButtonsAvailable(bool clickable){
		ButtonAnswer1.GetComponent<Collider>().enabled = clickable;
		ButtonAnswer2.GetComponent<Collider>().enabled = clickable;
		ButtonAnswer3.GetComponent<Collider>().enabled = clickable;
		ButtonAnswer4.GetComponent<Collider>().enabled = clickable;
		
		Joker50.GetComponent<Collider>().enabled = RememberItGame.Instance.IsJokerAvailable(RememberItGame.RememberItJoker.FiftyFifty) && clickable;
		JokerBlur.GetComponent<Collider>().enabled = RememberItGame.Instance.IsJokerAvailable(RememberItGame.RememberItJoker.Blur) && clickable;
		JokerEckie.GetComponent<Collider>().enabled = RememberItGame.Instance.IsJokerAvailable(RememberItGame.RememberItJoker.Eckie) && clickable;
		JokerTime.GetComponent<Collider>().enabled = RememberItGame.Instance.IsJokerAvailable(RememberItGame.RememberItJoker.Time) && clickable;
	}
	
	/// <summary>
	/// The label first shows the raw value, e.g. "30s"; SetTimerAndClock later overwrites it using
	/// Helpers formatting.
	/// </summary>
	public void StartRememberTimer(float timeToMemorize){
		RememberTimerLabel.text = timeToMemorize + "s";
		
		SetTimerVisibility(RememberTimerContainer, true);
		sessionEndTime = Time.time + timeToMemorize;
	}
	
	/// <summary>
	/// timeToPlay stays 0 until SetTimerAndClock has run and drops to 0 or below at expiry, so a
	/// skip in either case does nothing.
	/// </summary>
	public void SkipTimer(){
		if(timeToPlay <= 0) return;
		
		ShowQuestionGuiAfterTimeoutOrSkip();
	}
	
	/**
	 * Set the remaining time to memorize.
	 * 
	 */
	private void SetTimeToAnswerLabel(float seconds){
		if(RememberTimerLabel != null){
			RememberTimerLabel.text = Helpers.GetTimeStringFromSeconds((int) seconds, true);			
		}
		
	}
	
	/// <summary>
	/// Example: with the end at 30 and Time.time at 29.4, 0.6 rounds up to 1, which is shown and
	/// reported to MiniGameGui. At 30.1 the rounded value drops to 0, differs from playSoundSec,
	/// and the show sequence starts.
	/// </summary>
	public void SetTimerAndClock(){
		timeToPlay = sessionEndTime - Time.time;
		
		SetTimeToAnswerLabel(Mathf.Ceil(timeToPlay));
		
		//set time in game controller for metrics etc ceiling missed precision points
		MiniGameGui.Instance.SetTimer((int)Mathf.Ceil(timeToPlay));
		
		
		//sound on last 10 sec
		if(playSoundSec != Mathf.Ceil(timeToPlay)){
			playSoundSec = (int)Mathf.Ceil(timeToPlay);
			if(playSoundSec <= 0){
				ShowQuestionGuiAfterTimeoutOrSkip();
			}
		}
	}
	
	//shows or hides the active ui elements behind the curtain
	public void SetVisibliltyOfWholeQuestionUi(bool show){
		MinigameUiEffects.PanelPosition fromArg = show ? MinigameUiEffects.PanelPosition.Left : MinigameUiEffects.PanelPosition.Center;
		MinigameUiEffects.PanelPosition toArg = show ? MinigameUiEffects.PanelPosition.Center : MinigameUiEffects.PanelPosition.Left;
		iTween.EaseType easeType = show ? iTween.EaseType.easeOutBack : iTween.EaseType.easeInBack;
		
		//translate to new position 
		MinigameUiEffects.Instance.SetPanelPosition(ContainerAnswers, fromArg);
		MinigameUiEffects.Instance.SetPanelPosition(ContainerQuestion, fromArg);
		
		//animate screen
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerQuestion, toArg, easeType, 1f );
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerAnswers, toArg, easeType, 1f );
		
		PlayInOutSound(toArg==MinigameUiEffects.PanelPosition.Center);
	}
	
	/// <summary>
	/// Stops whichever show or hide sequence is still running.
	/// </summary>
	public void StopAllGuiTasks(){
		if(hideQuestionGuiTask != null && hideQuestionGuiTask.Running){
			hideQuestionGuiTask.Stop();
		}
		
		if(showQuestionGuiTask != null && showQuestionGuiTask.Running){
			showQuestionGuiTask.Stop();
		}
	}
	
	/// <summary>
	/// An empty or null path plays nothing; the delay is passed on to the sound controller.
	/// </summary>
	void PlayInOutSound(bool playInSound, float delay = 0){
		string sound = playInSound ? RememberItGame.Instance.SoundFlyInPath : RememberItGame.Instance.SoundFlyOutPath;
		if(!string.IsNullOrEmpty(sound)){
			SoundController.Instance.PlayOneShot(sound, SoundController.SoundLayer.GUI, delay);
		}		
	}
	
	
	#region Aweseom coroutines to chain steps
	
	/// <summary>
	/// Stops a running show sequence before starting a new one, so two copies never run side by
	/// side.
	/// </summary>
	void ShowQuestionGuiAfterTimeoutOrSkip(){		
		if(showQuestionGuiTask != null && showQuestionGuiTask.Running){
			showQuestionGuiTask.Stop();
		}
		
		showQuestionGuiTask = new TaskManagerTask(Execute_ShowQuestionGui(), true); 
	}
	
	/// <summary>
	/// Timeline: the panels start moving after 1 s, the answers follow 1.5 s later, and the answer
	/// clock starts 1 s after that, 3.5 s after the call. Buttons are already clickable during that
	/// last second.
	/// </summary>
	System.Collections.IEnumerator Execute_ShowQuestionGui()
	{
		RememberItGame.Instance.QuestionGuiOpened();
		
		SetTimerVisibility(RememberTimerContainer, false);
		// The answer timer is hidden at once and reset to the full limit, so it later pops in
		// showing the whole time.
		SetTimerVisibility(AnswerTimerContainer, false, false);
		InitAnswerTimerDisplay(secondsToAnswer);
		

		//animate in
		RememberItGame.Instance.SetCurtains(false);
		
		yield return new WaitForSeconds(1);
		
		InitAnswerUi();
		
		// Panels are placed off-screen before activation: question and answers on the left and
		// next-question on the right. Only the question slides in at first.
		MinigameUiEffects.Instance.SetPanelPosition(ContainerAnswers, MinigameUiEffects.PanelPosition.Left);
		ContainerAnswers.SetActive(true);
		MinigameUiEffects.Instance.SetPanelPosition(ContainerQuestion, MinigameUiEffects.PanelPosition.Left);
		ContainerQuestion.SetActive(true);
		MinigameUiEffects.Instance.SetPanelPosition(ContainerNextQuestion, MinigameUiEffects.PanelPosition.Right);
		ContainerNextQuestion.SetActive(true);
		
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerQuestion, MinigameUiEffects.PanelPosition.Center, iTween.EaseType.easeOutBack, 1f);
		PlayInOutSound(true);
		yield return new WaitForSeconds(1.5f);
		
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerAnswers, MinigameUiEffects.PanelPosition.Center, iTween.EaseType.easeOutBack, 1f);
		PlayInOutSound(true);
		
		
		// Buttons and available jokers unlock as the answers arrive, before the countdown begins.
		SetButtonsAvailable(true);
		
		yield return new WaitForSeconds(1);
		
		
		StartAnswerTimer();
	}
	
	/// <summary>
	/// Restores full opacity and colliders on all four buttons, which undoes the dimming from the
	/// Eckie joker.
	/// </summary>
	void InitAnswerUi(){
		AnswerGui.SetActive(true);
		QuestionLabel.gameObject.SetActive(true);
		
		//reset answer gui invisible
		UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer1, 1f);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer2, 1f);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer3, 1f);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer4, 1f);
	}
	
	
	/// <summary>
	/// Uses the same restart pattern as the show sequence.
	/// </summary>
	public void HideQuestionGui(bool showNextQuestionButton){	
		if(hideQuestionGuiTask != null && hideQuestionGuiTask.Running){
			hideQuestionGuiTask.Stop();
		}
		
		hideQuestionGuiTask = new TaskManagerTask(Execute_HideQuestionGui(showNextQuestionButton), true); 
	}
	
	/// <summary>
	/// Timeline: the result stays 2 s, then the question slides out, and 0.5 s later the answers
	/// follow. An optional 0.5 s more allows for the next-question button, then 1.5 s pass before
	/// the next round, 4 s or 4.5 s in total.
	/// </summary>
	System.Collections.IEnumerator Execute_HideQuestionGui(bool showNextQuestionButton){
		
		//show result for a while
		yield return new WaitForSeconds(2);
		
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerQuestion, MinigameUiEffects.PanelPosition.Left, iTween.EaseType.easeInBack, 1f );
		PlayInOutSound(false);
		SetTimerVisibility(AnswerTimerContainer, false);
		
		yield return new WaitForSeconds(0.5f);
		
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerAnswers, MinigameUiEffects.PanelPosition.Left, iTween.EaseType.easeInBack, 1f );
		PlayInOutSound(false);
		
		if(showNextQuestionButton){
			
			yield return new WaitForSeconds(0.5f);
			
			// Enabled here and disabled again in ReadyForNextQuestion.
			NextQuestionButton.GetComponent<Collider>().enabled = true;
			MinigameUiEffects.Instance.TweenObjectToPosition(ContainerNextQuestion, MinigameUiEffects.PanelPosition.Center, iTween.EaseType.easeInBack, 1f );
			// The fly-in sound is delayed 0.5 s.
			PlayInOutSound(true, 0.5f);
		}
		
		yield return new WaitForSeconds(1.5f);  
		
		//start next round
		RememberItGame.Instance.InitNextRound(0, false);
	}
	
	/// <summary>
	/// Handles the button shown by the hide sequence: it disables the button's collider, slides its
	/// panel back to the right and tells the game to play.
	/// </summary>
	public void ReadyForNextQuestion() {
		NextQuestionButton.GetComponent<Collider>().enabled = false;
		
		MinigameUiEffects.Instance.TweenObjectToPosition(ContainerNextQuestion, MinigameUiEffects.PanelPosition.Right, iTween.EaseType.easeInBack, 1f );
		RememberItGame.Instance.ReadyToPlay();
	}
	
	#endregion
	
	
	#region Jockers
	public void SetAllJokerAvailable(){
		SetJokerAvailable(RememberItGame.RememberItJoker.Blur, true);
		SetJokerAvailable(RememberItGame.RememberItJoker.Eckie, true);
		SetJokerAvailable(RememberItGame.RememberItJoker.FiftyFifty, true);
		SetJokerAvailable(RememberItGame.RememberItJoker.Time, true);
	}
	
	/// <summary>
	/// An available joker is clickable and fully opaque; a used one loses its collider and is
	/// dimmed to 0.4 alpha.
	/// </summary>
	public void SetJokerAvailable(RememberItGame.RememberItJoker joker, bool isAvailable){
		switch(joker){
			case RememberItGame.RememberItJoker.Eckie : 
				JokerEckie.GetComponent<Collider>().enabled = isAvailable;
				JokerEckie.GetComponent<UIWidget>().alpha = isAvailable ? 1 : 0.4f;
				break;
			case RememberItGame.RememberItJoker.Time : 
				JokerTime.GetComponent<Collider>().enabled = isAvailable;
				JokerTime.GetComponent<UIWidget>().alpha = isAvailable ? 1 : 0.4f;
				break;
			case RememberItGame.RememberItJoker.FiftyFifty : 
				Joker50.GetComponent<Collider>().enabled = isAvailable;
				Joker50.GetComponent<UIWidget>().alpha = isAvailable ? 1 : 0.4f;
				break;
			case RememberItGame.RememberItJoker.Blur : 
				JokerBlur.GetComponent<Collider>().enabled = isAvailable;
				JokerBlur.GetComponent<UIWidget>().alpha = isAvailable ? 1 : 0.4f;
				break;
		}
	}
	
	/// <summary>
	/// Example: 0.25 gives Assume, 0.3 gives Guess, 0.6 gives Think, and 0.75 or more gives Know.
	/// </summary>
	public void SetJokerEckieAnswer(int answer, float assurance){
		// Answers based on Eckies assurance:
		// Assume = 25%
		// Guess = 50%
		// Think = 75%
		// Know = 100%
		string eckieAssurance;
		if(assurance <= 0.25){
			eckieAssurance = "Assume";
		}else if(assurance > 0.25 && assurance < 0.5){
			eckieAssurance = "Guess";
		}else if(assurance >= 0.5 && assurance < 0.75){
			eckieAssurance = "Think";
		}else{
			eckieAssurance = "Know";
		}

		string message = Localization.Get("Minigame.RememberIt.Eckie.Answer");
		// Both placeholders in the localized template are replaced: the assurance word first, then
		// the answer number.
		message = message.Replace("<assurance>", Localization.Get("Minigame.RememberIt.Eckie." + eckieAssurance));
		message = message.Replace("<AnswerNumber>", answer.ToString());
		
		// The suggested answer stays fully opaque and the others drop to 0.82. Outside 1 to 4 no
		// icon or dimming is applied, though the bubble still appears.
		switch(answer){
			case 1 : 
				EckieIconAnswer1.gameObject.SetActive(true);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer1, 1f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer2, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer3, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer4, 0.82f);
				break;
			case 2 : 
				EckieIconAnswer2.gameObject.SetActive(true);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer1, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer2, 1f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer3, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer4, 0.82f);
				break;
			case 3 : 
				EckieIconAnswer3.gameObject.SetActive(true);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer1, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer2, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer3, 1f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer4, 0.82f);
				break;
			case 4 : 
				EckieIconAnswer4.gameObject.SetActive(true);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer1, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer2, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer3, 0.82f);
				UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonAnswer4, 1f);
				break;
		}

		// The bubble pops in from near-zero scale over half a second.
		JokerEckieBubble.transform.localScale = Vector3.one * 0.001f; 
		JokerEckieBubble.SetActive(true);
		JokerEckieAnswer.text = message;
		iTween.ScaleTo(JokerEckieBubble, iTween.Hash("scale", Vector3.one, "easeType", iTween.EaseType.easeOutBack, "time", 0.5f)); 
		
		// The question label is hidden while the bubble shows; InitAnswerUi switches it back on
		// for the next question.
		QuestionLabel.gameObject.SetActive(false);
	}
	#endregion
	
	/// <summary>
	/// Restarts the answer countdown from the full limit without touching doAnswer, and pulses the
	/// label for timeForPunshTween seconds.
	/// </summary>
	public void ResetTime(){
		answerStartTime = DateTime.Now;
		
		//pulse the timer label
		iTween.PunchScale(AnswerTimerLabel.gameObject,
			              iTween.Hash ("amount", new Vector3 (1.1f, 1.1f, 0f), "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForPunshTween));
	}
	/// <summary>
	/// Moving the start later grants time: with 8 of 10 s elapsed, adding 5 leaves 3 elapsed and 7
	/// left.
	/// </summary>
	public void IncreaseAnswerTime(float seconds){
		answerStartTime = answerStartTime.AddSeconds(seconds);
	}
	/// <summary>
	/// The new limit takes effect at once in Update and GetAnswerTimePercentageLeft, and is shown
	/// by the next show sequence.
	/// </summary>
	public void SetSecoundsToAnswer(int sta){
		secondsToAnswer = sta;
	}
	
	#region WrongAnswerAnimation
	/// <summary>
	/// Shrinks the button over 0.5 s and then deactivates it through DeactivateUiElement; answers
	/// outside 1 to 4 are ignored.
	/// </summary>
	public void HideAnswer(int answer){
		GameObject go = null;
		
		switch(answer){
		case 1 : 
			go = ButtonAnswer1;
			break;
		case 2 : 
			go = ButtonAnswer2;
			break;
		case 3 : 
			go = ButtonAnswer3;
			break;
		case 4 : 
			go = ButtonAnswer4;
			break;
		}
		
		if(go == null) return;
		
		iTween.ScaleTo(go, iTween.Hash("scale", Vector3.one * 0.001f, "easeType", iTween.EaseType.easeInBack, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "DeactivateUiElement", "oncompleteparams", go)); 
	}
	
	/// <summary>
	/// Receives iTween's completion parameter; null is skipped, and any other value is cast to
	/// GameObject.
	/// </summary>
	private void DeactivateUiElement(object button){
		if (button != null)
		{
			GameObject go = (GameObject)button;
			go.SetActive(false);
		}
	}
	#endregion
}
