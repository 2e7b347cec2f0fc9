/// <summary>
/// Holds one name-and-score pair and converts it to and from JSON and a uLink bit stream. Each
/// deserializer starts from the default constructor's empty name and zero score, then reads Name
/// before Score, in the order the serializers write them.
/// </summary>
[System.Serializable]
public class ScoreEntry
{
	public string Name;
	public int Score;

	public ScoreEntry()
	{
		this.Name = string.Empty;
		this.Score = 0;
	}

	public ScoreEntry(string nameString, int scoreLevel)
	{
		this.Name = nameString;
		this.Score = scoreLevel;
	}

	// Jboy Json Serializer / Deserializer
	public static void JsonSerializer(Jboy.JsonWriter writer, object instance)
	{
		var obj = (ScoreEntry)instance;
		writer.WriteObjectStart();

		writer.WritePropertyName("Name");
		writer.WriteString(obj.Name);

		writer.WritePropertyName("Score");
		writer.WriteNumber((double)obj.Score);

		writer.WriteObjectEnd();
	}

	public static object JsonDeserializer(Jboy.JsonReader reader)
	{
		var obj = new ScoreEntry();
		reader.ReadObjectStart();

		reader.ReadPropertyName("Name");
		obj.Name = reader.ReadString();

		reader.ReadPropertyName("Score");
		// The score travels as a JSON number, which is a double, and is cast back to int here.
		obj.Score = (int)reader.ReadNumber();

		reader.ReadObjectEnd();
		return obj;
	}

	// uLink BitStream Serializer / Deserializer
	public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
	{
		var obj = (ScoreEntry)instance;
		// No names go into the stream, so this write order must match the read order in
		// BitStreamDeserializer.
		stream.Write<string>(obj.Name);
		stream.Write<int>(obj.Score);
	}

	public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
	{
		var obj = new ScoreEntry();
		obj.Name = stream.Read<string>(obj.Name);
		obj.Score = stream.Read<int>(obj.Score);
		return obj;
	}
}
