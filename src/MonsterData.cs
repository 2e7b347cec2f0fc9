/*
 * Holds one monster's saved state: name, genus, species, rarity, sex, eight training counters,
 * condition values, food likes, skill flags and slots, several timestamps and training-effect
 * flags. Three constructors build a new monster with the same starting values and differ only in
 * how the name and sex are chosen. Each of them reads rarity from the local parameter table and
 * randomly draws a liked and a different disliked food. Four static methods convert the record to
 * and from JSON through Jboy and to and from a uLink bit stream. Each deserializer starts from the
 * parameterless constructor and fills the fields in the same fixed order its serializer wrote
 * them, so an added field needs a matching step at the same position in all four.
 */
using UnityEngine;
using System;

/// <summary>
/// Lets Unity's own serializer handle the public fields; the hand-written JSON and bit-stream
/// methods below are separate and list every field explicitly.
/// </summary>
[System.Serializable]
public class MonsterData
{
    /// <summary>
    /// The name-taking constructor stores the caller's name as passed, while the other two build it
    /// from the enum names and cut it to at most 20 characters.
    /// </summary>
    public string monsterName;
	public MonsterGenus genus;
	public MonsterSpecies species;
    /// <summary>
    /// Sum of two leading digits from the local parameter table, one from the genus entry and one
    /// from the species entry.
    /// </summary>
    public int rarity;
    public bool sex;
	
	/// <summary>
	/// All eight counters start at 0 in every constructor and travel through both formats as plain
	/// integers.
	/// </summary>
	public int strengthTraining;
	public int magicTraining;
	public int defenseTraining;
	public int immunityTraining;
	public int speedTraining;
	public int accuracyTraining;
	public int evasionTraining;
    public int skillTraining;

    public int happiness;
    public int health;
    public int friendship;
    public int stamina;
    public int satietiesLastEat;
    /// <summary>
    /// Every timestamp set by the constructors comes from DateTime.UtcNow, so code comparing
    /// against them should use UTC too.
    /// </summary>
    public DateTime birthDate;
    public MonsterStatus status;
    /// <summary>
    /// A constructor draws both from FoodType values 1 through 18 and makes them differ; values
    /// read by a deserializer are kept as stored, with no such check.
    /// </summary>
    public FoodType likeFood;
    public FoodType dislikeFood;
    /// <summary>
    /// 24 flags, all false from this initializer until a constructor switches four of them on;
    /// deserialization replaces the array, so its length is then whatever was stored.
    /// </summary>
    public bool[] skillActive = new bool[24];
    public int[] skillSet = new int[4];

    public int playWithMonsterCount;
    public int friendshipAddToday;
    public DateTime lastTimeInteractWithMonster;
    public DateTime lastTimePlayWithMonster;
    public DateTime lastTimeMonsterEat;
    public DateTime lastTimeMonsterBreed;

    public bool isOverRideAge;
    public int ageOverRide;

    public DateTime trainRatioUpEffectStartTime; //train ratio potion effect
    public bool isTrainPartTimeActive;
    /// <summary>
    /// No constructor assigns this, so a new monster holds ItemSize's zero value until other code
    /// sets it.
    /// </summary>
    public ItemSize trainEffectSize;
    public int trainHourEffectValue;

    public bool isLearnNewMoveFromPotion;

    /// <summary>
    /// Leaves every field at its type default: null name, zero numbers and enums,
    /// DateTime.MinValue, and the two array initializers. Both deserializers create their instance
    /// through this, and it neither reads the parameter table nor calls Random.
    /// </summary>
    public MonsterData()
    {
		
	}

