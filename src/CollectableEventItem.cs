/*
 * Reads and writes one item-type value as an XML element named CollectableEventItem, with the enum
 * member's name as the element text.
 */
using System;
using System.Xml;

[Serializable]
public class CollectableEventItem
{
    public CollectableEventItemType CollectableEventItemType;

    public static CollectableEventItem ParseFromXml(XmlNode node)
    {
        CollectableEventItem item = new CollectableEventItem();
        // A node with any other name gives an item holding the enum's default value; text that
        // names no member makes Enum.Parse throw.
        switch (node.Name)
        {
            case "CollectableEventItem":
                item.CollectableEventItemType = (CollectableEventItemType)Enum.Parse(typeof(CollectableEventItemType), node.InnerText);
                break;
        }

        return item;
    }

    public static XmlElement WriteToXml(CollectableEventItem item, XmlDocument doc)
    {
        XmlElement node = doc.CreateElement("CollectableEventItem");
        node.InnerText = item.CollectableEventItemType.ToString();
        return node;
    }
}
