/*
 * Converts between an Event XML element and a GameEvent. The reader dispatches the EventInfos,
 * EventQuests, EventRewards and EventMinigameConditions sections to helpers that each fill the
 * same GameEvent instance, accepting them in any order and skipping unknown elements. The writer
 * emits the same four sections in a fixed order using matching element names. The file also
 * declares IllnessData, a serializable record of three illness-related timestamps.
 */
using System.Collections.Generic;
using System;
using System.Xml;
using System.Globalization;

public class GameEventParser
{
	/// <summary>
	/// A section that is absent leaves its part of the GameEvent at the default: the None-valued
	/// enum or an empty collection.
	/// </summary>
	public static GameEvent ParseGameEvent(XmlNode gameEventNode)
	{
		GameEvent gameEvent = new GameEvent();

		foreach (XmlNode childNode in gameEventNode.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "EventInfos":
					ParseEventInfos(childNode, ref gameEvent);
					break;
				case "EventQuests":
					ParseEventQuest(childNode, ref gameEvent);
					break;
				case "EventRewards":
					ParseEventRewards(childNode, ref gameEvent);
					break;
				case "EventMinigameConditions":
					ParseEventMinigameConditions(childNode, ref gameEvent);
					break;
			}
		}

		return gameEvent;
	}
	public static XmlElement WriteEventToXml(GameEvent gameEvent, XmlDocument doc)
	{
		XmlElement node = doc.CreateElement("Event");

		node.AppendChild(WriteGameEventInfosToXml(gameEvent, doc));
		node.AppendChild(WriteGameEventQuestsToXml(gameEvent.GetEventQuests(), doc));
		node.AppendChild(WriteGameEventRewardToXml(gameEvent.GetRewards(), doc));
		node.AppendChild(WriteGameEventMinigameConditionsToXml(gameEvent.GetMinigameConditions(), doc));

		return node;
	}

	static void ParseEventInfos(XmlNode eventInfoNode, ref GameEvent gameEvent)
	{
		foreach (XmlNode childNode in eventInfoNode.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "GameEventType":
					gameEvent.SetGameEventType((GameEventType) Enum.Parse(typeof(GameEventType), childNode.InnerText));
					break;
				case "EventStart":
					// The text must match "yyyy-MM-dd" exactly, or ParseExact throws
					// FormatException; the time of day is midnight, which CheckEventTime ignores
					// by comparing dates only.
					gameEvent.EventStart = DateTime.ParseExact(childNode.InnerText, "yyyy-MM-dd", CultureInfo.InvariantCulture);
					break;
				case "EventEnd":
					gameEvent.EventEnd = DateTime.ParseExact(childNode.InnerText, "yyyy-MM-dd", CultureInfo.InvariantCulture);
					break;
			}
		}
    }

	static XmlElement WriteGameEventInfosToXml(GameEvent gameEvent, XmlDocument doc)
	{
		XmlElement node = doc.CreateElement("EventInfos");

		XmlElement gameEventType = doc.CreateElement("GameEventType");
		gameEventType.InnerText = gameEvent.GetGameEventType().ToString();
		node.AppendChild(gameEventType);

		XmlElement eventStart = doc.CreateElement("EventStart");
		// Written in the same pattern that ParseEventInfos expects, so the dates round-trip.
		eventStart.InnerText = gameEvent.EventStart.ToString("yyyy-MM-dd");
		node.AppendChild(eventStart);

		XmlElement eventEnd = doc.CreateElement("EventEnd");
		eventEnd.InnerText = gameEvent.EventEnd.ToString("yyyy-MM-dd");
		node.AppendChild(eventEnd);

		return node;
	}

	static void ParseEventQuest(XmlNode eventQuestNode, ref GameEvent gameEvent)
	{
		foreach (XmlNode childNode in eventQuestNode.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "Quest":
                    // Quest elements need distinct IDs, because AddEventQuest throws on a
                    // duplicate key.
                    gameEvent.AddEventQuest(TaskQuestParser.ParseQuest(childNode));
					break;
			}
		}
	}

	static XmlElement WriteGameEventQuestsToXml(Dictionary<int, Quest> eventQuests, XmlDocument doc)
	{
		XmlElement node = doc.CreateElement("EventQuests");

		// Quests are written in the dictionary's enumeration order, not sorted by ID.
		foreach (Quest quest in eventQuests.Values)
		{
			node.AppendChild(TaskQuestParser.WriteQuestToXml(quest, doc));
		}

		return node;
	}

    static void ParseEventRewards(XmlNode eventRewardNode, ref GameEvent gameEvent)
	{
		foreach (XmlNode childNode in eventRewardNode.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "Reward":
                    gameEvent.AddReward(Reward.ParseRewardFromXML(childNode));
					break;
			}
		}
	}

    static XmlElement WriteGameEventRewardToXml(List<Reward> rewards, XmlDocument doc)
	{
		XmlElement node = doc.CreateElement("EventRewards");

		foreach (Reward reward in rewards)
		{
            node.AppendChild(Reward.WriteRewardToXml(reward, doc));
		}

		return node;
	}

    static void ParseEventMinigameConditions(XmlNode conditionsNode, ref GameEvent gameEvent)
	{
		foreach (XmlNode childNode in conditionsNode.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "MinigameCondition":
                    gameEvent.AddMinigameCondition(EventMinigameCondition.ParseFromXml(childNode));
					break;
			}
		}
	}

    static XmlElement WriteGameEventMinigameConditionsToXml(List<EventMinigameCondition> minigameConditions, XmlDocument doc)
	{
		XmlElement node = doc.CreateElement("EventMinigameConditions");

		foreach (EventMinigameCondition condition in minigameConditions)
		{
            node.AppendChild(EventMinigameCondition.WriteToXml(condition, doc));
		}

		return node;
	}
}

[Serializable]
public class IllnessData
{
    /// <summary>
    /// LastTimeIllnessOccured is not set by the constructor and keeps DateTime's default value.
    /// </summary>
    public DateTime LastTimeIllnessOccured;
    public DateTime LastTimeIllnessCured;
    public DateTime LastTimeRewardForCorrectClothsWasGiven;

    /// <summary>
    /// Starts both the cured time and the reward time at the moment of construction.
    /// </summary>
    public IllnessData()
    {
        LastTimeIllnessCured = DateTime.Now;
        LastTimeRewardForCorrectClothsWasGiven = DateTime.Now;
    }
}
