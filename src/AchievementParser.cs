/*
 * Converts achievement definitions between XML and MyAchievement objects in both directions. An
 * Achievement element carries an AchievementID attribute, scalar child elements, a Conditions list
 * whose entries may hold SubConditions, and a Rewards list whose entries are handled by Reward.
 * Parsing dispatches on child element names, so their order does not matter and unknown names are
 * ignored, while writing emits a fixed order the parser reads back. Numbers, booleans and enums
 * are read with the framework Parse methods, which throw on malformed text and abort the whole
 * achievement.
 */
using System.Xml;

public class AchievementParser
{
    public static MyAchievement ParseAchievement(XmlNode achievementNode)
    {
        MyAchievement achievement = new MyAchievement();

        // Only element nodes have an attribute collection; for others the ID is left unset. On an
        // element without AchievementID, the indexer returns null and reading InnerText throws.
        if (achievementNode.Attributes != null)
        {
            achievement.SetID(int.Parse((achievementNode.Attributes["AchievementID"]).InnerText));
        }
        foreach (XmlNode node in achievementNode.ChildNodes)
        {
            // A repeated scalar element overwrites the earlier value, while a repeated Conditions
            // or Rewards element passes all its children to AddCondition or AddReward again.
            switch (node.Name)
            {
                case "ShareID":
                    achievement.SetShareID(node.InnerText);
                    break;
                case "TitleKey":
                    achievement.SetTitleKey(node.InnerText);
                    break;
                case "DescriptionKey":
                    achievement.SetDescriptionKey(node.InnerText);
                    break;
                case "Points":
                    achievement.SetPoints(int.Parse(node.InnerText));
                    break;
                case "VisibleProgress":
                    // bool.Parse accepts only True or False, ignoring case and surrounding
                    // whitespace; text such as 1 or yes throws FormatException.
                    achievement.SetVisibleProgress(bool.Parse(node.InnerText));
                    break;
                case "IconName":
                    achievement.SetIconName(node.InnerText);
                    break;
                case "Level":
                    // Enum.Parse accepts a member name or a numeric string and is case-sensitive
                    // here; the cast through int leaves the value unchanged.
                    achievement.SetAchievementLevel((AchievementLevel)(int)System.Enum.Parse(typeof(AchievementLevel), node.InnerText));
                    break;
                case "Type":
                    achievement.SetAchievementType((AchievementType)(int)System.Enum.Parse(typeof(AchievementType), node.InnerText));
                    break;
                case "Conditions":
                    foreach (XmlNode conditionNode in node.ChildNodes)
                    {
                        achievement.AddCondition(ParseAchievementCondition(conditionNode));
                    }
                    break;
                case "Rewards":
                    foreach (XmlNode rewardNode in node.ChildNodes)
                    {
                        achievement.AddReward(Reward.ParseRewardFromXML(rewardNode));
                    }
                    break;
            }
        }
        return achievement;
    }

    /// <summary>
    /// Enum fields are written by member name and booleans as True or False, both of which the
    /// parse methods accept when reading back.
    /// </summary>
    public static XmlElement WriteAchievementToXml(MyAchievement achievement, XmlDocument doc)
    {
        //Construct achievement element
        XmlElement node = doc.CreateElement("Achievement");
        XmlAttribute achievementID = doc.CreateAttribute("AchievementID");
        achievementID.Value = achievement.GetID().ToString();
        node.Attributes.Append(achievementID);

        //Construct child nodes of achievement element.
        XmlElement shareID = doc.CreateElement("ShareID");
        shareID.InnerText = achievement.GetShareID();
        node.AppendChild(shareID);

        XmlElement titleKey = doc.CreateElement("TitleKey");
        titleKey.InnerText = achievement.GetTitleKey();
        node.AppendChild(titleKey);

        XmlElement descKey = doc.CreateElement("DescriptionKey");
        descKey.InnerText = achievement.GetDescriptionKey();
        node.AppendChild(descKey);

        XmlElement points = doc.CreateElement("Points");
        points.InnerText = achievement.GetPoints().ToString();
        node.AppendChild(points);

        XmlElement visibleProgress = doc.CreateElement("VisibleProgress");
        visibleProgress.InnerText = achievement.IsVisibleProgress().ToString();
        node.AppendChild(visibleProgress);

        XmlElement iconName = doc.CreateElement("IconName");
        iconName.InnerText = achievement.GetIconName();
        node.AppendChild(iconName);

        XmlElement level = doc.CreateElement("Level");
        level.InnerText = achievement.GetAchievementLevel().ToString();
        node.AppendChild(level);

        XmlElement type = doc.CreateElement("Type");
        type.InnerText = achievement.GetAchievementType().ToString();
        node.AppendChild(type);

        //extra child nodes for parent element's conditions
        XmlElement conditionsNode = doc.CreateElement("Conditions");
        // An achievement with no conditions or rewards still gets an empty container element,
        // which parses back to no entries.
        foreach (MyAchievementCondition condition in achievement.GetAchievementConditions())
        {
            conditionsNode.AppendChild(WriteAchievementConditionToXml(condition, doc));
        }
        node.AppendChild(conditionsNode);

        //extra child nodes for parent element's rewards
        XmlElement rewardNode = doc.CreateElement("Rewards");
        foreach (Reward r in achievement.GetAchievementRewards())
        {
            rewardNode.AppendChild(Reward.WriteRewardToXml(r, doc));
        }
        node.AppendChild(rewardNode);

        return node;
    }

