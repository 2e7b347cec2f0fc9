/*
 * Handles the OK and cancel buttons of the shop's confirmation panel. Both close the panel. On OK,
 * the handler reads isBuying and isFood, set by the tab handlers, to choose the centred grid
 * entry. It looks that entry up as ItemData and checks it against the player's inventory and
 * currency. Each failed check shows one warning through FarmManager; otherwise
 * PlayerLocalData.ShopItem gets the mode, the item and AnimateShopPanel.Instance.itemAmount.
 */
using UnityEngine;

public class ShopConfrimButtonClick : MonoBehaviour {

	/// <summary>
	/// True on the OK button's instance; false makes the click only close the panel.
	/// </summary>
	public bool isOKButton;

	void OnClick ()
	{
		if (isOKButton)
		{
			// The panel closes before validation, so any warning appears with the confirmation
			// already gone.
			NGUITools.SetActive(AnimateShopPanel.Instance.confirmPanel,false);
			if (AnimateShopPanel.Instance.isBuying)
			{
				if (AnimateShopPanel.Instance.isFood)
				{
					// The item being bought is the shop food grid's centred child, resolved
					// through its ItemButtonReference.itemID.
					ItemData tempDataItem = ItemLocalData.Instance.GetLocalData(AnimateShopPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>().itemID);
					// FindIndex returns the first stack whose targetID contains the item's
					// itemLocalDataName as a substring, or -1 if no stack matches.
					int tempItemFindID = PlayerLocalData.Instance.data.inventoryData.food.FindIndex(delegate(StackStorage x) {return x.targetID.Contains(tempDataItem.itemLocalDataName); });
					if (tempItemFindID != -1)
					{
						// A stack of 99 or more blocks the purchase.
						if (PlayerLocalData.Instance.data.inventoryData.food[tempItemFindID].amount >= 99)
						{
							FarmManager.Instance.showWarningUI("You already have a maximum number of " + tempDataItem.showName + ".");
						} else {
							// Silver is compared with buyPriceSilver as stored; itemAmount is not
							// applied here and goes to ShopItem separately.
							if (PlayerLocalData.Instance.data.silver < tempDataItem.buyPriceSilver)
							{
								FarmManager.Instance.showWarningUI("You don't have enough silver.");
							} else {
								// Gold is checked only after silver passes, so the player sees at
								// most one warning per click.
								if (PlayerLocalData.Instance.data.gold < tempDataItem.buyPriceGold)
								{
									FarmManager.Instance.showWarningUI("You don't have enough gold.");
								} else {
									PlayerLocalData.Instance.ShopItem(AnimateShopPanel.Instance.isBuying,tempDataItem,AnimateShopPanel.Instance.itemAmount);
								}
							}
						}
					} else {
						// When the item isn't owned yet, the call goes straight to ShopItem,
						// without the cap or currency checks above.
						PlayerLocalData.Instance.ShopItem(AnimateShopPanel.Instance.isBuying,tempDataItem,AnimateShopPanel.Instance.itemAmount);
					}
				} else {
					// Same flow for the item category, using centerOnChildItem and the inventory's
					// item list.
					ItemData tempDataItem = ItemLocalData.Instance.GetLocalData(AnimateShopPanel.Instance.centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>().itemID);
					int tempItemFindID = PlayerLocalData.Instance.data.inventoryData.item.FindIndex(delegate(StackStorage x) {return x.targetID.Contains(tempDataItem.itemLocalDataName); });
					if (tempItemFindID != -1)
					{
						if (PlayerLocalData.Instance.data.inventoryData.item[tempItemFindID].amount >= 99)
						{
							FarmManager.Instance.showWarningUI("You already have a maximum number of " + tempDataItem.showName + ".");
						} else {
							if (PlayerLocalData.Instance.data.silver < tempDataItem.buyPriceSilver)
							{
								FarmManager.Instance.showWarningUI("You don't have enough silver.");
							} else {
								if (PlayerLocalData.Instance.data.gold < tempDataItem.buyPriceGold)
								{
									FarmManager.Instance.showWarningUI("You don't have enough gold.");
								} else {
									PlayerLocalData.Instance.ShopItem(AnimateShopPanel.Instance.isBuying,tempDataItem,AnimateShopPanel.Instance.itemAmount);
								}
							}
						}
					} else {
						PlayerLocalData.Instance.ShopItem(AnimateShopPanel.Instance.isBuying,tempDataItem,AnimateShopPanel.Instance.itemAmount);
					}
				}
			} else {
				if (AnimateShopPanel.Instance.isFood)
				{
					// When selling, the subject is the centred entry of the player's food grid,
					// not the shop's.
					ItemData tempDataItem = ItemLocalData.Instance.GetLocalData(AnimateShopPanel.Instance.centerOnChildPlayerFood.centeredObject.GetComponent<ItemButtonReference>().itemID);
					int tempItemFindID = PlayerLocalData.Instance.data.inventoryData.food.FindIndex(delegate(StackStorage x) {return x.targetID.Contains(tempDataItem.itemLocalDataName); });
					if (tempItemFindID != -1)
					{
						// The stack must hold at least itemAmount; for example, owning 3 and
						// selling 5 gives a warning.
						if (PlayerLocalData.Instance.data.inventoryData.food[tempItemFindID].amount < AnimateShopPanel.Instance.itemAmount)
						{
							FarmManager.Instance.showWarningUI("You don't have enough item for sell.");
						} else {
							PlayerLocalData.Instance.ShopItem(AnimateShopPanel.Instance.isBuying,tempDataItem,AnimateShopPanel.Instance.itemAmount);
						}
					} else {
						// No matching stack means there is nothing to sell, so ShopItem is not
						// called.
						FarmManager.Instance.showWarningUI("You don't have item to sell.");
					}
				
				} else {
					// Same sell checks against the player's item grid and the inventory's item
					// list.
					ItemData tempDataItem = ItemLocalData.Instance.GetLocalData(AnimateShopPanel.Instance.centerOnChildPlayerItem.centeredObject.GetComponent<ItemButtonReference>().itemID);
					int tempItemFindID = PlayerLocalData.Instance.data.inventoryData.item.FindIndex(delegate(StackStorage x) {return x.targetID.Contains(tempDataItem.itemLocalDataName); });
					if (tempItemFindID != -1)
					{
						if (PlayerLocalData.Instance.data.inventoryData.item[tempItemFindID].amount < AnimateShopPanel.Instance.itemAmount)
						{
							FarmManager.Instance.showWarningUI("You don't have enough item for sell.");
						} else {
							PlayerLocalData.Instance.ShopItem(AnimateShopPanel.Instance.isBuying,tempDataItem,AnimateShopPanel.Instance.itemAmount);
						}
					} else {
						FarmManager.Instance.showWarningUI("You don't have item to sell.");
					}
				}
				
			}
		} else {
			// Cancel closes the panel and changes no data.
			NGUITools.SetActive(AnimateShopPanel.Instance.confirmPanel,false);
		}
	}
	
}
