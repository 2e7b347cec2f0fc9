// The battle jobs: from the farm's battle panel into the Battle scene and back, the fight played out by the game's
// own BattleManager/MonsterBattleControl/MonsterAI on the engine clock, the result and reward from the server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	public class BattleTests : IClassFixture<ServerFixture>
	{
		readonly ServerProcess server;
		public BattleTests(ServerFixture shared) { server = shared.Server; }

		/// <summary>The server scales a random enemy to the sum of the monster's training points, so strength comes from
		/// how they are spread. Strong: strength, accuracy and evasion, with a negative magic keeping the sum (and its
		/// enemies) at nothing; it hits for sure and kills in two hits, and its enemies seldom hit it or hit hard, so it
		/// outlasts five of them in a row. Weak: only skill, so its enemies are far above its defenses, which are below
		/// an untrained monster's.</summary>
		static MonsterData Train(MonsterData m, bool strong)
		{
			m.monsterName = strong ? "Champ" : "Pushover";
			if (strong) { m.strengthTraining = 1000; m.accuracyTraining = 1000; m.evasionTraining = 100; m.magicTraining = -2100; m.skillSet = new[] { 4, 5, -1, -1 }; }
			else { m.skillTraining = 3000; m.defenseTraining = -15; m.immunityTraining = -15; m.evasionTraining = -15; }
			return m;
		}

		/// <summary>A farm player with these monsters (strong or weak), logged in on the farm. He owns the 8-bit theme, so
		/// a lucky drop is gold, not the theme.</summary>
		public static string Login(ServerProcess server, string device, params bool[] strong) { return Login(server, device, null, strong); }

		/// <summary>As Login, with the player at this mission (the ones before it done).</summary>
		public static string Login(ServerProcess server, string device, string mission, params bool[] strong)
		{
			return Seed.OnFarm(server, device, id =>
			{
				if (mission != null)
				{
					server.Set("PCMisNo", id, mission);
					server.Set("PCompletedMis", id, Enumerable.Range(1, int.Parse(mission) - 1).Select(i => i.ToString("0000")).ToList());
				}
				server.Set("PMon", id, server.Get<List<MonsterData>>("PMon", id).Select((m, i) => Train(m, strong[i])).ToList());
				server.Set("PThemeInv", id, server.Get<List<int>>("PThemeInv", id).Append(33).ToList());
			}, monsters: strong.Select(_ => (MonsterGenus.Mimi, MonsterSpecies.Planus, true)).ToArray());
		}

		/// <summary>Starts the battle from its preview and plays it until it ends, tapping Attack whenever the screen takes
		/// a tap (no attack running, the input wall down, the enemy landed) while attack() says so.</summary>
		public static void Fight(Func<bool> attack, Func<bool> until = null)
		{
			RunUntil(() => Application.loadedLevelName == "Battle" && GameObject.Find("startBattleButton") != null, 30, "battle preview");
			Do("click startBattleButton");
			GameObject enemy = null;
			float arrived = 0;
			RunUntil(() =>
			{
				BattleManager b = BattleManager.Instance;
				if (b.obj2 != enemy) { enemy = b.obj2; arrived = Time.time; }
				if (b.isAllowBattleInput && !b.isAtkPhase && !b.wallInputCollider.enabled && Time.time > arrived + 2.5f && attack()) Do("click AttackButton");
				return until != null ? until() : b.isEndBattle;
			}, 120, "end of battle");
		}

		/// <summary>Taps the result away (until the battle takes the tap) and waits for the panel that shows next, or the
		/// farm when there is none.</summary>
		public static void TapResult(string panel)
		{
			int frame = 0;
			RunUntil(() =>
			{
				if (++frame % 15 == 0 && !Application.isLoadingLevel) Do("tap");
				return panel.StartsWith("Farm") ? Application.loadedLevelName == panel : GameObject.Find(panel) != null;
			}, 20, panel);
			if (panel.StartsWith("Farm")) WaitForScene(panel);
		}

		/// <summary>The result panel shows the text and the reward; OK takes it back to the farm, and it is in the server's
		/// store and in the client's data (gold comes on top of what the battle's achievements paid, such as Perfect Winner).</summary>
		void TakesReward(string id, string text)
		{
			StackStorage reward = PlayerLocalData.Instance.battleReward;
			Assert.Contains(text + Shown(reward), Screen());
			Do("click RewardOKButton");
			WaitForScene("Farm");
			if (reward.targetID == "gold")
			{
				Assert.Equal(20000 + reward.amount, server.Get<int>("PSilver", id));
				Assert.Equal(20000 + reward.amount, Data.silver);
			}
			else if (reward.targetID == "cash")
				server.Stored<int>("PGold", id, g => g == 500 + reward.amount + Data.achievementData.Sum(a => AchievementLocalData.Instance.GetLocalData(a).goldReward), "the reward and achievement gold");
			else Assert.Contains(server.Get<InventoryData>("PInv", id).item, s => s.targetID == reward.targetID);
		}

		/// <summary>The player's weak monsters lose the battle the taps start: back on the farm, unpaid.</summary>
		void Loses(string id, params string[] taps)
		{
			foreach (string tap in taps) Do("click " + tap);
			Fight(() => false);
			Assert.False(BattleManager.Instance.isObj1Win);
			TapResult("Farm");
			Assert.Equal(20000, server.Get<int>("PSilver", id));
		}

		public static string Shown(StackStorage reward)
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
			TakesReward(id, "rewardDetailLabel: You got ");

			id = Login(server, "one-loss", false);
			OpenMode(0);
			Loses(id, "BattleOKButton");
		}

		[Fact]
		public void ContinualBattleFightsTheNextOpponentOrKeepsTheReward()
		{
			string id = Login(server, "next-win", true);
			OpenMode(1);
			Do("click BattleOKButton");
			Fight(() => true);
			TapResult("fightNextSurvivalPanel");
			Assert.Contains("You defeated 1 monster. | Do you want to fight with next opponent?", Screen());
			BattleManager round1 = BattleManager.Instance;
			Do("click FightNextYesButton");
			RunUntil(() => BattleManager.Instance != null && !ReferenceEquals(BattleManager.Instance, round1), 20, "round 2");
			Assert.Equal(2, PlayerLocalData.Instance.battleRound);
			Fight(() => true);
			TapResult("fightNextSurvivalPanel");
			Assert.Contains("You defeated 2 monsters.", Screen());
			Do("click FightNextNoButton");
			RunUntil(() => GameObject.Find("battleRewardPanel") != null && PlayerLocalData.Instance.isFinishRPC, 10, "reward");
			TakesReward(id, "You defeated 2 monsters. | You got ");

			id = Login(server, "next-loss", false);
			OpenMode(1);
			Loses(id, "BattleOKButton");
		}

		[Fact]
		public void EndlessSurvivalLoadsEnemiesInFivesAndRewardsByRound()
		{
			string id = Login(server, "endless-win", true);
			OpenMode(3);
			Do("click BattleOKButton");
			RunUntil(() => BattleManager.Instance != null, 20, "battle");
			Assert.Equal(10, PlayerLocalData.Instance.enemyCurrentQueueData.Count);
			Fight(() => BattleManager.Instance.enemyCurrentQueueIndex < 5);
			RunUntil(() => PlayerLocalData.Instance.enemyCurrentQueueData.Count == 15, 10, "the next five enemies");
			TapResult("battleRewardPanel");
			TakesReward(id, "You defeated 5 monsters. | You got ");

			id = Login(server, "endless-loss", false);
			OpenMode(3);
			Loses(id, "BattleOKButton");
		}

		static string TeamPlace(int monster) { return GameObject.Find("mon" + monster).GetComponent<TeamSelectButtonClick>().highlightLabel.text; }

		[Fact]
		public void TeamBattleTakesExactlyThreeMonsters()
		{
			string id = Login(server, "team-win", true, true, true);
			OpenMode(4);
			RunUntil(() => GameObject.Find("mon2") != null, 10, "team select");
			Do("click mon0");
			Do("click mon1");
			Do("click startTeamBattle");
			Run(1);
			Assert.Null(GameObject.Find("startTeamBattle"));
			Assert.NotNull(GameObject.Find("startTeamBattleNotReady"));
			Do("click mon2");
			Do("click mon1");
			Do("click mon1");
			Assert.Equal(new[] { "1", "3", "2" }, new[] { TeamPlace(0), TeamPlace(1), TeamPlace(2) });
			Do("click startTeamBattle");
			Fight(() => true);
			Assert.True(BattleManager.Instance.isObj1Win);
			Assert.Equal(new[] { 0, 2, 1 }, PlayerLocalData.Instance.playerMonTeamIndex);
			TapResult("battleRewardPanel");
			TakesReward(id, "rewardDetailLabel: You got ");

			id = Login(server, "team-loss", false, false, false);
			OpenMode(4);
			RunUntil(() => GameObject.Find("mon2") != null, 10, "team select");
			Loses(id, "mon0", "mon1", "mon2", "startTeamBattle");
		}

		[Fact]
		public void MissionBattleUnlocksTheNextMissionAndPaysLessOnRepeats()
		{
			// Opens the mission list until the entry shows, sees the mission named, wins the first mission (9998) and sees its reward.
			void WinsFirstMission(string entry, string name, int silver)
			{
				OpenMode(5);
				RunUntil(() => GameObject.Find(entry) != null, 10, "missions");
				Assert.Contains("missionNameLabel: " + name, Screen());
				Do("click 9998");
				Fight(() => true);
				TapResult("battleRewardPanel");
				Assert.Contains("rewardDetailLabel: You got " + silver + " Silver reward.", Screen());
				Do("click RewardOKButton");
				WaitForScene("Farm");
			}

			string id = Login(server, "mission-win", true);
			WinsFirstMission("9998", "First Steps", 500);
			Assert.Equal("0002", server.Get<string>("PCMisNo", id));
			Assert.Equal(new[] { "0001" }, server.Get<List<string>>("PCompletedMis", id));
			Assert.Equal(20500, server.Get<int>("PSilver", id));

			WinsFirstMission("9997", "Arena Debut", 100);
			Assert.Equal("0002", server.Get<string>("PCMisNo", id));
			Assert.Equal(20600, server.Get<int>("PSilver", id));
			Assert.Equal(20600, Data.silver);

			id = Login(server, "mission-loss", false);
			OpenMode(5);
			RunUntil(() => GameObject.Find("9998") != null, 10, "missions");
			Loses(id, "9998");
			Assert.Equal("0001", server.Get<string>("PCMisNo", id));
		}

		[Fact]
		public void PauseKeepsTheTimeScaleAndGivingUpKeepsTheRoundsWon()
		{
			string id = Login(server, "give-up", true);
			OpenMode(1);
			Do("click BattleOKButton");
			Fight(() => true);
			TapResult("fightNextSurvivalPanel");
			Do("click FightNextYesButton");
			RunUntil(() => PlayerLocalData.Instance.battleRound == 2 && GameObject.Find("startBattleButton") != null, 20, "round 2");
			Do("click startBattleButton");
			RunUntil(() => BattleManager.Instance.isAllowBattleInput, 10, "fight");
			Do("send BattleManager OnPauseButtonClick");
			float paused = Time.time;
			int frames = 0;
			RunUntil(() => ++frames > 60, 10);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(paused, Time.time);
			Do("send pausePanelUI OnResumeButtonClick");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(GameObject.Find("pausePanelUI"));
			Do("send BattleManager OnPauseButtonClick");
			Do("send BattleManager OnGiveUpButtonClick");
			Assert.Equal(1f, Time.timeScale);
			RunUntil(() => BattleManager.Instance.isEndBattle, 10, "give up");
			Assert.False(BattleManager.Instance.isObj1Win);
			TapResult("battleRewardPanel");
			TakesReward(id, "You defeated 1 monsters. | You got ");
		}

		/// <summary>A Facebook player with these monsters and no mail; returns his game id.</summary>
		string FacebookPlayer(string fbId, Func<MonsterData[]> monsters)
		{
			string id = Seed.FarmPlayer(server, "fb-" + fbId, () => monsters().ToList(), fbUser: fbId);
			server.Set("PMail", id, new MailBoxData());
			return id;
		}

		[Fact]
		public void AFriendsMonsterIsBattledOnHisFarm()
		{
			FacebookPlayer("501", () => new[]
			{
				new MonsterData(MonsterGenus.Mimi, MonsterSpecies.Planus, "Nibbles"),
				new MonsterData(MonsterGenus.Mimi, MonsterSpecies.Planus, "Goliath") { strengthTraining = 3000, magicTraining = 3000, speedTraining = 3000, accuracyTraining = 3000 },
			});
			string id = FacebookPlayer("502", () => new[] { Train(new MonsterData(MonsterGenus.Mimi, MonsterSpecies.Planus, true), true) });
			Start(server, "fb-502", "502", Seed.Friends(server, "friends-502", ("501", "Ann", true)));
			LoginWithFacebook("Farm");
			Do("click FriendButton");
			RunUntil(() => Shows("FriendName: Ann"), 10, "friend list");
			Pick("AAnn");
			Do("click FriendVisitOK");
			WaitForScene("FarmFriend");

			Do("click NextMonsterButton");
			Run(0.5);
			Do("click infoButton");
			Assert.Contains("Do you want Champ to battle with Nibbles?", Screen());
			Do("click BattleConfirmOK");
			Fight(() => true);
			Assert.True(BattleManager.Instance.isObj1Win);
			Assert.Equal("Nibbles", BattleManager.Instance.obj2Status.monsterName);
			TapResult("FarmFriend");
			server.Stored<List<int>>("PAch", id, a => new HashSet<int>(a).IsSupersetOf(new[] { 1, 9 }), "achievements 1 and 9");

			Do("click NextMonsterButton");
			Do("click NextMonsterButton");
			Run(0.5);
			Do("click infoButton");
			Assert.Contains("Do you want Champ to battle with Goliath?", Screen());
			Do("click BattleConfirmOK");
			Fight(() => false);
			Assert.False(BattleManager.Instance.isObj1Win);
			TapResult("FarmFriend");
		}

		/// <summary>A fighter for the Bluetooth battle: it hits for sure and its one skill (InternalBreak) kills in one hit.</summary>
		static MonsterData Fighter(string name)
		{
			return new MonsterData(MonsterGenus.Mimi, MonsterSpecies.Planus, name)
			{
				strengthTraining = 1000, accuracyTraining = 1000, defenseTraining = -15, evasionTraining = -15, skillSet = new[] { 8, 8, 8, 8 },
			};
		}

		[Fact]
		public void BluetoothBattleBetweenTwoDevicesFightsAgainAndGoesBack()
		{
			// The plug-in stand-in's folder of waiting hosts, for these two devices only.
			string hosts = HostProcess.NewDir();
			Environment.SetEnvironmentVariable("BLUETOOTH_DIR", hosts);
			Seed.FarmPlayer(server, "bt-friend", () => new List<MonsterData> { Fighter("Rival") });
			Seed.FarmPlayer(server, "bt-host", () => new List<MonsterData> { Fighter("Champ") });
			using (var friend = new HostProcess("client", server.Dir, server.Port, new Dictionary<string, string> { { "UNITY_DEVICE_ID", "bt-friend" }, { "BLUETOOTH_DIR", hosts } }))
			{
				Start(server, "bt-host");
				LoginAsGuest("Farm");
				OpenMode(2);
				Do("click BattleOKButton");
				WaitForScene("Battle");
				Do("click HostButton");
				Assert.Contains("multiplayerHostLabel: Waiting for a friend to join bt-host...", Screen());

				friend.WaitFor("FB.Init completed");
				friend.Send("click GuestButton");
				friend.WaitShows("monsterNameLabel: Rival", null, 60);
				friend.Send("click BattleButton");
				friend.WaitShows("confirmTextLabel: Do you want Rival to enter the battle?", "click mode2");
				friend.Send("click BattleOKButton");
				friend.WaitShows("multiplayerMainLabel");
				friend.Send("click JoinButton");
				friend.WaitShows("multiplayerButtonLabel: bt-host");
				friend.Send("click bt-host");

				// Each sees the other's monster, both press start, the friend's moves show here and this side's attack there.
				BattleManager battle = null;
				void BothStart()
				{
					RunUntil(() => (battle = BattleManager.Instance).obj2 != null && GameObject.Find("startBattleButton") != null, 30, "the preview");
					Assert.Equal("Rival", battle.obj2Status.monsterName);
					friend.WaitShows("enemyPreviewNameLabel: Champ");
					Do("click startBattleButton");
					friend.Repeat("click startBattleButton", () => battle.isMultiplayerEnemyReady, "the friend ready");
					RunUntil(() => battle.isAllowBattleInput, 30, "the fight");
				}
				BothStart();
				float x = battle.obj2.transform.position.x;
				friend.Repeat("hold RightButton 0.5", () => battle.obj2.transform.position.x < x - 1, "the friend's monster moving");
				Do("click AttackButton");
				RunUntil(() => battle.isEndBattle, 30, "the end of the battle");
				Assert.True(battle.isObj1Win);
				RunUntil(() => Shows("resultWinLabel: You win!"), 10, "the win");
				friend.WaitShows("resultLoseLabel: You lose...");

				// Fight again on both sides: the friend's attack wins the second round.
				TapResult("multiplayerFightAgainPanel");
				friend.WaitShows("multiplayerFightAgainLabel: Fight again?", "tap");
				Do("click FightAgainButton");
				Assert.Contains("waitForOtherTryAgainLabel: Waiting for your friend...", Screen());
				friend.Send("click FightAgainButton");
				BothStart();
				friend.Repeat("click AttackButton", () => battle.isEndBattle, "the friend's attack");
				Assert.False(battle.isObj1Win);
				RunUntil(() => Shows("resultLoseLabel: You lose..."), 10, "the loss");
				friend.WaitShows("resultWinLabel: You win!");

				// No more: back to the farm here, and the friend is told the connection is lost.
				TapResult("multiplayerFightAgainPanel");
				Do("click BackToFarmButton");
				WaitForScene("Farm");
				friend.WaitShows("multiplayerLostConnectionLabel: The connection to your friend was lost.");
				friend.Send("click LostConnectionOKButton");
				friend.WaitShows("== Farm ==");
			}
		}
	}

	/// <summary>A server on a copy of the data with a festival running today and a mission whose team has an empty
	/// slot before a Rare enemy.</summary>
	public class EventBattleTests : IClassFixture<EventBattleTests.EventServer>
	{
		public class EventServer : IDisposable
		{
			public readonly ServerProcess Server;

			public EventServer()
			{
				string data = TestData.WithEventsToday(false, true);
				string missions = File.ReadAllText(Path.Combine(data, "MissionLocalData.json"));
				File.WriteAllText(Path.Combine(data, "MissionLocalData.json"), missions.Replace("\"BT0002\", \"\", \"BT0004\"", "\"BT0002\", \"\", \"BT0005\""));
				Server = new ServerProcess(dataDir: data);
			}

			public void Dispose() { Server.Dispose(); }
		}

		readonly ServerProcess server;
		public EventBattleTests(EventServer shared) { server = shared.Server; }

		[Fact]
		public void FestivalSurvivalAddsTheRewardOnce()
		{
			string id = BattleTests.Login(server, "festival", true);
			Assert.True(Data.isNowFestivalEvent);
			OpenMode(3);
			Do("click BattleOKButton");
			BattleTests.Fight(() => BattleManager.Instance.enemyCurrentQueueIndex < 1);
			RunUntil(() => PlayerLocalData.Instance.isFinishRPC, 10, "result");
			BattleTests.TapResult(PlayerLocalData.Instance.EventEggRarity != -1 ? "battleRewardEventEggPanel" : "battleRewardPanel");
			Assert.Equal(server.Get<int>("PSilver", id), Data.silver);
			Assert.Equal(server.Get<int>("PGold", id), Data.gold);
			Assert.Equal(server.Get<InventoryData>("PInv", id).item.Sum(s => s.amount), Data.inventoryData.item.Sum(s => s.amount));
			Assert.NotEqual("null", PlayerLocalData.Instance.battleReward.targetID);
		}

		[Fact]
		public void MissionEnemyAfterAnEmptySlotFightsAtItsOwnLevel()
		{
			BattleTests.Login(server, "mission-gap", "0003", true);
			OpenMode(5);
			RunUntil(() => GameObject.Find("9996") != null, 10, "missions");
			Do("click 9996");
			BattleTests.Fight(() => true, () => BattleManager.Instance.obj2.GetComponents<MonsterAI>().Length > 0 && BattleManager.Instance.enemyCurrentQueueIndex == 1);
			Assert.Equal(Rarity.Rare, BattleManager.Instance.obj2.GetComponents<MonsterAI>().Single().difficultyRarity);
		}
	}
}