    /// <summary>
    /// The condition element's own tag name is never checked; only its child element names are.
    /// </summary>
    public static MyAchievementCondition ParseAchievementCondition(XmlNode conditionNode)
    {
        MyAchievementCondition condition = new MyAchievementCondition();

        foreach (XmlNode node in conditionNode.ChildNodes)
        {
            switch (node.Name)
            {
                case "ConditionId":
                    condition.SetConditionId(int.Parse(node.InnerText));
                    break;
                case "ConditionType":
                    condition.SetConditionType((AchievementConditionType)(int)System.Enum.Parse(typeof(AchievementConditionType), node.InnerText));
                    break;
                case "TargetValue":
                    condition.SetTargetValue(int.Parse(node.InnerText));
                    break;
                case "TargetID":
                    condition.SetTargetId(int.Parse(node.InnerText));
                    break;
                case "SubConditions":
                    foreach (XmlNode subNode in node.ChildNodes)
                    {
                        condition.AddSubCondition(ParseAchievementSubCondition(subNode));
                    }
                    break;
            }
        }

        return condition;
    }

    private static XmlElement WriteAchievementConditionToXml(MyAchievementCondition condition, XmlDocument doc)
    {
        XmlElement conditionNode = doc.CreateElement("Condition");

        XmlElement conditionId = doc.CreateElement("ConditionId");
        conditionId.InnerText = condition.GetConditionId().ToString();
        conditionNode.AppendChild(conditionId);

        XmlElement conditionType = doc.CreateElement("ConditionType");
        conditionType.InnerText = condition.GetConditionType().ToString();
        conditionNode.AppendChild(conditionType);

        // Meta conditions are written without TargetValue and TargetID, so after reparsing they
        // keep whatever defaults MyAchievementCondition sets.
        if (condition.GetConditionType() != AchievementConditionType.Meta)
        {
            XmlElement target = doc.CreateElement("TargetValue");
            target.InnerText = condition.GetTargetValue().ToString();
            conditionNode.AppendChild(target);

            XmlElement targetId = doc.CreateElement("TargetID");
            targetId.InnerText = condition.GetTargetId().ToString();
            conditionNode.AppendChild(targetId);
        }

        //extra child nodes for parent element's sub conditions
        XmlElement subsNode = doc.CreateElement("SubConditions");
        foreach (MyAchievementSubcondition sub in condition.GetSubConditions())
        {
            subsNode.AppendChild(WriteAchievementSubConditionToXml(sub, doc));
        }
        conditionNode.AppendChild(subsNode);

        return conditionNode;
    }

    /// <summary>
    /// Only SubConditionType and TargetID are read; any other child element is ignored.
    /// </summary>
    public static MyAchievementSubcondition ParseAchievementSubCondition(XmlNode subConditionNode)
    {
        MyAchievementSubcondition subCondition = new MyAchievementSubcondition();

        foreach (XmlNode node in subConditionNode.ChildNodes)
        {
            switch (node.Name)
            {
                case "SubConditionType":
                    subCondition.SetSubConditionType((AchievementSubConditionType)(int)System.Enum.Parse(typeof(AchievementSubConditionType), node.InnerText));
                    break;
                case "TargetID":
                    subCondition.SetTargetId(int.Parse(node.InnerText));
                    break;
            }
        }

        return subCondition;
    }

    private static XmlElement WriteAchievementSubConditionToXml(MyAchievementSubcondition subcondition, XmlDocument doc)
    {
        // Writes exactly the two fields ParseAchievementSubCondition reads.
        XmlElement node = doc.CreateElement("SubCondition");

        XmlElement subConditionType = doc.CreateElement("SubConditionType");
        subConditionType.InnerText = subcondition.GetAchievementSubConditionType().ToString();
        node.AppendChild(subConditionType);

        XmlElement targetId = doc.CreateElement("TargetID");
        targetId.InnerText = subcondition.GetTargetId().ToString();
        node.AppendChild(targetId);

        return node;
    }
}
