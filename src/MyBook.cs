/*
 * Pairs one genus id with a list of species ids and converts that pair to and from JSON through
 * Jboy and a uLink bit stream.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MyBook
{
    public string genusID;
    public List<string> speciesID;

    /// <summary>
    /// Leaves speciesID null; both deserializers replace it afterwards.
    /// </summary>
    public MyBook() { }

    public MyBook(string genus)
    {
        genusID = genus;
        speciesID = new List<string>();
    }

    /// <summary>
    /// Starts the list with one species; nothing in this class checks for duplicates.
    /// </summary>
    public MyBook(string genus,string species)
    {
        genusID = genus;
        speciesID = new List<string>();
        speciesID.Add(species);
    }

    public static void JsonSerializer(Jboy.JsonWriter writer, object instance)
    {
        var _instance = (MyBook)instance;

        writer.WriteObjectStart();
        writer.WritePropertyName("genusID");
        writer.WriteString(_instance.genusID);
        writer.WritePropertyName("speciesID");
		Jboy.Json.WriteObject(_instance.speciesID, writer);
        writer.WriteObjectEnd();
    }

    public static object JsonDeserializer(Jboy.JsonReader reader)
    {
        var _instance = new MyBook();

        reader.ReadObjectStart();
        reader.ReadPropertyName("genusID");
        _instance.genusID = reader.ReadString();
        reader.ReadPropertyName("speciesID");
		_instance.speciesID = Jboy.Json.ReadObject<List<string>>(reader);
        reader.ReadObjectEnd();
        return _instance;
    }

    public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
    {
        var _instance = (MyBook)instance;
        stream.Write<string>(_instance.genusID);
        // Calls ToArray on speciesID, so the list must not be null. It travels as a string array,
        // and BitStreamDeserializer rebuilds it as a new List with LINQ's ToList.
        stream.Write<string[]>(_instance.speciesID.ToArray());
    }

    public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
    {
        var _instance = new MyBook();

        _instance.genusID = stream.Read<string>(_instance.genusID);
        _instance.speciesID = stream.Read<string[]>(_instance.speciesID).ToList<string>();
        return _instance;
    }
}
