/// <summary>
/// Describes one mail: a title and body, plus what it delivers, given by targetType and, depending
/// on that type, an item id and amount or a monster genus and species. Each typed constructor picks
/// a MailType and fills the fields that type does not use with defaults. The private read flag is
/// reached only through its accessors, yet both the JSON and bit stream codecs carry it along with
/// the other seven fields in one fixed order.
/// </summary>
public class MailData
{
	public MailType targetType;
	public string targetID;
	public int amount;

	public string titleText;
	public string bodyText;

	public MonsterGenus genusMonster;
	public MonsterSpecies speciesMonster;

	/// <summary>
	/// No constructor sets this, so it starts false; only SetAlreadyRead and the two deserializers
	/// change it.
	/// </summary>
	bool _isAlreadyRead;


	public MailData()
	{
		targetType = MailType.Text;
		targetID = string.Empty;
		amount = 0;

		titleText = string.Empty;
		bodyText = string.Empty;

		genusMonster = MonsterGenus.Mimi;
		speciesMonster = MonsterSpecies.Planus;
	}

	public MailData(string title, string body)
	{
		targetType = MailType.Text;

		titleText = title;
		bodyText = body;

		targetID = string.Empty;
		amount = 0;

		genusMonster = MonsterGenus.Mimi;
		speciesMonster = MonsterSpecies.Planus;
	}

	/// <summary>
	/// Chooses Food when isFood is true, otherwise Potion. It differs from the gold/silver overload
	/// only by the extra itemID string, so new MailData(false, t, b, "x", 3) is a Potion mail for 3
	/// of item x.
	/// </summary>
	public MailData(bool isFood, string title, string body, string itemID, int itemAmount)
	{
		if (isFood)
		{
			targetType = MailType.Food;
		}
		else
		{
			targetType = MailType.Potion;
		}

		titleText = title;
		bodyText = body;

		targetID = itemID;
		amount = itemAmount;

		genusMonster = MonsterGenus.Mimi;
		speciesMonster = MonsterSpecies.Planus;
	}

	/// <summary>
	/// Chooses Gold when isGold is true, otherwise Silver; new MailData(true, t, b, 50) gives a
	/// Gold mail with amount 50 and an empty targetID.
	/// </summary>
	public MailData(bool isGold, string title, string body, int itemAmount)
	{
		if (isGold)
		{
			targetType = MailType.Gold;
		}
		else
		{
			targetType = MailType.Silver;
		}

		titleText = title;
		bodyText = body;

		amount = itemAmount;

		targetID = string.Empty;

		genusMonster = MonsterGenus.Mimi;
		speciesMonster = MonsterSpecies.Planus;
	}

	/// <summary>
	/// The only constructor that sets Egg and the only one that stores a caller-given genus and
	/// species; amount stays 0.
	/// </summary>
	public MailData(string title, string body, MonsterGenus monGenus, MonsterSpecies monSpecies)
	{
		targetType = MailType.Egg;

		titleText = title;
		bodyText = body;

		genusMonster = monGenus;
		speciesMonster = monSpecies;

		targetID = string.Empty;
		amount = 0;
	}

	/// <summary>
	/// Overwrites every field except _isAlreadyRead, so a reused instance keeps its read state.
	/// </summary>
	public void SetData(MailType mailType, string id, int amt, string title, string body, MonsterGenus monGenus, MonsterSpecies monSpcies)
	{
		this.targetType = mailType;
		this.targetID = id;
		this.amount = amt;

		this.titleText = title;
		this.bodyText = body;

		this.genusMonster = monGenus;
		this.speciesMonster = monSpcies;
	}

	public bool GetAlreadyRead()
	{
		return _isAlreadyRead;
	}

	public void SetAlreadyRead(bool value)
	{
		_isAlreadyRead = value;
	}

	// Jboy Json Serializer / Deserializer
	public static void JsonSerializer(Jboy.JsonWriter writer, object instance)
	{
		var obj = (MailData)instance;
		writer.WriteObjectStart();

		writer.WritePropertyName("targetType");
		// Enums and the int amount are written as JSON numbers, which are doubles. Every int
		// converts to a double exactly, and JsonDeserializer casts them back.
		writer.WriteNumber((double)obj.targetType);

		writer.WritePropertyName("targetID");
		writer.WriteString(obj.targetID);

		writer.WritePropertyName("amount");
		writer.WriteNumber((double)obj.amount);

		writer.WritePropertyName("titleText");
		writer.WriteString(obj.titleText);

		writer.WritePropertyName("bodyText");
		writer.WriteString(obj.bodyText);

		writer.WritePropertyName("genusMonster");
		writer.WriteNumber((double)obj.genusMonster);

		writer.WritePropertyName("speciesMonster");
		writer.WriteNumber((double)obj.speciesMonster);

		writer.WritePropertyName("isAlreadyRead");
		writer.WriteBoolean(obj._isAlreadyRead);

		writer.WriteObjectEnd();
	}

	public static object JsonDeserializer(Jboy.JsonReader reader)
	{
		var obj = new MailData();
		reader.ReadObjectStart();

		// Reads the properties in the same order JsonSerializer writes them, so the two methods
		// must change together.
		reader.ReadPropertyName("targetType");
		obj.targetType = (MailType)reader.ReadNumber();

		reader.ReadPropertyName("targetID");
		obj.targetID = reader.ReadString();

		reader.ReadPropertyName("amount");
		obj.amount = (int)reader.ReadNumber();

		reader.ReadPropertyName("titleText");
		obj.titleText = reader.ReadString();

		reader.ReadPropertyName("bodyText");
		obj.bodyText = reader.ReadString();

		reader.ReadPropertyName("genusMonster");
		obj.genusMonster = (MonsterGenus)reader.ReadNumber();

		reader.ReadPropertyName("speciesMonster");
		obj.speciesMonster = (MonsterSpecies)reader.ReadNumber();

		reader.ReadPropertyName("isAlreadyRead");
		obj._isAlreadyRead = reader.ReadBoolean();

		reader.ReadObjectEnd();
		return obj;
	}

	// uLink BitStream Serializer / Deserializer
	public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
	{
		var obj = (MailData)instance;
		// Eight unnamed values follow one another, and BitStreamDeserializer must read the same
		// types in the same order, or every later field is misread.
		stream.Write<MailType>(obj.targetType);

		stream.Write<string>(obj.targetID);
		stream.Write<int>(obj.amount);
		stream.Write<string>(obj.titleText);
		stream.Write<string>(obj.bodyText);
		stream.Write<MonsterGenus>(obj.genusMonster);
		stream.Write<MonsterSpecies>(obj.speciesMonster);
		stream.Write<bool>(obj._isAlreadyRead);
	}

	public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
	{
		var obj = new MailData();
		obj.targetType = stream.Read<MailType>(obj.targetType);

		obj.targetID = stream.Read<string>(obj.targetID);
		obj.amount = stream.Read<int>(obj.amount);
		obj.titleText = stream.Read<string>(obj.titleText);
		obj.bodyText = stream.Read<string>(obj.bodyText);
		obj.genusMonster = stream.Read<MonsterGenus>(obj.genusMonster);
		obj.speciesMonster = stream.Read<MonsterSpecies>(obj.speciesMonster);
		obj._isAlreadyRead = stream.Read<bool>(obj._isAlreadyRead);
		return obj;
	}
}
