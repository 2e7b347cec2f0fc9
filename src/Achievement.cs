/// <summary>
/// Achievement ids as kept in PlayerData.achievementData (0 to 26; AchievementLocalData holds one
/// entry per id). Only the ids the code names are here; the others are written as literals, and
/// ItemAchievement names more ids of the same space.
/// </summary>
public enum Achievement
{
	FIRST_TRAINING = 10,	// 30 gold, the first time training teaches a skill
	LEARN_ALL_SKILL = 11,	// a monster knows every skill, 200 gold
	TRAIN_PART_TIME = 23,	// theme 32 (ids 20 to 26 give theme id + 9)
}
