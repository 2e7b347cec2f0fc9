// The shop, coin and theme jobs of the Farm scene: buy and sell items, exchange gold for silver, buy gold (unpaid
// here, and refused by the server's signature check), change and buy home themes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	/// <summary>
	/// The shared fixture keeps one server process for every test in this class, so each test seeds
	/// its own player under a different device name and the stored buckets of different tests never
	/// mix.
	/// </summary>
	public class ShopTests : IClassFixture<ServerFixture>
	{
		readonly ServerProcess server;

		public ShopTests(ServerFixture shared) { server = shared.Server; }

		/// <summary>A farm player with this money and these items (id, amount) on the farm, the panel ("shop", "getCoin",
		/// "theme") opened from the main menu; returns his game id.</summary>
		static string OnFarm(ServerProcess server, string device, string panel, int silver = 20000, int gold = 500, params (string, int)[] items)
		{
			// The seed callback writes PInv only when items are given; with none, the inventory
			// the game wrote at login stays.
			string id = Seed.OnFarm(server, device, i =>
			{
				if (items.Length == 0) return;
				var inventory = new InventoryData();
				// Ids starting with "FD" go to the food list and every other id to the item list;
				// Amount reads them back by summing both lists.
				foreach (var item in items) (item.Item1.StartsWith("FD") ? inventory.food : inventory.item).Add(new StackStorage(item.Item1, item.Item2));
				server.Set("PInv", i, inventory);
			}, silver, gold);
			Open(panel);
			return id;
		}

		static void Open(string panel)
		{
			Do("click " + panel + "MenuButton");
			// The panel counts as open only once the main menu object is gone and no wall covers
			// the screen; after 10 s the wait fails, naming the panel.
			RunUntil(() => GameObject.Find("mainMenuUI") == null && !Wall, 10, panel + " panel");
		}

		static void Back(string panel)
		{
			Do("click " + panel + "BackButton");
			RunUntil(() => GameObject.Find(panel + "UI") == null && !Wall, 10, "main menu");
		}

		/// <summary>Confirms with OK and waits for the server's answer.</summary>
		static void Confirm(string okButton)
		{
			Do("click " + okButton);
			// isFinishRPC is checked together with Wall, so server and client state are read only
			// after the answer is applied and the panel can take clicks again.
			RunUntil(() => PlayerLocalData.Instance.isFinishRPC && !Wall, 15, "answer to " + okButton);
		}

		/// <summary>Picks the slot, sets the amount slider and confirms.</summary>
		static void Trade(string slot, string amount)
		{
			Pick(slot);
			Do("set shopAmountSlider UISlider.value " + amount);
			Confirm("shopOKButton");
		}

		/// <summary>
		/// Sums every stack of the id across food and items, so several stacks of one id count
		/// together and an id the player lacks gives 0.
		/// </summary>
		static int Amount(InventoryData inventory, string id)
		{
			return inventory.food.Concat(inventory.item).Where(s => s.targetID == id).Sum(s => s.amount);
		}

		static string SlotAmount(Transform grid, string slot)
		{
			Transform s = grid.Find(slot);
			// A stack that was sold out leaves no slot in the grid, so null here means the player
			// no longer holds that item.
			return s == null ? null : s.GetComponent<ItemButtonReference>().itemAmountLabel.text;
		}

		[Fact]
		public void BuyFoodWithSilverAndPotionsWithGoldByTheSliderAmount()
		{
			string id = OnFarm(server, "shop-buy", "shop");
			Pick("00Bread Roll");
			Assert.Contains("How many Bread Roll do you want to buy?", Screen());
			// The slider fraction picks the amount: 0.4 gives 10 here, 0.2 gives 5 and 0.8 gives
			// 20 elsewhere in these tests, and the price label shows 10 × 20 = 200 silver before
			// the buy is confirmed.
			Do("set shopAmountSlider UISlider.value 0.4");
			Assert.Equal("200", AnimateShopPanel.Instance.shopPriceLabel.text);
			Confirm("shopOKButton");
			Do("click shopItemButton");
			Trade("B_PT0003", "0.2");

			Assert.Equal(20000 - 10 * 20, server.Get<int>("PSilver", id));
			Assert.Equal(500 - 5 * 10, server.Get<int>("PGold", id));
			var inventory = server.Get<InventoryData>("PInv", id);
			// No FD0056 is bought here; its 5 come from the new player's own inventory, so the
			// check also shows that a buy leaves other stacks alone.
			Assert.Equal((10, 5, 5), (Amount(inventory, "FD0001"), Amount(inventory, "PT0003"), Amount(inventory, "FD0056")));
			Assert.Equal((19800, 450, 10), (Data.silver, Data.gold, Amount(Data.inventoryData, "FD0001")));
			Assert.Equal("10", SlotAmount(AnimateShopPanel.Instance.shopFoodPlayerGridParent, "00Bread Roll"));
			Assert.Equal("5", SlotAmount(AnimateShopPanel.Instance.shopItemPlayerGridParent, "B_PT0003"));
		}

		[Fact]
		public void DuringASaleTheSalePriceAndAmountApplyAndABuyPast99TakesNoMoney()
		{
			// The sale needs its own server: TestData.Copy gives a data folder this test may
			// change, and only the process started on that folder reads the sale file, so the
			// shared server has no sale.
			string data = TestData.Copy();
			// The sale runs from a day ago to two days ahead, so it is active whenever the test
			// runs, also across midnight.
			DateTime from = DateTime.UtcNow.AddDays(-1), to = DateTime.UtcNow.AddDays(2);
			File.WriteAllText(Path.Combine(data, "SaleEvent.xml"), "<SaleEvent><Event><EventName>Test Sale</EventName>" +
				$"<StartDay>{from.Day}</StartDay><StartMonth>{from.Month}</StartMonth><StartYear>{from.Year}</StartYear>" +
				$"<EndDay>{to.Day}</EndDay><EndMonth>{to.Month}</EndMonth><EndYear>{to.Year}</EndYear>" +
				"<MultiplyFactorFoodAmount>2</MultiplyFactorFoodAmount><MultiplyFactorFoodPrize>0.5</MultiplyFactorFoodPrize></Event></SaleEvent>");
			using (var sale = new ServerProcess(dataDir: data))
			{
				// 90 cookies and 150 silver put the first buy over the 99 cap and keep the second
				// just within the money.
				string id = OnFarm(sale, "shop-sale", "shop", silver: 150, items: new[] { ("FD0056", 90) });
				// 5 cookies make 10 in a sale: 100 is over the limit, refused before the money is taken.
				Trade("01Cookies 00", "0.2");
				Assert.Equal((150, 90), (sale.Get<int>("PSilver", id), Amount(sale.Get<InventoryData>("PInv", id), "FD0056")));
				// 10 bread rolls at half of 20 silver each, and twice as many: 150 silver is enough (200 would not be).
				Trade("00Bread Roll", "0.4");
				Assert.Equal((50, 20), (sale.Get<int>("PSilver", id), Amount(sale.Get<InventoryData>("PInv", id), "FD0001")));
				Assert.Equal((50, 20), (Data.silver, Amount(Data.inventoryData, "FD0001")));
			}
		}

		[Fact]
		public void NotEnoughMoneyAndAFullStackAreRefused()
		{
			// Bread at 99 is full before any buy, 100 silver can't pay for 10 chickens, and 5 gold
			// can't pay for the first silver pack; the final check of 0 silver shows that the 4
			// cookies took all 100.
			string id = OnFarm(server, "shop-refuse", "shop", silver: 100, gold: 5, items: new[] { ("FD0001", 99), ("FD0056", 95) });
			Pick("00Bread Roll");
			Assert.Equal("Item is full.", Warning);
			Pick("Chicken 00");
			Do("set shopAmountSlider UISlider.value 0.4");
			Do("click shopOKButton");
			Assert.Equal("Not enought Silver Coin.", Warning);
			// The refusal leaves no answer awaited: back on the farm, the monster takes a tap.
			Do("click warningButton");
			Back("shop");
			Press("MenuCloseButton");
			GameObject monster = FarmManager.Instance.monsterInFarm[0];
			// The tap is repeated, each time followed by 1.2 s of game time, until the farm
			// reports a tap or 60 s pass.
			RunUntil(() => { Do("tap " + monster.name); Run(1.2); return FarmManager.Instance.hasTapMonster; }, 60, "a tap");
			Press("menuButton");
			Open("shop");
			// 20 cookies picked, but 4 make the stack full.
			Pick("01Cookies 00");
			Do("set shopAmountSlider UISlider.value 0.8");
			// 95 cookies plus 4 make 99, so the amount label shows the capped 4 instead of the 20
			// the slider picked.
			Assert.Equal("x 4", AnimateShopPanel.Instance.shopAmountLabel.text);
			Confirm("shopOKButton");
			Back("shop");

			Open("getCoin");
			Do("click getSilverButton");
			Pick("GS0001");
			Do("click getCoinOKButton");
			Assert.Equal("Not enought gold to exchange.", Warning);
			Back("getCoin");

			Open("theme");
			Pick("TM0002");
			Do("click themeBuyOKButton");
			// With 0 silver left the theme buy is refused, so the test waits for the warning
			// rather than for an answer flag.
			RunUntil(() => Warning == "Set theme error.", 15, "the server's refusal");
			Pick("TM0028");
			// TM0028 is locked: it gets a text about its unlock condition and only an OK button,
			// with no buy.
			Assert.Contains("unlocked after you complete a certain condition", AnimateThemePanel.Instance.confirmTextLabel.text);
			Assert.True(AnimateThemePanel.Instance.okOnlyButtonGroup.activeSelf);
			Do("click themeLockedOKButton");

			// Silver is 0 after the cookies, the refused exchange leaves gold at 5, and the
			// refused theme buy leaves the current theme at 0.
			Assert.Equal((0, 5, 0), (server.Get<int>("PSilver", id), server.Get<int>("PGold", id), server.Get<int>("PTheme", id)));
			var inventory = server.Get<InventoryData>("PInv", id);
			Assert.Equal((99, 99, 0), (Amount(inventory, "FD0001"), Amount(inventory, "FD0056"), Amount(inventory, "FD0002")));
		}

		[Fact]
		public void SellItemsForTheirSellPrice()
		{
			string id = OnFarm(server, "shop-sell", "shop", items: new[] { ("FD0056", 5), ("PT0001", 3) });
			Do("click shopSellButton");
			Pick("01Cookies 00");
			Assert.Contains("How many Cookies S do you want to sell?", Screen());
			Do("set shopAmountSlider UISlider.value 1");
			Assert.Equal("x Max", AnimateShopPanel.Instance.shopAmountLabel.text);
			Confirm("shopOKButton");
			Do("click shopItemButton");
			Pick("D_PT0001");
			Confirm("shopOKButton");

			// Five cookies at 12 silver and one PT0001 at 100 add 160, so 20000 + 60 + 100 =
			// 20160; the potion sale was confirmed without moving the slider and sold one of
			// three.
			Assert.Equal(20000 + 5 * 12 + 100, server.Get<int>("PSilver", id));
			var inventory = server.Get<InventoryData>("PInv", id);
			Assert.Equal((0, 2), (Amount(inventory, "FD0056"), Amount(inventory, "PT0001")));
			Assert.Equal((20160, 2), (Data.silver, Amount(Data.inventoryData, "PT0001")));
			// The sold-out cookie slot is gone from the player's grid.
			Assert.Null(SlotAmount(AnimateShopPanel.Instance.shopFoodPlayerGridParent, "01Cookies 00"));
			Assert.Equal("2", SlotAmount(AnimateShopPanel.Instance.shopItemPlayerGridParent, "D_PT0001"));
		}

		[Fact]
		public void ExchangeGoldForSilverWithEachPack()
		{
			string id = OnFarm(server, "shop-exchange", "getCoin");
			Do("click getSilverButton");
			// Every pack in the exchange list is bought once, and its prompt must quote the pack's
			// own gold price and its silver with thousands grouped ({0:n0}).
			foreach (string pack in CashItemLocalData.Instance.getSilver)
			{
				Pick(pack);
				CashItemData data = CashItemLocalData.Instance.GetLocalData(pack);
				Assert.Contains("exchange " + data.buyPriceGold + " gold for " + string.Format("{0:n0}", data.getPriceSilver) + " silver", Screen());
				Confirm("getCoinOKButton");
			}
			// All packs together cost 160 gold and give 18,500 silver: 500 − 160 = 340 and 20000 +
			// 18500 = 38500.
			Assert.Equal((500 - 160, 20000 + 18500), (server.Get<int>("PGold", id), server.Get<int>("PSilver", id)));
			Assert.Equal((340, 38500), (Data.gold, Data.silver));
		}

		/// <summary>A purchase as Google would report it for the gold pack, with a signature nobody's key made.</summary>
		static GooglePurchase Purchase(string pack, string token)
		{
			CashItemData data = CashItemLocalData.Instance.GetLocalData(pack);
			// productId is the pack's product id in lower case, and developerPayload is the base64
			// of the product id, show name and local data name joined, so the purchase names the
			// pack the way the game's own purchase would.
			string json = Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object> { { "orderId", "order-" + token },
				{ "productId", data.productID.ToLower() }, { "purchaseTime", 1 }, { "purchaseState", 0 }, { "purchaseToken", token },
				{ "developerPayload", HelperClass.EncodeTo64(data.productID + data.showName + data.itemLocalDataName) } });
			var purchase = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(json);
			// originalJson holds the exact serialized text, which is what a signature covers; the
			// signature is 256 bytes that no key produced.
			purchase["originalJson"] = json;
			purchase["signature"] = Convert.ToBase64String(new byte[256]);
			return new GooglePurchase(purchase);
		}

		[Fact]
		public void BuyingGoldIsUnpaidAndAReportedPurchaseIsRefusedWithoutAValidSignature()
		{
			string id = OnFarm(server, "shop-gold", "getCoin");
			Pick("GG0001");
			// Picking the gold pack starts one purchase flow; the count falling back to 0 shows
			// that the store answered with no purchase and nothing was paid.
			Assert.Equal(1, InAppBillingEventListener.Instance.processingIABPurchaseEventCount);
			RunUntil(() => InAppBillingEventListener.Instance.processingIABPurchaseEventCount == 0, 10, "the store's answer");

			GoogleIAB.reportPurchaseForTest(Purchase("GG0002", "token-a"));
			// The reported purchase is kept in PlayerPrefs under the player's id plus "IAB" until
			// the server answers; the key is gone after the refusal, gold stays 500 and no
			// IABHistory entry exists for its token.
			string kept = Data.id + "IAB";
			Assert.True(PlayerPrefs.HasKey(kept));
			RunUntil(() => PlayerLocalData.Instance.isFinishRPC, 15, "the server's answer");
			Assert.False(PlayerPrefs.HasKey(kept));
			Assert.Equal((500, 500), (server.Get<int>("PGold", id), Data.gold));
			Assert.False(server.Has("IABHistory", "token-a"));
		}

		[Fact]
		public void APendingPurchaseIsSentAtTheNextLoginAndRefused()
		{
			string id = OnFarm(server, "shop-pending", "getCoin");
			GoogleIAB.reportPurchaseForTest(Purchase("GG0004", "token-b"));
			string kept = Data.id + "IAB";
			// The game is started again before the server answers, so the purchase is still kept
			// when the client comes back.
			Start(server, "shop-pending");
			Assert.True(PlayerPrefs.HasKey(kept));

			// The player comes back as a guest on his own; the kept purchase is sent once the farm starts.
			RunUntil(() => Application.loadedLevelName == "Farm", 30, "the farm");
			// The wait compares list references, so it ends when the client assigns a new receipt
			// list after the server's answer.
			List<string> before = PlayerLocalData.Instance.iabProcessedReceipt;
			RunUntil(() => PlayerLocalData.Instance.iabProcessedReceipt != before, 15, "the server's answer");

			Assert.Empty(PlayerLocalData.Instance.iabProcessedReceipt);
			// The refused token is moved to the key ending in "UnProcessed".
			Assert.Contains("token-b", PlayerPrefs.GetString(kept + "UnProcessed"));
			Assert.Equal((500, 500), (server.Get<int>("PGold", id), Data.gold));
			Assert.False(server.Has("IABHistory", "token-b"));
		}

		[Fact]
		public void BuyThemesWithSilverAndGoldAndMoveBackHome()
		{
			string id = OnFarm(server, "shop-theme", "theme");
			// TM0002 costs silver and TM0005 gold; TM0001 is already owned, so it is only set.
			foreach (string theme in new[] { "TM0002", "TM0005", "TM0001" })
			{
				Pick(theme);
				Do(theme == "TM0001" ? "click themeSetOKButton" : "click themeBuyOKButton");
				// The wait needs both the server's answer and a current theme id that matches the
				// local data of this theme.
				RunUntil(() => PlayerLocalData.Instance.isFinishRPC && Data.currentThemeID == ThemeLocalData.Instance.GetLocalData(theme).themeID, 15, theme);
				// The farm changes theme behind the closing walls.
				RunUntil(() => PlayerPrefs.GetString("CurrentThemeID") == theme, 10, "the farm in " + theme);
				Assert.Equal(ThemeLocalData.Instance.GetLocalData(theme).fogColor, RenderSettings.fogColor);
			}
			ThemeData gold = ThemeLocalData.Instance.GetLocalData("TM0005");
			Assert.Equal(0, server.Get<int>("PTheme", id));
			// Setting TM0001 last brings the current theme back to 0, and the owned themes are 0
			// plus the two bought; 20000 − 3000 = 17000 shows what the silver theme cost.
			Assert.Equal(new[] { 0, 1, 4 }, server.Get<int[]>("PThemeInv", id));
			Assert.Equal((20000 - 3000, 500 - gold.buyPriceGold), (server.Get<int>("PSilver", id), server.Get<int>("PGold", id)));
			Assert.Equal((17000, 500 - gold.buyPriceGold), (Data.silver, Data.gold));
		}
	}
}
