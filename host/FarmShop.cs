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
				ChangeUIButtonClick open = Obj(name.Replace("UI", "MenuButton"), menu.transform).AddComponent<ChangeUIButtonClick>();
				open.hideUI = menu;
				open.showUI = panel;
				ChangeUIButtonClick back = Obj(name.Replace("UI", "BackButton"), panel.transform).AddComponent<ChangeUIButtonClick>();
				back.hideUI = panel;
				back.showUI = menu;
				return panel.AddComponent<T>();
			}
			// A carousel: a scroll view holding the grid that lays out and centres the slots.
			Transform Carousel(string grid, Transform parent)
			{
				GameObject view = Obj(grid.Replace("Parent", "View"), parent);
				view.AddComponent<UIScrollView>();
				GameObject slots = Obj(grid, view.transform);
				slots.AddComponent<UIGrid>();
				slots.AddComponent<UICenterOnChild>();
				return slots.transform;
			}
			// A slot prefab: its reference (sprites and labels blank children of each slot) and the tap script.
			GameObject Slot<T>(string name) where T : Component
			{
				GameObject slot = Engine.MakePrefab(new GameObject(name) { isPlaceholder = true });
				slot.AddComponent<T>();
				slot.AddComponent<ManageScaleButton>();
				return slot;
			}
			// A pop-up (or button group), closed, with an OK and a cancel button.
			GameObject Confirm<T>(string name, Transform parent, System.Action<T> ok) where T : Component
			{
				GameObject panel = Obj(name + "ConfirmPanel", parent);
				panel.SetActive(false);
				ok(Obj(name + "OKButton", panel.transform).AddComponent<T>());
				Obj(name + "CancelButton", panel.transform).AddComponent<T>();
				return panel;
			}
			UILabel Label(string name, Transform parent) { return Obj(name, parent).AddComponent<UILabel>(); }
			GameObject Button<T>(string name, Transform parent, System.Action<T> set) where T : Component
			{
				GameObject button = Obj(name, parent);
				set(button.AddComponent<T>());
				return button;
			}

			// Item shop: starts shown, its Start fills the carousels and closes it. Food or potions, buy or sell.
			AnimateShopPanel shop = Panel<AnimateShopPanel>("shopUI", true);
			Transform s = shop.transform;
			shop.shopFoodGirdParent = Carousel("shopFoodGirdParent", s);
			shop.shopItemGirdParent = Carousel("shopItemGirdParent", s);
			shop.shopFoodPlayerGridParent = Carousel("shopFoodPlayerGridParent", s);
			shop.shopItemPlayerGridParent = Carousel("shopItemPlayerGridParent", s);
			shop.itemButtonPrefab = Slot<ItemButtonReference>("shopItemButtonPrefab");
			shop.shopFoodButton = Button<SelectTypeItemButtonClick>("shopFoodButton", s, b => b.isFood = true);
			shop.shopItemButton = Button<SelectTypeItemButtonClick>("shopItemButton", s, b => b.isFood = false);
			shop.shopBuyButton = Button<SelectTypeBuySellButtonClick>("shopBuyButton", s, b => b.isBuy = true);
			shop.shopSellButton = Button<SelectTypeBuySellButtonClick>("shopSellButton", s, b => b.isBuy = false);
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
			coin.getGoldGridParent = Carousel("getGoldGridParent", g);
			coin.getSilverGridParent = Carousel("getSilverGridParent", g);
			coin.buttonPrefab = Slot<ItemButtonReference>("coinButtonPrefab");
			coin.getGoldButton = Button<SelectTypeGetCoinButtonClick>("getGoldButton", g, b => b.isGetGold = true);
			coin.getSilverButton = Button<SelectTypeGetCoinButtonClick>("getSilverButton", g, b => b.isGetGold = false);
			coin.confirmPanel = Confirm<GetCoinConfrimButtonClick>("getCoin", g, b => b.isOKButton = true);
			coin.confirmTextLabel = Label("getCoinConfirmLabel", coin.confirmPanel.transform);
			coin.EventInfoObj = Obj("saleEventInfo", g);
			coin.EventNameLabel = Label("saleEventName", coin.EventInfoObj.transform);
			coin.EventRemainingTimeLabel = Label("saleEventTimeLeft", coin.EventInfoObj.transform);

			// Theme panel: starts closed, builds a button per theme each time it opens. Set, buy, or a locked one.
			AnimateThemePanel theme = Panel<AnimateThemePanel>("themeUI", false);
			Transform t = theme.transform;
			theme.themeGridParent = Carousel("themeGridParent", t);
			theme.themeButtonPrefab = Slot<ThemeButtonReference>("themeButtonPrefab");
			theme.showInfoBalloonPanel = Obj("themeInfoBalloon", t);
			theme.showInfoBalloonLabel = Label("themeInfoLabel", theme.showInfoBalloonPanel.transform);
			theme.confirmPanel = Obj("themeConfirmPanel", t);
			theme.confirmPanel.SetActive(false);
			Transform tc = theme.confirmPanel.transform;
			theme.confirmTextLabel = Label("themeConfirmLabel", tc);
			theme.setConfirmButtonGroup = Confirm<ThemeConfirmButtonClick>("themeSet", tc, b => b.isOKButton = true);
			theme.buyConfirmButtonGroup = Confirm<ThemeConfirmButtonClick>("themeBuy", tc, b => { b.isOKButton = true; b.isBuy = true; });
			theme.okOnlyButtonGroup = Obj("themeLockedGroup", tc);
			Button<ThemeConfirmButtonClick>("themeLockedOKButton", theme.okOnlyButtonGroup.transform, b => b.isOKButton = false);
		}
	}
}
