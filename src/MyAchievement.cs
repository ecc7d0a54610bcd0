using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// An achievement owns its conditions and rewards and tracks unlock, reward and share state, which
/// SaveAchievement and LoadAchievement persist as JSON. Only the state flags, lastCheck and
/// per-condition progress are saved; the definition fields must already be set before loading.
/// </summary>
public class MyAchievement
{
	#region PRIVATE MEMBERS
	private int 								id;
	private string 								shareId; 	// id of the picture for share with facebook
	private string 								titleKey;
	private string 								descriptionKey;
	private string 								iconName; 	// e.g. "Icon_Achievement_Turtle.png"
	private bool								isAchieved;
	private bool								visibleProgress;
	private int 								points;
	private bool 								isShared;
	/// <summary>
	/// Serves two roles: the day stamp used by the CountDaysInRow and CountDayValue checks, and the
	/// unlock time set by SetAchieved and returned by GetAchievedDate.
	/// </summary>
	private DateTime 							lastCheck;
	private AchievementType 					achievementType;
	private AchievementLevel					achievementLevel;
	private bool 								rewardReceived;
	private List<Reward>						rewards  = new List<Reward> ();
	private List<MyAchievementCondition> 		achievementConditions = new List<MyAchievementCondition> ();
	#endregion
	#region CONSTRUCTOR
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Initializes a new instance of the <see cref="MyAchievement"/> class.
	/// </summary>
	public MyAchievement ()
	{
	}
	#endregion

