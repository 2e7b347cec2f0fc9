// Looking after monsters on the farm: each job from the player's tap through the server and its store
// back to the client's data and the panel that shows it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	/// <summary>
	/// Drives the client through each monster-care job against one server process, shared by every
	/// test in the class through the xUnit class fixture, and checks that the server's store, the
	/// client's data and the panels agree. Each test seeds a player with its own device name
	/// through OnFarm, which first edits the saved monsters and then writes any other buckets. The
	/// test then works the interface with Do, Press and Pick, and waits on Rpc or RunUntil before
	/// reading the store back with server.Get or Saved. Snapshots of a panel or of the store are
	/// only compared after such a wait.
	/// </summary>
	public class CareTests : IClassFixture<ServerFixture>
	{
		readonly ServerProcess server;

		public CareTests(ServerFixture fixture) { server = fixture.Server; }

		/// <summary>
		/// Default herd: the two entries differ only in genus and in the flag, and two copies of
		/// the first are refused as breeding partners.
		/// </summary>
		static readonly (MonsterGenus, MonsterSpecies, bool)[] Pair = { (MonsterGenus.Mimi, MonsterSpecies.Planus, true), (MonsterGenus.Alpaca, MonsterSpecies.Planus, false) };

		/// <summary>A player on the farm (a guest, or a Facebook player for fbUser): seed writes his buckets, change edits his
		/// monsters, before he logs in; then the farm has settled (a monster in view, the item panel closed).</summary>
		string OnFarm(string device, Action<List<MonsterData>> change = null, Action<string> seed = null, (MonsterGenus, MonsterSpecies, bool)[] monsters = null, string fbUser = null)
		{
			// The callback gets the player's id: it reads the saved monsters, lets change edit
			// them and writes them back to PMon before seed runs. A seed that writes PMon itself
			// would therefore win.
			string id = Seed.OnFarm(server, device, i =>
			{
				var list = Saved(i);
				change?.Invoke(list);
				server.Set("PMon", i, list);
				seed?.Invoke(i);
			}, fbUser: fbUser, monsters: monsters ?? Pair);
			// Tests start only once a target monster exists and the item panel is closed, so their
			// first clicks land on a settled farm.
			RunUntil(() => FarmManager.Instance != null && FarmManager.Instance.targetMonster != null && !FarmReference.Instance.itemUI.activeSelf, 30, "the farm");
			return id;
		}

		/// <summary>
		/// Reads the store again on every call, so each assertion sees what the server wrote last,
		/// not a cached list.
		/// </summary>
		List<MonsterData> Saved(string id) { return server.Get<List<MonsterData>>("PMon", id); }

		/// <summary>
		/// Waits on the client's flag that the last server call has finished; the replies to a
		/// request are only known after this.
		/// </summary>
		static void Rpc() { RunUntil(() => PlayerLocalData.Instance.isFinishRPC, 30, "the server's answer"); }

		[Fact]
		public void TappingAMonsterSavesTheHappinessAndFriendshipItGot()
		{
			string id = OnFarm("play");
			GameObject monster = FarmManager.Instance.monsterInFarm[0];
			// Taps at 1.2-second intervals until the farm counts three taps, retrying for up to 60
			// seconds.
			RunUntil(() =>
			{
				Do("tap " + monster.name);
				Run(1.2);
				return FarmManager.Instance.tapCount == 3;
			}, 60, "three taps");
			// The client's happiness is checked before the report reaches the server; the stored
			// values are only read after hasTapMonster clears and the call finishes.
			Assert.Equal(515, FarmManager.Instance.targetMonster.happiness);
			RunUntil(() => !FarmManager.Instance.hasTapMonster && PlayerLocalData.Instance.isFinishRPC, 60, "the play report");
			MonsterData saved = Saved(id)[0];
			Assert.Equal((515, 153), (saved.happiness, saved.friendship));
			Assert.Equal((515, 153), (Data.monster[0].happiness, Data.monster[0].friendship));
		}

		static InventoryData Inventory(string[] food, string[] items)
		{
			// Food stack FD0056 starts at 2 so it survives one feeding, and every other food and
			// item starts at 1.
			return new InventoryData { food = food.Select(f => new StackStorage(f, f == "FD0056" ? 2 : 1)).ToList(), item = items.Select(i => new StackStorage(i, 1)).ToList() };
		}

		/// <summary>Feeds (or uses) the item in the slot of the open item panel and waits for the server's answer.</summary>
		static void Use(string slot)
		{
			// After the server answers, waits for the wall to clear and for the eating animation
			// to end, so the next pick does not meet a blocked panel.
			Pick(slot);
			Do("click ItemOKButton");
			Rpc();
			RunUntil(() => !Wall && !FarmManager.Instance.isActingEmotionMonster, 10, "the eating");
		}

		[Fact]
		public void FeedingLikedNormalAndDislikedFoodFromTheItemPanel()
		{
			// Cookies are liked and Bread is disliked; stamina 300 leaves room for the food to
			// raise it.
			string id = OnFarm("feed", m => { m[0].likeFood = FoodType.Cookies; m[0].dislikeFood = FoodType.Bread; m[0].stamina = 300; },
				i => server.Set("PInv", i, Inventory(new[] { "FD0056", "FD0001", "FD0002" }, new string[0])));
			Press("ItemTabButton");
			var saved = new List<MonsterData>();
			// Order: the liked cookie (the FD0056 stack), the disliked bread roll, then the plain
			// chicken.
			foreach (string food in new[] { "01Cookies 00", "00Bread Roll", "Chicken 00" })
			{
				Use(food);
				saved.Add(Saved(id)[0]);
				Assert.Equal(saved.Last().happiness, FarmManager.Instance.targetMonster.happiness);
				Assert.Equal(saved.Last().stamina, Data.monster[0].stamina);
			}
			// Traced: the disliked bread lowers happiness by 5 and friendship by 1 (650 to 645,
			// 180 to 179), and the chicken raises them by 50 and 10. Satiety at the last meal
			// climbs 600, 750, 850.
			Assert.Equal(new[] { (650, 180, 600), (645, 179, 750), (695, 189, 850) }, saved.Select(m => (m.happiness, m.friendship, m.satietiesLastEat)));
			Assert.InRange(saved[0].stamina, 420, 425);
			// The disliked food leaves stamina where the first meal put it.
			Assert.Equal(saved[0].stamina, saved[1].stamina);
			Assert.InRange(saved[2].stamina - saved[1].stamina, 50, 52);
			// The cookie stack shows 1 left, and the one-item bread stack loses its button.
			Assert.Equal("1", Host.Commands.Find("01Cookies 00").GetComponent<ItemButtonReference>().itemAmountLabel.text);
			Assert.Null(Host.Commands.Find("00Bread Roll"));
			Assert.Equal(new[] { ("FD0056", 1) }, server.Get<InventoryData>("PInv", id).food.Select(f => (f.targetID, f.amount)));
			Assert.Equal(new[] { ("FD0056", 1) }, Data.inventoryData.food.Select(f => (f.targetID, f.amount)));
			// Achievement 0 is earned, and gold reads 510 on both server and client.
			Assert.Contains(0, server.Get<List<int>>("PAch", id));
			Assert.Equal((510, 510), (server.Get<int>("PGold", id), Data.gold));
			Assert.Equal(AchievementLocalData.Instance.GetLocalData(0).showName, FarmReference.Instance.achievementPopupTitle.text);
		}

		[Fact]
		public void UsingEachKindOfPotionChangesTheMonsterAndRenameNamesIt()
		{
			// Health 500 and stamina 300 leave room for the healing and energy potions to show a
			// change.
			string id = OnFarm("potions", m => { m[0].health = 500; m[0].stamina = 300; },
				i => server.Set("PInv", i, Inventory(new string[0], new[] { "PT0001", "PT0016", "PT0004", "PT0005", "PT0006", "PT0008", "PT0003" })));
			Press("ItemTabButton");
			// Switches the panel from food to items before the potion slots are picked.
			Press("itemButton");
			Use("D_PT0001");
			// The health potion takes 500 to 700.
			Assert.Equal((700, 700), (Saved(id)[0].health, FarmManager.Instance.targetMonster.health));
			Use("A_PT0016");
			Assert.Equal(1000, Saved(id)[0].stamina);
			// As in training: the farm's count may start a few seconds behind the saved time.
			RunUntil(() => FarmManager.Instance.targetMonster.stamina == 1000, 20, "the full stamina on the farm");
			Use("B_PT0004");
			// Single requires exactly one newly active skill among the 24 slots, skipping slots 0,
			// 1, 12 and 13.
			int learned = Enumerable.Range(0, 24).Single(i => Saved(id)[0].skillActive[i] && !new[] { 0, 1, 12, 13 }.Contains(i));
			Assert.Equal(((MonsterSkill)learned).ToString(), FarmReference.Instance.newSkillUISkillLabel.text);
			Use("B_PT0005");
			Assert.Equal((false, false), (Saved(id)[0].sex, FarmManager.Instance.targetMonster.sex));
			Use("B_PT0006");
			Assert.Equal((true, 2), (Saved(id)[0].isOverRideAge, Saved(id)[0].ageOverRide));
			// The age potion also swaps the farm model for the adult one.
			RunUntil(() => FarmManager.Instance.targetMonster.name == "Mimi_adult(Clone)", 10, "the grown-up model");
			Use("C_PT0008");
			Assert.Equal((true, ItemSize.S, 12), (Saved(id)[0].isTrainPartTimeActive, Saved(id)[0].trainEffectSize, Saved(id)[0].trainHourEffectValue));
			Use("B_PT0003");
			// The rename potion opens the naming panel, which must then be typed into, completed
			// and confirmed before the server call.
			Assert.True(AnimateItemPanel.Instance.namingMonsterParent.activeSelf);
			Do("type renameInput Rex");
			Do("send itemUI OnNamingComplete");
			Do("click RenameOKButton");
			Rpc();
			Assert.Equal(("Rex", "Rex"), (Saved(id)[0].monsterName, FarmManager.Instance.targetMonster.monsterName));
			Assert.False(AnimateItemPanel.Instance.namingMonsterParent.activeSelf);
			// Each of the seven potions was a one-item stack, so the store, the client inventory
			// and the grid end empty.
			Assert.Empty(server.Get<InventoryData>("PInv", id).item);
			Assert.Empty(Data.inventoryData.item);
			Assert.Empty(AnimateItemPanel.Instance.itemGridParent.GetComponentsInChildren<ItemButtonReference>());
		}

		static string LabelOf(string name) { return Host.Commands.Find(name).GetComponent<UILabel>().text; }

		[Fact]
		public void TheStatusButtonTurnsAMonsterInactiveHiddenAndActiveAgain()
		{
			string id = OnFarm("status");
			Press("MonsterMenuButton");
			// Three clicks step the status through Inactive, Hidden, then Active; each click waits
			// for the server and a short frame so the label has refreshed.
			foreach (MonsterStatus status in new[] { MonsterStatus.Inactive, MonsterStatus.Hidden, MonsterStatus.Active })
			{
				Do("click StatusButton");
				Rpc();
				Run(0.1);
				Assert.Equal((status, status), (Saved(id)[0].status, Data.monster[0].status));
				Assert.Equal(status.ToString(), LabelOf("StatusLabel"));
			}
		}

		/// <summary>
		/// The default pair plus a third monster, so one can be frozen and released while others
		/// stay home.
		/// </summary>
		static readonly (MonsterGenus, MonsterSpecies, bool)[] Three = Pair.Concat(new[] { (MonsterGenus.Teddi, MonsterSpecies.Planus, true) }).ToArray();

		[Fact]
		public void ReleasingAMonsterAsksTwiceAndKeepsTheLastOne()
		{
			string id = OnFarm("release");
			Press("MonsterMenuButton");
			Do("click ReleaseButton");
			// The first confirmation names the monster; the second warns of the permanent loss,
			// and only then is the release sent.
			Assert.Equal("Do you want to release Mimi planus?", AnimateMonsterPanel.Instance.confirmTextLabel.text);
			Do("click ReleaseOKButton");
			Assert.StartsWith("You will lose Mimi planus forever.", AnimateMonsterPanel.Instance.confirmTextLabel.text);
			Do("click ReleaseOKButton");
			Rpc();
			RunUntil(() => FarmManager.Instance.monsterInFarm.Count == 1 && AnimateMonsterPanel.Instance.buttonGrid.transform.childCount == 1, 10, "the release");
			Assert.Equal(new[] { "Alpaca planus" }, Saved(id).Select(m => m.monsterName));
			Assert.Equal(new[] { "Alpaca planus" }, Data.monster.Select(m => m.monsterName));
			Assert.Equal("Alpaca planus", LabelOf("monsterNameLabel"));
			// Releasing the last monster is refused without a server call, and the store still
			// holds one.
			Do("click ReleaseButton");
			Do("click ReleaseOKButton");
			Do("click ReleaseOKButton");
			Assert.Equal("You must have atleast one monster in your home.", Warning);
			Assert.Single(Saved(id));
		}

		[Fact]
		public void FreezingMeltingAndReleasingFrozenMonstersInBoughtRooms()
		{
			string id = OnFarm("freezer", monsters: Three);
			Press("MonsterMenuButton");
			Press("FreezerRoomButton");
			// The first freezer room costs 20 G, so gold goes from 500 to 480 on both sides.
			Assert.Equal("Do you want to spend 20 G for more Freeze Room?", AnimateMonsterPanel.Instance.confirmBuyRoomLabel.text);
			Press("BuyRoomOKButton");
			RunUntil(() => FarmReference.Instance.freezerUI.activeSelf && !FarmReference.Instance.monsterUI.activeSelf, 10, "the freezer");
			Assert.Equal((1, 480, 480), (server.Get<int>("PFrezRN", id), server.Get<int>("PGold", id), Data.gold));
			// The freezer opens after the purchase, so it is closed to get back to the freeze
			// button.
			Press("FreezerCloseButton");
			for (int i = 0; i < 2; i++)
			{
				Do("click FreezeButton");
				Press("FreezeOKButton");
				// Waits for 2 farm monsters after the first freeze and 1 after the second.
				RunUntil(() => FarmManager.Instance.monsterInFarm.Count == 2 - i, 10, "the freezing");
			}
			Assert.Equal(new[] { "Mimi planus", "Alpaca planus" }, server.Get<List<MonsterData>>("PFrez", id).Select(m => m.monsterName));
			Assert.Single(Saved(id));
			Press("FreezerRoomButton");
			RunUntil(() => AnimateFreezingPanel.Instance.buttonGrid.transform.childCount == 2, 10, "the frozen monsters");
			Do("click MeltButton");
			Assert.Equal("Do you want to return Mimi planus to your home?", AnimateFreezingPanel.Instance.confirmMeltTextLabel.text);
			Press("MeltOKButton");
			RunUntil(() => FarmManager.Instance.monsterInFarm.Count == 2 && AnimateFreezingPanel.Instance.buttonGrid.transform.childCount == 1, 10, "the melting");
			// The melted monster is appended after the one that stayed home.
			Assert.Equal(new[] { "Teddi planus", "Mimi planus" }, Saved(id).Select(m => m.monsterName));
			Do("click FrozenReleaseButton");
			Do("click FrozenReleaseOKButton");
			Assert.StartsWith("You will lose Alpaca planus forever.", AnimateFreezingPanel.Instance.confirmTextLabel.text);
			Press("FrozenReleaseOKButton");
			RunUntil(() => Data.monsterInFreezer.Count == 0, 10, "the release");
			Assert.Empty(server.Get<List<MonsterData>>("PFrez", id));
			Press("FreezerNextButton");
			// The second room costs 40 G, taking gold from 480 to 440.
			Assert.Equal("Do you want to spend 40 G for more Freeze Room?", AnimateFreezingPanel.Instance.confirmBuyRoomLabel.text);
			Press("FreezerBuyRoomOKButton");
			RunUntil(() => LabelOf("roomNumberLabel") == "Room NO. 2", 10, "room 2");
			Assert.Equal((2, 440, 440), (server.Get<int>("PFrezRN", id), server.Get<int>("PGold", id), Data.gold));
		}

		[Fact]
		public void BreedingAMaleAndAFemalePutsAnEggInTheTray()
		{
			string id = OnFarm("breed");
			Press("BreedingMenuButton");
			// Both monsters appear as breeders before mon0 and mon1 are picked.
			RunUntil(() => AnimateBreedingPanel.Instance.buttonGrid.transform.childCount == 2, 10, "the breeders");
			Press("mon0");
			Press("mon1");
			Assert.Equal("Mimi planus", AnimateBreedingPanel.Instance.previewMonster[0].transform.Find("GenusSpecies").GetComponent<UILabel>().text);
			Do("click BreedButton");
			Assert.Equal("Do you want to breed Mimi planus and Alpaca planus?", AnimateBreedingPanel.Instance.confirmTextLabel.text);
			Do("click BreedOKButton");
			Rpc();
			RunUntil(() => Warning == "Breeding Successful\nMonster's Egg add to Egg tray.", 10, "the new egg");
			// The tray holds two eggs on server and client after breeding.
			Assert.Equal((2, 2), (server.Get<List<MonsterEgg>>("PEgg", id).Count, Data.monsterEggs.Count));
			// Both parents carry a fresh breeding time, which is what blocks picking mon0 again
			// straight after.
			Assert.All(Saved(id), m => Assert.True((DateTime.UtcNow - m.lastTimeMonsterBreed).TotalMinutes < 5));
			Press("mon0");
			Assert.Equal("Mimi planus has bred recently. Please let it rest for a while.", Warning);
		}

		/// <summary>The monsters train under a galactic potion (every training succeeds).</summary>
		static void Boosted(List<MonsterData> monsters)
		{
			// Sets a 24-hour XL part-time effect starting now on every monster; the course test
			// then reads a 100 success ratio.
			foreach (MonsterData m in monsters)
			{
				m.isTrainPartTimeActive = true;
				m.trainEffectSize = ItemSize.XL;
				m.trainHourEffectValue = 24;
				m.trainRatioUpEffectStartTime = DateTime.UtcNow;
			}
		}

		/// <summary>Confirms the training, waits for its result screen, opens its popup and returns the gain it first shows.</summary>
		static string Train(string okButton)
		{
			AnimateTrainingPanel panel = AnimateTrainingPanel.Instance;
			Do("click " + okButton);
			Rpc();
			RunUntil(() => Host.Commands.Find("ResultButton") != null, 20, "the training result");
			Do("click ResultButton");
			RunUntil(() => panel.statusParent.activeSelf, 10, "the result popup");
			// The gain is read as soon as the popup opens, and the count-up is then waited out so
			// the stat labels hold their final values.
			string gain = panel.additionValueLabel.text;
			RunUntil(() => !panel.isStartStatAnimation, 10, "the count-up");
			return gain;
		}

		static void CloseResult()
		{
			// Clicks the result button again until it is gone, as one click may not close it.
			RunUntil(() => { Do("click ResultButton"); Run(0.1); return Host.Commands.Find("ResultButton") == null; }, 10, "the result closed");
		}

		[Fact]
		public void TrainingACourseAndAPartTimeJobFollowTheServersNumbers()
		{
			string id = OnFarm("train", Boosted);
			Press("TrainingTabButton");
			Press("extraButton");
			Pick("course1");
			Assert.Equal("100", AnimateTrainingPanel.Instance.successRatioExtraLabel.text);
			MonsterData before = Data.monster[0];
			string gain = Train("CourseOKButton");
			MonsterData saved = Saved(id)[0];
			// The course gives 10 strength training and leaves silver at 15000 on both sides.
			Assert.Equal((10, 15000, 15000), (saved.strengthTraining, server.Get<int>("PSilver", id), Data.silver));
			Assert.InRange(saved.stamina, 200, 205);
			Assert.Equal(saved.stamina, Data.monster[0].stamina);
			AnimateTrainingPanel panel = AnimateTrainingPanel.Instance;
			int strength = panel.CalculateStatusMonster(saved, 0);
			// The shown strength and gain are recomputed from the saved monster and the snapshot
			// taken before training, using stat index 0.
			Assert.Equal((strength.ToString(), "+" + (strength - panel.CalculateStatusMonster(before, 0))), (panel.strengthLabel.text, gain));
			CloseResult();
			Press("partTimeButton");
			Pick("job2");
			// The farm counts stamina from its estimate of the server's clock, which may lag the saved time by the login's delay.
			RunUntil(() => FarmManager.Instance.targetMonster.stamina >= 200, 20, "the stamina on the farm back at the saved 200");
			// Half the slider means an amount of x 2 and a stamina cost of 200.
			Do("set trainingAmountSlider UISlider.value 0.5");
			Assert.Equal(("x 2", "200"), (panel.trainingAmountLabel.text, panel.staminaValueLabel.text));
			before = Data.monster[0];
			gain = Train("JobOKButton");
			saved = Saved(id)[0];
			// The job adds 2 magic training and pays 400 silver, 15000 to 15400.
			Assert.Equal((2, 15400, 15400), (saved.magicTraining, server.Get<int>("PSilver", id), Data.silver));
			Assert.Equal(saved.stamina, Data.monster[0].stamina);
			int magic = panel.CalculateStatusMonster(saved, 1);
			Assert.Equal(("400", magic.ToString(), "+" + (magic - panel.CalculateStatusMonster(before, 1))), (panel.rewardValue.text, panel.magicLabel.text, gain));
			CloseResult();
		}

		[Fact]
		public void SettingASkillRefreshingStatusAndRandomValuesAnswer()
		{
			// Stamina 200 and a last visit 1500 seconds ago, so a status refresh should raise it.
			string id = OnFarm("calls", m => { m[0].stamina = 200; m[0].lastTimeInteractWithMonster = DateTime.UtcNow.AddSeconds(-1500); });
			Do("click skill13");
			Rpc();
			// Setting skill 13 puts it in the second slot on server and client, and marks its
			// button selected.
			Assert.Equal((13, 13), (Saved(id)[0].skillSet[1], Data.monster[0].skillSet[1]));
			Assert.True(FarmReference.Instance.skillGroup.GetChild(13).Find("Selected").gameObject.activeSelf);
			Do("click skill5");
			Rpc();
			// Clicking skill 5 leaves the set unchanged.
			Assert.Equal(new[] { 12, 13, -1, -1 }, Saved(id)[0].skillSet);
			Do("send Player(Clone) UpdateMonsterStatus 0");
			Rpc();
			int stamina = Saved(id)[0].stamina;
			// Expects 200 plus the 100 these 1500 seconds should give, with a few points of slack;
			// the farm may differ by 2.
			Assert.InRange(stamina, 300, 305);
			Assert.Equal(stamina, Data.monster[0].stamina);
			Assert.InRange(FarmManager.Instance.targetMonster.stamina, stamina - 2, stamina + 2);
			Do("send Player(Clone) RandomValue 3");
			Rpc();
			// The server returns as many values as asked, each between 0 and 1.
			Assert.Equal(3, PlayerLocalData.Instance.randomValue.Length);
			Assert.All(PlayerLocalData.Instance.randomValue, v => Assert.InRange(v, 0f, 1f));
		}

		[Fact]
		public void TimeAwayHealsAWellFedRestedMonsterAlikeOnTheFarmAndTheServer()
		{
			// Fed to 1000 twenty hours ago and last seen ten hours ago: 700 satiety then, 200 points above 500 at two
			// minutes a point, so 6 hours of healing at one health an hour, and no starving.
			string id = OnFarm("away", m =>
			{
				m[0].health = 500; m[0].stamina = 1000; m[0].satietiesLastEat = 1000;
				m[0].lastTimeMonsterEat = DateTime.UtcNow.AddHours(-20); m[0].lastTimeInteractWithMonster = DateTime.UtcNow.AddHours(-10);
			});
			// The farm works out the healing at login, before any server call, and the server's
			// refresh then matches it.
			Assert.Equal(506, FarmManager.Instance.targetMonster.health);
			Do("send Player(Clone) UpdateMonsterStatus 0");
			Rpc();
			Assert.Equal((506, 506), (Saved(id)[0].health, Data.monster[0].health));
		}

		[Fact]
		public void FoodAndPotionsTheMonsterDoesNotNeedAreRefused()
		{
			// Last seen ten minutes ago, so the farm's count, a few seconds behind the server's clock, still finds full stamina.
			string id = OnFarm("refusals", m => { m[0].lastTimeInteractWithMonster = DateTime.UtcNow.AddMinutes(-10); m[0].satietiesLastEat = 950; m[0].isOverRideAge = true; m[0].ageOverRide = 2; m[0].skillActive = Enumerable.Repeat(true, 24).ToArray(); },
				i => server.Set("PInv", i, Inventory(new[] { "FD0056" }, new[] { "PT0001", "PT0016", "PT0004", "PT0006" })));
			Press("ItemTabButton");
			var refusals = new List<string>();
			// itemButton switches from the food tab to the potion tab in the middle of the walk.
			foreach (string slot in new[] { "01Cookies 00", "itemButton", "D_PT0001", "A_PT0016", "B_PT0004", "B_PT0006" })
				if (slot == "itemButton") Press(slot);
				else
				{
					Pick(slot);
					Do("click ItemOKButton");
					refusals.Add(Warning);
				}
			Assert.Equal(new[] { "Mimi planus is not so hungry. Please wait until its satiety goes lower.", "Mimi planus is already healthy.",
				"Mimi planus is already energetic.", "Mimi planus has nothing to learn now.", "Mimi planus is already an adult." }, refusals);
			// No refusal reached the server, as the client still has no call pending.
			Assert.True(PlayerLocalData.Instance.isFinishRPC);
			// Nothing was used: 2 FD0056 plus 4 one-item potions is 6, and 6 minus 1 is 5.
			Assert.Equal(5, server.Get<InventoryData>("PInv", id).food.Concat(server.Get<InventoryData>("PInv", id).item).Sum(s => s.amount) - 1);
		}

		[Fact]
		public void AnExhaustedMonsterKeepsItsStatusAndRoomsNeedGoldAndStopAtTen()
		{
			// Gold 30 pays for the 20 G first room and leaves 10, short of the 40 G second room.
			string id = OnFarm("rooms", m => m[0].status = MonsterStatus.Exhausted, i => server.Set("PGold", i, 30));
			Press("MonsterMenuButton");
			Do("click StatusButton");
			Rpc();
			// The status button leaves an exhausted monster exhausted, and no freeze button is
			// offered.
			Assert.Equal((MonsterStatus.Exhausted, MonsterStatus.Exhausted), (Saved(id)[0].status, FarmManager.Instance.targetMonster.status));
			Assert.False(AnimateMonsterPanel.Instance.freezeButton.activeSelf);
			Press("FreezerRoomButton");
			Press("BuyRoomOKButton");
			RunUntil(() => FarmReference.Instance.freezerUI.activeSelf && !FarmReference.Instance.monsterUI.activeSelf, 10, "the freezer");
			Press("FreezerNextButton");
			Assert.Equal("Do you want to spend 40 G for more Freeze Room?", AnimateFreezingPanel.Instance.confirmBuyRoomLabel.text);
			Do("click FreezerBuyRoomOKButton");
			Rpc();
			Assert.Equal("Not enought Gold Coin.", Warning);
			Assert.Equal((1, 10), (server.Get<int>("PFrezRN", id), server.Get<int>("PGold", id)));

			// A second player already holding 10 rooms: paging past the last stays on room 10 with
			// no purchase offer.
			id = OnFarm("ten-rooms", seed: i => server.Set("PFrezRN", i, 10));
			Press("MonsterMenuButton");
			Press("FreezerRoomButton");
			for (int i = 0; i < 10; i++) Press("FreezerNextButton");
			Assert.Equal("Room NO. 10", LabelOf("roomNumberLabel"));
			Assert.False(AnimateFreezingPanel.Instance.confirmBuyRoomPanel.activeSelf);
		}

		[Fact]
		public void BreedingNeedsAMaleAndAFemaleAndRoomInTheTray()
		{
			// Two copies of the same entry give the same-sex refusal as soon as the breeding menu
			// opens.
			OnFarm("same-sex", monsters: new[] { Pair[0], Pair[0] });
			Press("BreedingMenuButton");
			Assert.Equal("You need at least 2 monsters with different genders to breed.", Warning);

			// Twelve seeded eggs fill the tray, so breeding offers a visit to the tray, no
			// confirmation, and the count stays 12.
			string id = OnFarm("full-tray", seed: i => server.Set("PEgg", i, Enumerable.Range(0, 12).Select(n => new MonsterEgg(MonsterGenus.Mimi, MonsterSpecies.Planus, 0, "")).ToList()));
			Press("BreedingMenuButton");
			Press("mon0");
			Press("mon1");
			Do("click BreedButton");
			Assert.True(AnimateBreedingPanel.Instance.visitEggTrayPanel.activeSelf);
			Assert.Equal("Your Egg Tray is full now. Do you want to visit it?", LabelOf("trayFullPanelLabel"));
			Assert.False(AnimateBreedingPanel.Instance.confirmPanel.activeSelf);
			Assert.Equal(12, server.Get<List<MonsterEgg>>("PEgg", id).Count);
		}

		[Fact]
		public void AFacebookPlayerOnANewServerCanReleaseFreezeMeltAndTrain()
		{
			// Same flows for a Facebook login, with one freezer room already owned and the
			// training boost on.
			string id = OnFarm("facebook", Boosted, i => server.Set("PFrezRN", i, 1), Three, fbUser: "3301");
			Press("MonsterMenuButton");
			Do("click ReleaseButton");
			Do("click ReleaseOKButton");
			Do("click ReleaseOKButton");
			Rpc();
			RunUntil(() => FarmManager.Instance.monsterInFarm.Count == 2, 10, "the release");
			Do("click FreezeButton");
			Press("FreezeOKButton");
			RunUntil(() => FarmManager.Instance.monsterInFarm.Count == 1, 10, "the freezing");
			Press("FreezerRoomButton");
			Do("click MeltButton");
			Press("MeltOKButton");
			RunUntil(() => FarmManager.Instance.monsterInFarm.Count == 2, 10, "the melting");
			// After releasing Mimi, the frozen and melted monster comes back after Teddi.
			Assert.Equal(new[] { "Teddi planus", "Alpaca planus" }, Saved(id).Select(m => m.monsterName));
			Press("FreezerCloseButton");
			Press("MonsterCloseButton");
			Press("TrainingTabButton");
			Press("extraButton");
			Pick("course1");
			Train("CourseOKButton");
			// The saved list is indexed by the camera's target, the monster the course trained.
			Assert.Equal(10, Saved(id)[FarmManager.Instance.targetCameraMonster].strengthTraining);
		}
	}
}
