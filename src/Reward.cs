/*
 * Holds a reward as a type plus one integer and reads and writes it as XML. The integer serves as
 * both the amount and the item ID: RewardValue, GetRewardValue and GetRewardItemID all return the
 * same field. ParseRewardFromXML builds a reward from the child elements of a node.
 * WriteRewardToXml emits a Reward element with RewardType and RewardValue children.
 */
using System;
using System.Xml;

[Serializable]
public class Reward
{
	private RewardType rewardType;
	private int rewardValue;
	
	public Reward(RewardType rewardType, int rewardValue)
	{
		this.rewardType = rewardType;
		this.rewardValue = rewardValue;
	}

	public RewardType RewardType
	{
		get { return rewardType; }
		set { rewardType = value; }
	}

	public int RewardValue
	{
		get { return rewardValue; }
		set { rewardValue = value; }
	}
	
	public void SetRewardValue(int value)
	{
		rewardValue = value;
	}
	
	public RewardType GetRewardType()
	{
		return RewardType;
	}
	
	/// <summary>
	/// Returns the same field as GetRewardValue, so a reward carries either an amount or an item
	/// ID, not both.
	/// </summary>
	public int GetRewardItemID()
	{
		return rewardValue;
	}
	
	public int GetRewardValue()
	{
		return rewardValue;
	}

	public static Reward ParseRewardFromXML(XmlNode rewardNode)
	{
		RewardType rewardType = global::RewardType.None;
		int rewardValue = 0;
		
		// Unknown child elements are ignored, and missing ones leave None and 0. RewardValue and
		// RewardItemID both write rewardValue, so whichever comes later in the XML wins.
		foreach(XmlNode node in rewardNode.ChildNodes)
		{
			switch(node.Name)
			{
				case "RewardType":
					// Enum.Parse throws if the text is not a RewardType name, and int.Parse below
					// throws on non-numeric text.
					rewardType = (RewardType)Enum.Parse(typeof(RewardType), node.InnerText);
					break;
				case "RewardValue":
					rewardValue = int.Parse(node.InnerText);
					break;
				case "RewardItemID":
					rewardValue = int.Parse(node.InnerText);
					break;
			}
		}
		
		return new Reward(rewardType, rewardValue);
	}
	
	public static XmlElement WriteRewardToXml(Reward reward, XmlDocument doc)
	{
		XmlElement rewardNode = doc.CreateElement("Reward");
		
		XmlElement rewardTypeNode = doc.CreateElement("RewardType");
		rewardTypeNode.InnerText = reward.GetRewardType().ToString();
		rewardNode.AppendChild(rewardTypeNode);
		
		// Item IDs are also written under RewardValue, which ParseRewardFromXML reads back into
		// the same field.
		XmlElement rewardValueNode = doc.CreateElement("RewardValue");
		rewardValueNode.InnerText = reward.GetRewardValue().ToString();
		rewardNode.AppendChild(rewardValueNode);
		
		return rewardNode;
	}

	public string ToRewardString()
	{
		return "Type: " + rewardType + " value: " + rewardValue;
	}
}
