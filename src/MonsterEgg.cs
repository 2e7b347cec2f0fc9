/*
 * Records a monster egg: its genus and species, when it was made, a numeric source code and a text
 * label for where it came from. The three constructors differ only in how they get genus, species
 * and creation time, and all three map the source code to the label with the same chain. Static
 * methods write and read the same five fields in one fixed order, as JSON through Jboy and over a
 * uLink bit stream.
 */
using System;

public class MonsterEgg
{
    public MonsterGenus genus;
    public MonsterSpecies species;
    public DateTime genDate;
    /// <summary>
    /// Only codes 0 to 4 have their own label; every other value falls through to the last branch.
    /// </summary>
    public int genFrom;
    public string genOwner;

    public MonsterEgg()
    {

    }

    /// <summary>
    /// generateOwner is kept only when generateFrom is 1; every other code replaces it with a fixed
    /// label.
    /// </summary>
    public MonsterEgg(MonsterGenus monGenus, MonsterSpecies monSpec, int generateFrom, string generateOwner)
    {
        genus = monGenus;
        species = monSpec;
        genFrom = generateFrom;
        // For example, generateFrom 3 stores "Breeding", and both 7 and -1 store "Quest reward".
        if (genFrom == 0) genOwner = "Receive from gift";
        else if (genFrom == 1) genOwner = generateOwner;
        else if (genFrom == 2) genOwner = "Gashapon";
        else if (genFrom == 3) genOwner = "Breeding";
        else if (genFrom == 4) genOwner = "Daily Gift";
        else genOwner = "Quest reward";
        genDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Same as the previous constructor, but the caller supplies the creation time instead of the
    /// current UTC time.
    /// </summary>
    public MonsterEgg(MonsterGenus monGenus, MonsterSpecies monSpec, int generateFrom, string generateOwner, DateTime genTime)
    {
        genus = monGenus;
        species = monSpec;
        genFrom = generateFrom;
        if (genFrom == 0) genOwner = "Receive from gift";
        else if (genFrom == 1) genOwner = generateOwner;
        else if (genFrom == 2) genOwner = "Gashapon";
        else if (genFrom == 3) genOwner = "Breeding";
        else if (genFrom == 4) genOwner = "Daily Gift";
        else genOwner = "Quest reward";
        genDate = genTime;
    }

    /// <summary>
    /// Looks up genus and species by name in the local parameter table, with true for the genus and
    /// false for the species, and casts the integers it gets back to the two enum types.
    /// </summary>
    public MonsterEgg(string monGenus, string monSpec, int generateFrom, string generateOwner)
    {
        genus = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, monGenus);
        species = (MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, monSpec);
        genFrom = generateFrom;
        if (genFrom == 0) genOwner = "Receive from gift";
        else if (genFrom == 1) genOwner = generateOwner;
        else if (genFrom == 2) genOwner = "Gashapon";
        else if (genFrom == 3) genOwner = "Breeding";
        else if (genFrom == 4) genOwner = "Daily Gift";
        else genOwner = "Quest reward";
        genDate = DateTime.UtcNow;
    }

    /// <summary>
    /// JsonDeserializer reads these five properties in this same order.
    /// </summary>
    public static void JsonSerializer(Jboy.JsonWriter writer, object instance)
    {
        var _instance = (MonsterEgg)instance;

        writer.WriteObjectStart();
        writer.WritePropertyName("genus");
        writer.WriteNumber((int)_instance.genus);
        writer.WritePropertyName("species");
        writer.WriteNumber((int)_instance.species);
        writer.WritePropertyName("genDate");
		Jboy.Json.WriteObject(_instance.genDate, writer);
        writer.WritePropertyName("genFrom");
        writer.WriteNumber(_instance.genFrom);
        writer.WritePropertyName("genOwner");
        writer.WriteString(_instance.genOwner);
        writer.WriteObjectEnd();
    }

    public static object JsonDeserializer(Jboy.JsonReader reader)
    {
        var _instance = new MonsterEgg();

        reader.ReadObjectStart();
        reader.ReadPropertyName("genus");
        _instance.genus = (MonsterGenus)((int)reader.ReadNumber());
        reader.ReadPropertyName("species");
        _instance.species = (MonsterSpecies)((int)reader.ReadNumber());
        reader.ReadPropertyName("genDate");
		_instance.genDate = Jboy.Json.ReadObject<DateTime>(reader);
        reader.ReadPropertyName("genFrom");
        _instance.genFrom = (int)reader.ReadNumber();
        reader.ReadPropertyName("genOwner");
        _instance.genOwner = reader.ReadString();
        reader.ReadObjectEnd();
        return _instance;
    }

    /// <summary>
    /// No names are written, so BitStreamDeserializer must read the same five types in this order.
    /// </summary>
    public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
    {
        var _instance = (MonsterEgg)instance;
        stream.Write<MonsterGenus>(_instance.genus);
        stream.Write<MonsterSpecies>(_instance.species);
        stream.Write<DateTime>(_instance.genDate);
        stream.Write<int>(_instance.genFrom);
        stream.Write<string>(_instance.genOwner);
    }

    public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
    {
        var _instance = new MonsterEgg();
        _instance.genus = stream.Read<MonsterGenus>(_instance.genus);
        _instance.species = stream.Read<MonsterSpecies>(_instance.species);
        _instance.genDate = stream.Read<DateTime>(_instance.genDate);
        _instance.genFrom = stream.Read<int>(_instance.genFrom);
        _instance.genOwner = stream.Read<string>(_instance.genOwner);

        return _instance;
    }
}