    /// <summary>
    /// Uses monName as given, with no 20-character cut. Apart from the name, this sets the same
    /// starting values as the other constructors, including a random sex.
    /// </summary>
    public MonsterData(MonsterGenus monGenus, MonsterSpecies monSpec, string monName)
    {
        monsterName = monName;
        genus = monGenus;
        species = monSpec;
        // The first character of the genus entry's id and the first character of the species
        // entry's id are each parsed as an integer and added. Ids beginning with '2' and '3' give
        // rarity 5. int.Parse throws a FormatException if either character is not a digit, and
        // Substring throws if an id is empty.
        rarity = int.Parse(MonsterParameterLocalData.Instance.GetLocalData(true, (int)monGenus).id.Substring(0, 1)) +
                 int.Parse(MonsterParameterLocalData.Instance.GetLocalData(false, (int)monSpec).id.Substring(0, 1));
        // Random.value lies between 0 and 1 inclusive, so this branch is taken about half the
        // time.
        if (UnityEngine.Random.value < 0.5f)
        {
            sex = true;
        }
        else
        {
            sex = false;
        }
        strengthTraining = 0;
        magicTraining = 0;
        defenseTraining = 0;
        immunityTraining = 0;
        speedTraining = 0;
        accuracyTraining = 0;
        evasionTraining = 0;
        skillTraining = 0;
        happiness = 500;
        health = 1000;
        friendship = 150;
        stamina = 1000;
        satietiesLastEat = 500;

        // Creation time in UTC; the interaction timestamps further down use the same clock.
        birthDate = DateTime.UtcNow;
        status = MonsterStatus.Active;
        // Unity's integer Random.Range excludes its upper bound, so this yields 1 through 18 and
        // never FoodType value 0.
        likeFood = (FoodType)UnityEngine.Random.Range(1, 19);
        // Redraws until the disliked food differs from the liked one. Each draw succeeds with
        // chance 17 in 18, so the loop ends quickly even though it has no fixed bound.
        while (true)
        {
            dislikeFood = (FoodType)UnityEngine.Random.Range(1, 19);
            if (dislikeFood != likeFood) break;
        }
        // Four of the 24 flags start on; every other flag stays false from the array initializer.
        skillActive[0] = true;
        skillActive[1] = true;
        skillActive[12] = true;
        skillActive[13] = true;
        // The two filled slots hold 12 and 1, which are both indices switched on just above; the
        // last two slots hold -1.
        skillSet[0] = 12;
        skillSet[1] = 1;
        skillSet[2] = -1;
        skillSet[3] = -1;

        playWithMonsterCount = 0;
        friendshipAddToday = 0;
        lastTimePlayWithMonster = DateTime.UtcNow;
        lastTimeInteractWithMonster = DateTime.UtcNow;
        lastTimeMonsterEat = DateTime.UtcNow;
        // Set two hours before now, unlike the other three interaction timestamps, which take the
        // current time.
        lastTimeMonsterBreed = DateTime.UtcNow.AddHours(-2);

        isOverRideAge = false;
        ageOverRide = 0;

        isTrainPartTimeActive = false;
        // Starts at -1 rather than 0, while trainEffectSize keeps its default.
        trainHourEffectValue = -1;
        trainRatioUpEffectStartTime = DateTime.UtcNow;
        isLearnNewMoveFromPotion = false;
    }

