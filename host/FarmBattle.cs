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
			Obj("BattleButton").AddComponent<ChangeUIButtonClick>().showUI = panel;

			// The mode carousel: mode0..mode5 (BattleButtonReference.battleMode), a tap centres a mode, a tap on the centred one opens it.
			GameObject scroll = Obj("battleScroll", panel.transform);
			scroll.AddComponent<UIScrollView>();
			GameObject modes = Obj("battleModes", scroll.transform);
			battle.centerOnChild = modes.AddComponent<UICenterOnChild>();
			for (int i = 0; i < 6; i++)
			{
				GameObject mode = Obj("mode" + i, modes.transform);
				mode.transform.localPosition = new Vector3(200 * i, 0, 0);
				mode.AddComponent<BattleButtonReference>().battleMode = i;
				mode.AddComponent<ManageScaleButton>();
				Obj("modeIcon" + i, mode.transform);
			}
			battle.missionMainButton = modes.transform.GetChild(5).gameObject;

			battle.confirmPanel = Obj("confirmPanel", panel.transform);
			battle.confirmTextLabel = Obj("confirmTextLabel", battle.confirmPanel.transform).AddComponent<UILabel>();
			Obj("BattleOKButton", battle.confirmPanel.transform).AddComponent<BattleConfrimButtonClick>().isOKButton = true;
			Obj("BattleCancelButton", battle.confirmPanel.transform).AddComponent<BattleConfrimButtonClick>();
			battle.confirmPanel.SetActive(false);

			// Team select: a button per farm monster (mon0, mon1...), start (or not ready), and the mission team's OK.
			battle.teamSelectPanel = Obj("teamSelectPanel", panel.transform);
			battle.teamButtonGrid = Obj("teamButtonGrid", battle.teamSelectPanel.transform);
			battle.teamButtonGrid.AddComponent<UIGrid>();
			battle.startTeamBattle = Obj("startTeamBattle", battle.teamSelectPanel.transform);
			battle.startTeamBattle.AddComponent<BattleConfrimButtonClick>().isOKButton = true;
			battle.startTeamBattleNotReady = Obj("startTeamBattleNotReady", battle.teamSelectPanel.transform);
			battle.startTeamSetForMission = Obj("startTeamSetForMission", battle.teamSelectPanel.transform);
			battle.startTeamSetForMission.AddComponent<BattleConfrimButtonClick>().isOKButton = true;
			battle.teamSelectPanel.SetActive(false);
			Engine.Build(() =>
			{
				GameObject button = Obj("teamButton");
				TeamSelectButtonClick team = button.AddComponent<TeamSelectButtonClick>();
				foreach (string label in new[] { "Name", "Genus Species", "Level", "Age" }) Obj(label, button.transform).AddComponent<UILabel>();
				Obj("icon sprite", Obj("icon", button.transform).transform).AddComponent<UISprite>();
				team.highlightParent = Obj("highlight", button.transform);
				team.highlightLabel = Obj("highlightLabel", team.highlightParent.transform).AddComponent<UILabel>();
				battle.buttonTeamPrefab = Engine.MakePrefab(button);
			});

			// Mission select: an entry per mission (named 9999 minus its id, as the panel names them) and the team's icons.
			battle.missionSelectPanel = Obj("missionSelectPanel", panel.transform);
			battle.missionSelectGrid = Obj("missionSelectGrid", battle.missionSelectPanel.transform);
			battle.missionSelectGrid.AddComponent<UITable>();
			battle.missionSelectPanel.SetActive(false);
			Engine.Build(() =>
			{
				GameObject button = Obj("missionButton");
				button.AddComponent<MissionButtonClick>();
				MissionButtonReference mission = button.AddComponent<MissionButtonReference>();
				mission.missionNumberLabel = Obj("missionNumberLabel", button.transform).AddComponent<UILabel>();
				mission.missionNameLabel = Obj("missionNameLabel", button.transform).AddComponent<UILabel>();
				mission.missionDescriptionLabel = Obj("missionDescriptionLabel", button.transform).AddComponent<UILabel>();
				mission.firstReward = Obj("firstReward", button.transform);
				mission.firstRewardSprite = Obj("firstRewardSprite", mission.firstReward.transform).AddComponent<UISprite>();
				mission.firstRewardLabel = Obj("firstRewardLabel", mission.firstReward.transform).AddComponent<UILabel>();
				mission.secondReward = Obj("secondReward", button.transform);
				mission.secondRewardSprite = Obj("secondRewardSprite", mission.secondReward.transform).AddComponent<UISprite>();
				mission.secondRewardLabel = Obj("secondRewardLabel", mission.secondReward.transform).AddComponent<UILabel>();
				mission.iconNewObj = Obj("iconNew", button.transform);
				battle.buttonMissionPrefab = Engine.MakePrefab(button);
			});
			battle.missionTeamIcon = Enumerable.Range(0, 5).Select(i => Obj("missionTeamIcon" + i, panel.transform).AddComponent<UISprite>()).ToArray();
			battle.missionTeamBGIcon = Enumerable.Range(0, 5).Select(i => Obj("missionTeamBGIcon" + i, panel.transform).AddComponent<UISprite>()).ToArray();
			panel.SetActive(false);
		}
	}
}
