// The social jobs (issue #10): mail, pushed mail, daily gift, support mail, Facebook account, friends' farms,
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
	public class SocialTests : IClassFixture<SocialTests.Fixture>
	{
		public sealed class Fixture : IDisposable
		{
			public readonly ServerProcess Server = new ServerProcess();
			public void Dispose() { Server.Dispose(); }
		}

		readonly ServerProcess server;

		public SocialTests(Fixture fixture) { server = fixture.Server; File.WriteAllText("/tmp/soc/dir", server.Dir); }

		/// <summary>Waits until the server's stored value passes the check (a file being written reads as not yet).</summary>
		static void Stored<T>(ServerProcess server, string bucket, string key, Func<T, bool> check, string what)
		{
			RunUntil(() =>
			{
				try { return check(server.Get<T>(bucket, key)); }
				catch (Exception) { return false; }
			}, 30, what);
		}

		void Stored<T>(string bucket, string key, Func<T, bool> check, string what) { Stored(server, bucket, key, check, what); }

		/// <summary>Waits for the client's gift mails to number n and the mail lists to be drawn again.</summary>
		static void Gifts(int n)
		{
			RunUntil(() => Data.mailBoxData.giftMail.Count == n && !AnimateMailPanel.Instance.ResetIconWall.activeSelf, 10, n + " gift mails");
		}

		static bool Active(string name) { GameObject go = GameObject.Find(name); return go != null && go.activeInHierarchy; }

		[Fact]
		public void MailIsReadEveryGiftIsReceivedAndMailIsDeleted()
		{
			string id = Seed.FarmPlayer(server, "mail-1", silver: 20000, gold: 99990);
			var box = new MailBoxData();
			box.textMail.Add(new MailData("Hello", "Welcome to the farm."));
			box.textMail.Add(new MailData("News", "A festival is coming."));
			box.giftMail.Add(new MailData(true, "Cookies", "For your monsters.", "FD0056", 95));
			box.giftMail.Add(new MailData(false, "Potions", "Stay healthy.", "PT0016", 2));
			box.giftMail.Add(new MailData("An egg", "Hatch it!", MonsterGenus.Kappapagos, MonsterSpecies.Algafons));
			box.giftMail.Add(new MailData(false, "Silver", "Pocket money.", 300));
			box.giftMail.Add(new MailData(true, "Gold", "A gift.", 30));
			box.giftMail.Add(new MailData(false, "Old silver", "Unwanted.", 5));
			server.Set("PMail", id, box);
			Start(server, "mail-1");
			LoginAsGuest("Farm");
			Assert.True(FarmReference.Instance.newMailIconObj.activeSelf);
			Do("click MailButton");
			RunUntil(() => Shows("Title: News"), 10, "mail list");
			Assert.Contains("TextMailUnreadCount: 2", Screen());

			Do("click TextMails/999/ReadButton");
			Stored<MailBoxData>("PMail", id, b => b.textMail[0].GetAlreadyRead(), "mail read on the server");

			// 95 cookies on top of the 5 in stock go past 99: the game asks first.
			Do("click GiftMails/999/RecieveButton");
			RunUntil(() => Shows("MailMaxText: Maximum Number item is 99"), 5, "item cap prompt");
			Do("click MailMaxOK");
			Stored<InventoryData>("PInv", id, inv => inv.food.Single(s => s.targetID == "FD0056").amount == 99, "cookies");
			Gifts(5);
			Do("click GiftMails/999/RecieveButton");
			Stored<InventoryData>("PInv", id, inv => inv.item.Any(s => s.targetID == "PT0016" && s.amount == 2), "potions");
			Gifts(4);
			int eggs = Data.monsterEggs.Count;
			Do("click GiftMails/999/RecieveButton");
			Stored<List<MonsterEgg>>("PEgg", id, e => e.Count == eggs + 1 && e.Last().genus == MonsterGenus.Kappapagos, "egg");
			Gifts(3);
			Do("click GiftMails/999/RecieveButton");
			Stored<int>("PSilver", id, s => s == 20300, "silver");
			Gifts(2);
			// 30 gold on 99,990 passes the 99,999 cap: cancel keeps the mail, OK takes it anyway.
			Do("click GiftMails/999/RecieveButton");
			RunUntil(() => Shows("MailMaxText: Maximum Gold is 99,999"), 5, "gold cap prompt");
			Do("click MailMaxCancel");
			Assert.False(Active("MailMaxPanel"));
			Do("click GiftMails/999/RecieveButton");
			Do("click MailMaxOK");
			Stored<int>("PGold", id, g => g == 99999, "gold");
			Gifts(1);

			Do("click GiftMails/999/DeleteButton");
			Assert.Contains("MailConfirmText: Do you want to delete this mail?", Screen());
			Do("click MailDeleteOK");
			Do("click TextMails/998/DeleteButton");
			Do("click MailDeleteOK");
			Stored<MailBoxData>("PMail", id, b => b.giftMail.Count == 0 && b.textMail.Count == 1 && b.textMail[0].titleText == "Hello" && b.textMail[0].GetAlreadyRead(), "deleted mail");
			RunUntil(() => Data.mailBoxData.textMail.Count == 1 && Data.mailBoxData.giftMail.Count == 0, 10, "deleted mail on the client");
			Do("click MailBackButton");
			RunUntil(() => !FarmReference.Instance.newMailIconObj.activeSelf, 10, "no unread mail");
		}
	}
}
