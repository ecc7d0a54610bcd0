/*
 * Holds one parsed game event: its type, an inclusive date window, quests keyed by ID, rewards and
 * minigame conditions. GameEventParser fills it, and EventController queries it. The getters
 * return the live collections, not copies.
 */
using System.Collections.Generic;
using System;

public class GameEvent
{
	private GameEventType gameEventType;
	public DateTime EventStart;
	public DateTime EventEnd;

	private Dictionary<int, Quest> eventQuests = new Dictionary<int, Quest>();
	private List<Reward> eventRewards = new List<Reward>();
	private List<EventMinigameCondition> minigameConditions = new List<EventMinigameCondition>();

	public void SetGameEventType(GameEventType type)
	{
		this.gameEventType = type;
	}

	public void AddEventQuest(Quest quest)
	{
		// Dictionary.Add throws ArgumentException when two quests share an ID.
		this.eventQuests.Add(quest.GetQuestID(), quest);
	}

	public void RemoveEventQuest(Quest quest)
	{
		if (this.eventQuests.ContainsKey(quest.GetQuestID()))
		{
			this.eventQuests.Remove(quest.GetQuestID());
		}
	}

	public void AddReward(Reward reward)
	{
		eventRewards.Add(reward);
	}

	public void RemoveReward(Reward reward)
	{
		eventRewards.Remove(reward);
	}

	public void AddMinigameCondition(EventMinigameCondition condition)
	{
		minigameConditions.Add(condition);
	}

	public void RemoveMinigameCondition(EventMinigameCondition condition)
	{
		minigameConditions.Remove(condition);
	}

	public Dictionary<int, Quest> GetEventQuests()
	{
		return eventQuests;
	}

	public List<Reward> GetRewards()
	{
		return this.eventRewards;
	}

	public List<EventMinigameCondition> GetMinigameConditions()
	{
		return this.minigameConditions;
	}

	public GameEventType GetGameEventType()
	{
		return gameEventType;
	}

	public Quest GetQuest(int questID)
	{
		if (this.eventQuests.ContainsKey(questID))
		{
			return this.eventQuests[questID];
		}

		return null;
	}

	/// <summary>
	/// Compares calendar dates in local time with both ends inclusive, so an event whose start and
	/// end fall on the same day is active for that whole day.
	/// </summary>
	public bool CheckEventTime()
	{
		DateTime nowTime = DateTime.Now;
		return EventStart.Date <= nowTime.Date && nowTime.Date <= EventEnd.Date;
	}

	/// <summary>
	/// Returns the first condition for the minigame, or null; later duplicates for the same
	/// minigame are never reached.
	/// </summary>
	public EventMinigameCondition GetEventMinigameCondition(MiniGame miniGame)
	{
        foreach (EventMinigameCondition condition in minigameConditions)
	    {
	        if (condition.MiniGame == miniGame)
	        {
	            return condition;
	        }
        }

        return null;
	}

	/// <summary>
	/// XP, Coins and Karma are dropped into the scene, while Item rewards use the reward value both
	/// to add and to unlock an item; other reward types grant nothing.
	/// </summary>
	public void GiveRewards()
	{
		foreach (Reward reward in eventRewards)
		{
			switch (reward.GetRewardType())
			{
				case RewardType.XP:
				case RewardType.Coins:
				case RewardType.Karma:
           	        SceneRewardsController.Instance.DropRewardIntoScene(reward);
					break;
                case RewardType.Item:
                    ItemController.Instance.AddItem(reward.GetRewardValue());
                    ItemController.Instance.UnlockItem(reward.GetRewardValue(), false);
                    break;
			}
		}
	}
}