    /// <summary>
    /// Same starting state as the previous constructor, with a random sex, but the name is built
    /// from the enum names.
    /// </summary>
    public MonsterData(MonsterGenus monGenus, MonsterSpecies monSpec)
    {
        // The genus name as written, a space, then the species name in lower case.
        monsterName = monGenus.ToString() + " " + monSpec.ToString().ToLower();
        // Keeps only the first 20 characters. For example, a 12-character genus name and a
        // 10-character species name make 23 characters, which are cut to 20.
        if (monsterName.Length > 20) monsterName = monsterName.Substring(0, 20);
        genus = monGenus;
        species = monSpec;
        rarity = int.Parse(MonsterParameterLocalData.Instance.GetLocalData(true, (int)monGenus).id.Substring(0, 1)) +
                 int.Parse(MonsterParameterLocalData.Instance.GetLocalData(false, (int)monSpec).id.Substring(0, 1));
        if (UnityEngine.Random.value < 0.5f)
        {
            sex = true;
        }
        else
        {
            sex = false;
        }
        strengthTraining = 0;
        magicTraining = 0;
        defenseTraining = 0;
        immunityTraining = 0;
        speedTraining = 0;
        accuracyTraining = 0;
        evasionTraining = 0;
        skillTraining = 0;

        happiness = 500;
        health = 1000;
        friendship = 150;
        stamina = 1000;
        satietiesLastEat = 500;

        birthDate = DateTime.UtcNow;
        status = MonsterStatus.Active;
        likeFood = (FoodType)UnityEngine.Random.Range(1, 19);
        while (true)
        {
            dislikeFood = (FoodType)UnityEngine.Random.Range(1, 19);
            if (dislikeFood != likeFood) break;
        }
        skillActive[0] = true;
        skillActive[1] = true;
        skillActive[12] = true;
        skillActive[13] = true;
        skillSet[0] = 12;
        skillSet[1] = 1;
        skillSet[2] = -1;
        skillSet[3] = -1;

        playWithMonsterCount = 0;
        friendshipAddToday = 0;
        lastTimePlayWithMonster = DateTime.UtcNow;
        lastTimeInteractWithMonster = DateTime.UtcNow;
        lastTimeMonsterEat = DateTime.UtcNow;
        lastTimeMonsterBreed = DateTime.UtcNow.AddHours(-2);

        isOverRideAge = false;
        ageOverRide = 0;

        isTrainPartTimeActive = false;
        trainHourEffectValue = -1;
        trainRatioUpEffectStartTime = DateTime.UtcNow;
        isLearnNewMoveFromPotion = false;
    }

    /// <summary>
    /// Like the previous constructor, but the caller supplies sex instead of a random draw, so only
    /// the food picks and the timestamps vary between calls.
    /// </summary>
    public MonsterData(MonsterGenus monGenus, MonsterSpecies monSpec, bool monSex)
    {
        monsterName = monGenus.ToString() + " " + monSpec.ToString().ToLower();
        if (monsterName.Length > 20) monsterName = monsterName.Substring(0, 20);
        genus = monGenus;
        species = monSpec;
        rarity = int.Parse(MonsterParameterLocalData.Instance.GetLocalData(true, (int)monGenus).id.Substring(0, 1)) +
                 int.Parse(MonsterParameterLocalData.Instance.GetLocalData(false, (int)monSpec).id.Substring(0, 1));
        // Replaces the random draw the other two constructors make.
        sex = monSex;
        strengthTraining = 0;
        magicTraining = 0;
        defenseTraining = 0;
        immunityTraining = 0;
        speedTraining = 0;
        accuracyTraining = 0;
        evasionTraining = 0;
        skillTraining = 0;

        happiness = 500;
        health = 1000;
        friendship = 150;
        stamina = 1000;
        satietiesLastEat = 500;

        birthDate = DateTime.UtcNow;
        status = MonsterStatus.Active;
        likeFood = (FoodType)UnityEngine.Random.Range(1, 19);
        while (true)
        {
            dislikeFood = (FoodType)UnityEngine.Random.Range(1, 19);
            if (dislikeFood != likeFood) break;
        }
        skillActive[0] = true;
        skillActive[1] = true;
        skillActive[12] = true;
        skillActive[13] = true;
        skillSet[0] = 12;
        skillSet[1] = 1;
        skillSet[2] = -1;
        skillSet[3] = -1;

        playWithMonsterCount = 0;
        friendshipAddToday = 0;
        lastTimePlayWithMonster = DateTime.UtcNow;
        lastTimeInteractWithMonster = DateTime.UtcNow;
        lastTimeMonsterEat = DateTime.UtcNow;
        lastTimeMonsterBreed = DateTime.UtcNow.AddHours(-2);

        isOverRideAge = false;
        ageOverRide = 0;

        isTrainPartTimeActive = false;
        trainHourEffectValue = -1;
        trainRatioUpEffectStartTime = DateTime.UtcNow;
        isLearnNewMoveFromPotion = false;
    }

