/*
 * Keeps each mini game's best score, a 0–10 progress meter toward the next crown tier (Wood,
 * Bronze, Silver, Gold), and pending crown rewards, all in one shared HighScoreData instance.
 * SetScore drives the local path: it stores a better score, pushes it to the server in a
 * coroutine, and advances the tier meter. UpdateHighScore drives the social path: it shows the
 * cached friends ranking, then fetches a fresh one in chunks of 50 IDs and reduces it to the two
 * friends ranked around the player. LoadValues first migrates three older PlayerPrefs keys and
 * then reads the combined "HighScores" JSON that SaveValues writes. Instance is set in Awake, and
 * every game must have its version registered there before any server call or save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighScoreController : MonoBehaviour, ISaveController
{ 
	/// <summary>
	/// Set in Awake; the last created controller wins.
	/// </summary>
	public static HighScoreController Instance;
	
	/// <summary>
	/// Shared by the score, tier, server and save paths; every dictionary in it is keyed by mini
	/// game.
	/// </summary>
	private HighScoreData data = new HighScoreData ();
	
	public bool DebugMode = false;
		
	/// <summary>
	/// Appended to the server base URL in every request when DebugMode is on.
	/// </summary>
	private string DEBUG_URL = "api_dev.php/";
	
	/// <summary>
	/// One friend row handed to OnFriendsHighScoreChanged; Place is copied from the server's "pos"
	/// field, not from the row's index in the list.
	/// </summary>
	public struct FriendWithHighScore
	{
		public string FriendID;
		public int Score;
		public int Place;
		
		public FriendWithHighScore(string friendId, int score, int place)
		{
			this.FriendID = friendId;
			this.Score = score;
			this.Place = place;
		}
	}
	
	#region Highscore minumum in Coins
	/// <summary>
	/// Bronze, Silver and Gold set the tier cut-offs in GetHighScoreLevelByPointCounter and
	/// GetMinimumNecessaryLevelPointsInCurrentLevel. Platin is the divisor in GetIncreaseByFactor,
	/// and Gold is the divisor in GetCoinValue.
	/// </summary>
	public static int MinPointsBronze = 500;
	public static int MinPointsSilver = 1000;
	public static int MinPointsGold = 2000;
	public static int MinPointsPlatin = 3000;
	#endregion
	
	
	public enum HighScoreLevel {Wood, Bronze, Silver, Gold}
	
	public delegate void OnMyHighScoreChangedHandler(MiniGame miniGame, int score);
	public static event OnMyHighScoreChangedHandler OnMyHighScoreChanged;
	
	/// <summary>
	/// The dictionary holds at most two friends, keyed 1 and 2 in the order ApplyFriendsHighscore
	/// added them.
	/// </summary>
	public delegate void OnFriendsHighScoreChangedHandler(MiniGame miniGame, Dictionary<int, FriendWithHighScore> userHighScoresFiltered);
	public static event OnFriendsHighScoreChangedHandler OnFriendsHighScoreChanged;
	
	public delegate void OnNewHighScoreAnimationHandler();
	public static event OnNewHighScoreAnimationHandler OnStartHighScoreAnimation;

	/// <summary>
	/// The game whose ranking is currently wanted; fetches for any other game stop before sending,
	/// and friend results for other games are not broadcast.
	/// </summary>
	private MiniGame activeMiniGame = MiniGame.ClapHands;
	
	private TaskManagerTask getFriendHighScoresFromServerTask;
	/// <summary>
	/// Set when a friends fetch starts; UpdateHighScore uses it to send an "end" request for the
	/// previous game before switching.
	/// </summary>
	private bool isGetFriendHighScoresFromServerIsRunning = false;
	
	private void	Awake () 
	{		
		LaunchController.InitAwake += InitAwake;
		
		Instance = this;
		
		// These versions become a "_N" suffix on the server game key when N > 1. When a save is
		// loaded, a stored score whose version differs from the value here is reset to 0.
		data.HighScoreVersion.Add(MiniGame.ClapHands, 2);
		data.HighScoreVersion.Add(MiniGame.JumpRope, 2);
		data.HighScoreVersion.Add(MiniGame.Memory, 1);
		data.HighScoreVersion.Add(MiniGame.SkateboardJump, 2);
		data.HighScoreVersion.Add(MiniGame.Soccer, 2);
		data.HighScoreVersion.Add(MiniGame.Worm, 1);
		data.HighScoreVersion.Add(MiniGame.RememberIt, 1);
		data.HighScoreVersion.Add(MiniGame.FroggyJump, 1);
	}

	#region Events
	
	private void InitAwake ()
	{
	}

	#endregion
	
	#region HighScore
	
	/// <summary>
	/// Stops any running friends fetch and starts a new one for miniGame. Listeners first get the
	/// local score and the cached ranking, if any, so the UI has data before the server answers.
	/// </summary>
	public void UpdateHighScore (MiniGame miniGame)
	{
		if (isGetFriendHighScoresFromServerIsRunning)
		{
			// Uses the old activeMiniGame, so the closing request goes out for the game being
			// left, not the new one.
			sendEndRequest(activeMiniGame);
		}
		
		// Must change before the new task starts; the old coroutine, if still alive, sees the
		// mismatch and returns without sending.
		activeMiniGame = miniGame;
		
		if (OnMyHighScoreChanged != null)
		{
			OnMyHighScoreChanged(miniGame, GetHighScore(miniGame));
		}
		
		if (data.CachedHighScores.ContainsKey(miniGame))
		{
			ApplyFriendsHighscore(miniGame, data.CachedHighScores[miniGame]);
		}
		
		List<string> userIDs = new List<string>();
		// The player's own ID always comes first, so the list is never empty and the chunk loop
		// always runs at least once.
		userIDs.Add(Helpers.GetOnlineID());
		userIDs.AddRange(FacebookController.Instance.GetAllFriendIDs());
		
		if (getFriendHighScoresFromServerTask != null && getFriendHighScoresFromServerTask.Running)
		{
			getFriendHighScoresFromServerTask.Stop();
		}
		getFriendHighScoresFromServerTask = new TaskManagerTask (getFriendHighScoresFromServer(miniGame, userIDs), true);
	}
	
	/// <summary>
	/// The same notifications as UpdateHighScore, but it does no network work, so it only replays
	/// stored data.
	/// </summary>
	public void UpdateCachedHighScore (MiniGame activeMiniGame)
	{
		if (OnMyHighScoreChanged != null)
		{
			OnMyHighScoreChanged(activeMiniGame, GetHighScore(activeMiniGame));
		}
		
		if (data.CachedHighScores.ContainsKey(activeMiniGame))
		{
			ApplyFriendsHighscore(activeMiniGame, data.CachedHighScores[activeMiniGame]);
		}
	}
	
	/// <summary>
	/// Builds the save URL with part=end and only the device ID, for the given game.
	/// </summary>
	private void sendEndRequest (MiniGame miniGame)
	{
		string url = ServerCommunicationController.Instance.GetServerURL();
		
		if (DebugMode)
		{
			url += DEBUG_URL;
		}
			
		url = string.Format("{0}highscore/save?game_key={1}&device_id={2}", url, getGameKey(miniGame), Helpers.GetOnlineID());
		url = string.Format("{0}&part={1}", url, "end");
		
		WWW www = new WWW(Uri.EscapeUriString(url));
	}
	
	/// <summary>
	/// Sets the score.
	/// </summary>
	/// <returns><c>true</c>, if new score, <c>false</c> otherwise.</returns>
	/// <param name="miniGame">Mini game.</param>
	/// <param name="score">Score.</param>
	public bool SetScore (MiniGame miniGame, int score)
	{
		// Returns true for the first score ever recorded for a game or for one strictly higher
		// than the stored best; an equal score returns false.
		bool newScore = false;
		
		if (data.HighScores.ContainsKey(miniGame))
		{
			if (score > data.HighScores[miniGame])
			{
				SetHighScore(miniGame, score);
				newScore = true;
			}
		}
		else
		{
			SetHighScore(miniGame, score);
			newScore = true;
		}
		
		// The tier meter grows on every call, whether or not the score is a new best.
		// GetIncreaseByFactor runs first and, through GetCurrentLevel, creates the level entry
		// that IncreaseHighScoreLevel reads.
		IncreaseHighScoreLevel(miniGame, GetIncreaseByFactor(miniGame, score));
		
		return newScore;
	}
	
	/// <summary>
	/// Lower tiers earn progress faster, and a single round's gain is capped at the tier's
	/// multiplier. Example: Wood with 1500 points gives 1500/3000×4 = 2.0. Bronze with 4500 points
	/// gives min(3, 4.5) = 3.0. Gold tops out at 1.0, so at least ten maximum rounds are needed
	/// there.
	/// </summary>
	public float GetIncreaseByFactor (MiniGame miniGame, int score)
	{
		switch(GetCurrentLevel(miniGame))
		{
			case HighScoreLevel.Wood:
				return Mathf.Min(4.0f, ((float)score/(float)MinPointsPlatin)*4.0f);
			case HighScoreLevel.Bronze:
				return Mathf.Min(3.0f, ((float)score/(float)MinPointsPlatin)*3.0f);
			case HighScoreLevel.Silver:
				return Mathf.Min(2.0f, ((float)score/(float)MinPointsPlatin)*2.0f);
			case HighScoreLevel.Gold:
				return Mathf.Min(1.0f, ((float)score/(float)MinPointsPlatin)*1.0f);
		}
		
		return 0;
	}
	
	/// <summary>
	/// Progress runs from 0 to 10 per tier. When a gain reaches 10, the meter is clamped there and
	/// the tier is recorded as a pending reward. The call after that resets the meter to 1.0 and
	/// moves up one tier, and that call's own gain is dropped. Example: 8.5 + 2.0 gives 10 and a
	/// reward; the next round gives level+1 at 1.0.
	/// </summary>
	private void IncreaseHighScoreLevel (MiniGame miniGame, float increaseBy)
	{
		if (!data.ReachedCurrentHighScoreLevel.ContainsKey(miniGame))
		{
			data.ReachedCurrentHighScoreLevel.Add(miniGame, 0);
		}
		
		// Callers must have created the CurrentHighScoreLevel entry first; the indexer below
		// throws otherwise.
		if (data.ReachedCurrentHighScoreLevel[miniGame] >= 10.0f)
		{
			if (data.CurrentHighScoreLevel[miniGame] != HighScoreLevel.Gold)
			{
				data.ReachedCurrentHighScoreLevel[miniGame] = 1.0f;
				data.CurrentHighScoreLevel[miniGame] = (HighScoreLevel)((int)data.CurrentHighScoreLevel[miniGame] + 1);
			}
			else
			{
				// Gold is the last tier, so the meter stays full and no further reward is
				// recorded.
				data.ReachedCurrentHighScoreLevel[miniGame] = 10.0f;
			}
		}
		else if (data.ReachedCurrentHighScoreLevel[miniGame] + increaseBy < 10.0f)
		{
			data.ReachedCurrentHighScoreLevel[miniGame] += increaseBy;
		}
		else if (data.ReachedCurrentHighScoreLevel[miniGame] + increaseBy >= 10.0f)
		{
			data.ReachedCurrentHighScoreLevel[miniGame] = 10.0f;

			if (!data.ShowRewardForLevel.ContainsKey(miniGame))
			{
				// Only one pending reward is kept per game; a later tier overwrites an earlier one
				// that was never shown.
				data.ShowRewardForLevel.Add(miniGame, data.CurrentHighScoreLevel[miniGame]);					
			}
			else
			{
				data.ShowRewardForLevel[miniGame] = data.CurrentHighScoreLevel[miniGame];
			}
		}
	}
	
	/// <summary>
	/// Fires the animation event before storing the score, then uploads it; callers decide whether
	/// the score is actually better.
	/// </summary>
	private void SetHighScore (MiniGame miniGame, int score)
	{
		if (OnStartHighScoreAnimation != null)
		{
			OnStartHighScoreAnimation();
		}
		
		if (data.HighScores.ContainsKey(miniGame))
		{
			data.HighScores[miniGame] = score;
		}
		else
		{
			data.HighScores.Add(miniGame, score);
		}
		
		sendHighScore(miniGame, score);	
	}
	
	/// <summary>
	/// Reading a game with no score adds a 0 entry as a side effect. That makes the game appear in
	/// SaveValues and ResendHighScores.
	/// </summary>
	public int GetHighScore (MiniGame miniGame)
	{
		if (!data.HighScores.ContainsKey(miniGame))
		{
			data.HighScores.Add(miniGame, 0);
		}

		return data.HighScores[miniGame];
	}
	
	/// <summary>
	/// Reading an unknown game also stores Wood for it, which later code depends on.
	/// </summary>
	public HighScoreLevel GetCurrentLevel (MiniGame miniGame)
	{
		if (!data.CurrentHighScoreLevel.ContainsKey(miniGame))
		{
			data.CurrentHighScoreLevel.Add(miniGame, HighScoreLevel.Wood);
		}

		if (DebugMode)
		{
			DebugController.Log("GetCurrentLevel " + miniGame + " " + data.CurrentHighScoreLevel[miniGame]);
		}

		return data.CurrentHighScoreLevel[miniGame];
	}
	
	/// <summary>
	/// Unlike the two getters above, a missing entry reads as 0 here and nothing is added.
	/// </summary>
	public float GetNumberOfTimesCurrentLevelReached (MiniGame miniGame)
	{
		if (data.ReachedCurrentHighScoreLevel.ContainsKey(miniGame))
		{
			if (DebugMode)
			{
				DebugController.Log("GetNumberOfTimesCurrentLevelReached " + miniGame + " " + data.ReachedCurrentHighScoreLevel[miniGame]);
			}
			
			return data.ReachedCurrentHighScoreLevel[miniGame];
		}

		return 0;
	}
	
	public bool CurrentLevelFinished (MiniGame miniGame)
	{
		if (GetNumberOfTimesCurrentLevelReached(miniGame) >= 10.0f)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sends the high score to the server requesting from the scrach
	/// </summary>
	public void ResendHighScores ()
	{
		//Resend all hight scores
		foreach (KeyValuePair<MiniGame, int> item in data.HighScores)
		{
			// Starts one coroutine per stored game; each one applies its own Facebook and
			// zero-score checks.
			StartCoroutine(sendHighScoreToServer(item.Key, item.Value, Helpers.GetOnlineID()));
		}
	}
	
	private void sendHighScore (MiniGame miniGame, int score)
	{
		StartCoroutine(sendHighScoreToServer (miniGame, score, Helpers.GetOnlineID ()));
	}
	
	private IEnumerator sendHighScoreToServer (MiniGame miniGame, int score, string userID)
	{
		// Outside debug mode, scores are only uploaded while connected to Facebook.
		if (DebugMode == false && FacebookController.Instance.IsConnectedToFacebook == false)
		{
			yield break;
		}
		
		// A 0 or negative score is never sent, so the 0 entries made by GetHighScore never reach
		// the server.
		if (score <= 0)
		{
			yield break;
		}
		
		string url =  ServerCommunicationController.Instance.GetServerURL();
		
		if (DebugMode)
		{
			url += DEBUG_URL;
		}

		url = string.Format("{0}highscore/save?facebook_id={1}&score={2}&game_key={3}", url, userID, score, getGameKey(miniGame));
		
		//Send highscore to the server
		if (DebugMode)
		{
			DebugController.Log("call " + Uri.EscapeUriString(url));
		}
		
		using(WWW www = new WWW(Uri.EscapeUriString(url)))
		{
			yield return www;
			
			// A failed request ends silently; the score is not retried until something calls
			// sendHighScore or ResendHighScores again.
			if (!string.IsNullOrEmpty(www.error))
			{
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Sends the IDs in chunks of 50 as numbered parts. Only the last chunk, sent with part=end,
	/// has its answer parsed, cached and applied. Example with 120 IDs: IDs 0–49 go as part 0 and
	/// 50–99 as part 1, each sent and awaited; IDs 100–119 build the "end" URL, which is sent after
	/// the loop.
	/// </summary>
	private IEnumerator getFriendHighScoresFromServer (MiniGame miniGame, List<string> userIDs)
	{
		isGetFriendHighScoresFromServerIsRunning = true;
		
		if (FacebookController.Instance.IsConnectedToFacebook == false)
		{
			yield break;
		}
		
		//Create server request with n userIDs
		string url = string.Empty;
		
		// Each pass rebuilds url from the base, so after the loop url holds only the last chunk's
		// request.
		for (int j = 0; j < userIDs.Count; j += 50)
		{
			url = ServerCommunicationController.Instance.GetServerURL();
			
			if (DebugMode)
			{
				url += DEBUG_URL;
			}
			url = string.Format("{0}highscore/checkout?facebook_ids=[", url);

			//Cutting of with 50 ID chunks
			int i = 0;
			for (; i < 50; i++)
			{
				url = string.Format("{0}\"{1}\"", url, userIDs[j + i]);
				
				// A comma is added unless this ID is the last overall or the 50th of its chunk;
				// otherwise the loop breaks, leaving i as the chunk's last offset.
				if ((i + j) < userIDs.Count - 1 && (i + j) < j+49)
				{
					url = string.Format("{0},", url);				
				}			
				else
				{
					break;
				}
			}
			
			url += "]";
			
			url = string.Format("{0}&game_key={1}&device_id={2}", url, getGameKey(miniGame), Helpers.GetOnlineID());
						
			// More IDs remain after this chunk, so it is an intermediate part. Its response is
			// awaited but not read.
			if (i + j < userIDs.Count - 1)
			{
				url = string.Format("{0}&part={1}", url, (j/50));
				
				//Get highscores list from the server
				if (DebugMode)
				{
					DebugController.Log("call " + Uri.EscapeUriString(url));
				}
				
				// The player switched games meanwhile, so the rest of the parts are not sent.
				if (activeMiniGame != miniGame)
				{
					yield break;
				}
				else
				{
					using(WWW www = new WWW(Uri.EscapeUriString(url)))
					{
						yield return www;
					}
				}
				
			}
			else
			{
				url = string.Format("{0}&part={1}", url, "end");		
			}
		}
				
		//Get highscores list from the server
		if (DebugMode)
		{
			DebugController.Log("call " + Uri.EscapeUriString(url));
		}
		
		// Checked again because the wait for the last part may have spanned a game switch.
		if (activeMiniGame != miniGame)
		{
			yield break;
		}
		
		using(WWW www = new WWW(Uri.EscapeUriString(url)))
		{
			yield return www;
		
			if (DebugMode)
			{
				DebugController.Log("error? " + www.error);
			}
			
			if (!string.IsNullOrEmpty(www.error))
			{
				yield break;
			}
			
			if (DebugMode)
			{
				DebugController.Log("result " + www.text);
			}
			
			// The server can answer with the plain word "failure" instead of JSON; that ends the
			// fetch without changing the cache.
			if (www.text.Equals("failure"))
			{
				yield break;
			}
			
			JSONObject highscoreJSON = new JSONObject(www.text);
			
			if (highscoreJSON.GetField("data") != null)
			{
				JSONObject highscoreResultJSON = highscoreJSON.GetField("data");
				
				// Applied before caching, so listeners update at once; the stored copy is what
				// UpdateHighScore and UpdateCachedHighScore replay later.
				ApplyFriendsHighscore(miniGame, highscoreResultJSON);
				
				if (!data.CachedHighScores.ContainsKey(miniGame))
				{
					data.CachedHighScores.Add(miniGame, highscoreResultJSON);
				}
				else
				{
					data.CachedHighScores[miniGame] = highscoreResultJSON;
				}
			}
		}

		isGetFriendHighScoresFromServerIsRunning = false;
	}
	
	/// <summary>
	/// Expects the "data" array from the server, one row per player in ranking order. It reconciles
	/// the player's own score both ways and picks two neighbouring friends. If one element lacks
	/// facebook_id or score, nothing is applied and no event fires.
	/// </summary>
	private void ApplyFriendsHighscore (MiniGame miniGame, JSONObject highscoreResultJSON)
	{
		//Create highscore list
		Dictionary<int, FriendWithHighScore> highscores = new Dictionary<int, FriendWithHighScore>();

		bool validJSON = true;
		
		for(int i = 0; i < highscoreResultJSON.list.Count; i++)
		{
			JSONObject element = highscoreResultJSON.list[i];
			
			//Check if all needed elements are given
			if (element.GetField("facebook_id") && element.GetField("score"))
			{
				continue;
			}
			
			validJSON = false;
		}

		if (validJSON)
		{
			bool foundUserInList = false;
		
			for(int i = 0; i < highscoreResultJSON.list.Count; i++)
			{
				JSONObject element = highscoreResultJSON.list[i];
				
				// Rows are matched on facebook_id against the online ID; only the first match is
				// used because of the break at the end.
				if (element.GetField("facebook_id").str == Helpers.GetOnlineID())
				{
					foundUserInList = true;
				
					//Update server score
					if ((int)element.GetField("score").n > GetHighScore(miniGame))
					{			
						if (data.HighScores.ContainsKey(miniGame))
						{
							data.HighScores[miniGame] = (int)element.GetField("score").n;
						}
						else
						{
							data.HighScores.Add(miniGame, (int)element.GetField("score").n);
						}
								
						if (OnMyHighScoreChanged != null)
						{
							OnMyHighScoreChanged(miniGame, (int)element.GetField("score").n);
						}
					}
				
					//Update server with client score
					if (GetHighScore(miniGame) > (int)element.GetField("score").n)
					{
						sendHighScore(miniGame, GetHighScore(miniGame));
						return;
					}
					
					// The player is ranked first, so the next two rows are shown. With a list of
					// one, no friends are added and an empty dictionary is still broadcast.
					if (i == 0)
					{
						if (DebugMode)
						{
							DebugController.Log("HighScore: 1. you ");
						}
					
						int index = i + 1;
					
						//Add 2 users below if exists and valid
						if (index < highscoreResultJSON.list.Count)
						{
							element = highscoreResultJSON.list[index];
						
							if (IsHighScoreEntryValid(element))
							{
								highscores.Add(highscores.Count+1, new FriendWithHighScore(element.GetField("facebook_id").str, (int)element.GetField("score").n, (int)element.GetField("pos").n));
							}
						}
						
						if (DebugMode)
						{					
							DebugController.Log("HighScore: 2. " + element.GetField("facebook_id").str);
						}			
					
						index = index + 1;
					
						if (index < highscoreResultJSON.list.Count)
						{
							element = highscoreResultJSON.list[index];
						
							if (IsHighScoreEntryValid(element))
							{
								highscores.Add(highscores.Count+1, new FriendWithHighScore(element.GetField("facebook_id").str, (int)element.GetField("score").n, (int)element.GetField("pos").n));
							}
						}
												
						if (DebugMode)
						{					
							DebugController.Log("HighScore: 3. " + element.GetField("facebook_id").str);
						}
					}
					else if (i == highscoreResultJSON.list.Count-1)
					{
						int index = i - 2;
					
						//Add 2 users above if exists and valid
						if (index < highscoreResultJSON.list.Count && index >= 0)
						{
							element = highscoreResultJSON.list[index];
						
							if (IsHighScoreEntryValid(element))
							{
								highscores.Add(highscores.Count+1, new FriendWithHighScore(element.GetField("facebook_id").str, (int)element.GetField("score").n, (int)element.GetField("pos").n));
							}
						}
						
						if (DebugMode)
						{					
							DebugController.Log("HighScore: 1. " + element.GetField("facebook_id").str);
						}			
					
						index = index + 1;

						if (index < highscoreResultJSON.list.Count)
						{
							element = highscoreResultJSON.list[index];
						
							if (IsHighScoreEntryValid(element))
							{
								highscores.Add(highscores.Count+1, new FriendWithHighScore(element.GetField("facebook_id").str, (int)element.GetField("score").n, (int)element.GetField("pos").n));
							}
						}
						
						if (DebugMode)
						{					
							DebugController.Log("HighScore: 2. " + element.GetField("facebook_id").str);
						}			
													
						if (DebugMode)
						{
							DebugController.Log("HighScore: 3. you");
						}
					}
					else if (i > 0)
					{
						int index = i - 1;

						if (index < highscoreResultJSON.list.Count)
						{
							element = highscoreResultJSON.list[index];
						
							if (IsHighScoreEntryValid(element))
							{
								highscores.Add(highscores.Count+1, new FriendWithHighScore(element.GetField("facebook_id").str, (int)element.GetField("score").n, (int)element.GetField("pos").n));
							}
						}
						
						if (DebugMode)
						{					
							DebugController.Log("HighScore: 1. " + element.GetField("facebook_id").str);
						}						

						index = index + 1;
					
						// index is back at i here, so element is the player's own row; it is only
						// used by the debug log below.
						element = highscoreResultJSON.list[index];
					
						if (DebugMode)
						{
							DebugController.Log("HighScore: 2. you");
						}				
					
						index = i + 1;
						
						if (index < highscoreResultJSON.list.Count)
						{
							element = highscoreResultJSON.list[index];
						
							if (IsHighScoreEntryValid(element))
							{
								highscores.Add(highscores.Count+1, new FriendWithHighScore(element.GetField("facebook_id").str, (int)element.GetField("score").n, (int)element.GetField("pos").n));
							}
						}
						
						if (DebugMode)
						{					
							DebugController.Log("HighScore: 3. " + element.GetField("facebook_id").str);
						}
					}
					
					break;
				}
			}
			
			if (!foundUserInList)
			{
				//Highscore seems to be set anywhere between sending and recieving so we update this here
				sendHighScore(miniGame, GetHighScore(miniGame));
			}
			
			// Results that arrive after the player switched games update the cache but are not
			// shown.
			if (activeMiniGame == miniGame && OnFriendsHighScoreChanged != null)
			{
				OnFriendsHighScoreChanged(miniGame, highscores);
			}
		}
	}
	
	private bool IsHighScoreEntryValid (JSONObject highscoreElementJSON)
	{
		// Unlike the first validation pass, neighbours also need "pos", and a row missing any
		// field is skipped instead of discarding the whole list.
		return (highscoreElementJSON != null && highscoreElementJSON.GetField("facebook_id") != null && highscoreElementJSON.GetField("score") != null && highscoreElementJSON.GetField("pos") != null);
	}
	
	/// <summary>
	/// Example: ClapHands with version 2 gives "ClapHands_2", while Memory with version 1 gives
	/// "Memory". The version lookup throws for a game that Awake did not register.
	/// </summary>
	private string getGameKey (MiniGame miniGame)
	{
		string gameKey = miniGame.ToString();
		
		//Add suffix to identify the highscore version
		if (data.HighScoreVersion[miniGame] > 1)
		{
			gameKey = miniGame + "_" + data.HighScoreVersion[miniGame];
		}
	
		return gameKey;
	}
	
	/// <summary>
	/// Coins per star grow by 5 per tier, from 5 at Wood to 20 at Gold, scaled by the launch
	/// multiplier and truncated to int.
	/// </summary>
	private int GetCoinValueForSingleStar (HighScoreController.HighScoreLevel currentHighScoreLevel)
	{
		switch (currentHighScoreLevel)
		{
			case HighScoreController.HighScoreLevel.Wood:
				return (int)(5 * LaunchController.Instance.MiniGameCoinMultiplicator);
			case HighScoreController.HighScoreLevel.Bronze:
				return (int)(10 * LaunchController.Instance.MiniGameCoinMultiplicator);
			case HighScoreController.HighScoreLevel.Silver:
				return (int)(15 * LaunchController.Instance.MiniGameCoinMultiplicator);
			case HighScoreController.HighScoreLevel.Gold:
				return (int)(20 * LaunchController.Instance.MiniGameCoinMultiplicator);
		}
		return (int)(5 * LaunchController.Instance.MiniGameCoinMultiplicator);		
	}
	
	/// <summary>
	/// Five stars are paid in proportion to the points, reaching full value at the Gold cut-off.
	/// Example: 1000 points at Bronze with a multiplier of 1 gives 0.5 × 10 × 5 = 25 coins. 2000
	/// points or more gives the full 50, and negative points give 0.
	/// </summary>
	public int GetCoinValue (int points, HighScoreController.HighScoreLevel currentHighScoreLevel)
	{
		return (int)(Mathf.Clamp((float)points/(float)GetMinGold(), 0, 1) * GetCoinValueForSingleStar(currentHighScoreLevel) * 5);
	}
	
	/// <summary>
	/// Returns the cut-off of the tier above the current game's level: Wood needs Bronze's 500,
	/// Bronze needs 1000, Silver needs 2000, Gold needs Platin's 3000. It reads the current game
	/// from MiniGameController rather than taking a parameter.
	/// </summary>
	public int GetMinimumNecessaryLevelPointsInCurrentLevel ()
	{
		int currentMinPoints = MinPointsBronze;

		switch (HighScoreController.Instance.GetCurrentLevel(MiniGameController.Instance.ActualMiniGame))
		{
		case HighScoreController.HighScoreLevel.Wood:
			currentMinPoints = MinPointsBronze;
			break;
		case HighScoreController.HighScoreLevel.Bronze:
			currentMinPoints = MinPointsSilver;
			break;
		case HighScoreController.HighScoreLevel.Silver:
			currentMinPoints = MinPointsGold;
			break;
		case HighScoreController.HighScoreLevel.Gold:
			currentMinPoints = MinPointsPlatin;
			break;
		}
		
		return currentMinPoints;
	}
	
	/// <summary>
	/// True while any game has a crown reward not yet shown.
	/// </summary>
	public bool GetShowRewardValues ()
	{
		if (data.ShowRewardForLevel.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Gives the first pending reward in dictionary enumeration order, or None and Wood when there
	/// is none. Callers should check GetShowRewardValues first.
	/// </summary>
	public void GetCrownCompletedValues (out MiniGame minigame, out HighScoreController.HighScoreLevel highScoreLevel)
	{
		minigame = MiniGame.None;
		highScoreLevel = HighScoreController.HighScoreLevel.Wood;

		foreach (KeyValuePair<MiniGame, HighScoreController.HighScoreLevel> pair in data.ShowRewardForLevel)
		{
			minigame = pair.Key;
			highScoreLevel = pair.Value;
			break;
		}		
	}
	
	/// <summary>
	/// Clears the pending reward so GetShowRewardValues can turn false; removing a game with no
	/// entry does nothing.
	/// </summary>
	public void RewardForCrownShown (MiniGame miniGame)
	{
		data.ShowRewardForLevel.Remove(miniGame);
	}

	/// <summary>
	/// Example: 499 is Wood, 500 is Bronze, 1999 is Silver, and 2000 or more is Gold. Platin plays
	/// no part in this mapping.
	/// </summary>
	public HighScoreLevel GetHighScoreLevelByPointCounter (int points)
	{
		if (points < MinPointsBronze)
		{ 
			return HighScoreLevel.Wood;
		}
		else if (points < MinPointsSilver)
		{
			return HighScoreLevel.Bronze;
		}
		else if (points < MinPointsGold)
		{
			return HighScoreLevel.Silver;
		}
		
		return HighScoreLevel.Gold;
	}
	
	public int GetMinBronze ()
	{
		return MinPointsBronze;
	}

	public int GetMinSilver ()
	{
		return MinPointsSilver;
	}
	
	public int GetMinGold ()
	{
		return MinPointsGold;
	}
			
	#endregion
	#region SaveManagement
	
	/// <summary>
	/// Reads each of the three older keys in turn, copies its values into data, then deletes the
	/// key so the migration runs once. The combined "HighScores" key is read last, so its values
	/// override migrated ones for the same game. A parse error is logged and the values read up to
	/// that point are kept; afterPause is not used.
	/// </summary>
	public void LoadValues(bool afterPause = false)
	{
		string highscores = PlayerPrefs.GetString("highscores", string.Empty);

		if (!string.IsNullOrEmpty(highscores))
		{
			try
			{
				
				JSONObject intermediateJSON = new JSONObject(highscores);
				for (int i = 0; i < intermediateJSON.list.Count; i++)
				{
					int gameId = -1;
					int highscore = 0;
					JSONObject element = intermediateJSON.list[i];
					
					JSONObject gameIdJSON = element.GetField("game_id");
					if (gameIdJSON != null)
					{
						gameId = (int)gameIdJSON.n;
						// For an element without game_id, gameId stays -1 and the element is
						// ignored below.
						highscore = 0;
					}
					
					JSONObject highscoreJSON = element.GetField("highscore");
					if (highscoreJSON != null)
					{
						highscore = (int)highscoreJSON.n;
					}
					
					if (gameIdJSON != null)
					{
						if (data.HighScores.ContainsKey((MiniGame)gameId))
						{
							data.HighScores[(MiniGame)gameId] = highscore;
						}
						else
						{
							data.HighScores.Add((MiniGame)gameId, highscore);
						}					
					}	
				}
			} 
			catch (Exception ex) 
			{
				if (DebugMode)
				{
					DebugController.Log(ex.ToString());
				}
				
				Analytics.LogError("MinigameController.LoadHighScores", string.Empty + ex, true);
			}
			
			// Deleted even when parsing failed, so a broken legacy value is dropped rather than
			// retried.
			PlayerPrefs.DeleteKey("highscores");
		}
		
		string highScoreCurrentLevels = PlayerPrefs.GetString("HighScoreCurrentLevel", string.Empty);
		
		if (!string.IsNullOrEmpty(highScoreCurrentLevels))
		{
			try
			{		
				JSONObject intermediateJSON = new JSONObject(highScoreCurrentLevels);
				for(int i = 0; i < intermediateJSON.list.Count; i++)
				{
					int gameId = -1;
					HighScoreController.HighScoreLevel currentHighscore = HighScoreController.HighScoreLevel.Wood;
	
					JSONObject gameIdJSON = intermediateJSON.list[i].GetField("game_id");
					if (gameIdJSON != null)
					{
						gameId = (int)gameIdJSON.n;
						currentHighscore = HighScoreController.HighScoreLevel.Wood;
					}
					
					JSONObject levelJSON = intermediateJSON.list[i].GetField("level");
					if (levelJSON != null)
					{
						currentHighscore = (HighScoreController.HighScoreLevel)(int)levelJSON.n;
					}
					
					if (gameIdJSON != null)
					{
						if (data.CurrentHighScoreLevel.ContainsKey((MiniGame)gameId))
						{
							data.CurrentHighScoreLevel[(MiniGame)gameId] = currentHighscore;
						}
						else
						{
							data.CurrentHighScoreLevel.Add((MiniGame)gameId, currentHighscore);
						}
					}				
				}
			} 
			catch (Exception ex) 
			{
				if (DebugMode)
				{			
					DebugController.Log(ex.ToString());
				}
				Analytics.LogError("MinigameController.LoadHighScores", string.Empty + ex, true);
			}

			PlayerPrefs.DeleteKey("HighScoreCurrentLevel");
		}
		
		string highScoreCurrentLevelReacheds = PlayerPrefs.GetString("HighScoreCurrentLevelReached", string.Empty);
		if (!string.IsNullOrEmpty(highScoreCurrentLevelReacheds))
		{
			try
			{		
				JSONObject intermediateJSON = new JSONObject(highScoreCurrentLevelReacheds);
				for(int i = 0; i < intermediateJSON.list.Count; i++)
				{
					int gameId = -1;
					float reachedTimes = 0;
	
					JSONObject gameIdJSON = intermediateJSON.list[i].GetField("game_id");
					if (gameIdJSON != null)
					{
						gameId = (int)gameIdJSON.n;
						reachedTimes = 0;
					}
					
					JSONObject reachedJSON = intermediateJSON.list[i].GetField("reached");
					if (reachedJSON != null)
					{
						reachedTimes = reachedJSON.n;
					}
					
					if (gameIdJSON != null)
					{
						if (data.ReachedCurrentHighScoreLevel.ContainsKey((MiniGame)gameId))
						{						
							data.ReachedCurrentHighScoreLevel[(MiniGame)gameId] = reachedTimes;
						}
						else
						{
							data.ReachedCurrentHighScoreLevel.Add((MiniGame)gameId, reachedTimes);
						}
					}				
				}
			} 
			catch (Exception ex) 
			{
				if (DebugMode)
				{							
					DebugController.Log(ex.ToString());
				}
				Analytics.LogError("MinigameController.LoadHighScores", string.Empty + ex, true);
			}
			
			PlayerPrefs.DeleteKey("HighScoreCurrentLevelReached");
		}
		
		string highscoreData = PlayerPrefs.GetString("HighScores", string.Empty);

		if (!string.IsNullOrEmpty(highscoreData))
		{
			try
			{
				JSONObject intermediateJSON = new JSONObject(highscoreData);
				for (int i = 0; i < intermediateJSON.list.Count; i++)
				{
					int gameId = -1;
					int highscore = 0;
					float reachedTimes = 0;
					int version = 1;
					int showReward = -1;
					HighScoreController.HighScoreLevel currentHighscore = HighScoreController.HighScoreLevel.Wood;
					
					JSONObject element = intermediateJSON.list[i];
					
					JSONObject gameIdJSON = element.GetField("game_id");
					if (gameIdJSON != null)
					{
						gameId = (int)gameIdJSON.n;
						highscore = 0;
					}
					
					JSONObject highscoreJSON = element.GetField("highscore");
					if (highscoreJSON != null)
					{
						highscore = (int)highscoreJSON.n;
					}
					
					JSONObject reachedJSON = element.GetField("reached");
					if (reachedJSON != null)
					{
						reachedTimes = reachedJSON.n;
					}
					
					JSONObject levelJSON = element.GetField("level");
					if (levelJSON != null)
					{
						currentHighscore = (HighScoreController.HighScoreLevel)(int)levelJSON.n;
					}
					
					JSONObject versionJSON = element.GetField("version");
					if (versionJSON != null)
					{
						version = (int)versionJSON.n;
					}			
					
					JSONObject showRewardJSON = element.GetField("showReward");
					if (showRewardJSON != null)
					{
						showReward = (int)showRewardJSON.n;
					}				

					if (gameId != -1)
					{
						JSONObject cachedhighscores = element.GetField("cachedHighScores");
						
						// A score stored under another version of the game's scoring is reset to
						// 0, while its tier and progress are still loaded.
						if (data.HighScoreVersion.ContainsKey((MiniGame)gameId) && version != data.HighScoreVersion[(MiniGame)gameId])
						{
							highscore = 0;
						}

						if (data.HighScores.ContainsKey((MiniGame)gameId))
						{
							data.HighScores[(MiniGame)gameId] = highscore;
						}
						else
						{						
							//Strip old highscore data of removed games
							string[] allMiniGames = Enum.GetNames(typeof(MiniGame));
							bool foundMatch = false;
							
							for (int j = 0; j < allMiniGames.Length; j++)
							{
								if (allMiniGames[j] == (MiniGame)gameId + "")
								{
									foundMatch = true;
									break;
								}
							}
							
							if (foundMatch)
							{
								data.HighScores.Add((MiniGame)gameId, highscore);
							}
						}
						
						if (data.ReachedCurrentHighScoreLevel.ContainsKey((MiniGame)gameId))
						{						
							data.ReachedCurrentHighScoreLevel[(MiniGame)gameId] = reachedTimes;
						}
						else
						{
							data.ReachedCurrentHighScoreLevel.Add((MiniGame)gameId, reachedTimes);
						}
						
						if (data.CurrentHighScoreLevel.ContainsKey((MiniGame)gameId))
						{
							data.CurrentHighScoreLevel[(MiniGame)gameId] = currentHighscore;
						}
						else
						{
							data.CurrentHighScoreLevel.Add((MiniGame)gameId, currentHighscore);
						}
						
						if (cachedhighscores != null)
						{
							if (data.CachedHighScores.ContainsKey((MiniGame)gameId))
							{
								data.CachedHighScores[(MiniGame)gameId] = cachedhighscores;
							}
							else
							{
								data.CachedHighScores.Add((MiniGame)gameId, cachedhighscores);
							}
						}
						
						// Only values from Wood to Gold (0–3) are taken; the default -1 means no
						// pending reward.
						if (showReward >= 0 && showReward <= (int)HighScoreController.HighScoreLevel.Gold)
						{
							if (data.ShowRewardForLevel.ContainsKey((MiniGame)gameId))
							{
								data.ShowRewardForLevel[(MiniGame)gameId] = (HighScoreController.HighScoreLevel)showReward;
							}
							else
							{
								data.ShowRewardForLevel.Add((MiniGame)gameId, (HighScoreController.HighScoreLevel)showReward);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (DebugMode)
				{				
					DebugController.Log(ex.ToString());
				}
				Analytics.LogError("MinigameController.LoadHighScores", string.Empty + ex, true);
			}
		}
	}
	
	/// <summary>
	/// Writes one JSON object per game that has a HighScores entry, so level or progress data for a
	/// game without a score is not saved. Every such game needs a version entry, since that lookup
	/// throws otherwise.
	/// </summary>
	public void SaveValues ()
	{
		JSONObject intermediateJSON = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach (KeyValuePair<MiniGame, int> pair in data.HighScores)
		{
			JSONObject tempJSON = new JSONObject(JSONObject.Type.OBJECT);
			
			tempJSON.AddField("game_id", (int)pair.Key);
			tempJSON.AddField("highscore", pair.Value);
			tempJSON.AddField("version", data.HighScoreVersion[pair.Key]);
			if (data.ReachedCurrentHighScoreLevel.ContainsKey(pair.Key))
			{
				tempJSON.AddField("reached", data.ReachedCurrentHighScoreLevel[pair.Key]);
			}
			
			if (data.CurrentHighScoreLevel.ContainsKey(pair.Key))
			{
				tempJSON.AddField("level", (int)data.CurrentHighScoreLevel[pair.Key]);
			}
			
			if (data.ShowRewardForLevel.ContainsKey(pair.Key))
			{
				tempJSON.AddField("showReward", (int)data.CurrentHighScoreLevel[pair.Key]);
			}

			if (data.CachedHighScores.ContainsKey(pair.Key))
			{
				tempJSON.AddField("cachedHighScores", data.CachedHighScores[pair.Key]);
			}
			
			intermediateJSON.Add(tempJSON);
		}
	
		PlayerPrefs.SetString("HighScores", intermediateJSON.ToString());
	}

	public void SerializeValues (ref JSONObject json)
	{
		// Copies the last saved string, not the live data, so SaveValues must run first for recent
		// changes to be included.
		json.AddField("HighScores", WWW.EscapeURL(PlayerPrefs.GetString("HighScores", string.Empty)));
	}

	/// <summary>
	/// Only restores the PlayerPrefs string; LoadValues must run afterwards to bring it into data.
	/// </summary>
	public void DeserializeValues (JSONObject json)
	{		
		if (json.HasField("HighScores"))
		{
			PlayerPrefs.SetString("HighScores", WWW.UnEscapeURL (json.GetField("HighScores").str));
		}
	}
	#endregion

	/// <summary>
	/// Each dictionary is filled lazily, so a game may be missing from any of them; the getters
	/// above show which ones add defaults on read.
	/// </summary>
	public class HighScoreData
	{
		public Dictionary<MiniGame, HighScoreController.HighScoreLevel> CurrentHighScoreLevel;
		/// <summary>
		/// Progress toward finishing the current tier, from 0 to 10; 10 means finished.
		/// </summary>
		public Dictionary<MiniGame, float> ReachedCurrentHighScoreLevel;
		public Dictionary<MiniGame, int> HighScores;
		/// <summary>
		/// The last raw "data" array the server returned per game, saved with the scores so
		/// rankings can be shown offline.
		/// </summary>
		public Dictionary<MiniGame, JSONObject> CachedHighScores;
		public Dictionary<MiniGame, HighScoreController.HighScoreLevel> ShowRewardForLevel;
		public Dictionary<MiniGame, int> HighScoreVersion;

		public HighScoreData ()
		{
			CurrentHighScoreLevel = new Dictionary<MiniGame, HighScoreController.HighScoreLevel>();
			ReachedCurrentHighScoreLevel = new Dictionary<MiniGame, float>();
			HighScoreVersion = new Dictionary<MiniGame, int>();
			ShowRewardForLevel = new Dictionary<MiniGame, HighScoreController.HighScoreLevel>();
			HighScores = new Dictionary<MiniGame, int>();
			CachedHighScores = new Dictionary<MiniGame, JSONObject>();
		}
	}
}
