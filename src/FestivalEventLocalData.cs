/*
 * Loads festival event definitions from an XML file into a list on a scene component, and sends
 * single events over a uLink BitStream. Awake publishes the component through the static Instance,
 * and Start calls ReadAndUpdateEvent, which clears the list and rebuilds it with one
 * FestivalEventData per Event element. FestivalEventData carries the parsed values. Its serializer
 * and deserializer write and read the same fields in one fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;

public class FestivalEventLocalData : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so each component that awakes replaces the previous reference. The list is
	/// read from the file only later, in Start, so code running in another Awake does not yet see
	/// the file's events.
	/// </summary>
	public static FestivalEventLocalData Instance;
	/// <summary>
	/// Passed straight to XmlDocument.Load. A missing or malformed file throws after the list was
	/// cleared, so the list stays empty.
	/// </summary>
	public string fileName;
	
		
	public List<FestivalEventData> FestivalEventDataList = new List<FestivalEventData>();
	
	private void Awake ()
	{
		Instance = this;
	}
	
	private void Start ()
	{
		ReadAndUpdateEvent();
	}
	
	public void ReadAndUpdateEvent()
	{
		// Clearing first makes repeated calls replace the events rather than append to them.
		FestivalEventDataList.Clear();
		
		XmlDocument doc = new XmlDocument();
        doc.Load(fileName);
		
		// Matches Event elements at any depth, in document order. Tag names here and below are
		// compared case-sensitively.
		XmlNodeList eventX = doc.GetElementsByTagName("Event");
		
		for(int i=0; i<eventX.Count; i++)
		{
			XmlNodeList eventItem = eventX[i].ChildNodes;
			
			// The dates default to 1 January 2000 when a start or end tag is absent, so an event
			// with no date tags starts and ends on that day.
			int D1 = 1;
			int M1 = 1;
			int Y1 = 2000;
			int D2 = 1;
			int M2 = 1;
			int Y2 = 2000;
			
			FestivalEventData myEventData = new FestivalEventData();
			
			// Each child is tested against every name. If a tag repeats, the last value wins for
			// single fields.
			foreach(XmlNode node in eventItem)
			{
				if(node.Name == "StartDay")
				{
					// int.Parse throws FormatException on non-numeric text. That aborts the whole
					// read, and the list keeps only the events finished before this one.
					D1 = int.Parse(node.InnerText);
				}
				
				if(node.Name == "StartMonth")
				{
					M1 = int.Parse(node.InnerText);
				}
				
				if(node.Name == "StartYear")
				{
					Y1 = int.Parse(node.InnerText);
				}
				
				if(node.Name == "EndDay")
				{
					D2 = int.Parse(node.InnerText);
				}
				
				if(node.Name == "EndMonth")
				{
					M2 = int.Parse(node.InnerText);
				}
				
				if(node.Name == "EndYear")
				{
					Y2 = int.Parse(node.InnerText);
				}
					
				if(node.Name == "EventName")
				{
					myEventData.eventName = node.InnerText;
				}
				
				if(node.Name == "IconAtlas")
				{
					myEventData.iconAtlas = node.InnerText;
				}
				
				if(node.Name == "SpriteName")
				{
					myEventData.spriteName = node.InnerText;
				}
				
				if(node.Name == "ThemeID")
				{
					myEventData.themeID = node.InnerText;
				}
				
				if(node.Name == "PercentTriggerMonster")
				{
					// The XML holds dot-decimal values, so they are read with the invariant culture.
					myEventData.percentTriggerMonster = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
				}
				
				if(node.Name == "PercentGotEgg")
				{
					myEventData.percentGotEgg = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
				}
				
				if(node.Name == "EventGenus")
				{
					XmlNodeList groupA = node.ChildNodes;
					// Genus and Percent entries go into two separate lists in document order, and
					// they pair up only by index. For example, Genus A, Percent 30, Genus B,
					// Percent 70 gives [A, B] and [30, 70], while a missing Percent shifts every
					// later pairing.
					foreach(XmlNode node2 in groupA)
					{
						if(node2.Name == "Genus")
						{
							myEventData.eventGenus.Add(node2.InnerText);
						}
						
						if(node2.Name == "Percent")
						{
							myEventData.eventGenusPercent.Add(float.Parse(node2.InnerText, CultureInfo.InvariantCulture));
						}
					}
				}
				
				if(node.Name == "EventSpecies")
				{
					XmlNodeList groupB = node.ChildNodes;
					foreach(XmlNode node3 in groupB)
					{
						if(node3.Name == "Species")
						{
							myEventData.eventSpecies.Add(node3.InnerText);
						}
						
						if(node3.Name == "Percent")
						{
							myEventData.eventSpeciesPercent.Add(float.Parse(node3.InnerText, CultureInfo.InvariantCulture));
						}
					}
				}
				
				if(node.Name == "Description")
				{
					myEventData.description = node.InnerText;
				}
				
			}
			
			// DateTime rejects impossible dates. StartDay 31 with StartMonth 2 throws
			// ArgumentOutOfRangeException here, so neither this event nor any later one is added.
			myEventData.startDate = new System.DateTime(Y1, M1, D1);
			myEventData.endDate = new System.DateTime(Y2, M2, D2);
			FestivalEventDataList.Add(myEventData);
		}
	}
}

[Serializable]
public class FestivalEventData
{
	public string eventName = "Null";
	public string iconAtlas = "Null";
	public string spriteName = "Null";
	/// <summary>
	/// These defaults are read from the clock each time an instance is built, including when the
	/// deserializer creates one.
	/// </summary>
	public DateTime startDate = DateTime.UtcNow;
	public DateTime endDate = DateTime.UtcNow.AddDays(1);
	public string themeID = "Null";
	public float percentTriggerMonster;
	public float percentGotEgg;
	public List<string> eventGenus = new List<string>();
	public List<float> eventGenusPercent = new List<float>();
	public List<string> eventSpecies = new List<string>();
	public List<float> eventSpeciesPercent = new List<float>();
	public string description = "Null";
	
	public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
    {
     	FestivalEventData _instance = (FestivalEventData)instance;
	
		// The write order here must match the read order in BitStreamDeserializer field for field.
		// Adding or moving a field in only one of the two methods shifts every later value.
		stream.Write<string>(_instance.eventName);
		stream.Write<string>(_instance.iconAtlas);
		stream.Write<string>(_instance.spriteName);
		stream.Write<DateTime>(_instance.startDate);
		stream.Write<DateTime>(_instance.endDate);
		stream.Write<string>(_instance.themeID);
		stream.Write<float>(_instance.percentTriggerMonster);
		stream.Write<float>(_instance.percentGotEgg);
		stream.Write<string[]>(_instance.eventGenus.ToArray());
		stream.Write<float[]>(_instance.eventGenusPercent.ToArray());
		stream.Write<string[]>(_instance.eventSpecies.ToArray());
		stream.Write<float[]>(_instance.eventSpeciesPercent.ToArray());
		stream.Write<string>(_instance.description);
    }
 
	public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
    {
		FestivalEventData _instance = new FestivalEventData();
		
		
		_instance.eventName = stream.Read<string>(_instance.eventName);
		_instance.iconAtlas = stream.Read<string>(_instance.iconAtlas);
		_instance.spriteName = stream.Read<string>(_instance.spriteName);
		_instance.startDate = stream.Read<DateTime>(_instance.startDate);
		_instance.endDate = stream.Read<DateTime>(_instance.endDate);
		_instance.themeID = stream.Read<string>(_instance.themeID);
		_instance.percentTriggerMonster = stream.Read<float>(_instance.percentTriggerMonster);
		_instance.percentGotEgg = stream.Read<float>(_instance.percentGotEgg);
		// ToList turns each received array into a new list, so the fields stay List types like
		// those the XML reader fills.
		_instance.eventGenus = stream.Read<string[]>(_instance.eventGenus).ToList();
		_instance.eventGenusPercent = stream.Read<float[]>(_instance.eventGenusPercent).ToList();
		_instance.eventSpecies = stream.Read<string[]>(_instance.eventSpecies).ToList();
		_instance.eventSpeciesPercent = stream.Read<float[]>(_instance.eventSpeciesPercent).ToList();
		_instance.description = stream.Read<string>(_instance.description);
			
		return(_instance);
    }
}