    /// <summary>
    /// Writes one JSON object whose properties follow the field order. Enums are written as their
    /// integer values, so renumbering an enum changes what already-stored data means.
    /// </summary>
    public static void JsonSerializer(Jboy.JsonWriter writer, object instance)
    {
        var _instance = (MonsterData)instance;

        writer.WriteObjectStart();
        writer.WritePropertyName("monsterName");
        writer.WriteString(_instance.monsterName);
        writer.WritePropertyName("genus");
        writer.WriteNumber((int)_instance.genus);
        writer.WritePropertyName("species");
        writer.WriteNumber((int)_instance.species);
        writer.WritePropertyName("rarity");
        writer.WriteNumber(_instance.rarity);
        writer.WritePropertyName("sex");
        writer.WriteBoolean(_instance.sex);
        writer.WritePropertyName("strengthTraining");
        writer.WriteNumber(_instance.strengthTraining);
        writer.WritePropertyName("magicTraining");
        writer.WriteNumber(_instance.magicTraining);
        writer.WritePropertyName("defenseTraining");
        writer.WriteNumber(_instance.defenseTraining);
        writer.WritePropertyName("immunityTraining");
        writer.WriteNumber(_instance.immunityTraining);
        writer.WritePropertyName("speedTraining");
        writer.WriteNumber(_instance.speedTraining);
        writer.WritePropertyName("accuracyTraining");
        writer.WriteNumber(_instance.accuracyTraining);
        writer.WritePropertyName("evasionTraining");
        writer.WriteNumber(_instance.evasionTraining);
        writer.WritePropertyName("skillTraining");
        writer.WriteNumber(_instance.skillTraining);
        writer.WritePropertyName("happiness");
        writer.WriteNumber(_instance.happiness);
        writer.WritePropertyName("health");
        writer.WriteNumber(_instance.health);
        writer.WritePropertyName("friendship");
        writer.WriteNumber(_instance.friendship);
        writer.WritePropertyName("stamina");
        writer.WriteNumber(_instance.stamina);
        writer.WritePropertyName("satietiesLastEat");
        writer.WriteNumber(_instance.satietiesLastEat);
        writer.WritePropertyName("birthDate");
		// DateTime values and arrays go through Jboy.Json.WriteObject, and JsonDeserializer reads
		// them back with the matching ReadObject of the same type.
		Jboy.Json.WriteObject(_instance.birthDate, writer);
        writer.WritePropertyName("status");
        writer.WriteNumber((int)_instance.status);
        writer.WritePropertyName("likeFood");
        writer.WriteNumber((int)_instance.likeFood);
        writer.WritePropertyName("dislikeFood");
        writer.WriteNumber((int)_instance.dislikeFood);
        writer.WritePropertyName("skillActive");
		Jboy.Json.WriteObject(_instance.skillActive, writer);
        writer.WritePropertyName("skillSet");
		Jboy.Json.WriteObject(_instance.skillSet, writer);
        writer.WritePropertyName("playWithMonsterCount");
        writer.WriteNumber(_instance.playWithMonsterCount);
        writer.WritePropertyName("friendshipAddToday");
        writer.WriteNumber(_instance.friendshipAddToday);
        writer.WritePropertyName("lastTimeInteractWithMonster");
		Jboy.Json.WriteObject(_instance.lastTimeInteractWithMonster, writer);
        writer.WritePropertyName("lastTimePlayWithMonster");
		Jboy.Json.WriteObject(_instance.lastTimePlayWithMonster, writer);
        writer.WritePropertyName("lastTimeMonsterEat");
		Jboy.Json.WriteObject(_instance.lastTimeMonsterEat, writer);
        writer.WritePropertyName("lastTimeMonsterBreed");
		Jboy.Json.WriteObject(_instance.lastTimeMonsterBreed, writer);
        writer.WritePropertyName("isOverRideAge");
        writer.WriteBoolean(_instance.isOverRideAge);
        writer.WritePropertyName("ageOverRide");
        writer.WriteNumber(_instance.ageOverRide);
        writer.WritePropertyName("trainRatioUpEffectStartTime");
		Jboy.Json.WriteObject(_instance.trainRatioUpEffectStartTime, writer);
        writer.WritePropertyName("isTrainPartTimeActive");
        writer.WriteBoolean(_instance.isTrainPartTimeActive);
        writer.WritePropertyName("trainEffectSize");
        // Written even though no constructor assigns it, so a new monster stores ItemSize's zero
        // value here.
        writer.WriteNumber((int)_instance.trainEffectSize);
		writer.WritePropertyName("trainHourEffectValue");
		writer.WriteNumber(_instance.trainHourEffectValue);

        writer.WritePropertyName("isLearnNewMoveFromPotion");
        writer.WriteBoolean(_instance.isLearnNewMoveFromPotion);

        writer.WriteObjectEnd();
    }

