/*
 * Holds one minigame's event requirement: the minigame, the kind of counter to check, an integer
 * target, and the collectable event item types it can award. WriteToXml and ParseFromXml use the
 * same element names, so a written node parses back into an equal condition.
 */
using System.Collections.Generic;
using System;
using System.Xml;

public class EventMinigameCondition
{
    /// <summary>
    /// A whole number, which EventController compares against both int counters and float times.
    /// </summary>
    public int TargetValue;

	public List<CollectableEventItem> CollectableItems = new List<CollectableEventItem>();

	public MiniGame MiniGame { get; set; }
	public MinigameConditionType ConditionType { get; set; }

	public void AddCollectableEventItem(CollectableEventItem item)
	{
		CollectableItems.Add(item);
	}

	public void RemoveCollectableEventItem(CollectableEventItem item)
	{
		CollectableItems.Remove(item);
	}

	public static XmlElement WriteToXml(EventMinigameCondition condition, XmlDocument doc)
	{
		XmlElement node = doc.CreateElement("MinigameCondition");

		XmlElement item = doc.CreateElement("Minigame");
		item.InnerText = condition.MiniGame.ToString();
		node.AppendChild(item);

		XmlElement ConditionType = doc.CreateElement("ConditionType");
		ConditionType.InnerText = condition.ConditionType.ToString();
		node.AppendChild(ConditionType);

		XmlElement targetValue = doc.CreateElement("TargetValue");
		targetValue.InnerText = condition.TargetValue.ToString();
		node.AppendChild(targetValue);

		XmlElement collectableEventItems = doc.CreateElement("CollectableEventItems");
		foreach (CollectableEventItem collectableEventItem in condition.CollectableItems)
		{
			collectableEventItems.AppendChild(CollectableEventItem.WriteToXml(collectableEventItem, doc));
		}
		node.AppendChild(collectableEventItems);

		return node;
	}

	/// <summary>
	/// Children may come in any order; unknown elements are ignored and missing ones keep their
	/// defaults. Text that is not a valid enum name or integer makes Enum.Parse or int.Parse throw.
	/// </summary>
	public static EventMinigameCondition ParseFromXml(XmlNode node)
	{
		EventMinigameCondition condition = new EventMinigameCondition();

		foreach (XmlNode entry in node.ChildNodes)
		{
			switch (entry.Name)
			{
				case "Minigame":
					condition.MiniGame = (MiniGame) Enum.Parse(typeof(MiniGame), entry.InnerText);
					break;
				case "ConditionType":
					condition.ConditionType = (MinigameConditionType) Enum.Parse(typeof(MinigameConditionType), entry.InnerText);
					break;
				case "TargetValue":
					condition.TargetValue = int.Parse(entry.InnerText);
					break;
				case "CollectableEventItems":
					foreach (XmlNode itemNode in entry.ChildNodes)
					{
						condition.AddCollectableEventItem(CollectableEventItem.ParseFromXml(itemNode));
					}
					break;
			}
		}

		return condition;
	}

	/// <summary>
	/// Compares each item type's integer value with a task's target ID, which is the link
	/// CheckQuestForCollectableEventItem relies on.
	/// </summary>
	public bool ContainsCollectableEventItem(int targetId)
	{
		foreach (CollectableEventItem collectableEventItem in CollectableItems)
		{
			if ((int) collectableEventItem.CollectableEventItemType == targetId)
			{
				return true;
			}
		}

		return false;
	}
}
