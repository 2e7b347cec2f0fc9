/*
 * Holds one monster's stats and derives its final integer stats from genus and species multipliers
 * read from MonsterParameterLocalData. Awake sets hp and both mp values, loads the multipliers and
 * runs reCalculateStatus. That method reloads the multipliers and rarity, multiplies species by
 * genus into the Base fields, and derives level from the summed training points. It then derives
 * age and maturity, and finally combines base, training and maturity into the rounded stats. Every
 * step reads and writes the shared instance fields, so the order inside reCalculateStatus is what
 * keeps later steps fed with current values.
 */
using UnityEngine;
using System;

// Instance of the Monster
public class Monster : MonoBehaviour
{
    //const value
    public string monsterName;
    public MonsterGenus genus;
    public MonsterSpecies species;
    public Rarity rarity;
    public bool sex;

    //caculate by genusspecies
    public int hp;
    /// <summary>
    /// Each stat uses five fields: Species and Genus multipliers from local data, Base as their
    /// product, Training as integer points, and the final integer written by CalculateStatus.
    /// </summary>
    public float strengthSpecies;
    public float strengthGenus;
    public float strengthBase;
    public int strengthTraining;
    public int strength;
    public float magicSpecies;
    public float magicGenus;
    public float magicBase;
    public int magicTraining;
    public int magic;
    public float defenseSpecies;
    public float defenseGenus;
    public float defenseBase;
    public int defenseTraining;
    public int defense;
    public float immunitySpecies;
    public float immunityGenus;
    public float immunityBase;
    public int immunityTraining;
    public int immunity;
    public float speedSpecies;
    public float speedGenus;
    public float speedBase;
    public int speedTraining;
    public int speed;
    public float accuracySpecies;
    public float accuracyGenus;
    public float accuracyBase;
    public int accuracyTraining;
    public int accuracy;
    public float evasionSpecies;
    public float evasionGenus;
    public float evasionBase;
    public int evasionTraining;
    public int evasion;
    public float skillSpecies;
    public float skillGenus;
    public float skillBase;
    public int skillTraining;
    public int skill;

    /// <summary>
    /// Both start at 100 in Awake and nothing else in this class changes them.
    /// </summary>
    public float mpPhysic;
    public float mpMagic;

    public int happiness; // value 0-100
    public int health; // value 0-100
    public int friendship; // value 0-100
    public int stamina; // value 0-100
    public int satieties; // value 0-100

    //Calculate by server
    public DateTime birthDate;
    public int age;

    //calculate
    public int level;
    /// <summary>
    /// Set by CalculateAge to 2, 2.5 or 3 and used as the last multiplier in CalculateStatus; a
    /// fresh object has 0 until CalculateAge runs.
    /// </summary>
    public float maturity;
    /// <summary>
    /// CalculateBaseDataStatus only ever sets this to Exhausted; it never clears it.
    /// </summary>
    public MonsterStatus status;
    public FoodType likeFood;
    public FoodType dislikeFood;

    //skill set data
    public bool[] skillActive;
    public int[] skillSet;

    //temporary override age;
    public bool isOverRideAge;
    public int ageOverRide;
    public bool isAlreadyCalculateDataInClient;