    /// <summary>
    /// Reads the properties one after another in exactly the order JsonSerializer writes them, so
    /// the two methods must always be changed together.
    /// </summary>
    public static object JsonDeserializer(Jboy.JsonReader reader)
    {
        var _instance = new MonsterData();

        reader.ReadObjectStart();
        reader.ReadPropertyName("monsterName");
        _instance.monsterName = reader.ReadString();
        reader.ReadPropertyName("genus");
        // The stored integer is cast straight to the enum with no range check, so an unknown
        // number gives an enum value with no named member.
        _instance.genus = (MonsterGenus)((int)reader.ReadNumber());
        reader.ReadPropertyName("species");
        _instance.species = (MonsterSpecies)((int)reader.ReadNumber());
        reader.ReadPropertyName("rarity");
        _instance.rarity = (int)reader.ReadNumber();
        reader.ReadPropertyName("sex");
        _instance.sex = reader.ReadBoolean();
        reader.ReadPropertyName("strengthTraining");
        _instance.strengthTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("magicTraining");
        _instance.magicTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("defenseTraining");
        _instance.defenseTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("immunityTraining");
        _instance.immunityTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("speedTraining");
        _instance.speedTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("accuracyTraining");
        _instance.accuracyTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("evasionTraining");
        _instance.evasionTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("skillTraining");
        _instance.skillTraining = (int)reader.ReadNumber();
        reader.ReadPropertyName("happiness");
        _instance.happiness = (int)reader.ReadNumber();
        reader.ReadPropertyName("health");
        _instance.health = (int)reader.ReadNumber();
        reader.ReadPropertyName("friendship");
        _instance.friendship = (int)reader.ReadNumber();
        reader.ReadPropertyName("stamina");
        _instance.stamina = (int)reader.ReadNumber();
        reader.ReadPropertyName("satietiesLastEat");
        _instance.satietiesLastEat = (int)reader.ReadNumber();
        reader.ReadPropertyName("birthDate");
        _instance.birthDate = Jboy.Json.ReadObject<DateTime>(reader);
        reader.ReadPropertyName("status");
        _instance.status = (MonsterStatus)((int)reader.ReadNumber());
        reader.ReadPropertyName("likeFood");
        _instance.likeFood = (FoodType)((int)reader.ReadNumber());
        reader.ReadPropertyName("dislikeFood");
        _instance.dislikeFood = (FoodType)((int)reader.ReadNumber());
        reader.ReadPropertyName("skillActive");
		// These replace the 24- and 4-element arrays from the field initializers, so each length
		// comes from the stored data.
		_instance.skillActive = Jboy.Json.ReadObject<bool[]>(reader);
        reader.ReadPropertyName("skillSet");
		_instance.skillSet = Jboy.Json.ReadObject<int[]>(reader);
        reader.ReadPropertyName("playWithMonsterCount");
        _instance.playWithMonsterCount = (int)reader.ReadNumber();
        reader.ReadPropertyName("friendshipAddToday");
        _instance.friendshipAddToday = (int)reader.ReadNumber();
        reader.ReadPropertyName("lastTimeInteractWithMonster");
		_instance.lastTimeInteractWithMonster = Jboy.Json.ReadObject<DateTime>(reader);
        reader.ReadPropertyName("lastTimePlayWithMonster");
		_instance.lastTimePlayWithMonster = Jboy.Json.ReadObject<DateTime>(reader);
        reader.ReadPropertyName("lastTimeMonsterEat");
		_instance.lastTimeMonsterEat = Jboy.Json.ReadObject<DateTime>(reader);
        reader.ReadPropertyName("lastTimeMonsterBreed");
		_instance.lastTimeMonsterBreed = Jboy.Json.ReadObject<DateTime>(reader);

