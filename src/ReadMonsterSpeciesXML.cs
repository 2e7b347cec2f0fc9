/*
 * An edit-mode tool that reads per-species stats from the XML file at fileName and sets them on
 * the matching speciesData entry of monsterParameter. Start disables the component, so Update
 * makes one pass only after the component is enabled again. Update then switches the component off
 * at the end of that pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Globalization;

[ExecuteInEditMode]
public class ReadMonsterSpeciesXML : MonoBehaviour {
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
			if(xmlReader.IsStartElement("species")) 
			{
				count++;
			}      
		}

		//Load the file and read the text from it.
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external DTDs and entities that the file refers to are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(fileName);

		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("species");

		List<string> TestList = System.Enum.GetNames(typeof(MonsterSpecies)).ToList<string>();

		foreach(XmlNode node in nodeList)
		{
			XmlNodeList childList = node.ChildNodes;
			
			int speciesIndex = -1;
			foreach(XmlNode child in childList)
			{
				// Only the first name child counts, and its text must equal a MonsterSpecies name
				// exactly, case included. Otherwise the node is logged and skipped.
				if(child.Name == "name")
				{
					speciesIndex = TestList.FindIndex(t => t == child.InnerText);
					if(speciesIndex == -1)
						Debug.Log("Cannot Find Species "+child.InnerText+" in Species Enum.");
					else
						Debug.Log(child.InnerText);
					break;
				}
			}
			
			if(speciesIndex != -1)
			{
				// The name's position in Enum.GetNames, which orders names by underlying value,
				// indexes speciesData, so that array must follow the enum's order. A repeated
				// species name lets the later node overwrite the earlier one.
				MonsterAttribute assignSpecies = monsterParameter.data.speciesData[speciesIndex];
				
				foreach(XmlNode child in childList)
				{
					if(child.Name == "strength")
					{
						// Only the listed stats are set and the rest keep their values.
						// float.Parse reads the XML's dot-decimal numbers in the invariant culture
						// and throws on text that is not a number.
						assignSpecies.strenght = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "magic")
					{
						assignSpecies.magic = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "defense")
					{
						assignSpecies.defense = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "immunity")
					{
						assignSpecies.immunity = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "speed")
					{
						assignSpecies.speed = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "accuracy")
					{
						assignSpecies.accuracy = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "evasion")
					{
						assignSpecies.evasion = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
					else if(child.Name == "skill")
					{
						assignSpecies.skill = float.Parse(child.InnerText, CultureInfo.InvariantCulture);
					}
				}
			}
		}

		enabled = false;
	}
}