	#region GETTER & SETTER
	// --------------------------------------------------------------------------------------------
	public bool IsVisibleProgress()
	{
		return this.visibleProgress;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the points.
	/// </summary>
	/// <returns>
	/// The points.
	/// </returns>
	public int GetPoints()
	{
		return this.points;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the I.
	/// </summary>
	/// <returns>
	/// The I.
	/// </returns>
	public int GetID()
	{
		return this.id;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the share I.
	/// </summary>
	/// <returns>
	/// The share I.
	/// </returns>
	public string GetShareID()
	{
		return this.shareId;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Determines whether this instance is shared.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is shared; otherwise, <c>false</c>.
	/// </returns>
	public bool IsShared()
	{
		return this.isShared;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the name of the achievement.
	/// </summary>
	/// <returns>
	/// The achievement name.
	/// </returns>
	public string GetTitleKey()
	{
		return this.titleKey;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the description.
	/// </summary>
	/// <returns>
	/// The description.
	/// </returns>
	public string GetDescriptionKey()
	{
		return this.descriptionKey;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the name of the icon.
	/// </summary>
	/// <returns>
	/// The icon name.
	/// </returns>
	public string GetIconName()
	{
		return this.iconName;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Determines whether this instance is achieved.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is achieved; otherwise, <c>false</c>.
	/// </returns>
	public bool IsAchieved()
	{
		return this.isAchieved;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Determines whether this instance is reward received.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is reward received; otherwise, <c>false</c>.
	/// </returns>
	public bool IsRewardReceived()
	{
		return this.rewardReceived;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the rewards.
	/// </summary>
	/// <returns>
	/// The rewards.
	/// </returns>
	public List<Reward>  GetRewards ()
	{
		return this.rewards;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the type of the achievement.
	/// </summary>
	/// <returns>
	/// The achievement type.
	/// </returns>
	public AchievementType GetAchievementType ()
	{
		return this.achievementType;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the level of the achievement.
	/// </summary>
	/// <returns>
	/// The achievement level.
	/// </returns>
	public AchievementLevel GetAchievementLevel ()
	{
		return this.achievementLevel;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the date the achievement was achieved
	/// </summary>
	/// <returns>
	/// The achieved date.
	/// </returns>
	public DateTime GetAchievedDate ()
	{
		// This returns lastCheck, which the day-based checks also overwrite, so for such
		// achievements it is the last check time rather than strictly the unlock time.
		return this.lastCheck;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the achievement's rewards.
	/// </summary>
	/// <returns>
	/// The achievement's rewards.
	/// </returns>
	public List<Reward> GetAchievementRewards()
	{
		return this.rewards;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the achievement's conditions.
	/// </summary>
	/// <returns>
	/// The achievement conditions.
	/// </returns>
	public List<MyAchievementCondition> GetAchievementConditions()
	{
		return this.achievementConditions;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the visible progress so if the user unlocked the achievement
	/// can see an earlier unlock
	/// </summary>
	/// <param name='visible'>
	/// Visible.
	/// </param>
	public void SetVisibleProgress(bool visible)
	{
		this.visibleProgress = visible;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the points.
	/// </summary>
	/// <param name='newPoints'>
	/// New points.
	/// </param>
	public void SetPoints (int newPoints)
	{
		this.points = newPoints;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the I.
	/// </summary>
	/// <param name='newID'>
	/// New I.
	/// </param>
	public void SetID (int newID)
	{
		this.id = newID;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the share I.
	/// </summary>
	/// <param name='newShareID'>
	/// New share I.
	/// </param>
	public void SetShareID (string newShareID)
	{
		this.shareId = newShareID;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the name of the achievement.
	/// </summary>
	/// <param name='key'>
	/// New name.
	/// </param>
	public void SetTitleKey (string key)
	{
		this.titleKey = key;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the description.
	/// </summary>
	/// <param name='key'>
	/// Key.
	/// </param>
	public void SetDescriptionKey(string key)
	{
		this.descriptionKey = key;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the name of the icon.
	/// </summary>
	/// <param name='newIconName'>
	/// New icon name.
	/// </param>
	public void SetIconName (string newIconName)
	{
		this.iconName = newIconName;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the type of the achievement.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void SetAchievementType (AchievementType type)
	{
		this.achievementType = type;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the level of the achievement.
	/// </summary>
	/// <param name='level'>
	/// Level.
	/// </param>
	public void SetAchievementLevel (AchievementLevel level)
	{
		this.achievementLevel = level;
	}
	#endregion

	#region CONDITION & REWARDS
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Adds the reward.
	/// </summary>
	/// <param name='reward'>
	/// Reward.
	/// </param>
	public void AddReward (Reward reward)
	{
		this.rewards.Add (reward);
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Removes the reward.
	/// </summary>
	/// <param name='reward'>
	/// Reward.
	/// </param>
	public void RemoveReward (Reward reward)
	{
		this.rewards.Remove (reward);
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Adds the condition.
	/// </summary>
	/// <param name='condition'>
	/// Condition.
	/// </param>
	public void AddCondition (MyAchievementCondition condition)
	{
		this.achievementConditions.Add (condition);
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Removes the condition.
	/// </summary>
	/// <param name='condition'>
	/// Condition.
	/// </param>
	public void RemoveCondition (MyAchievementCondition condition)
	{
		this.achievementConditions.Remove (condition);
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the achieved.
	/// </summary>
	public void SetAchieved ()
	{
		// Marks the achievement unlocked without a message. Silent loading calls it directly;
		// otherwise UnlockAchievement is used.
		this.isAchieved = true;
		this.lastCheck = DateTime.Now;

		// Update meta achievements.
		AchievementController.Instance.CheckMetaAchievements (this.achievementType);
	
		Analytics.LogEvent ("Achievement",
		                    this.GetAchievementType ().ToString (),
		                    "Unlocked",
		                    "Level", LevelController.Instance.GetCurrentLevel (),
		                    new string[]{"Category:" + GetAchievementType (), "TitleKey:" + GetTitleKey ()},
		                    true);
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gives the rewards
	/// </summary>
	public void GiveRewards ()
	{
		// The rewards are dropped before the flag is set. Nothing here stops a second call from
		// dropping them again, so callers must check IsRewardReceived first.
		SceneRewardsController.Instance.DropRewardsIntoScene (this.rewards);
		this.rewardReceived = true;

		AchievementButton.Instance.UpdateAchievementButton();

		Analytics.LogEvent ("Achievement",
		                    this.GetAchievementType ().ToString (),
		                    "GetReward",
		                    "Level", LevelController.Instance.GetCurrentLevel (),
		                    new string[]{"Category:" + GetAchievementType (), "TitleKey:" + GetTitleKey ()},
		                    true);
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Shares to facebook
	/// </summary>
	public void ShareToFacebook ()
	{
		DebugController.Log ("Share Achievement: " + this.id + " to facebook with ShareID: " + this.shareId);
		
		// Without a connection nothing is posted and isShared stays false, so the share can be
		// retried.
		if (FacebookController.Instance.IsConnectedToFacebook)
		{
			string imgURL = "https://pictures.example/";
			string hifrogFB = "https://frog-page.example/";
			string titleMessage = Localization.Get("Achievement.Facebook.Share.Title");
			// Each placeholder in the localized template is replaced by a plain string Replace. A
			// placeholder missing from the text is simply left out.
			titleMessage = titleMessage.Replace("<FacebookUser>", FacebookController.Instance.FacebookUserInfo.first_name);
			titleMessage = titleMessage.Replace("<Frogname>", PlayerPrefs.GetString("Frogname"));
			titleMessage = titleMessage.Replace("<Achievement>", Localization.Get(this.titleKey));
			string descriptionMessage = Localization.Get("Achievement.Facebook.Share.Description");
			descriptionMessage = descriptionMessage.Replace("<FacebookUser>", FacebookController.Instance.FacebookUserInfo.first_name);

            DebugController.Log(imgURL + this.shareId);
			FacebookController.Instance.PostMessage(
				"", 
				hifrogFB, 
				titleMessage, 
                imgURL + this.shareId,
				descriptionMessage
			);
			this.isShared = true;

			Analytics.LogEvent ("Achievement",
			                    this.GetAchievementType ().ToString (),
			                    "Shared",
			                    "Level", LevelController.Instance.GetCurrentLevel (),
			                    new string[]{"Category:" + GetAchievementType (), "TitleKey:" + GetTitleKey ()},
			                    true);
		}
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Checks the count in a row.
	/// </summary>
	/// <returns>
	/// The count in a row.
	/// </returns>
	/// <param name='condition'>
	/// Condition.
	/// </param>
	bool CheckInARow (MyAchievementCondition condition)
	{
		// At most one step is counted per calendar day. A second event on the same day fails
		// without resetting progress.
		if (lastCheck.Date == System.DateTime.Today)
		{
			return false;
		}

		// Update lastCheck.
		double difference = System.DateTime.Today.Subtract (this.lastCheck.Date).TotalDays;

		if (difference < 2)
		{
			this.lastCheck = System.DateTime.Now;

			// Success
			return true;

		}
		else
		{
			condition.ResetCurrentValue ();
			// The stamp is refreshed even on a break, so the next day's check continues from here.
			// The counter itself is not advanced for the current day.
			this.lastCheck = System.DateTime.Now;
		}

		// No success because of chain break!
		return false;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Checks the count day value!
	/// </summary>
	/// <returns>
	/// The count day value!
	/// </returns>
	bool CheckNotSameDay ()
	{
		// If not the same day. (today vs last check)
		if (this.lastCheck.Date != System.DateTime.Today)
		{
			// Update lastCheck
			this.lastCheck = System.DateTime.Now;
			
			// Success
			return true;
		}
		
		// No success because its the same day!
		return false;
	}

	// --------------------------------------------------------------------------------------------

	/// <summary>
	/// Checks the conditions of the achievement and unlock the achievement 
	/// or the last reached achievement if all condition are fulfilled.
	/// Silent is an option to disable messages/unlocking with an achievement
	/// is used for loading the saved data
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	/// <param name='value'>
	/// Value.
	/// </param>
	/// <param name='silent'>
	/// Silent. If true doesnt unlock the achievement or
	/// send an unlock mail/message!
	/// </param>
	public void CheckAchievementConditions (int id, 
	                                        int value,
	                                        bool silent = false)
	{
		// Every condition must succeed on this event for an unlock. Evaluation does not stop
		// early, so count conditions keep accumulating even after another condition has already
		// failed.
		bool run = true;

		for (int i = 0; i < this.achievementConditions.Count; i++)
		{
			MyAchievementCondition condition = this.achievementConditions [i];
			switch (condition.GetConditionType ())
			{
				// Special cases.
				case AchievementConditionType.CountDaysInRow:
					if (CheckInARow (condition))
					{
						// The check is only reached after CheckInARow has already moved lastCheck.
						// Because of this, a CountDayValue condition on the same achievement sees
						// today's date and fails.
						run &= condition.CheckAchievementCondition (id, value);
					}
					else
					{
						run = false;
					}
					break;
			
				case AchievementConditionType.CountDayValue:
					if (CheckNotSameDay ())
					{
						run &= condition.CheckAchievementCondition (id, value);
					}
					else
					{
						run = false;
					}
					break;
				
				// Default case.
				default:			
					run &= condition.CheckAchievementCondition (id, value);
					
					break;
			}

			// Single-step conditions (target of 1 or less) have no meaningful progress, so they
			// are skipped.
			if (!run && condition.GetTargetValue () > 1)
			{
				CheckProcessOfAchievement (condition);
			}
		}
		
		if (run)
		{
			if (silent)
			{
				this.SetAchieved ();
			}
			else
			{
				UnlockAchievement ();
			}
		}
		else
		{
			// multi conditions -> normally always one condition is fulfilled -> check 
			// for fallback: e.g. equip an item und sunstate required -> if the item is already
			// equipped for some other reason, the achievement wouldnt be unlocked otherwise
			if (this.achievementConditions.Count > 1)
			{
				if (this.CheckMultiConditionsAlreadyFulfilled())
				{
					if (silent)
					{
						this.SetAchieved();
					}
					else
					{
						this.UnlockAchievement();
					}
				}
			}
		}
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Checks the process of an achievement.
	/// If its more than 85% complete: set NotificationController (AchievementIsAlmostComplete = true)
	/// </summary>
	public void CheckProcessOfAchievement(MyAchievementCondition condition)
	{
		// Small targets use "one step left". For example, with a target of 10 the hint fires at a
		// current value of 9. Larger targets use a percentage instead.
		if (condition.GetTargetValue () <= 100)
		{
			if ((condition.GetTargetValue () - 1) == condition.GetCurrentValue ())
			{
				NotificationController.Instance.AchievementIsAlmostComplete = true;
				NotificationController.Instance.AchievementName = Localization.Get(this.GetTitleKey());
			}
		}
		else
		{
			// Integer division truncates toward zero. For example, 170 * 100 / 200 = 85 gives the
			// hint; 169 gives 84 and does not. A large current value can overflow the
			// multiplication.
			int percentValue = (condition.GetCurrentValue() * 100) / condition.GetTargetValue ();
			if (percentValue >= 85)
			{
				NotificationController.Instance.AchievementIsAlmostComplete = true;
				NotificationController.Instance.AchievementName = Localization.Get(this.GetTitleKey());
			}
		}
	}

	/// <summary>
	/// Checks if multi conditions of the achievement are already fulfilled, but weren't checked yet.
	/// </summary>
	private bool CheckMultiConditionsAlreadyFulfilled ()
	{
		// With no conditions this returns true, but the caller only uses it when there are more
		// than one.
		bool yes = true;
		
		foreach (MyAchievementCondition condition in achievementConditions)
		{
			yes &= condition.GetAlreadySuccessful ();
		}
		
		return yes;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the achievement condition with conditionId
	/// </summary>
	/// <param name="conditionId"></param>
	/// <returns></returns>
	private MyAchievementCondition GetConditionWithId (int conditionId)
	{
		foreach (MyAchievementCondition condition in this.achievementConditions)
		{
			if (condition.GetConditionId () == conditionId)
			{
				return condition;
			}
		}

		// Returns null when no condition has that id. LoadAchievement uses this to skip saved
		// entries that match no condition.
		return null;
	}
	#endregion
	#region PRIVATE AREA
	// --------------------------------------------------------------------------------------------

	#region Unlock Achievement
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Unlocks all the achievements reachable
	/// </summary>
	void UnlockAchievement ()
	{
		// Set message as well as the (internal) unlock with SetAchieved
		// inside NewAchivementMessage method
		MessageController.Instance.NewAchivementMessage (this);

		AchievementController.Instance.LastReachedAchievement = this;
	}
	#endregion

	// --------------------------------------------------------------------------------------------
	#endregion

	#region SAVE & LOAD
	public JSONObject SaveAchievement()
	{
		JSONObject achievementSaveObject = new JSONObject(JSONObject.Type.OBJECT);

		achievementSaveObject.AddField("id", this.id);
		achievementSaveObject.AddField("achieved", this.isAchieved);
		achievementSaveObject.AddField("received", this.rewardReceived);
		achievementSaveObject.AddField("shared", this.isShared);
		// The time is stored as a Unix timestamp, so precision below one second is lost when
		// saving.
		achievementSaveObject.AddField("time", Helpers.UnixTimestampFromDateTime(this.lastCheck));
		
		JSONObject conditions = new JSONObject(JSONObject.Type.ARRAY);
		foreach (MyAchievementCondition cond in this.achievementConditions)
		{
			conditions.Add(cond.SaveCondtition());
		}
		achievementSaveObject.AddField("conditions", conditions);

		return achievementSaveObject;
	}

	public void LoadAchievement(JSONObject jsonAchievement)
	{
		if (jsonAchievement != null)
		{
			JSONObject achieved = jsonAchievement.GetField("achieved");
			JSONObject received = jsonAchievement.GetField("received");
			JSONObject shared = jsonAchievement.GetField("shared");
			JSONObject time = jsonAchievement.GetField("time");
			JSONObject conditions = jsonAchievement.GetField("conditions");

			if (achieved != null)
			{
				// Missing fields leave the current values in place, so older saves without a field
				// still load.
				this.isAchieved = achieved.b;
			}

			if (received != null)
			{
				this.rewardReceived = received.b;
			}

			if (shared != null)
			{
				this.isShared = shared.b;
			}

			if (time != null)
			{
				// The number is cast to int, so timestamps beyond the int range would not survive
				// the round trip.
				this.lastCheck = Helpers.TimeFromUnixTimestamp((int)time.n);
			}

			if (conditions != null)
			{
				for (int i = 0; i < conditions.list.Count; i++)
				{
					JSONObject condition = conditions.list[i];
					JSONObject cId = condition.GetField("cId");
					if (cId != null)
					{
						// Conditions are matched by their cId, not by position, so reordering the
						// condition definitions keeps saved progress attached to the right
						// condition.
						int conditionId = (int)cId.n;
						MyAchievementCondition current = this.GetConditionWithId(conditionId);
						if (current != null)
						{
							current.LoadCondition(condition);
						}
					}
				}
			}
		}
	}
	#endregion
}

// --------------------------------------------------------------------------------------------
public class MyAchievementCondition
{
	#region PRIVATE MEMBERS
	private AchievementConditionType 		conditionType;
	private int 							conditionId;
	private int 							targetValue;
	private int 							targetId;
	private int 							currentValue;
	/// <summary>
	/// This is the latest result of the check. For EqualID and EqualValue it can return to false on
	/// a later, non-matching event.
	/// </summary>
	private bool							success;
	private List<MyAchievementSubcondition> subconditions = new List<MyAchievementSubcondition> ();
	#endregion

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Initializes a new instance of the <see cref="MyAchievementCondition"/> class.
	/// </summary>
	public MyAchievementCondition()
	{
	}
	#region GETTER & SETTER

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the target identifier.
	/// </summary>
	/// <returns>
	/// The target identifier.
	/// </returns>
	public int GetTargetId()
	{
		return this.targetId;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the condition identifier.
	/// </summary>
	/// <returns>
	/// The condition identifier.
	/// </returns>
	public int GetConditionId()
	{
		return this.conditionId;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the target value.
	/// </summary>
	/// <returns>
	/// The target value.
	/// </returns>
	public int GetTargetValue ()
	{
		return this.targetValue;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the current value.
	/// </summary>
	/// <returns>
	/// The current value.
	/// </returns>
	public int GetCurrentValue()
	{
		return this.currentValue;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the type of the condition.
	/// </summary>
	/// <returns>
	/// The condition type.
	/// </returns>
	public AchievementConditionType GetConditionType ()
	{
		return this.conditionType;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the sub conditions.
	/// </summary>
	/// <returns>
	/// The sub conditions.
	/// </returns>
	public List<MyAchievementSubcondition> GetSubConditions ()
	{
		return this.subconditions;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Determines whether this instance is already successful.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is already successfull; otherwise, <c>false</c>.
	/// </returns>
	public bool GetAlreadySuccessful()
	{
		return this.success;
	}
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the condition identifier.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void SetConditionId(int id)
	{
		this.conditionId = id;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the target identifier.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void SetTargetId (int id)
	{
		this.targetId = id;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Resets the current value.
	/// </summary>
	public void ResetCurrentValue ()
	{
		this.currentValue = 0;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the target value.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void SetTargetValue (int value)
	{
		this.targetValue = value;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the type of the condition.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void SetConditionType (AchievementConditionType type)
	{
		this.conditionType = type;
	}
	#endregion
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Adds the sub condition.
	/// </summary>
	/// <param name='subcondition'>
	/// Subcondition.
	/// </param>
	public void AddSubCondition (MyAchievementSubcondition subcondition)
	{
		this.subconditions.Add (subcondition);
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Removes the sub condition.
	/// </summary>
	/// <param name='subcondition'>
	/// Subcondition.
	/// </param>
	public void RemoveSubCondition (MyAchievementSubcondition subcondition)
	{
		this.subconditions.Remove (subcondition);
	}
	
	// --------------------------------------------------------------------------------------------
	#region PRIVATE AREA
	
	#region Check Conditions
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Checks the achievement sub conditions.
	/// </summary>
	/// <returns>
	/// The achievement sub conditions.
	/// </returns>
	private bool CheckSubConditions ()
	{
		// An empty subcondition list counts as fulfilled.
		if (this.subconditions.Count <= 0)
		{
			return true;
		}
		bool successful1 = true;
		foreach (MyAchievementSubcondition subcondition in this.subconditions)
		{
			successful1 &= subcondition.CheckAchievementSubCondition ();
		}
		return successful1;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Checks achievement.
	/// </summary>
	/// <returns>
	/// <c>true</c> if conditions are fullfilled otherwise, <c>false</c>.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	/// <param name='value'>
	/// Value.
	/// </param>
	public bool CheckAchievementCondition (int id,
	                                       int value)
	{
		// Check the sub conditions
		if (!this.CheckSubConditions ())
		{
			// The early return leaves both currentValue and success unchanged, so the event is not
			// counted.
			return false;
		}
		
		// check the conditions
		switch (this.conditionType)
		{
			case AchievementConditionType.EqualID:
				this.success = this.targetId == id;
				return this.success;
			case AchievementConditionType.EqualValue:
				this.success = value == this.targetValue;
				return this.success;
			case AchievementConditionType.CountID:
				if (this.targetId == id)
				{
					this.currentValue++;
					// Uses >= so that counts going past the target still count as success.
					this.success = this.currentValue >= this.targetValue;
					return this.success;
				}
				// Events for other ids fall through to return false without touching success, so
				// an earlier success remains stored.
				break;
			
			case AchievementConditionType.CountIDValue:
				if (this.targetId == id)
				{
					this.currentValue += value;
					this.success = this.currentValue >= this.targetValue;
					return this.success;
				}
				break;
			
			case AchievementConditionType.CountValue:
				// The value is added as given. Negative values lower the progress.
				this.currentValue += value;
				this.success = this.currentValue >= this.targetValue;
				return this.success;
			
			case AchievementConditionType.CountCategory:
				this.currentValue++;
				this.success = this.currentValue >= this.targetValue;
				return this.success;
			
			case AchievementConditionType.ValueHigher:
				if (id == this.targetId)
				{
					this.success = value >= this.targetValue;
					return this.success;
				}
				break;
			
			case AchievementConditionType.ValueLower:
				if (id == this.targetId)
				{
					this.success = value < this.targetValue;
					return this.success;
				}
				break;
			
			case AchievementConditionType.CountDaysInRow:
				// The day gating happens in MyAchievement. Here every call counts as one step.
				this.currentValue++;
				this.success = this.currentValue >= this.targetValue;
				return this.success;
			
			case AchievementConditionType.CountDayValue:
				this.currentValue++;
				this.success = this.currentValue >= this.targetValue;
				return this.success;

			case AchievementConditionType.Meta:
				// Always passes. It does not set success, so the multi-condition fallback sees
				// false for Meta conditions unless success was set on load.
				return true;

			case AchievementConditionType.CountOwnedItems:
				if (id == this.targetId)
				{
					// The targetId is used both as the event id and as the item category to count.
					// The count is recomputed on each event rather than accumulated.
					int countItems = ItemController.Instance.CountOwndItemsOfcategory((ItemCategory)this.targetId);
					this.currentValue = countItems;
					this.success = countItems >= this.targetValue;
					return this.success;
				}
				break;

		}
		return false;
	}
	#endregion

	// --------------------------------------------------------------------------------------------
	#endregion

	#region SAVE & LOAD
	public void LoadCondition(JSONObject jsonCondition)
	{
		if (jsonCondition != null)
		{
			JSONObject current = jsonCondition.GetField("current");
			if (current != null)
			{
				this.currentValue = (int)current.n;
			}

			JSONObject success = jsonCondition.GetField("success");
			if (success != null)
			{
				this.success = success.b;
			}
		}

	}
	
	public JSONObject SaveCondtition()
	{
		JSONObject conditionObject = new JSONObject(JSONObject.Type.OBJECT);
		conditionObject.AddField("cId", this.conditionId);
		conditionObject.AddField("current", this.currentValue);
		conditionObject.AddField("success", this.success);

		return conditionObject;
	}
	#endregion
}

// --------------------------------------------------------------------------------------------
public class MyAchievementSubcondition
{
	#region PRIVATE MEMBERS
	private AchievementSubConditionType 	subConditionType;
	private int 							targetId;
	
	#endregion
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Initializes a new instance of the <see cref="MyAchievementSubcondition"/> class.
	/// </summary>
	public MyAchievementSubcondition()
	{
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the type of the sub condition.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void SetSubConditionType (AchievementSubConditionType type)
	{
		this.subConditionType = type;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the target identifier.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void SetTargetId (int id)
	{
		this.targetId = id;
	}

	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the target identifier.
	/// </summary>
	/// <returns>
	/// The target identifier.
	/// </returns>
	public int GetTargetId ()
	{
		return this.targetId;
	}
	
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the achievement sub condition type.
	/// </summary>
	/// <returns>
	/// The achievement sub condition type.
	/// </returns>
	public AchievementSubConditionType GetAchievementSubConditionType ()
	{
		return this.subConditionType;
	}
	
	// --------------------------------------------------------------------------------------------
	#region PRIVATE AREA
	
	#region Check Conditions
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Checks the achievement sub condition.
	/// </summary>
	/// <returns>
	/// The achievement sub condition.
	/// </returns>
	public bool CheckAchievementSubCondition ()
	{
		// Starts at -1 so that an unknown type only matches a targetId of -1.
		int value = -1;
		switch (this.subConditionType)
		{
			case AchievementSubConditionType.Daytime:
				value = (int)DaytimeController.Instance.CurrentDaytime();
				break;
				
			case AchievementSubConditionType.Suit:
				value = ItemController.Instance.GetCurrentCustomizationSuitID();
				break;

			case AchievementSubConditionType.Hat:
				value = ItemController.Instance.GetCurrentCustomizationHatID();
				break;

			case AchievementSubConditionType.Glasses:
				value = ItemController.Instance.GetCurrentCustomizationGlassesID();
				break;
				
			case AchievementSubConditionType.BodyColor:
				value = ItemController.Instance.GetCurrentCustomizationColorID();
				break;
				
			case AchievementSubConditionType.Weather:
				WeatherEnums.WeatherCondition currentWeather = WeatherSystem.Instance.GetDisplayWeatherCondition();

				// The targetId is used as a bit mask here. Any shared flag with the shown weather
				// counts as a match.
				return ((int)currentWeather & this.targetId) != 0;
				
			case AchievementSubConditionType.SunState:
				value = (int)SunSystem.Instance.GetDayTime();
				break;
				
			case AchievementSubConditionType.Achievement:
				return AchievementController.Instance.IsAchievementWithIdAchieved(this.targetId);

			case AchievementSubConditionType.Illness:
				value = (int)IllnessController.Instance.GetIllness();
				break;

			case AchievementSubConditionType.OwnItem:
				return ItemController.Instance.OwnItem (this.targetId);

			case AchievementSubConditionType.OwnedCoins:
				// For the Owned and LastTimeIll types, targetId is a minimum threshold
				// (inclusive), not an id.
				return Player.Instance.GetCoins() >= this.targetId;

			case AchievementSubConditionType.OwnedDiamonds:
				return Player.Instance.GetKarma() >= this.targetId;
				
			case AchievementSubConditionType.Minigame:
				value = (int)MiniGameController.Instance.ActualMiniGame;
				break;
				
			case AchievementSubConditionType.Precipitation:
				value = (int)WeatherSystem.Instance.GetCurrentPrecipitation();
				break;
			case AchievementSubConditionType.LastTimeIll:
				value = IllnessController.Instance.GetHoursLastIllnessCured();
				return value >= this.targetId;
			default:
				DebugController.LogWarning(this.subConditionType + " not found!");
				break;
		}
		
		
		return this.targetId == value;
	}
	#endregion
	#endregion
}