        reader.ReadPropertyName("isOverRideAge");
        _instance.isOverRideAge = reader.ReadBoolean();
        reader.ReadPropertyName("ageOverRide");
        _instance.ageOverRide = (int)reader.ReadNumber();

        reader.ReadPropertyName("trainRatioUpEffectStartTime");
		_instance.trainRatioUpEffectStartTime = Jboy.Json.ReadObject<DateTime>(reader);
        reader.ReadPropertyName("isTrainPartTimeActive");
        _instance.isTrainPartTimeActive = reader.ReadBoolean();
        reader.ReadPropertyName("trainEffectSize");
        _instance.trainEffectSize = (ItemSize)((int)reader.ReadNumber());
		reader.ReadPropertyName("trainHourEffectValue");
		_instance.trainHourEffectValue = (int)reader.ReadNumber();

        reader.ReadPropertyName("isLearnNewMoveFromPotion");
        _instance.isLearnNewMoveFromPotion = reader.ReadBoolean();

        // Fields not in the stored object cannot be filled here, because the reads are sequential
        // and finish at this point.
        reader.ReadObjectEnd();
        return _instance;
    }

    /// <summary>
    /// Writes the fields as a bare sequence with no names or count. The receiver knows which value
    /// is which only by position, so BitStreamDeserializer must read the same types in the same
    /// order.
    /// </summary>
    public static void BitStreamSerializer(uLink.BitStream stream, object instance, params object[] codecOptions)
    {
        var _instance = (MonsterData)instance;
        stream.Write<string>(_instance.monsterName);
        stream.Write<MonsterGenus>(_instance.genus);
        stream.Write<MonsterSpecies>(_instance.species);
        stream.Write<int>(_instance.rarity);
        stream.Write<bool>(_instance.sex);
        stream.Write<int>(_instance.strengthTraining);
        stream.Write<int>(_instance.magicTraining);
        stream.Write<int>(_instance.defenseTraining);
        stream.Write<int>(_instance.immunityTraining);
        stream.Write<int>(_instance.speedTraining);
        stream.Write<int>(_instance.accuracyTraining);
        stream.Write<int>(_instance.evasionTraining);
        stream.Write<int>(_instance.skillTraining);
        stream.Write<int>(_instance.happiness);
        stream.Write<int>(_instance.health);
        stream.Write<int>(_instance.friendship);
        stream.Write<int>(_instance.stamina);
        stream.Write<int>(_instance.satietiesLastEat);
        stream.Write<DateTime>(_instance.birthDate);
        stream.Write<MonsterStatus>(_instance.status);
        stream.Write<FoodType>(_instance.likeFood);
        stream.Write<FoodType>(_instance.dislikeFood);
        // Arrays go out whole, so a receiver gets whatever lengths this instance holds.
        stream.Write<bool[]>(_instance.skillActive);
        stream.Write<int[]>(_instance.skillSet);
        stream.Write<int>(_instance.playWithMonsterCount);
        stream.Write<int>(_instance.friendshipAddToday);
        stream.Write<DateTime>(_instance.lastTimeInteractWithMonster);
        stream.Write<DateTime>(_instance.lastTimePlayWithMonster);
        stream.Write<DateTime>(_instance.lastTimeMonsterEat);
        stream.Write<DateTime>(_instance.lastTimeMonsterBreed);

        stream.Write<bool>(_instance.isOverRideAge);
        stream.Write<int>(_instance.ageOverRide);

        stream.Write<DateTime>(_instance.trainRatioUpEffectStartTime);
        stream.Write<bool>(_instance.isTrainPartTimeActive);
        stream.Write<ItemSize>(_instance.trainEffectSize);
		stream.Write<int>(_instance.trainHourEffectValue);

        stream.Write<bool>(_instance.isLearnNewMoveFromPotion);
    }

