// The battle jobs: from the farm's battle panel into the Battle scene and back, the fight played out by the game's
// own BattleManager/MonsterBattleControl/MonsterAI on the engine clock, the result and reward from the server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	public class BattleTests : IClassFixture<BattleTests.SharedServer>
	{
		public class SharedServer : IDisposable
		{
			public readonly ServerProcess Server = new ServerProcess();
			public void Dispose() { Server.Dispose(); }
		}

		readonly ServerProcess server;
		public BattleTests(SharedServer shared) { server = shared.Server; }

		/// <summary>The server scales a random enemy to the sum of the monster's training points, so strength comes from
		/// how they are spread. Strong: strength and accuracy, with a negative magic keeping the sum (and its enemies)
		/// at nothing; it hits for sure and kills in two hits. Weak: only skill, so its enemies are far above its
		/// defenses, which are below an untrained monster's.</summary>
		static MonsterData Train(MonsterData m, bool strong)
		{
			m.monsterName = strong ? "Champ" : "Pushover";
			if (strong) { m.strengthTraining = 1000; m.accuracyTraining = 1000; m.magicTraining = -2000; m.skillSet = new[] { 4, 5, -1, -1 }; }
			else { m.skillTraining = 3000; m.defenseTraining = -15; m.immunityTraining = -15; m.evasionTraining = -15; }
			return m;
		}

		/// <summary>A farm player with these monsters (strong or weak), logged in on the farm. He owns the 8-bit theme, so
		/// a lucky drop is gold, not the theme.</summary>
		public static string Login(ServerProcess server, string device, params bool[] strong)
		{
			string id = Seed.FarmPlayer(server, device, monsters: strong.Select(_ => (MonsterGenus.Mimi, MonsterSpecies.Planus, true)).ToArray());
			server.Set("PMon", id, server.Get<List<MonsterData>>("PMon", id).Select((m, i) => Train(m, strong[i])).ToList());
			server.Set("PThemeInv", id, server.Get<List<int>>("PThemeInv", id).Append(33).ToList());
			Start(server, device);
			LoginAsGuest("Farm");
			return id;
		}

		/// <summary>Opens the farm's battle tab and the mode: a tap centres it, a tap on the centred mode opens it.</summary>
		public static void OpenMode(int mode)
		{
			Do("click BattleButton");
			RunUntil(() => AnimateBattlePanel.Instance != null && AnimateBattlePanel.Instance.gameObject.activeInHierarchy, 10, "battle panel");
			Run(1);
			Do("click mode" + mode);
			Run(1);
			Do("click mode" + mode);
			Run(0.5);
		}

		/// <summary>Starts the battle from its preview and plays it until it ends, tapping Attack whenever the monster
		/// can while attack() says so.</summary>
		public static void Fight(Func<bool> attack)
		{
			RunUntil(() => Application.loadedLevelName == "Battle" && GameObject.Find("startBattleButton") != null, 30, "battle preview");
			Do("click startBattleButton");
			RunUntil(() =>
			{
				BattleManager b = BattleManager.Instance;
				if (b.isAllowBattleInput && !b.isAtkPhase && !b.isEndBattle && attack()) Do("click AttackButton");
				return b.isEndBattle;
			}, 60, "end of battle");
		}

		/// <summary>Taps the result away and waits for the panel that shows (or the farm when there is none).</summary>
		static void TapResult(string panel)
		{
			RunUntil(() => GameObject.Find("miniLoadingUI") == null || !BattleManager.Instance.miniLoadingUI.activeSelf, 10, "result");
			Run(2);
			Do("tap");
			if (panel == "Farm") WaitForScene("Farm");
			else RunUntil(() => GameObject.Find(panel) != null, 10, panel);
		}

		/// <summary>The reward is in the server's store and in the client's data.</summary>
		void AssertSaved(string id, StackStorage reward, int silver, int gold)
		{
			if (reward.targetID == "gold")
			{
				Assert.Equal(silver + reward.amount, server.Get<int>("PSilver", id));
				Assert.Equal(silver + reward.amount, Data.silver);
			}
			else if (reward.targetID == "cash") Assert.Equal(gold + reward.amount, server.Get<int>("PGold", id));
			else Assert.Contains(server.Get<InventoryData>("PInv", id).item, s => s.targetID == reward.targetID);
		}

		static string Shown(StackStorage reward)
		{
			return string.Format("{0:n0} {1} reward.", reward.amount, reward.targetID == "gold" ? "Silver" : reward.targetID == "cash" ? "Gold" : reward.GetItemData().showName);
		}

		[Fact]
		public void OneOnOneBattleRewardsByRemainingHp()
		{
			string id = Login(server, "one-win", true);
			OpenMode(0);
			Assert.Contains("Do you want Champ to enter the battle?", Screen());
			Do("click BattleOKButton");
			Fight(() => true);
			Assert.True(BattleManager.Instance.isObj1Win);
			TapResult("battleRewardPanel");
			StackStorage reward = PlayerLocalData.Instance.battleReward;
			Assert.Contains("rewardDetailLabel: You got " + Shown(reward), Screen());
			Do("click RewardOKButton");
			WaitForScene("Farm");
			AssertSaved(id, reward, 20000, 500);

			id = Login(server, "one-loss", false);
			OpenMode(0);
			Do("click BattleOKButton");
			Fight(() => true);
			Assert.False(BattleManager.Instance.isObj1Win);
			TapResult("Farm");
			Assert.Equal(20000, server.Get<int>("PSilver", id));
		}
	}
}
