// The battle scenes (Battle, BattleTutorial): BattleManager with the battle camera prefab, the preview's start button,
// the attack button, the pause panel, the panels a battle ends with and the Bluetooth battle's lobby.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Battle()
		{
			BattleScene(false);
		}

		/// <summary>As Battle; the tutorial shows the move, attack and distance controls one by one.</summary>
		static void BattleTutorial()
		{
			BattleScene(true);
		}

		static void BattleScene(bool tutorial)
		{
			Camera().AddComponent<BattleCamera>().enabled = false;
			ClientData();
			GameObject rig = Prefab("battleCamera", p =>
			{
				// Enabled by the countdown (CountDownStart), once both monsters stand.
				p.AddComponent<CenterObjectControl>().enabled = false;
				Obj("refObject", p.transform).AddComponent<RefObject>().enabled = false;
			});
			BattleManager battle = Obj("BattleManager").AddComponent<BattleManager>();
			battle.cameraPrefab = rig;
			battle.monsterRunSpeed = 3f;
			battle.skillSprites = BattleSprites("skillSprite");
			battle.playerPreviewSkillSprites = BattleSprites("playerPreviewSkillSprite");
			battle.enemyPreviewSkillSprite = BattleSprites("enemyPreviewSkillSprite");
			Obj("EffectReference").AddComponent<EffectReference>();
			// The tutorial's messages: the code waits for the typewriter it adds to the label to remove itself.
			Label("tutorialLabel", Obj("tutorialFrame").transform, null);
			GameObject pause = Obj("pausePanelUI");
			pause.AddComponent<AnimatePausePanel>();
			Label("pauseLabel", pause.transform, "Paused");

			Button<StartBattleButtonClick>("startBattleButton", Obj("monsterStatusPanel").transform).gameObject.SetActive(false);
			GameObject controls = Obj("defaultUIPanel");
			Button<AttackButtonClick>("AttackButton", Obj("AttackUI", controls.transform).transform);
			// The arrow buttons the player holds to move: tagged colliders on layer 9 that the UI camera's rays hit.
			Obj("uiCamera").AddComponent<UnityEngine.Camera>().transform.position = new Vector3(0f, 100f, 0f);
			Transform move = Obj("MoveUI", controls.transform).transform;
			foreach (string arrow in new[] { "LeftButton", "RightButton" })
			{
				GameObject button = Obj(arrow, move);
				button.tag = arrow;
				button.layer = 9;
				button.AddComponent<BoxCollider>();
				button.transform.position = new Vector3(arrow == "LeftButton" ? -1f : 1f, 100f, 5f);
			}
			Obj("SliderUI", controls.transform);
			if (tutorial)
				foreach (Transform t in controls.transform) t.gameObject.SetActive(false);

			BattlePanel("endBattleResultWin", "resultWinLabel").text = "You win!";
			BattlePanel("endBattleResultLose", "resultLoseLabel").text = "You lose...";
			BattlePanel("endBattleResultTimeup", "resultTimeupLabel").text = "Time up";
			BattlePanel("achievementPanel", "achievementTitle");
			Button<FightAgainButtonClick>("RewardOKButton", BattlePanel("battleRewardPanel", "rewardDetailLabel").transform.parent);
			GameObject next = BattlePanel("fightNextSurvivalPanel", "fightNextSurvivalLabel").transform.parent.gameObject;
			Button<FightNextRoundButtonClick>("FightNextYesButton", next.transform).isFightNext = true;
			Button<FightNextRoundButtonClick>("FightNextNoButton", next.transform);
			Button<FightAgainButtonClick>("EventEggOKButton", BattlePanel("battleRewardEventEggPanel", "battleRewardEventEggLabel").transform.parent);
			UILabel fightAgain = BattlePanel("multiplayerFightAgainPanel", "multiplayerFightAgainLabel");
			fightAgain.text = "Fight again?";
			GameObject again = fightAgain.transform.parent.gameObject;
			Button<FightAgainButtonClick>("FightAgainButton", again.transform).isFightAgain = true;
			Button<FightAgainButtonClick>("BackToFarmButton", again.transform);
			BattlePanel("waitForOtherTryAgainPanel", "waitForOtherTryAgainLabel").text = "Waiting for your friend...";
			MultiplayerLobby(battle);
		}

		/// <summary>The Bluetooth battle's lobby on BattleManager's object and its fields' namesakes: host or join, a button per
		/// device found (named after it), the waiting and lost-connection panels; each panel's back button goes to the farm.</summary>
		static void MultiplayerLobby(BattleManager battle)
		{
			battle.gameObject.AddComponent<MultiplayerManager>();
			Hidden("multiplayerMainPanel", null, p =>
			{
				Label("multiplayerMainLabel", p.transform, "Battle a friend: host or join?");
				Button<MultiplayerButtonClick>("HostButton", p.transform, b => b.isHostButton = true);
				Button<MultiplayerButtonClick>("JoinButton", p.transform);
				Button<FightAgainButtonClick>("MainBackButton", p.transform);
			});
			Hidden("multiplayerHostPanel", null, p =>
			{
				Label("multiplayerHostLabel", p.transform);
				Button<FightAgainButtonClick>("HostBackButton", p.transform);
			});
			Hidden("multiplayerClientPanel", null, p =>
			{
				Label("multiplayerClientLabel", p.transform, "Choose your friend's device");
				Obj("multiplayerButtonPanel", p.transform).AddComponent<UIGrid>();
				Button<FightAgainButtonClick>("ClientBackButton", p.transform);
				Label("multiplayerClientWallLabel", Hidden("multiplayerClientWall", p.transform).transform, "Connecting...");
			});
			battle.multiplayerButtonPrefabs = Prefab("multiplayerButton", p =>
			{
				p.AddComponent<MultiplayerButtonClick>();
				Label("multiplayerButtonLabel", p.transform);
			});
			Hidden("multiplayerLostConnectionPanel", null, p =>
			{
				Label("multiplayerLostConnectionLabel", p.transform, "The connection to your friend was lost.");
				Button<FightAgainButtonClick>("LostConnectionOKButton", p.transform);
			});
		}

		static List<UISprite> BattleSprites(string name)
		{
			return Enumerable.Range(0, 4).Select(i => Obj(name + i).AddComponent<UISprite>()).ToList();
		}

		/// <summary>A panel that starts hidden, with a label; returns the label.</summary>
		static UILabel BattlePanel(string name, string label)
		{
			return Label(label, Hidden(name).transform);
		}
	}
}