    /// <summary>
    /// Mirrors BitStreamSerializer type for type. Each Read gets the new instance's current field
    /// value as its argument, and the value it returns replaces that field.
    /// </summary>
    public static object BitStreamDeserializer(uLink.BitStream stream, params object[] codecOptions)
    {
        var _instance = new MonsterData();

        _instance.monsterName = stream.Read<string>(_instance.monsterName);
        _instance.genus = stream.Read<MonsterGenus>(_instance.genus);
        _instance.species = stream.Read<MonsterSpecies>(_instance.species);
        _instance.rarity = stream.Read<int>(_instance.rarity);
        _instance.sex = stream.Read<bool>(_instance.sex);
        _instance.strengthTraining = stream.Read<int>(_instance.strengthTraining);
        _instance.magicTraining = stream.Read<int>(_instance.magicTraining);
        _instance.defenseTraining = stream.Read<int>(_instance.defenseTraining);
        _instance.immunityTraining = stream.Read<int>(_instance.immunityTraining);
        _instance.speedTraining = stream.Read<int>(_instance.speedTraining);
        _instance.accuracyTraining = stream.Read<int>(_instance.accuracyTraining);
        _instance.evasionTraining = stream.Read<int>(_instance.evasionTraining);
        _instance.skillTraining = stream.Read<int>(_instance.skillTraining);
        _instance.happiness = stream.Read<int>(_instance.happiness);
        _instance.health = stream.Read<int>(_instance.health);
        _instance.friendship = stream.Read<int>(_instance.friendship);
        _instance.stamina = stream.Read<int>(_instance.stamina);
        _instance.satietiesLastEat = stream.Read<int>(_instance.satietiesLastEat);
        _instance.birthDate = stream.Read<DateTime>(_instance.birthDate);
        _instance.status = stream.Read<MonsterStatus>(_instance.status);
		
        _instance.likeFood = stream.Read<FoodType>(_instance.likeFood);
        _instance.dislikeFood = stream.Read<FoodType>(_instance.dislikeFood);
        // As with JSON, the arrays read here replace the initializer arrays, so their lengths come
        // from the sender.
        _instance.skillActive = stream.Read<bool[]>(_instance.skillActive);
        _instance.skillSet = stream.Read<int[]>(_instance.skillSet);
        _instance.playWithMonsterCount = stream.Read<int>(_instance.playWithMonsterCount);
        _instance.friendshipAddToday = stream.Read<int>(_instance.friendshipAddToday);
        _instance.lastTimeInteractWithMonster = stream.Read<DateTime>(_instance.lastTimeInteractWithMonster);
        _instance.lastTimePlayWithMonster = stream.Read<DateTime>(_instance.lastTimePlayWithMonster);
        _instance.lastTimeMonsterEat = stream.Read<DateTime>(_instance.lastTimeMonsterEat);
        _instance.lastTimeMonsterBreed = stream.Read<DateTime>(_instance.lastTimeMonsterBreed);

        _instance.isOverRideAge = stream.Read<bool>(_instance.isOverRideAge);
        _instance.ageOverRide = stream.Read<int>(_instance.ageOverRide);

        _instance.trainRatioUpEffectStartTime = stream.Read<DateTime>(_instance.trainRatioUpEffectStartTime);
        _instance.isTrainPartTimeActive = stream.Read<bool>(_instance.isTrainPartTimeActive);
        _instance.trainEffectSize = stream.Read<ItemSize>(_instance.trainEffectSize);
		_instance.trainHourEffectValue = stream.Read<int>(_instance.trainHourEffectValue);

        // Last read, matching the last write in BitStreamSerializer; a later field would be added
        // after this in both methods.
        _instance.isLearnNewMoveFromPotion = stream.Read<bool>(_instance.isLearnNewMoveFromPotion);

        return _instance;
    }
}
