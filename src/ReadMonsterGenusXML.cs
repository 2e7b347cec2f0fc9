/*
 * An edit-mode tool that reads per-genus stats from the XML file at fileName and sets them on the
 * matching genusData entry of monsterParameter. Start disables the component, so Update makes one
 * pass only after the component is enabled again. Update then disables the component at its end.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Globalization;

[ExecuteInEditMode]
public class ReadMonsterGenusXML : MonoBehaviour {
	public string fileName;
	public MonsterParameter monsterParameter;

	void Start () {
		enabled = false;
	}
	
	void Update () {
		XmlReader xmlReader = XmlReader.Create(fileName);

		int count = 0;
		while(xmlReader.Read()) 
		{
			if(xmlReader.IsStartElement("genus")) 
			{
				count++;
			}      
		}

		//Load the file and read the text from it.
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external DTDs and entities named by the file are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(fileName);

		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("genus");

		List<string> TestList = System.Enum.GetNames(typeof(MonsterGenus)).ToList<string>();

		foreach(XmlNode node in nodeList)
		{
			XmlNodeList childList = node.ChildNodes;

			int genusIndex = -1;
			foreach(XmlNode child in childList)
			{
				// Only the first name child counts, and its text must match an enum name exactly,
				// case included. Otherwise the whole genus node is skipped.
				if(child.Name == "name")
				{
					genusIndex = TestList.FindIndex(t => t == child.InnerText);
					if(genusIndex == -1)
						Debug.Log("Cannot Find Genus "+child.InnerText+" in Genus Enum.");
					else
						Debug.Log(child.InnerText);
					break;
				}
			}

			if(genusIndex != -1)
			{
				// The name's position in Enum.GetNames, which lists names by underlying value,
				// indexes genusData, so that array must follow the enum's order. A later node with
				// the same name overwrites earlier values.
				MonsterAttribute assignGenus = monsterParameter.data.genusData[genusIndex];

				foreach(XmlNode child in childList)
				{
					// Absent stats keep their values and unknown tags are ignored. A non-numeric
					// value makes float.Parse throw, ending Update before enabled is reset.
					if(child.Name == "strength")
					{
						assignGenus.strenght = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "magic")
					{
						assignGenus.magic = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "defense")
					{
						assignGenus.defense = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "immunity")
					{
						assignGenus.immunity = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "speed")
					{
						assignGenus.speed = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "accuracy")
					{
						assignGenus.accuracy = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "evasion")
					{
						assignGenus.evasion = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "skill")
					{
						assignGenus.skill = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
				}
			}
		}

		enabled = false;
	}
}
