/*
 * Runs a bubble-catching mini game around the frog and moves the main camera through it.
 * StartIntro frames the camera and schedules StartGame four seconds later. StartGame widens the
 * view, tilts and raises the camera, spawns bubble waves a second later and schedules ExitGame at
 * thirteen seconds. All camera motion goes through iTween value tweens whose callbacks write the
 * main camera. Scores leave through the static OnBonusBoostCollected event, and a bad bubble ends
 * the round early through GameOver.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusBoostModeMiniGameBallon : MonoBehaviour {

	public static BonusBoostModeMiniGameBallon Instance;

	public delegate void BonusBoostCollectedAction(int amount);
	public static event BonusBoostCollectedAction OnBonusBoostCollected;

	private GameObject bonusBoostBubble;
	private GameObject badBonusBoostBubble;
	/// <summary>
	/// Holds good and bad bubbles together. A bubble's index here equals the id passed to its Init,
	/// since that id is the count taken just before Add, and HitBonusBubble and HitBadBubble use it
	/// as the index.
	/// </summary>
	private List<GameObject> bonusBoostBubbles;

	private Vector3 initialPosition;

	private bool isGameOver = false;

	void Start () {
		Instance = this;

		bonusBoostBubble = Resources.Load("Prefabs/Ballon") as GameObject;
		badBonusBoostBubble = Resources.Load("Prefabs/BadBonusBubble") as GameObject;
		bonusBoostBubbles = new List<GameObject>();
	}

	[ContextMenu("StartGame")]
	public void StartIntro() {
		GUIController.Instance.HideCompleteGui(false);
		MainMenuController.Instance.HideFrogForInventory(false, 2.0f, 3.0f);
		AnimationController.Instance.PlayAnimation(Enums.AnimationType.Kiss);

		// Saved so ExitGame can return the camera to where the intro found it.
		initialPosition = Camera.main.transform.localPosition;

		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.transform.localPosition, "to", new Vector3(0, 0.2f, -7.5f), "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangePos"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", -3f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangeLocalEulerX"));

		Invoke("StartGame", 4.0f);
	}

	private void StartFadeOut() {
	}

	private void StartGame() {
		isGameOver = false;
		GUIController.Instance.HideCompleteGuiForBoostModeMiniGame();
		MainMenuController.Instance.ShowFrogAfterInventory(false, 5.0f);

		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.fieldOfView, "to", 80f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangeView"));
		iTween.ValueTo(gameObject, iTween.Hash("from", -3, "to", -10f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangeLocalEulerX"));
		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.transform.localPosition, "to", new Vector3(0, 1.0f, -8.3f), "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangePos"));
		Invoke("AddBonusBoostBubbles", 1.0f);

		AnimationController.Instance.PlayAnimation(Enums.AnimationType.WatchSky);
		// The two-second delay starts the five-second climb and the tilt from -10 to 10 degrees
		// after the one-second framing tweens above have finished.
		iTween.ValueTo(gameObject, iTween.Hash("delay", 2.0f, "from", new Vector3(0, 1, -8.3f), "to", new Vector3(0, 5, -8.3f), "easetype", iTween.EaseType.easeInOutSine, "time", 5.0f, "onupdate", "ChangePos"));
		iTween.ValueTo(gameObject, iTween.Hash("delay", 2.0f, "from", -10, "to", 10, "easetype", iTween.EaseType.easeInOutSine, "time", 5.0f, "onupdate", "ChangeLocalEulerX"));
		// Cancelled by GameOver when a bad bubble ends the round early, so the camera restore
		// happens once.
		Invoke("ExitGame", 13.0f);
	}

	private void AddBonusBoostBubbles() {
		MainMenuController.Instance.HideFrogForInventory(true, 0.25f, 3.0f);

		bonusBoostBubbles.Clear();
		// Good bubbles come in three waves: 10 within the first second, 20 between 2 and 4 seconds
		// and 30 between 5 and 7. Four bad ones fall between 2 and 7 seconds. Since this runs one
		// second into StartGame, the last spawn lands by about 8 seconds, before ExitGame at 13.
		for(int i = 0; i < 10; i++) {
			Invoke("AddBonusBoostBubble", Random.Range(0.0f, 1.0f));
		}
		
		for(int i = 0; i < 20; i++) {
			Invoke("AddBonusBoostBubble", Random.Range(2.0f, 4.0f));
		}
		
		for(int i = 0; i < 30; i++) {
			Invoke("AddBonusBoostBubble", Random.Range(5.0f, 7.0f));
		}
		for(int i = 0; i < 4; i++) {
			Invoke("AddBadBoostBubble", Random.Range(2.0f, 7.0f));
		}
	}

	private void AddBonusBoostBubble() {
		// GameOver does not cancel pending spawn invokes, so this flag makes the late ones do
		// nothing.
		if(isGameOver) {
			return;
		}

		GameObject bubble = Instantiate(bonusBoostBubble, FrogIk.Instance.transform.position + new Vector3(0, 0.8f, Random.Range(-1.0f, 0)), Quaternion.identity) as GameObject;
		bubble.GetComponent<BonusBoostBubbleHandler>().Init(1, bonusBoostBubbles.Count, this, false);
		bonusBoostBubbles.Add(bubble);
	}

	private void AddBadBoostBubble() {
		if(isGameOver) {
			return;
		}
		
		GameObject bubble = Instantiate(badBonusBoostBubble, FrogIk.Instance.transform.position + new Vector3(0, 0.8f, Random.Range(-1.0f, 0)), Quaternion.identity) as GameObject;
		bubble.GetComponent<BonusBoostBubbleHandler>().Init(1, bonusBoostBubbles.Count, this, true);
		bonusBoostBubbles.Add(bubble);
	}

	public void HitBonusBubble(int id) {
		Vector3 pos = bonusBoostBubbles[id].transform.localPosition;
		for(int i = 0; i < bonusBoostBubbles.Count; i++) {
			if(bonusBoostBubbles[i] != null) {
				Vector3 posHit = bonusBoostBubbles[i].transform.localPosition;
				// Push strength falls off almost as a step. A bubble 0.5 away gets about 10/300 ≈
				// 0.033, and one at exactly 1 gets 9/300 = 0.03. Past about 1.023 the power
				// exceeds 10 and the clamp gives 0. The hit bubble itself gets a zero direction.
				bonusBoostBubbles[i].GetComponent<BonusBoostBubbleHandler>().ApplyExplosion(posHit - pos, Mathf.Clamp(10.0f - Mathf.Pow(Vector3.Distance(pos, posHit), 100.0f), 0.0f, 10.0f) / 300.0f);
			}
		}
		// Destroy takes effect at the end of the frame, so the handler is still readable for the
		// amount below. The slot stays in the list and later compares equal to null, which the
		// loops skip.
		Destroy(bonusBoostBubbles[id]);

		if(OnBonusBoostCollected != null) {
			OnBonusBoostCollected(bonusBoostBubbles[id].GetComponent<BonusBoostBubbleHandler>().Amount);
		}
	}

	public void HitBadBubble(int id) {
		Vector3 pos = bonusBoostBubbles[id].transform.localPosition;
		for(int i = 0; i < bonusBoostBubbles.Count; i++) {
			if(bonusBoostBubbles[i] != null) {
				Vector3 posHit = bonusBoostBubbles[i].transform.localPosition;
				// Every remaining bubble gets the same 0.5 push regardless of distance.
				bonusBoostBubbles[i].GetComponent<BonusBoostBubbleHandler>().ApplyExplosion(posHit - pos, 0.5f);
			}
		}
		Destroy(bonusBoostBubbles[id]);
		
		if(OnBonusBoostCollected != null) {
			OnBonusBoostCollected(-100);
		}
		GameOver();
	}

	private void ChangeView(float newValue) {
		Camera.main.fieldOfView = newValue;
		// The background camera gets the same field of view so both layers zoom together.
		GameObject.FindGameObjectWithTag("BackgroundCamera").camera.fieldOfView = newValue;
	}
	
	private void ChangeLocalEulerX(float newValue) {
		Camera.main.transform.localEulerAngles = new Vector3(newValue, 0, 0);
	}

	private void ChangePos(Vector3 position) {
		Camera.main.transform.localPosition = position;
	}

	private void GameOver() {
		isGameOver = true;
		// Halts any camera tween still running from StartGame before the shake begins.
		iTween.Stop(gameObject);
		CancelInvoke("ExitGame");
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "time", 1.5f));
		Invoke("ExitGame", 2.0f);
	}

	private void ExitGame() {
		MainMenuController.Instance.ShowFrogAfterInventory(true, 10.0f);
		GUIController.Instance.ShowCompleteGui();
		GUIController.Instance.ShowCompleteGuiAfterBoostModeMiniGame();

		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.fieldOfView, "to", 60f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangeView"));
		// The tilt restarts from 10, the angle StartGame's late tween ends on, and returns to 0.
		iTween.ValueTo(gameObject, iTween.Hash("from", 10f, "to", 0f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangeLocalEulerX"));
		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.transform.localPosition, "to", initialPosition, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "ChangePos"));
	}
}
