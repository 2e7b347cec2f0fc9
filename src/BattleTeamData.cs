using System;

/// <summary>
/// One enemy of a mission team, named by id in MissionData.enemyBattleTeam.
/// </summary>
[Serializable]
public class BattleTeamData
{
	public string id;
	public string monsterName;
	/// <summary>
	/// Genus and species names as MonsterParameterLocalData.GetIntCompareData resolves them.
	/// </summary>
	public string genusID;
	public string speciesID;
	public int age;
	/// <summary>
	/// Also the enemy's AI level in the battle.
	/// </summary>
	public Rarity difficultRarity;
	public int trainingPointStrength;
	public int trainingPointMagic;
	public int trainingPointDefense;
	public int trainingPointImmunity;
	public int trainingPointSpeed;
	public int trainingPointAccuracy;
	public int trainingPointEvasion;
	public int trainingPointSkill;
	/// <summary>
	/// Skill ids for the four slots, -1 for an empty slot; slots 0 and 1 are always used.
	/// </summary>
	public int[] skillSet = new int[4];
}
