// The farm's shop panels and buttons: the item shop (buy and sell), the get-coin panel (gold packs, gold for silver)
// and the home theme panel, each opened from the main menu.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmShop()
		{
			GameObject menu = GameObject.Find("mainMenuUI");

			// A panel named like its FarmReference field, a main-menu button that opens it and a button back.
			T Panel<T>(string name, bool shown) where T : Component
			{
				GameObject panel = Obj(name);
				panel.SetActive(shown);
				Switch(name.Replace("UI", "MenuButton"), menu.transform, menu, panel);
				Switch(name.Replace("UI", "BackButton"), panel.transform, panel, menu);
				return panel.AddComponent<T>();
			}
			// A slot prefab: its reference (sprites and labels blank children of each slot) and the tap script.
			GameObject Slot<T>(string name) where T : Component
			{
				GameObject slot = Engine.MakePrefab(new GameObject(name) { isPlaceholder = true });
				slot.AddComponent<T>();
				slot.AddComponent<ManageScaleButton>();
				return slot;
			}

			// Item shop: starts shown, its Start fills the carousels and closes it. Food or potions, buy or sell.
			AnimateShopPanel shop = Panel<AnimateShopPanel>("shopUI", true);
			Transform s = shop.transform;
			shop.shopFoodGirdParent = Carousel("shopFoodGirdView", "shopFoodGirdParent", s).transform;
			shop.shopItemGirdParent = Carousel("shopItemGirdView", "shopItemGirdParent", s).transform;
			shop.shopFoodPlayerGridParent = Carousel("shopFoodPlayerGridView", "shopFoodPlayerGridParent", s).transform;
			shop.shopItemPlayerGridParent = Carousel("shopItemPlayerGridView", "shopItemPlayerGridParent", s).transform;
			shop.itemButtonPrefab = Slot<ItemButtonReference>("shopItemButtonPrefab");
			ListArrows("shop", s, b => b.isShopPanel = true);
			shop.shopFoodButton = Button<SelectTypeItemButtonClick>("shopFoodButton", s, b => b.isFood = true).gameObject;
			shop.shopItemButton = Button<SelectTypeItemButtonClick>("shopItemButton", s, b => b.isFood = false).gameObject;
			shop.shopBuyButton = Button<SelectTypeBuySellButtonClick>("shopBuyButton", s, b => b.isBuy = true).gameObject;
			shop.shopSellButton = Button<SelectTypeBuySellButtonClick>("shopSellButton", s, b => b.isBuy = false).gameObject;
			shop.showInfoBalloonPanel = Obj("shopInfoBalloon", s);
			shop.showInfoBalloonLabel = Label("shopInfoLabel", shop.showInfoBalloonPanel.transform);
			// The amount pop-up: the slider's six steps (1, 5, 10, 15, 20, max) call OnSliderChange.
			shop.confirmPanel = Confirm<ShopConfrimButtonClick>("shop", s, b => b.isOKButton = true);
			Transform c = shop.confirmPanel.transform;
			shop.confirmMsgLabel = Label("shopConfirmLabel", c);
			shop.confirmButtonLabel = Label("shopConfirmButtonLabel", c);
			shop.shopAmountLabel = Label("shopAmountLabel", c);
			shop.shopPriceLabel = Label("shopPriceLabel", c);
			shop.shopAmountSlider = Obj("shopAmountSlider", c).AddComponent<UISlider>();
			shop.shopAmountSlider.numberOfSteps = 6;
			EventDelegate.Add(shop.shopAmountSlider.onChange, shop.OnSliderChange);

			// Get-coin panel: starts shown like the shop. Gold packs (real money) and silver packs (for gold).
			AnimateGetCoinPanel coin = Panel<AnimateGetCoinPanel>("getCoinUI", true);
			Transform g = coin.transform;
			coin.getGoldGridParent = Carousel("getGoldGridView", "getGoldGridParent", g).transform;
			coin.getSilverGridParent = Carousel("getSilverGridView", "getSilverGridParent", g).transform;
			coin.buttonPrefab = Slot<ItemButtonReference>("coinButtonPrefab");
			ListArrows("getCoin", g, b => b.isGetCoinPanel = true);
			coin.getGoldButton = Button<SelectTypeGetCoinButtonClick>("getGoldButton", g, b => b.isGetGold = true).gameObject;
			coin.getSilverButton = Button<SelectTypeGetCoinButtonClick>("getSilverButton", g, b => b.isGetGold = false).gameObject;
			coin.confirmPanel = Confirm<GetCoinConfrimButtonClick>("getCoin", g, b => b.isOKButton = true);
			coin.confirmTextLabel = Label("getCoinConfirmLabel", coin.confirmPanel.transform);
			coin.EventInfoObj = Obj("saleEventInfo", g);
			coin.EventNameLabel = Label("saleEventName", coin.EventInfoObj.transform);
			coin.EventRemainingTimeLabel = Label("saleEventTimeLeft", coin.EventInfoObj.transform);
			coin.EventDescriptionLabel = Label("saleEventDescription", coin.EventInfoObj.transform);

			// Theme panel: starts closed, builds a button per theme each time it opens. Set, buy, or a locked one.
			AnimateThemePanel theme = Panel<AnimateThemePanel>("themeUI", false);
			Transform t = theme.transform;
			theme.themeGridParent = Carousel("themeGridView", "themeGridParent", t).transform;
			theme.themeButtonPrefab = Slot<ThemeButtonReference>("themeButtonPrefab");
			// The price goes with the lock the panel hides on a theme the player has.
			ThemeButtonReference themeSlot = theme.themeButtonPrefab.GetComponent<ThemeButtonReference>();
			themeSlot.themeUnlockLabel.transform.parent = themeSlot.lockParent.transform;
			ListArrows("theme", t, b => b.isThemePanel = true);
			theme.showInfoBalloonPanel = Obj("themeInfoBalloon", t);
			theme.showInfoBalloonLabel = Label("themeInfoLabel", theme.showInfoBalloonPanel.transform);
			theme.confirmPanel = Hidden("themeConfirmPanel", t);
			Transform tc = theme.confirmPanel.transform;
			theme.confirmTextLabel = Label("themeConfirmLabel", tc);
			theme.setConfirmButtonGroup = Confirm<ThemeConfirmButtonClick>("themeSet", tc, b => b.isOKButton = true);
			theme.buyConfirmButtonGroup = Confirm<ThemeConfirmButtonClick>("themeBuy", tc, b => { b.isOKButton = true; b.isBuy = true; });
			theme.okOnlyButtonGroup = Obj("themeLockedGroup", tc);
			Button<ThemeConfirmButtonClick>("themeLockedOKButton", theme.okOnlyButtonGroup.transform, b => b.isOKButton = false);
		}
	}
}
