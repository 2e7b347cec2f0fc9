// The farm's social panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmSocial()
		{
			// Stand-in (care branch) until the collections land: the achievement panel that rewards flag, its Start closes it.
			GameObject achievementUI = Obj("achievementUI");
			AnimateAchievementPanel achievements = achievementUI.AddComponent<AnimateAchievementPanel>();
			Transform Grid(string name) { GameObject g = Obj(name, Obj(name + "View", achievementUI.transform).transform); g.AddComponent<UIGrid>(); g.AddComponent<UICenterOnChild>(); return g.transform; }
			achievements.achievementGridParent = Grid("achievementGridParent");
			achievements.medalGridParent = Grid("medalGridParent");
		}
	}
}
