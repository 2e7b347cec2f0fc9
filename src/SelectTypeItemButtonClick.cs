/*
 * Click handler for the food and item tabs, used by two panels. With isItemUI set, it switches the
 * item panel's food and item grids unconditionally. Otherwise it switches the shop panel's
 * category while keeping the current buy or sell side: shop stock grids swap with each other, and
 * the player's grids swap with each other. Either way it first hides the panel's info balloon. In
 * shop mode it stores the category in AnimateShopPanel.Instance.isFood, which the confirm handler
 * uses to pick the centred entry and the inventory list.
 */
using UnityEngine;

public class SelectTypeItemButtonClick :  MonoBehaviour {

	/// <summary>
	/// True targets AnimateItemPanel; false targets AnimateShopPanel.
	/// </summary>
	public bool isItemUI;
	/// <summary>
	/// True on the food tab's instance, false on the item tab's.
	/// </summary>
	public bool isFood;

	void OnClick ()
	{
		if (isItemUI)
		{
			// The balloon closes on every click, even when the chosen tab is already showing.
			NGUITools.SetActiveSelf(AnimateItemPanel.Instance.showInfoBalloonPanel,false);
			if (isFood)
			{
				// The active tab gets a background alpha of 160/255 and an opaque white label; the
				// inactive one gets 89/255 and 92/255.
				foreach(UIWidget foreColor in AnimateItemPanel.Instance.foodButton.GetComponentsInChildren<UIWidget>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
					}
					if (foreColor.name.Contains("Label"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				foreach(UIWidget foreColor in AnimateItemPanel.Instance.itemButton.GetComponentsInChildren<UIWidget>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
					}
					if (foreColor.name.Contains("Label"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
					}
				}
				// In the item panel, the grids are swapped without checking what is visible, so
				// repeat clicks simply re-show the same grid.
				NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject,false);
				NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject,true);
				// Reposition lays out the shown grid, and Recenter then centres on a child using
				// that layout.
				AnimateItemPanel.Instance.foodGridParent.GetComponent<UIGrid>().Reposition();
				AnimateItemPanel.Instance.foodGridParent.GetComponent<UICenterOnChild>().Recenter();
			} else {
				foreach(UIWidget foreColor in AnimateItemPanel.Instance.foodButton.GetComponentsInChildren<UIWidget>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
					}
					if (foreColor.name.Contains("Label"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
					}
				}
				foreach(UIWidget foreColor in AnimateItemPanel.Instance.itemButton.GetComponentsInChildren<UIWidget>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
					}
					if (foreColor.name.Contains("Label"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject,false);
				NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject,true);
				AnimateItemPanel.Instance.itemGridParent.GetComponent<UIGrid>().Reposition();
				AnimateItemPanel.Instance.itemGridParent.GetComponent<UICenterOnChild>().Recenter();
			}
		} else {
			// The shop mode closes the shop panel's own balloon, which is a separate object from
			// the item panel's.
			NGUITools.SetActiveSelf(AnimateShopPanel.Instance.showInfoBalloonPanel,false);
			if (isFood)
			{
				// Buy side: the switch happens only if the shop's item grid is showing, and then
				// it moves to the shop's food grid.
				if (AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject.activeSelf)
				{
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopFoodButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
						}
					}
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopItemButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
						}
					}
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject,false);
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject,true);
					AnimateShopPanel.Instance.shopFoodGirdParent.GetComponent<UIGrid>().Reposition();
					AnimateShopPanel.Instance.shopFoodGirdParent.GetComponent<UICenterOnChild>().Recenter();
				}
				// Sell side: the player's item grid is swapped for the player's food grid, so the
				// sell view stays on the player's inventory.
				if (AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject.activeSelf)
				{
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopFoodButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
						}
					}
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopItemButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
						}
					}
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject,false);
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject,true);
					AnimateShopPanel.Instance.shopFoodPlayerGridParent.GetComponent<UIGrid>().Reposition();
					AnimateShopPanel.Instance.shopFoodPlayerGridParent.GetComponent<UICenterOnChild>().Recenter();
				}
				// Set even when neither grid was swapped, for example when food was already
				// showing.
				AnimateShopPanel.Instance.isFood = true;
			} else {
				// This mirrors the food case: the shop's food stock grid gives way to the shop's
				// item grid.
				if (AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject.activeSelf)
				{
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopItemButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
						}
					}
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopFoodButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
						}
					}
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject,false);
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject,true);
					AnimateShopPanel.Instance.shopItemGirdParent.GetComponent<UIGrid>().Reposition();
					AnimateShopPanel.Instance.shopItemGirdParent.GetComponent<UICenterOnChild>().Recenter();
				}
				// This mirrors the sell side: the player's food grid gives way to the player's
				// item grid.
				if (AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject.activeSelf)
				{
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopItemButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
						}
					}
					foreach(UIWidget foreColor in AnimateShopPanel.Instance.shopFoodButton.GetComponentsInChildren<UIWidget>())
					{
						if (foreColor.name.Contains("Background"))
						{
							foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
						}
						if (foreColor.name.Contains("Label"))
						{
							foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
						}
					}
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject,false);
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject,true);
					AnimateShopPanel.Instance.shopItemPlayerGridParent.GetComponent<UIGrid>().Reposition();
					AnimateShopPanel.Instance.shopItemPlayerGridParent.GetComponent<UICenterOnChild>().Recenter();
				}
				// With isFood false, the confirm handler reads centerOnChildItem or
				// centerOnChildPlayerItem and the inventory's item list.
				AnimateShopPanel.Instance.isFood = false;
			}
		}
	}
}
