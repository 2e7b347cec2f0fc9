using UnityEngine;
using System;

[Serializable]
public class AchievementData
{
	public int achievementID;
	/// <summary>
	/// Set from AchievementLocalData.achievement[achievementID]. A name containing "R" marks a riddle
	/// whose description stays hidden until it is unlocked.
	/// </summary>
	[HideInInspector] public string achievementDataName;
	public string showName;
	public string description;
	public string iconSpriteName;
	/// <summary>
	/// An achievement gives either gold or a theme: a goldReward of 0 means themeReward (a theme
	/// data name for ThemeLocalData) is given instead.
	/// </summary>
	public int goldReward;
	public string themeReward;
}