	/// <summary>
	/// Awake runs before the code that instantiates the object can assign fields, so these lookups
	/// use the genus and species already stored on the object; callers that change them later must
	/// call reCalculateStatus again.
	/// </summary>
	void Awake() 
	{ 
        hp=1000;
        mpPhysic = 100;
        mpMagic = 100;
        MonsterParameterLocalData tempMontserParameterData = MonsterParameterLocalData.Instance;
        // GetLocalData is called with true and the genus value for the Genus fields, and with
        // false and the species value for the Species fields below.
        strengthGenus = tempMontserParameterData.GetLocalData(true, (int)genus).strenght;
        magicGenus = tempMontserParameterData.GetLocalData(true, (int)genus).magic;
        defenseGenus = tempMontserParameterData.GetLocalData(true, (int)genus).defense;
        immunityGenus = tempMontserParameterData.GetLocalData(true, (int)genus).immunity;
        speedGenus = tempMontserParameterData.GetLocalData(true, (int)genus).speed;
        accuracyGenus = tempMontserParameterData.GetLocalData(true, (int)genus).accuracy;
        evasionGenus = tempMontserParameterData.GetLocalData(true, (int)genus).evasion;
        skillGenus = tempMontserParameterData.GetLocalData(true, (int)genus).skill;
        strengthSpecies = tempMontserParameterData.GetLocalData(false, (int)species).strenght;
        magicSpecies = tempMontserParameterData.GetLocalData(false, (int)species).magic;
        defenseSpecies = tempMontserParameterData.GetLocalData(false, (int)species).defense;
        immunitySpecies = tempMontserParameterData.GetLocalData(false, (int)species).immunity;
        speedSpecies = tempMontserParameterData.GetLocalData(false, (int)species).speed;
        accuracySpecies = tempMontserParameterData.GetLocalData(false, (int)species).accuracy;
        evasionSpecies = tempMontserParameterData.GetLocalData(false, (int)species).evasion;
        skillSpecies = tempMontserParameterData.GetLocalData(false, (int)species).skill;

        reCalculateStatus();
    }
    /// <summary>
    /// Refreshes all sixteen genus and species multipliers and also sets rarity from
    /// HelperClass.GetMonsterRarity for the current genus and species pair.
    /// </summary>
    public void getGenusSpeciesData()
    {
        MonsterParameterLocalData tempMontserParameterData = MonsterParameterLocalData.Instance;
        strengthGenus = tempMontserParameterData.GetLocalData(true, (int)genus).strenght;
        magicGenus = tempMontserParameterData.GetLocalData(true, (int)genus).magic;
        defenseGenus = tempMontserParameterData.GetLocalData(true, (int)genus).defense;
        immunityGenus = tempMontserParameterData.GetLocalData(true, (int)genus).immunity;
        speedGenus = tempMontserParameterData.GetLocalData(true, (int)genus).speed;
        accuracyGenus = tempMontserParameterData.GetLocalData(true, (int)genus).accuracy;
        evasionGenus = tempMontserParameterData.GetLocalData(true, (int)genus).evasion;
        skillGenus = tempMontserParameterData.GetLocalData(true, (int)genus).skill;
        strengthSpecies = tempMontserParameterData.GetLocalData(false, (int)species).strenght;
        magicSpecies = tempMontserParameterData.GetLocalData(false, (int)species).magic;
        defenseSpecies = tempMontserParameterData.GetLocalData(false, (int)species).defense;
        immunitySpecies = tempMontserParameterData.GetLocalData(false, (int)species).immunity;
        speedSpecies = tempMontserParameterData.GetLocalData(false, (int)species).speed;
        accuracySpecies = tempMontserParameterData.GetLocalData(false, (int)species).accuracy;
        evasionSpecies = tempMontserParameterData.GetLocalData(false, (int)species).evasion;
        skillSpecies = tempMontserParameterData.GetLocalData(false, (int)species).skill;
        rarity = HelperClass.GetMonsterRarity(genus, species);
    }
    /// <summary>
    /// Age counts whole days since birthDate, measured against UtcNow shifted by serverDateTimeDiff
    /// seconds so that the client agrees with the server clock; for example, 3 days gives age 1 and
    /// maturity 2.5. If PlayerLocalData.Instance is missing, age keeps its previous value and
    /// maturity is still derived from it.
    /// </summary>
    public void CalculateAge()
    {
        if (isOverRideAge)
        {
            age = ageOverRide;
        }
        else
        {
            if(PlayerLocalData.Instance)
            {
                // TimeSpan.Days truncates, so 1 day 23 hours still counts as 1 and gives age 0; up
                // to 4 whole days gives 1, and 5 or more gives 2. A birthDate in the future gives
                // a negative span and age 0.
                if ((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - birthDate).Days <= 1)
                    age = 0;
                else if ((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - birthDate).Days <= 4)
                    age = 1;
                else
                    age = 2;
            }
        }
        // Any age other than 0 or 1 maps to 3, including override values such as 5 or -1.
        if (age == 0)
            maturity = 2;
        else if (age == 1)
            maturity = 2.5f;
        else
            maturity = 3;
    }
    /// <summary>
    /// Base is the product of the species and genus multipliers; for example, species 1.25 and
    /// genus 2 give a base of 2.5.
    /// </summary>
    public void CalculateBaseDataStatus()
    {
        strengthBase = strengthSpecies * strengthGenus;
        magicBase = magicSpecies * magicGenus;
        defenseBase = defenseSpecies * defenseGenus;
        immunityBase = immunitySpecies * immunityGenus;
        speedBase = speedSpecies * speedGenus;
        accuracyBase = accuracySpecies * accuracyGenus;
        evasionBase = evasionSpecies * evasionGenus;
        skillBase = skillSpecies * skillGenus;

        //set client status
        if (health < 100)
            status = MonsterStatus.Exhausted;
    }
    /// <summary>
    /// Sets this monster's training points from the player monster's level and base values as
    /// round(level squared times base / 8); for example, level 4 and base 1.5 give 16 × 1.5 / 8 =
    /// 3. It calls CalculateLevel on the player monster, which also overwrites that monster's level
    /// field, and it reads its Base fields, so CalculateBaseDataStatus must already have run on it.
    /// </summary>
    public void CalculateTrainingDataEnemyMonsterStatus(Monster playerMonster)
    {
        int playerMonsterLevel = playerMonster.CalculateLevel();

        // The level square is integer arithmetic before the float multiply. The fraction test
        // rounds half up, so 2.5 becomes 3 and 2.49 becomes 2.
        float tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.strengthBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            strengthTraining = (int)tempStatusF;
        else
            strengthTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.magicBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            magicTraining = (int)tempStatusF;
        else
            magicTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.defenseBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            defenseTraining = (int)tempStatusF;
        else
            defenseTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.immunityBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            immunityTraining = (int)tempStatusF;
        else
            immunityTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.speedBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            speedTraining = (int)tempStatusF;
        else
            speedTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.accuracyBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            accuracyTraining = (int)tempStatusF;
        else
            accuracyTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.evasionBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            evasionTraining = (int)tempStatusF;
        else
            evasionTraining = (int)tempStatusF + 1;

        tempStatusF = playerMonsterLevel * playerMonsterLevel * playerMonster.skillBase / 8;
        if (tempStatusF - (int)tempStatusF < 0.5)
            skillTraining = (int)tempStatusF;
        else
            skillTraining = (int)tempStatusF + 1;
    }
    /// <summary>
    /// Level is the floor of the square root of all eight training values summed, raised to at
    /// least 1. For example, a total of 50 gives sqrt 7.07, so level 7; a total of 0 gives level 1.
    /// The value is stored in level and also returned.
    /// </summary>
    public int CalculateLevel()
    {
        float tempStatus = strengthTraining + magicTraining + defenseTraining + immunityTraining + speedTraining
            + accuracyTraining + evasionTraining + skillTraining;
        level = (int)Mathf.Sqrt(tempStatus);
        if (level < 1)
            level = 1;
        return level;
    }
    /// <summary>
    /// Each stat is round(base × (20 + training) × maturity), rounding half up. For example, base
    /// 1.25, training 5 and maturity 2.5 give 1.25 × 25 × 2.5 = 78.125, so 78. The 20 gives an
    /// untrained monster a nonzero stat whenever its base is nonzero.
    /// </summary>
    public void CalculateStatus()
    {
        float tempStatus = strengthBase * (20 + strengthTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            strength = (int)tempStatus;
        else
            strength = (int)tempStatus + 1;

        tempStatus = magicBase * (20 + magicTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            magic = (int)tempStatus;
        else
            magic = (int)tempStatus + 1;

        tempStatus = defenseBase * (20 + defenseTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            defense = (int)tempStatus;
        else
            defense = (int)tempStatus + 1;

        tempStatus = immunityBase * (20 + immunityTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            immunity = (int)tempStatus;
        else
            immunity = (int)tempStatus + 1;

        tempStatus = speedBase * (20 + speedTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            speed = (int)tempStatus;
        else
            speed = (int)tempStatus + 1;

        tempStatus = accuracyBase * (20 + accuracyTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            accuracy = (int)tempStatus;
        else
            accuracy = (int)tempStatus + 1;

        tempStatus = evasionBase * (20 + evasionTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            evasion = (int)tempStatus;
        else
            evasion = (int)tempStatus + 1;

        tempStatus = skillBase * (20 + skillTraining) * maturity;
        if (tempStatus - (int)tempStatus < 0.5)
            skill = (int)tempStatus;
        else
            skill = (int)tempStatus + 1;
    }
    /// <summary>
    /// The order matters: base values and maturity must be current before CalculateStatus, or it
    /// multiplies stale values. On a fresh object, maturity 0 would make every stat 0.
    /// </summary>
    public void reCalculateStatus()
    {
        getGenusSpeciesData();
        CalculateBaseDataStatus();
        CalculateLevel();
        CalculateAge();
        CalculateStatus();
    }
}
