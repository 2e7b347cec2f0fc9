/*
 * Loads sale events from an XML file and exposes them in SaleEventDataList through the static
 * Instance; it also defines the event record and its uLink wire format. Awake sets Instance and
 * Start does the first load, so code reading the list from its own Awake sees it empty.
 * ReadAndUpdateEvent clears the list and rebuilds it with one SaleEventData per Event element, so
 * calling it again replaces the events rather than adding to them. BitStreamSerializer and
 * BitStreamDeserializer write and read the fields in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

public class SaleEventLocalData : MonoBehaviour
{
    public string fileName;
	public static SaleEventLocalData Instance;
	
	public List<SaleEventData> SaleEventDataList = new List<SaleEventData>();
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		ReadAndUpdateEvent();
	}
	
	public void ReadAndUpdateEvent()
	{
		SaleEventDataList.Clear();

        XmlDocument XmlDoc = new XmlDocument(); // xmldoc is the XmlDocument object.
        // With XmlResolver set to null, external DTDs and entities referenced by the file are not
        // fetched during Load.
        XmlDoc.XmlResolver = null;
        XmlDoc.Load(fileName);

        // GetElementsByTagName finds Event elements at any depth in the document, not only
        // directly under the root.
        XmlNodeList eventXmlValue = XmlDoc.GetElementsByTagName("Event");

        foreach (XmlNode node in eventXmlValue)
        {
            XmlNodeList SaleEventDataContents = node.ChildNodes;
			SaleEventData saleEventData = new SaleEventData();
			// Date parts missing from an Event default to 1 January 2000; for example, an Event
			// with only StartDay 15 starts on 15 January 2000.
			int startDay = 1;
			int startMonth = 1;
			int startYear = 2000;
			int endDay = 1;
			int endMonth = 1;
			int endYear = 2000;
            // Children are matched by exact, case-sensitive name; unknown children are ignored,
            // and a repeated child overwrites the earlier value.
            foreach (XmlNode n in SaleEventDataContents)
            {
				if (n.Name == "StartDay")
                {
                    // Int32.Parse and float.Parse throw on bad text, which stops the rest of the
                    // file from loading. The floats are read in the invariant culture, as the XML
                    // holds dot-decimal numbers.
                    startDay = Int32.Parse(n.InnerText);
                }
				else if (n.Name == "StartMonth")
                {
                    startMonth = Int32.Parse(n.InnerText);
                }
				else if (n.Name == "StartYear")
                {
                    startYear = Int32.Parse(n.InnerText);
                }
				else if (n.Name == "EndDay")
                {
                    endDay = Int32.Parse(n.InnerText);
                }
				else if (n.Name == "EndMonth")
                {
                    endMonth = Int32.Parse(n.InnerText);
                }
				else if (n.Name == "EndYear")
                {
                    endYear = Int32.Parse(n.InnerText);
                }
				else if (n.Name == "EventName")
                {
                    saleEventData.eventName = n.InnerText;
                }
				else if (n.Name == "IconAtlas")
                {
                    saleEventData.iconAtlas = n.InnerText;
                }
				else if (n.Name == "SpriteName")
                {
                    saleEventData.spriteName = n.InnerText;
                }
				else if (n.Name == "MultiplyFactorGetGold")
                {
                    saleEventData.multiplyFactorGetGold = float.Parse(n.InnerText, CultureInfo.InvariantCulture);
                }
				else if (n.Name == "MultiplyFactorGetSilver")
                {
                    saleEventData.multiplyFactorGetSilver = float.Parse(n.InnerText, CultureInfo.InvariantCulture);
                }
				else if (n.Name == "MultiplyFactorFoodAmount")
                {
                    saleEventData.multiplyFactorFoodAmount = float.Parse(n.InnerText, CultureInfo.InvariantCulture);
                }
				else if (n.Name == "MultiplyFactorFoodPrize")
                {
                    saleEventData.multiplyFactorFoodPrize = float.Parse(n.InnerText, CultureInfo.InvariantCulture);
                }
				else if (n.Name == "MultiplyFactorPotionAmount")
                {
                    saleEventData.multiplyFactorPotionAmount = float.Parse(n.InnerText, CultureInfo.InvariantCulture);
                }
				else if (n.Name == "MultiplyFactorPotionPrice")
                {
                    saleEventData.multiplyFactorPotionPrice = float.Parse(n.InnerText, CultureInfo.InvariantCulture);
                }
				else if (n.Name == "Description")
				{
                    saleEventData.description = n.InnerText;
				}
			}
			
			// The DateTime constructor throws ArgumentOutOfRangeException for an impossible date
			// such as day 31 of month 2, which also ends the load; the result's Kind is
			// Unspecified, not UTC.
			saleEventData.startDate = new DateTime(startYear, startMonth, startDay);
			saleEventData.endDate = new DateTime(endYear, endMonth, endDay);
			
			SaleEventDataList.Add(saleEventData);
		}
	}
}


[Serializable]
public class SaleEventData
{
	/// <summary>
	/// Each multiplier defaults to 1, and the dates default to a one-day window starting when the
	/// object is created, in UTC.
	/// </summary>
	public string eventName = "Null";
	
	public string iconAtlas = "Null";
	public string spriteName = "Null";

    public DateTime startDate = DateTime.UtcNow;
    public DateTime endDate = DateTime.UtcNow.AddDays(1);

    public float multiplyFactorGetGold = 1;
    public float multiplyFactorGetSilver = 1;

    public float multiplyFactorFoodAmount = 1;
    public float multiplyFactorFoodPrize = 1;

    public float multiplyFactorPotionAmount = 1;
    public float multiplyFactorPotionPrice = 1;

    public string description = "Null";

    /// <summary>
    /// Field order here must match BitStreamDeserializer exactly; a new field has to be written and
    /// read at the same position on both sides.
    /// </summary>
    public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
    {
        SaleEventData value = (SaleEventData)instance;
		
		stream.Write<string>(value.eventName);
		
		stream.Write<string>(value.iconAtlas);
		stream.Write<string>(value.spriteName);
	        
		stream.Write<DateTime>(value.startDate);
		stream.Write<DateTime>(value.endDate);

		stream.Write<float>(value.multiplyFactorGetGold);
		stream.Write<float>(value.multiplyFactorGetSilver);

		stream.Write<float>(value.multiplyFactorFoodAmount);
		stream.Write<float>(value.multiplyFactorFoodPrize);

		stream.Write<float>(value.multiplyFactorPotionAmount);
		stream.Write<float>(value.multiplyFactorPotionPrice);

		stream.Write<string>(value.description);
	}

    public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
    {
        SaleEventData value = new SaleEventData();

		// Each read is passed the freshly built default as its argument, and the fields are read
		// in the order BitStreamSerializer wrote them.
		value.eventName = stream.Read<string>(value.eventName);

		value.iconAtlas = stream.Read<string>(value.iconAtlas);
		value.spriteName = stream.Read<string>(value.spriteName);

		value.startDate = stream.Read<DateTime>(value.startDate);
		value.endDate = stream.Read<DateTime>(value.endDate);

		value.multiplyFactorGetGold = stream.Read<float>(value.multiplyFactorGetGold);
		value.multiplyFactorGetSilver = stream.Read<float>(value.multiplyFactorGetSilver);

		value.multiplyFactorFoodAmount = stream.Read<float>(value.multiplyFactorFoodAmount);
		value.multiplyFactorFoodPrize = stream.Read<float>(value.multiplyFactorFoodPrize);

		value.multiplyFactorPotionAmount = stream.Read<float>(value.multiplyFactorPotionAmount);
		value.multiplyFactorPotionPrice = stream.Read<float>(value.multiplyFactorPotionPrice);

		value.description = stream.Read<string>(value.description);

        return value;
    }
}
