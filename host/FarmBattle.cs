// The farm's battle panels and buttons: the battle tab (AnimateBattlePanel on battleUI) with its mode carousel,
// the confirm panel, the team select and the mission select.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmBattle()
		{
			GameObject panel = Obj("battleUI");
			AnimateBattlePanel battle = panel.AddComponent<AnimateBattlePanel>();
			Switch("BattleButton", null, null, panel);
			Switch("BattleCloseButton", panel.transform, panel, GameObject.Find("bottomUI"));

			// The mode carousel: mode0..mode5 (BattleButtonReference.battleMode), a tap centres a mode, a tap on the centred one opens it.
			battle.centerOnChild = Carousel("battleScroll", "battleModes", panel.transform, false);
			Transform modes = battle.centerOnChild.transform;
			for (int i = 0; i < 6; i++)
			{
				GameObject mode = Obj("mode" + i, modes);
				mode.transform.localPosition = new Vector3(200 * i, 0, 0);
				mode.AddComponent<BattleButtonReference>().battleMode = i;
				mode.AddComponent<ManageScaleButton>();
				Obj("modeIcon" + i, mode.transform);
			}
			battle.missionMainButton = modes.GetChild(5).gameObject;
			ListArrows("battle", panel.transform, b => b.isBattlePanel = true);

			battle.confirmPanel = Dialog<BattleConfrimButtonClick>("confirmPanel", panel.transform, out battle.confirmTextLabel, "BattleOKButton", "BattleCancelButton",
				(b, ok) => b.isOKButton = ok, label: "confirmTextLabel");

			// Team select: a button per farm monster (mon0, mon1...), start (or not ready), and the mission team's OK.
			battle.teamSelectPanel = Hidden("teamSelectPanel", panel.transform, p =>
			{
				battle.teamButtonGrid = Obj("teamButtonGrid", p.transform);
				battle.teamButtonGrid.AddComponent<UIGrid>();
				battle.startTeamBattle = Button<BattleConfrimButtonClick>("startTeamBattle", p.transform, b => b.isOKButton = true).gameObject;
				battle.startTeamBattleNotReady = Obj("startTeamBattleNotReady", p.transform);
				battle.startTeamSetForMission = Button<BattleConfrimButtonClick>("startTeamSetForMission", p.transform, b => b.isOKButton = true).gameObject;
			});
			battle.buttonTeamPrefab = Prefab("teamButton", p =>
			{
				TeamSelectButtonClick team = p.AddComponent<TeamSelectButtonClick>();
				foreach (string label in new[] { "Name", "Genus Species", "Level", "Age" }) Label(label, p.transform);
				Obj("icon sprite", Obj("icon", p.transform).transform).AddComponent<UISprite>();
				team.highlightParent = Obj("highlight", p.transform);
				team.highlightLabel = Label("highlightLabel", team.highlightParent.transform);
			});

			// Mission select: an entry per mission (named 9999 minus its id, as the panel names them) and the team's icons.
			battle.missionSelectPanel = Hidden("missionSelectPanel", panel.transform, p =>
			{
				battle.missionSelectGrid = Obj("missionSelectGrid", p.transform);
				battle.missionSelectGrid.AddComponent<UITable>();
			});
			battle.buttonMissionPrefab = Prefab("missionButton", p =>
			{
				p.AddComponent<MissionButtonClick>();
				MissionButtonReference mission = p.AddComponent<MissionButtonReference>();
				mission.missionNumberLabel = Label("missionNumberLabel", p.transform);
				mission.missionNameLabel = Label("missionNameLabel", p.transform);
				mission.missionDescriptionLabel = Label("missionDescriptionLabel", p.transform);
				mission.firstReward = Obj("firstReward", p.transform);
				mission.firstRewardSprite = Obj("firstRewardSprite", mission.firstReward.transform).AddComponent<UISprite>();
				mission.firstRewardLabel = Label("firstRewardLabel", mission.firstReward.transform);
				mission.secondReward = Obj("secondReward", p.transform);
				mission.secondRewardSprite = Obj("secondRewardSprite", mission.secondReward.transform).AddComponent<UISprite>();
				mission.secondRewardLabel = Label("secondRewardLabel", mission.secondReward.transform);
				mission.iconNewObj = Obj("iconNew", p.transform);
			});
			battle.missionTeamIcon = Enumerable.Range(0, 5).Select(i => Obj("missionTeamIcon" + i, panel.transform).AddComponent<UISprite>()).ToArray();
			battle.missionTeamBGIcon = Enumerable.Range(0, 5).Select(i => Obj("missionTeamBGIcon" + i, panel.transform).AddComponent<UISprite>()).ToArray();
			panel.SetActive(false);
		}
	}
}
