/*
 * Confirms a purchase in the get-coin panel. It reads the item ID from whichever list is visible,
 * gold or silver. Cash items are bought through AnimateGetCoinPanel.BuyCash; other items trade
 * gold for silver through BuySliver.
 */
using UnityEngine;

public class GetCoinConfrimButtonClick : MonoBehaviour {
	public bool isOKButton;
	
	void OnClick()
	{
		if(isOKButton)
		{	
			NGUITools.SetActiveSelf(AnimateGetCoinPanel.Instance.confirmPanel,false);
			CashItemData Item = null;
			// The gold list is used when its parent is active; otherwise the silver list is used.
			if(AnimateGetCoinPanel.Instance.centerOnChildGetGold.transform.parent.gameObject.activeSelf)
			{
				Item = CashItemLocalData.Instance.GetLocalData(AnimateGetCoinPanel.Instance.centerOnChildGetGold.centeredObject.GetComponent<ItemButtonReference>().itemID);
			}
			else
			{
				Item = CashItemLocalData.Instance.GetLocalData(AnimateGetCoinPanel.Instance.centerOnChildGetSilver.centeredObject.GetComponent<ItemButtonReference>().itemID);
			}
			
			// itemType 0 is a cash item. Any other type is paid in gold, so gold is checked
			// against buyPriceGold first.
			if((int)Item.itemType ==0)
			{
				//Buy CashItem
				AnimateGetCoinPanel.Instance.BuyCash(Item);				
			}
			else
			{
				if(PlayerLocalData.Instance.data.gold<Item.buyPriceGold)
				{
					FarmManager.Instance.showWarningUI("Not enought gold to exchange.");
				}
				else
				{
					PlayerLocalData.Instance.BuySliver(Item);
				}
			}
		}
		else
		{
			NGUITools.SetActiveSelf(AnimateGetCoinPanel.Instance.confirmPanel,false);
		}
		
	}
}
