// The social jobs: mail, pushed mail, daily gift, support mail, Facebook account, friends' farms,
// invites, ranking, achievements, the monster book and the options, each driven from the client's buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	/// <summary>
	/// Every test shares one server process and keeps its players apart by device and Facebook ids;
	/// tests that need a store of their own start their own ServerProcess.
	/// </summary>
	public class SocialTests : IClassFixture<ServerFixture>
	{
		readonly ServerProcess server;

		public SocialTests(ServerFixture fixture) { server = fixture.Server; }

		/// <summary>Waits for the client's gift mails to number n and the mail lists to be drawn again.</summary>
		static void Gifts(int n)
		{
			// The count and the hidden ResetIconWall must both hold before the next click, so that
			// click lands on the redrawn list.
			RunUntil(() => Data.mailBoxData.giftMail.Count == n && !AnimateMailPanel.Instance.ResetIconWall.activeSelf, 10, n + " gift mails");
		}

		/// <summary>Invites a friend from the open friend panel: pick him, OK.</summary>
		static void Invite(string name)
		{
			// Friend rows are named "A" plus the friend's name, and the confirm text must name him
			// before OK is sent.
			Pick("A" + name);
			Assert.Contains("FriendInviteText: Send " + name + " an invitation?", Screen());
			Do("click FriendInviteOK");
		}

		/// <summary>A Facebook player past the tutorial (two monsters, theme 3) with no mail; returns his game id.</summary>
		string FacebookPlayer(string fbId) { return FacebookPlayer(server, fbId); }

		static string FacebookPlayer(ServerProcess server, string fbId)
		{
			// The device name is "fb-" plus the Facebook id, which is the device the tests pass to
			// Start to log this player in later.
			string id = Seed.FarmPlayer(server, "fb-" + fbId, fbUser: fbId, monsters: new[] { (MonsterGenus.Mimi, MonsterSpecies.Planus, true), (MonsterGenus.Kappapagos, MonsterSpecies.Algafons, false) });
			server.Set("PTheme", id, 3);
			// PTheme 3 and an empty mail box replace what the login wrote, so these players start
			// with no mail.
			server.Set("PMail", id, new MailBoxData());
			return id;
		}

		[Fact]
		public void MailIsReadEveryGiftIsReceivedAndMailIsDeleted()
		{
			string id = Seed.OnFarm(server, "mail-1", i =>
			{
				var box = new MailBoxData();
				box.textMail.Add(new MailData("Hello", "Welcome to the farm."));
				box.textMail.Add(new MailData("News", "A festival is coming."));
				// The gifts are received in this order: 95 cookies, 2 potions, an egg, 300 silver
				// and 30 gold; the last one is kept to be deleted.
				box.giftMail.Add(new MailData(true, "Cookies", "For your monsters.", "FD0056", 95));
				box.giftMail.Add(new MailData(false, "Potions", "Stay healthy.", "PT0016", 2));
				box.giftMail.Add(new MailData("An egg", "Hatch it!", MonsterGenus.Kappapagos, MonsterSpecies.Algafons));
				box.giftMail.Add(new MailData(false, "Silver", "Pocket money.", 300));
				box.giftMail.Add(new MailData(true, "Gold", "A gift.", 30));
				box.giftMail.Add(new MailData(false, "Old silver", "Unwanted.", 5));
				server.Set("PMail", i, box);
			}, gold: 99990);
			Assert.True(FarmReference.Instance.newMailIconObj.activeSelf);
			Do("click MailButton");
			RunUntil(() => Shows("Title: News"), 10, "mail list");
			Assert.Contains("TextMailUnreadCount: 2", Screen());

			Do("click TextMails/999/ReadButton");
			server.Stored<MailBoxData>("PMail", id, b => b.textMail[0].GetAlreadyRead(), "mail read on the server");

			// 95 cookies on top of the 5 in stock go past 99: the game asks first.
			Do("click GiftMails/999/RecieveButton");
			RunUntil(() => Shows("MailMaxText: Maximum Number item is 99"), 5, "item cap prompt");
			Do("click MailMaxOK");
			server.Stored<InventoryData>("PInv", id, inv => inv.food.Single(s => s.targetID == "FD0056").amount == 99, "cookies");
			// Each gift received leaves the list, so the same button path reaches the next gift
			// and the count drops by one.
			Gifts(5);
			Do("click GiftMails/999/RecieveButton");
			server.Stored<InventoryData>("PInv", id, inv => inv.item.Any(s => s.targetID == "PT0016" && s.amount == 2), "potions");
			Gifts(4);
			int eggs = Data.monsterEggs.Count;
			Do("click GiftMails/999/RecieveButton");
			// The egg is appended to PEgg, so the count is taken before the click and the check
			// reads the last entry's genus.
			server.Stored<List<MonsterEgg>>("PEgg", id, e => e.Count == eggs + 1 && e.Last().genus == MonsterGenus.Kappapagos, "egg");
			Gifts(3);
			Do("click GiftMails/999/RecieveButton");
			// 20000 + 300 = 20300.
			server.Stored<int>("PSilver", id, s => s == 20300, "silver");
			Gifts(2);
			// 30 gold on 99,990 passes the 99,999 cap: cancel keeps the mail, OK takes it anyway.
			Do("click GiftMails/999/RecieveButton");
			RunUntil(() => Shows("MailMaxText: Maximum Gold is 99,999"), 5, "gold cap prompt");
			Do("click MailMaxCancel");
			Assert.False(Active("MailMaxPanel"));
			Do("click GiftMails/999/RecieveButton");
			Do("click MailMaxOK");
			// Accepting the overflow stores 99,999, not 100,020: the 21 gold over the cap are
			// lost.
			server.Stored<int>("PGold", id, g => g == 99999, "gold");
			Gifts(1);

			// The last gift, the 5 silver, is deleted without being received, and the second text
			// mail is deleted after it.
			Do("click GiftMails/999/DeleteButton");
			Assert.Contains("MailConfirmText: Do you want to delete this mail?", Screen());
			Do("click MailDeleteOK");
			Do("click TextMails/998/DeleteButton");
			Do("click MailDeleteOK");
			// The one text mail left is the one read earlier, and it is still marked read.
			server.Stored<MailBoxData>("PMail", id, b => b.giftMail.Count == 0 && b.textMail.Count == 1 && b.textMail[0].titleText == "Hello" && b.textMail[0].GetAlreadyRead(), "deleted mail");
			RunUntil(() => Data.mailBoxData.textMail.Count == 1 && Data.mailBoxData.giftMail.Count == 0, 10, "deleted mail on the client");
			Do("click MailBackButton");
			// With no unread mail left, the farm's new-mail icon turns off.
			RunUntil(() => !FarmReference.Instance.newMailIconObj.activeSelf, 10, "no unread mail");
		}

		[Fact]
		public void AFriendsFarmIsVisitedFromTheFriendListAndFromTheRankingAndThePlayerComesHome()
		{
			// Both players are seeded before the visitor logs in, so the friend's farm exists; the
			// friends file has one friend who plays and one to invite.
			FacebookPlayer("201");
			FacebookPlayer("101");
			string friends = Seed.Friends(server, "friends-101", ("201", "Ann", true), ("301", "Bob", false));
			Start(server, "fb-101", "101", friends);
			LoginWithFacebook("Farm");
			Do("click FriendButton");
			RunUntil(() => Shows("FriendName: Ann") && Shows("FriendName: Bob"), 10, "friend list");
			Pick("AAnn");
			Assert.Contains("FriendConfirmText: Do you want to visit Ann?", Screen());
			// The friend's farm loads with no exception; its info follows the monster in view, a friend's asks for a battle.
			var errors = new StringWriter();
			TextWriter stderr = Console.Error;
			Console.SetError(errors);
			try
			{
				Do("click FriendVisitOK");
				WaitForScene("FarmFriend");
				Assert.Equal(3, FriendFarmManager.Instance.monsterInFarm.Count);
				// The friend's monsters are kept in PlayerLocalData; the second one is the
				// Kappapagos that FacebookPlayer seeds.
				Assert.Equal(MonsterGenus.Kappapagos, PlayerLocalData.Instance.friendMon[1].genus);
				RunUntil(() => Shows("genusLabel: Mimi planus") && Shows("InfoLabel: Info"), 10, "the player's own monster");
				Do("click PreviousMonsterButton");
				RunUntil(() => Shows("genusLabel: Kappapagos algafons") && Shows("InfoLabel: Battle"), 10, "the friend's monster");
			}
			finally { Console.SetError(stderr); }
			Assert.DoesNotContain("Exception", errors.ToString());
			// Info on a friend's monster asks for a battle, which is cancelled before going home.
			Do("click infoButton");
			Assert.True(Active("battleConfirmUI"));
			Do("click BattleConfirmCancel");
			Do("click HomeButton");
			Do("click BackHomeOK");
			WaitForScene("Farm");

			Do("click WorldwideButton");
			RunUntil(() => Shows("FriendName: Ann"), 10, "ranking");
			// Ranking rows are named "F" plus the Facebook id, the same form as the store's PID
			// key.
			Pick("F201");
			Assert.Contains("WorldConfirmText: Do you want to visit Ann?", Screen());
			Do("click WorldVisitOK");
			WaitForScene("FarmFriend");
			Assert.Equal("201", PlayerLocalData.Instance.friendID);
			Do("click HomeButton");
			Do("click BackHomeOK");
			WaitForScene("Farm");
		}

		[Fact]
		public void InvitingFriendsStampsTheKappapagosCard()
		{
			string id = FacebookPlayer("102");
			Start(server, "fb-102", "102", Seed.Friends(server, "friends-102", ("301", "Bob", false), ("302", "Cid", false)));
			LoginWithFacebook("Farm");
			Do("click FriendButton");
			// The invite card starts with 20 remaining, and each invite stamps it once and lowers
			// that count.
			RunUntil(() => Shows("KappaRemaining: 20") && Shows("FriendName: Cid"), 10, "friend list");
			Invite("Bob");
			RunUntil(() => Shows("KappaToGet: 19"), 10, "first stamp");
			Invite("Cid");
			RunUntil(() => Shows("KappaRemaining: 18"), 10, "second stamp");
			server.Stored<int>("PKapC", id, n => n == 2, "stamps");
			// The server counts the invites both as card stamps (PKapC) and for the invite
			// achievement (PAchIF).
			server.Stored<int>("PAchIF", id, n => n == 2, "invite count");
		}

		[Fact]
		public void MailPushedWhileOnlineArrivesOnce()
		{
			string id = FacebookPlayer("103");
			// With 19 stamps one invite completes the card, and the server pushes the egg mail
			// while the player is online.
			server.Set("PKapC", id, 19);
			Start(server, "fb-103", "103", Seed.Friends(server, "friends-103", ("301", "Bob", false)));
			LoginWithFacebook("Farm");
			Assert.False(FarmReference.Instance.newMailIconObj.activeSelf);
			Do("click FriendButton");
			RunUntil(() => Shows("FriendName: Bob"), 10, "friend list");
			Invite("Bob");
			RunUntil(() => Data.mailBoxData.giftMail.Count == 1 && Shows("KappaNewEgg: You got Kappapagos's egg!"), 10, "Kappapagos egg mail");
			Assert.True(FarmReference.Instance.newMailIconObj.activeSelf);
			Do("send friendUI OnClickOkKappaEgg");
			// Taking the egg resets the card to 0 on the server.
			server.Stored<int>("PKapC", id, n => n == 0, "card reset");
			Do("click FriendBackButton");
			Run(1);
			Do("click MailButton");
			RunUntil(() => Shows("Body: You got Kappapagos's egg!"), 10, "mail list");
			Do("click GiftMails/999/ReadButton");
			server.Stored<MailBoxData>("PMail", id, b => b.giftMail.Count(m => m.GetAlreadyRead()) == 1, "mail read");
			// Even after the mail list is opened and the mail read, the pushed mail exists once on
			// the server and once on the client.
			Assert.Single(server.Get<MailBoxData>("PMail", id).giftMail);
			Assert.Single(Data.mailBoxData.giftMail);
		}

		[Fact]
		public void TheFirstLoginOfADayBringsTheDailyGiftAndTheCareBonus()
		{
			string id = Seed.OnFarm(server, "daily-1", i =>
			{
				List<MonsterData> monsters = server.Get<List<MonsterData>>("PMon", i);
				// At 990, with an interaction just now, this monster stays above 950, so it alone
				// makes the care bonus of 1.
				monsters[0].friendship = 990;
				monsters[0].lastTimeInteractWithMonster = DateTime.UtcNow;
				// 980 left alone for 10 days decays by 3 days x 10 to 950, no longer above 950.
				monsters[1].friendship = 980;
				monsters[1].lastTimeInteractWithMonster = DateTime.UtcNow.AddDays(-10);
				server.Set("PMon", i, monsters);
				// A last daily gift dated yesterday makes this login the first of the day, and the
				// empty mail box leaves only what this login adds.
				server.Set("PDayG", i, DateTime.UtcNow.Date.AddDays(-1));
				server.Set("PMail", i, new MailBoxData());
			});
			Assert.Contains("DailyGiftText: A free monster egg is waiting in your mail.", Screen());
			RunUntil(() => Shows("dailyBonusDetailLabel: It looks like 1 of your monsters have been taken care of very well."), 10, "care bonus");
			Assert.Contains("dailyBonusAmoungLabel: 1", Screen());
			Assert.False(Active("dailyGiftUI"));
			// The login adds two gifts, an egg first and one PT0016 second, and moves PDayG to
			// today.
			server.Stored<MailBoxData>("PMail", id, b => b.giftMail.Count == 2 && b.giftMail[0].targetType == MailType.Egg && b.giftMail[1].targetID == "PT0016" && b.giftMail[1].amount == 1, "gift mails");
			Assert.Equal(DateTime.UtcNow.Date, server.Get<DateTime>("PDayG", id));
			Assert.Equal(2, Data.mailBoxData.giftMail.Count);

			// The next login of the day (the game logs the guest in by itself) brings nothing more.
			Start(server, "daily-1");
			WaitForScene("Farm");
			Run(1);
			Assert.False(Active("dailyGiftUI"));
			Assert.Equal(2, Data.mailBoxData.giftMail.Count);
		}

		[Fact]
		public void ASupportMailReachesTheSupportLogOnceInFiveMinutes()
		{
			Seed.OnFarm(server, "support-1");
			Do("click OptionButton");
			Do("click SupportButton");
			Do("click SupportSendButton");
			// Sending with every field empty is refused on the client with a warning.
			Assert.Contains("warningLabel: Please fill in your email, subject and message.", Screen());
			Do("click warningButton");
			Assert.False(Active("warningUI"));
			Do("type SupportEmail ann@example.com");
			Do("type SupportSubject Lost egg");
			Do("type SupportBody My egg went missing after the battle.");
			Do("click SupportSendButton");
			Assert.False(Active("supportUI"));
			Assert.Contains("warningLabel: Your mail has been sent. Thank you.", Screen());
			string log = null;
			// The server writes each support mail to a file in its folder whose name holds "mail_"
			// and the device, and the wait polls until that file appears.
			RunUntil(() => (log = Directory.GetFiles(server.Dir).FirstOrDefault(f => f.Contains("mail_") && f.Contains("support-1"))) != null, 10, "support log");
			string text = File.ReadAllText(log);
			Assert.Contains("Sender Email : ann@example.com", text);
			Assert.Contains("Subject : Lost egg", text);
			Assert.Contains("Body : My egg went missing after the battle.", text);
			// A second mail right after the first is refused by the five-minute limit.
			Do("click SupportButton");
			Do("click SupportSendButton");
			Assert.Contains("warningLabel: Please wait a few minutes before sending another mail.", Screen());
		}

		[Fact]
		public void AGuestLinksHisFarmToFacebookLogsOutAndComesBackWithFacebook()
		{
			string id = Seed.FarmPlayer(server, "link-1");
			// Start takes a Facebook id even for a guest login, and the farm is linked to that id
			// when the guest connects, so it becomes "F104".
			Start(server, "link-1", "104");
			LoginAsGuest("Farm");
			Do("click FriendButton");
			Assert.True(Active("askConnectWithFacebookUI"));
			Do("send FarmManager OnClickRegisterFacebookButtonWithGuest");
			RunUntil(() => Shows("warningLabel: Connect to Facebook Account Complete."), 10, "linked");
			// Linking moves the farm: F104 now points at the guest's game id, the guest key is
			// removed and the ranking entry is renamed F104.
			Assert.Equal(id, server.Get<string>("PID", "F104"));
			Assert.False(server.Has("PID", "Glink-1"));
			server.Stored<ScoreEntry>("PMaxLV", id, e => e.Name == "F104", "ranking entry");
			RunUntil(() => FarmReference.Instance.playerNameLabel.text == "User 104", 10, "Facebook name");

			Do("click OptionButton");
			Do("click EndGameButton");
			// Ending the game logs out of Facebook and goes back to the online start scene.
			WaitForScene("MainOnline");
			Assert.False(FB.IsLoggedIn);
			LoginWithFacebook("Farm");
			// The Facebook login reaches the same farm, with the two monsters the seed gave it.
			Assert.Equal(2, Data.monster.Count);
			Assert.True(OptionSetting.Instance.isLoginWithFB);
			Do("click FriendButton");
			RunUntil(() => Active("friendUI"), 10, "friend panel");
		}

		[Fact]
		public void TheWorldwideRankingShowsRivalsAndTheTopPlayersByMonsterLevel()
		{
			string dir;
			// The first server stores three players with their top monster levels and is disposed;
			// the second starts on the same folder and reads those levels when it starts.
			using (var first = new ServerProcess())
			{
				dir = first.Dir;
				// Levels 5, 12 and 30 go to Facebook ids 101, 201 and 202.
				foreach (var (fb, level) in new[] { ("101", 5), ("201", 12), ("202", 30) })
					first.Set("PMaxLV", FacebookPlayer(first, fb), new ScoreEntry("F" + fb, level));
			}
			// The top rank is read from the store when the server starts.
			using (var second = new ServerProcess(dir))
			{
				Start(second, "fb-101", "101", Seed.Friends(second, "friends-101", ("201", "Ann", true)));
				LoginWithFacebook("Farm");
				Do("click WorldwideButton");
				RunUntil(() => Shows("FriendName: Ann") && Shows("FriendName: ไม่มี ชื่อ"), 10, "rivals");
				// The rival list shows F202, who is not in the friends file, and leaves out the
				// player himself.
				Assert.NotNull(GameObject.Find("F202"));
				Assert.Null(GameObject.Find("F101"));
				Do("click TopRankButton");
				RunUntil(() => Active("TopRankScroll") && GameObject.Find("TopRankList/F201") != null && GameObject.Find("TopRankList/F202") != null, 10, "top rank");
				Assert.False(Active("RivalScroll"));
				// Top rank puts the higher level first: F202 at 30 sits left of F201 at 12, and
				// F101, the player, is not listed.
				Assert.True(GameObject.Find("TopRankList/F202").transform.localPosition.x < GameObject.Find("TopRankList/F201").transform.localPosition.x);
				Assert.Null(GameObject.Find("TopRankList/F101"));
			}
		}

		[Fact]
		public void AchievementsUnlockedOnTheClientAreRewardedSavedAndShownAmongTheTwentySeven()
		{
			string id = Seed.OnFarm(server, "achieve-1", gold: 500);
			Do("click OptionButton");
			Do("click FanPageButton");
			// The fan page achievement adds 20 gold (500 → 520), achievement 20 and theme 29, and
			// a second click leaves gold at 520.
			RunUntil(() => Shows("achievementPopupTitle: Fan") && Shows("achievementPopupReward: 20 golds"), 5, "fan page popup");
			server.Stored<int>("PGold", id, g => g == 520, "fan page gold");
			server.Stored<List<int>>("PAch", id, a => a.Contains(20), "fan page achievement");
			server.Stored<List<int>>("PThemeInv", id, t => t.Contains(29), "fan page theme");
			Do("click FanPageButton");
			Assert.Equal(520, Data.gold);
			// Opening the credits unlocks achievement 21 and theme 30.
			Do("send optionUI OnClickCreditButton");
			Assert.Contains("CreditVersion: MONSTER NURSERY 0.01", Screen());
			server.Stored<List<int>>("PAch", id, a => a.Contains(21), "credits achievement");
			server.Stored<List<int>>("PThemeInv", id, t => t.Contains(30), "credits theme");
			Do("click OptionCloseButton");
			Do("click AchievementButton");
			RunUntil(() => Shows("AchievementName: Fernhill") && !Active("AchievementList/button20/Locked"), 10, "achievement panel");
			// The panel lists 27 achievements: button5 stays locked, while 20 and 21 are unlocked.
			Assert.Equal(27, AnimateAchievementPanel.Instance.achievementGridParent.childCount);
			Assert.True(Active("AchievementList/button5/Locked"));
			Assert.False(Active("AchievementList/button21/Locked"));
		}

		static MyBook Book(string genus, params string[] species)
		{
			// The first argument is the genus id, and the species ids follow.
			var book = new MyBook(genus);
			book.speciesID.AddRange(species);
			return book;
		}

		[Fact]
		public void TheMonsterBookTurnsPagesAndShowsAMonstersStatChart()
		{
			// Species 1001 and 2005 are on page 1 (slots 0 and 8), 2010 on page 2 (slot 1).
			Seed.OnFarm(server, "book-1", id => server.Set("PBook", id, new List<MyBook> { Book("1001", "1001", "2005", "2010"), Book("1002", "1001") }));
			Do("click BookButton");
			RunUntil(() => Shows("BookCount: 2 Books"), 10, "books");
			// Two books holding four species in all make 0.04 % of the whole, and the Mimi book
			// holds 3 of 189 species (1.59%).
			Assert.Contains("BookPercent: 0.04 % Completed", Screen());
			Pick("1001");
			RunUntil(() => Shows("BookGenusPercent: Mimi 3/189 species. (1.59%)"), 5, "open book");
			Transform[] slots = AnimateBookPanel.Instance.monsterShowPositionParent;
			// The slots fill as the page loads, so the test waits for slot 0 before it reads slots
			// 8 and 1.
			RunUntil(() => slots[0].GetComponentInChildren<MonsterFromBookButtonClick>() != null, 5, "page 1");
			Assert.NotNull(slots[8].GetComponentInChildren<MonsterFromBookButtonClick>());
			Assert.Null(slots[1].GetComponentInChildren<MonsterFromBookButtonClick>());
			// Page 2, which holds 2010, has a white label; page 3, with no species seen, does not.
			Assert.Equal(Color.white, GameObject.Find("Page2").GetComponent<UILabel>().color);
			Assert.NotEqual(Color.white, GameObject.Find("Page3").GetComponent<UILabel>().color);
			Do("click Page2");
			RunUntil(() => AnimateBookPanel.Instance.currentPageIndex == 2 && slots[1].GetComponentInChildren<MonsterFromBookButtonClick>() != null, 5, "page 2");
			Assert.Null(slots[0].GetComponentInChildren<MonsterFromBookButtonClick>());
			// A tap on the monster in slot 1 (the touch's raycast) opens its close-up with the stat chart.
			Do("send bookUI afterClickMonsterAnimation 1");
			MonsterAttribute genus = MonsterParameterLocalData.Instance.GetLocalData(true, "1001"), species = MonsterParameterLocalData.Instance.GetLocalData(false, "2010");
			Assert.Contains("BookMonsterGenus: Mimi " + ((MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, "2010")).ToString().ToLower(), Screen());
			// Each chart value is the genus value times the species value: index 0 is speed and
			// index 7 is skill.
			Assert.Equal(genus.speed * species.speed, FarmReference.Instance.drawPolygonStat.statValues[0]);
			Assert.Equal(genus.skill * species.skill, FarmReference.Instance.drawPolygonStat.statValues[7]);
			// Each back click closes one level: first the monster close-up, then the open book,
			// then the panel.
			Do("click BookBackButton");
			Assert.False(Active("BookMonster"));
			Do("click BookBackButton");
			RunUntil(() => Shows("BookCount: 2 Books") && !Active("BookPages"), 5, "book closed");
			Do("click BookBackButton");
			RunUntil(() => !Active("bookUI"), 5, "book panel closed");
		}

		[Fact]
		public void TheStandaloneBookAppShowsEveryGenusAndSpecies()
		{
			// The book app runs without the server: the network is disconnected and the engine
			// reset, and only the book scenes are registered before BookApp loads.
			uLink.Network.Disconnect();
			UnityEngine.Engine.Reset();
			Host.Scenes.Register("book");
			UnityEngine.Engine.LoadScene("BookApp");
			RunUntil(() => Shows("BookCount: 69 Books"), 10, "books");
			Pick("1001");
			// Every slot on page 1 is filled, because the app shows all species.
			RunUntil(() => BookAppManager.Instance.monsterShowPositionParent.All(t => t.GetComponentInChildren<MonsterFromBookButtonClick>() != null), 5, "page 1");
			Do("click Page15");
			RunUntil(() => BookAppManager.Instance.currentPageIndex == 15, 5, "page 15");
			Do("send BookAppManager afterClickMonsterAnimation 0");
			Assert.True(Active("BookMonster"));
			Assert.NotEqual(0f, BookAppManager.Instance.drawPolygonStat.statValues[0]);
		}

		[Fact]
		public void MusicAndSoundVolumesAreSavedOnTheDevice()
		{
			Seed.OnFarm(server, "option-1");
			Do("click OptionButton");
			// Each slider sets its audio source's volume at once and saves it on the device, the
			// music under "BGMVolumn".
			Do("set BGMSlider UISlider.value 0.25");
			Do("set SFXSlider UISlider.value 0.5");
			Assert.Equal(0.25f, FarmReference.Instance.bgmAudioSource1.volume);
			Assert.Equal(0.5f, FarmReference.Instance.sfxAudioSource.volume);
			Assert.Equal(0.25f, PlayerPrefs.GetFloat("BGMVolumn"));
			Do("click OptionCloseButton");
			Assert.False(Active("optionUI"));

			// The next start of the game on this device (it logs the guest in by itself).
			Start(server, "option-1");
			WaitForScene("Farm");
			// After the restart both volumes come back from the device, into the option setting,
			// the audio source and the sliders.
			Assert.Equal(0.5f, OptionSetting.Instance.SFXVolumn);
			Assert.Equal(0.25f, FarmReference.Instance.bgmAudioSource1.volume);
			Do("click OptionButton");
			Assert.Equal(0.25f, GameObject.Find("BGMSlider").GetComponent<UISlider>().value);
			Assert.Equal(0.5f, GameObject.Find("SFXSlider").GetComponent<UISlider>().value);
		}

		[Fact]
		public void RefusedRequestsSayWhyAndChangeNothing()
		{
			// An egg mail waits while the egg tray (12 eggs) is full.
			string id = Seed.OnFarm(server, "refuse-1", i =>
			{
				// Twelve eggs fill the tray, so the egg mail can't be received.
				server.Set("PEgg", i, Enumerable.Range(0, 12).Select(n => new MonsterEgg(MonsterGenus.Mimi, MonsterSpecies.Planus, 0, "")).ToList());
				var box = new MailBoxData();
				box.giftMail.Add(new MailData("An egg", "Hatch it!", MonsterGenus.Kappapagos, MonsterSpecies.Algafons));
				server.Set("PMail", i, box);
			});
			Do("click MailButton");
			RunUntil(() => Shows("Body: Hatch it!"), 10, "mail list");
			Do("click GiftMails/999/RecieveButton");
			Assert.Contains("warningLabel: Egg tray is full.", Screen());
			// After a second of game time the refused mail is still there on both the client and
			// the server.
			Run(1);
			Assert.Single(Data.mailBoxData.giftMail);
			Assert.Single(server.Get<MailBoxData>("PMail", id).giftMail);

			// A Facebook account that already has a farm can't take a guest's farm.
			string owner = FacebookPlayer("105");
			string guest = Seed.FarmPlayer(server, "refuse-2");
			// The guest starts with Facebook id 105, which another farm already owns, so the link
			// must fail and both PID keys stay as they were.
			Start(server, "refuse-2", "105");
			LoginAsGuest("Farm");
			Do("click OptionButton");
			Do("send optionUI OnFacebookConnectButtonClick");
			RunUntil(() => Shows("warningLabel: This Facebook ID already registered."), 10, "link refused");
			Assert.Equal(owner, server.Get<string>("PID", "F105"));
			Assert.Equal(guest, server.Get<string>("PID", "Grefuse-2"));
			Assert.False(OptionSetting.Instance.isLoginWithFB);

			// A friend who plays but has no farm yet can't be visited.
			FacebookPlayer("106");
			// Friend 401 is marked as a player, but no farm was seeded for that id, so the visit
			// is refused and the player stays on his own farm.
			Start(server, "fb-106", "106", Seed.Friends(server, "friends-106", ("401", "Dan", true)));
			LoginWithFacebook("Farm");
			Do("click FriendButton");
			RunUntil(() => Shows("FriendName: Dan"), 10, "friend list");
			Pick("ADan");
			Do("click FriendVisitOK");
			RunUntil(() => Shows("warningLabel: Visit Friend Fail.. |  Please try again later."), 10, "visit refused");
			Run(1);
			Assert.Equal("Farm", Application.loadedLevelName);
		}
	}
}
