// The battle scenes (Battle, BattleTutorial): BattleManager with the battle camera prefab, the preview's start button,
// the attack button, the pause panel and the panels a battle ends with.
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
			GameObject rig = null;
			Engine.Build(() =>
			{
				rig = Obj("battleCamera");
				rig.AddComponent<CenterObjectControl>();
				Obj("refObject", rig.transform).AddComponent<RefObject>().enabled = false;
				Engine.MakePrefab(rig);
			});
			BattleManager battle = Obj("BattleManager").AddComponent<BattleManager>();
			battle.cameraPrefab = rig;
			battle.monsterRunSpeed = 3f;
			battle.skillSprites = BattleSprites("skillSprite");
			battle.playerPreviewSkillSprites = BattleSprites("playerPreviewSkillSprite");
			battle.enemyPreviewSkillSprite = BattleSprites("enemyPreviewSkillSprite");
			Obj("EffectReference").AddComponent<EffectReference>();
			GameObject pause = Obj("pausePanelUI");
			pause.AddComponent<AnimatePausePanel>();
			Obj("pauseLabel", pause.transform).AddComponent<UILabel>().text = "Paused";

			Obj("startBattleButton", Obj("monsterStatusPanel").transform).AddComponent<StartBattleButtonClick>().gameObject.SetActive(false);
			GameObject controls = Obj("defaultUIPanel");
			Obj("AttackButton", Obj("AttackUI", controls.transform).transform).AddComponent<AttackButtonClick>();
			Obj("MoveUI", controls.transform);
			Obj("SliderUI", controls.transform);
			if (tutorial)
				foreach (Transform t in controls.transform) t.gameObject.SetActive(false);

			BattlePanel("endBattleResultWin", "resultWinLabel").text = "You win!";
			BattlePanel("endBattleResultLose", "resultLoseLabel").text = "You lose...";
			BattlePanel("endBattleResultTimeup", "resultTimeupLabel").text = "Time up";
			BattlePanel("achievementPanel", "achievementTitle");
			Obj("RewardOKButton", BattlePanel("battleRewardPanel", "rewardDetailLabel").transform.parent).AddComponent<FightAgainButtonClick>();
			GameObject next = BattlePanel("fightNextSurvivalPanel", "fightNextSurvivalLabel").transform.parent.gameObject;
			Obj("FightNextYesButton", next.transform).AddComponent<FightNextRoundButtonClick>().isFightNext = true;
			Obj("FightNextNoButton", next.transform).AddComponent<FightNextRoundButtonClick>();
			Obj("EventEggOKButton", BattlePanel("battleRewardEventEggPanel", "battleRewardEventEggLabel").transform.parent).AddComponent<FightAgainButtonClick>();
			GameObject again = BattlePanel("multiplayerFightAgainPanel", "multiplayerFightAgainLabel").transform.parent.gameObject;
			Obj("FightAgainButton", again.transform).AddComponent<FightAgainButtonClick>().isFightAgain = true;
			Obj("BackToFarmButton", again.transform).AddComponent<FightAgainButtonClick>();
			BattlePanel("waitForOtherTryAgainPanel", "waitForOtherTryAgainLabel");
		}

		static List<UISprite> BattleSprites(string name)
		{
			return Enumerable.Range(0, 4).Select(i => Obj(name + i).AddComponent<UISprite>()).ToList();
		}

		/// <summary>A panel that starts hidden, with a label; returns the label.</summary>
		static UILabel BattlePanel(string name, string label)
		{
			GameObject panel = Obj(name);
			UILabel text = Obj(label, panel.transform).AddComponent<UILabel>();
			panel.SetActive(false);
			return text;
		}
	}
}
