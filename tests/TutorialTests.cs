// The tutorial: choosing the first monster (NewGameScene), the tutorial farm's four steps (FarmStart), the battle tutorial.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	/// <summary>
	/// Class fixture that xUnit shares across every test in TutorialTests: one server process,
	/// seeded once with a two-entry friends list and disposed after the class's tests finish.
	/// </summary>
	public sealed class TutorialServer : IDisposable
	{
		public readonly ServerProcess Server = new ServerProcess();
		public readonly string Friends;

		/// <summary>
		/// Ann is the friend whose egg the Facebook test generates and later hatches, so her name
		/// shows up again as the hatched monster's default name.
		/// </summary>
		public TutorialServer() { Friends = Seed.Friends(Server, "friends", ("11", "Ann", true), ("12", "Bob", true)); }

		public void Dispose() { Server.Dispose(); }
	}

	/// <summary>
	/// All tests share one seeded server, so each one starts with its own login id ("tut-new",
	/// "tut-fb", "tut-guest", "tut-battle") to keep its saved data apart.
	/// </summary>
	public class TutorialTests : IClassFixture<TutorialServer>
	{
		readonly ServerProcess server;
		readonly string friends;

		public TutorialTests(TutorialServer fixture) { server = fixture.Server; friends = fixture.Friends; }

		/// <summary>Taps the screen (going on past the tutorial's messages) until the condition holds.</summary>
		static void TapUntil(Func<bool> condition, string what)
		{
			// The condition is checked before each tap so that no extra tap lands once it already
			// holds. After a tap the game runs 0.3 s and the condition is checked again, within
			// RunUntil's limit of 60.
			RunUntil(() => { if (condition()) return true; Do("tap"); Run(0.3); return condition(); }, 60, what);
		}

		/// <summary>Taps past the tutorial's messages until the step's first button shows, taps the buttons, and waits until
		/// the panel they open shows the object and has settled.</summary>
		static void Open(string step, string shows, string panel, params string[] buttons)
		{
			// Only the first button is waited for. The remaining buttons are clicked straight
			// after it with no wait, so each one must already be showing once the one before it is
			// clicked.
			TapUntil(() => Active(buttons[0]), step);
			foreach (string button in buttons) Do("click " + button);
			RunUntil(() => Active(shows), 10, panel);
			// Gives the panel half a second to settle before the caller clicks the object in it.
			Run(0.5);
		}

		T Get<T>(string bucket, string id) { return server.Get<T>(bucket, id); }

		/// <summary>Chooses the Alpaca on the first screen and names it; returns the game id.</summary>
		string ChooseFirstMonster(string loginId, string name)
		{
			// The game id is read from the "PID" bucket before the monster is chosen, and the
			// caller gets that same id back.
			string id = Get<string>("PID", loginId);
			Do("click Alpaca");
			Do("send StartPlayManager OnConfirmChooseClick");
			Do("type nameInput " + name);
			Do("send StartPlayManager OnInputSubmit");
			// Returns only once the tutorial farm scene has loaded.
			WaitForScene("FarmStart");
			return id;
		}

		[Fact]
		public void ANewPlayerChoosesAndNamesHisFirstMonsterAndComesBackToTheTutorialFarm()
		{
			Start(server, "tut-new");
			LoginAsGuest("NewGameScene");
			string id = Get<string>("PID", "Gtut-new");
			Do("click Alpaca");
			Assert.True(Shows("Do you want [i]Alpaca orca[/i] as your first monster?"));
			Do("send StartPlayManager OnConfirmChooseClick");
			// An empty name should fail validation, and the asserts below check that the scene
			// stays put and no monster is stored.
			Do("type nameInput");
			Do("send StartPlayManager OnInputSubmit");
			Run(1);
			Assert.True(Shows("Name must be between 2 to 20 characters."));
			Assert.Equal("NewGameScene", Application.loadedLevelName);
			Assert.Empty(Get<List<MonsterData>>("PMon", id));
			Do("send StartPlayManager OnErrorClick");
			// After the error is dismissed, the retry goes through the helper with a valid name,
			// and the game id must be unchanged.
			Assert.Equal(id, ChooseFirstMonster("Gtut-new", "Fluffy"));
			// The first monster counts as saved only when the step is 1 and exactly one medal
			// exists.
			RunUntilSaved(() => Get<int>("PTut", id) == 1 && Get<List<ScoreEntry>>("PMedal", id).Count == 1, "first monster saved");
			MonsterData monster = Get<List<MonsterData>>("PMon", id).Single();
			Assert.Equal((MonsterGenus.Alpaca, MonsterSpecies.Orca, "Fluffy"), (monster.genus, monster.species, monster.monsterName));
			string genus = MonsterParameterLocalData.Instance.GetLocalData(true, (int)MonsterGenus.Alpaca).id;
			Assert.Equal(genus, Get<List<MyBook>>("PBook", id).Single().genusID);
			Assert.Equal(genus, Get<List<ScoreEntry>>("PMedal", id).Single().Name);
			Assert.Equal(55, Get<int>("PGold", id));
			RunUntil(() => Shows("Welcome to Monster Nursery."), 10, "the tutorial");

			// Starting the same login again must land on FarmStart rather than NewGameScene and
			// replay the tutorial.
			Start(server, "tut-new");
			WaitForScene("FarmStart");
			Assert.Equal("Fluffy", Data.monster.Single().monsterName);
			RunUntil(() => Shows("Welcome to Monster Nursery."), 10, "the tutorial again");
		}

		[Fact]
		public void AFacebookPlayerPlaysFeedsGetsAFriendsEggAndHatchesItThenReachesTheFarm()
		{
			Start(server, "tut-fb", "901", friends);
			LoginWithFacebook("NewGameScene");
			string id = ChooseFirstMonster("F901", "Fluffy");
			// Happiness is recorded before step 1 so the test can show that tapping the monster
			// raised it.
			int happiness = Data.monster[0].happiness;

			TapUntil(() => Shows("Firstly, try to play with your first monster."), "step 1");
			TapUntil(() => Data.tutorialStep == 2, "the tap on the monster");
			RunUntilSaved(() => Get<int>("PTut", id) == 2, "step 2 saved");
			Assert.True(Data.monster[0].happiness > happiness);

			Open("step 2", "01Cookies 00", "the item panel", "feedButton");
			Do("click 01Cookies 00");
			Assert.True(Shows("Do you want to feed Cookies S to Fluffy?"));
			Do("click FeedOKButton");
			RunUntilSaved(() => Get<int>("PTut", id) == 3, "step 3 saved");
			// Feeding the Cookies leaves 4 of food FD0056 and sets the monster's satietiesLastEat
			// to 600.
			Assert.Equal(4, Get<InventoryData>("PInv", id).food.Single(f => f.targetID == "FD0056").amount);
			Assert.Equal(600, Get<List<MonsterData>>("PMon", id)[0].satietiesLastEat);

			Open("step 3", "AAnn", "the friends", "menuButton", "eggGenButton");
			Do("click AAnn");
			Assert.True(Shows("Do you want to generate an egg from Ann"));
			Do("click GenEggOKButton");
			RunUntil(() => Shows("The egg has been sent to Egg Tray."), 10, "the new egg");
			Assert.Equal("Ann", Get<List<MonsterEgg>>("PEgg", id).Single().genOwner);
			// The handler name is sent exactly as the game spells it.
			Do("send eggGenUI OnTutorailConfirmClick");
			RunUntilSaved(() => Get<int>("PTut", id) == 4, "step 4 saved");

			Open("step 4", "00", "the egg tray", "menuButton", "eggTrayButton");
			Do("click HatchButton");
			Assert.True(Shows("Please drag some egg to the hatching machine first."));
			// A press followed by a release on egg slot "00" stands in for dragging the egg into
			// the hatching machine.
			Do("send 00 OnPress true");
			Run(0.2);
			Do("send 00 OnPress false");
			Do("click HatchButton");
			// The hatch is saved once there are two monsters and no eggs, and the step is then 5.
			RunUntilSaved(() => Get<List<MonsterData>>("PMon", id).Count == 2 && Get<List<MonsterEgg>>("PEgg", id).Count == 0, "the hatch");
			Assert.Equal(5, Get<int>("PTut", id));
			RunUntil(() => Active("inputNameUIPanel"), 15, "the naming");
			// Submitting without typing anything offers the friend's name, Ann.
			Do("send eggTrayUI OnSubmitInput");
			Assert.True(Shows("Do you want to name you pet 'Ann'?"));
			Do("click NameOKButton");
			TapUntil(() => Application.loadedLevelName == "Farm", "the farm");
			Assert.Equal(new[] { "Fluffy", "Ann" }, Get<List<MonsterData>>("PMon", id).Select(m => m.monsterName));
		}

		[Fact]
		public void AGuestBackAtTheFeedingStepSkipsTheFriendsEgg()
		{
			// The guest is seeded at step 2, and feeding takes it straight to step 4, past the
			// friends-egg step 3.
			string id = Seed.FarmPlayer(server, "tut-guest", tutorialStep: 2, monsters: new[] { (MonsterGenus.Mimi, MonsterSpecies.Planus, true) });
			Start(server, "tut-guest");
			LoginAsGuest("FarmStart");
			Open("the feeding step", "01Cookies 00", "the item panel", "feedButton");
			Do("click 01Cookies 00");
			Do("click FeedOKButton");
			RunUntilSaved(() => Get<int>("PTut", id) == 4, "step 4 saved");
			TapUntil(() => Shows("Now, let's hatch some eggs."), "the hatching step");
		}

		[Fact]
		public void AtStepFiveTheFirstBattleIsTheBattleTutorialWhichSavesStepSix()
		{
			// The player is seeded on the farm at step 5, so the first battle confirmed from mode
			// 0 loads BattleTutorial instead of Battle.
			string id = Seed.OnFarm(server, "tut-battle", tutorialStep: 5);
			OpenMode(0);
			Do("click BattleOKButton");
			WaitForScene("BattleTutorial");
			RunUntil(() => Active("startBattleButton"), 10, "the battle preview");
			Do("click startBattleButton");
			// Step 6 is saved as soon as the battle starts, before any of the tutorial's fighting
			// takes place.
			RunUntilSaved(() => Get<int>("PTut", id) == 6, "step 6 saved");
			Assert.Equal(6, Data.tutorialStep);
			TapUntil(() => Active("LeftButton"), "the arrow buttons");
			// The attack button shows only after LeftButton has been held for 3.5 s.
			Do("hold LeftButton 3.5");
			RunUntil(() => Active("AttackButton"), 15, "the attack button");
			Do("click AttackButton");
			TapUntil(() => Application.loadedLevelName == "Battle", "the battle after the tutorial");
		}
	}
}
