/*
 * Click handler for the shop's buy and sell tabs. It finds which grid the shop panel is showing
 * and recolours the two tab buttons so the chosen one is highlighted. It then swaps between the
 * player's own grid and the shop's stock grid for the visible category (food or item), re-lays out
 * the newly shown grid, and stores the mode in AnimateShopPanel.Instance.isBuying.
 * ShopConfrimButtonClick later reads that flag to decide whether a confirmation buys or sells.
 */
using UnityEngine;

public class SelectTypeBuySellButtonClick : MonoBehaviour {

	/// <summary>
	/// True on the buy tab's instance, false on the sell tab's; it picks which branch OnClick runs.
	/// </summary>
	public bool isBuy;

	void OnClick ()
	{
		if (isBuy)
		{
			// This swap runs only while the player's food grid is visible. If the shop's food grid
			// is already showing, nothing is recoloured, though isBuying is still set below.
			if (AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject.activeSelf)
			{
				// Names are matched as substrings, so any child sprite whose name contains
				// "Background" gets the highlight blue (0, about 0.59, about 0.71), and any
				// containing "stroke" gets opaque white.
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopBuyButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(0.0f,150.0f/255.0f,180.0f/255.0f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				// The other tab is greyed out: a 50% grey background and a stroke with alpha 0,
				// which leaves it invisible.
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopSellButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(0.5f,0.5f,0.5f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,0.0f);
					}
				}
				// The hide and show touch only food grids, so the item check below still sees the
				// item grids as they were before this click.
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject,false);
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject,true);
				// Reposition lays out the children of the newly active grid. Recenter runs after
				// it so that centring uses the new positions.
				AnimateShopPanel.Instance.shopFoodGirdParent.GetComponent<UIGrid>().Reposition();
				AnimateShopPanel.Instance.shopFoodGirdParent.GetComponent<UICenterOnChild>().Recenter();
			}
			// This is the same swap for the item category; at most one of these two blocks applies
			// when only one category grid is visible.
			if (AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject.activeSelf)
			{
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopBuyButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(0.0f,150.0f/255.0f,180.0f/255.0f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopSellButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(0.5f,0.5f,0.5f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,0.0f);
					}
				}
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject,false);
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject,true);
				AnimateShopPanel.Instance.shopItemGirdParent.GetComponent<UIGrid>().Reposition();
				AnimateShopPanel.Instance.shopItemGirdParent.GetComponent<UICenterOnChild>().Recenter();
			}
			// Set even when neither block ran, so the flag always follows the last tab clicked.
			AnimateShopPanel.Instance.isBuying = true;
		} else {
			// The sell side mirrors the buy side. It runs only while a shop stock grid is visible
			// and swaps it for the player's matching grid.
			if (AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject.activeSelf)
			{
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopSellButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						// The sell tab's highlight is a dark red: 154/255, about 0.60, on the red
						// channel only.
						foreColor.color = new Color(154.0f/255.0f,0.0f,0.0f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopBuyButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(0.5f,0.5f,0.5f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,0.0f);
					}
				}
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject,false);
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject,true);
				AnimateShopPanel.Instance.shopFoodPlayerGridParent.GetComponent<UIGrid>().Reposition();
				AnimateShopPanel.Instance.shopFoodPlayerGridParent.GetComponent<UICenterOnChild>().Recenter();
			}
			if (AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject.activeSelf)
			{
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopSellButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(154.0f/255.0f,0.0f,0.0f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				foreach(UISprite foreColor in AnimateShopPanel.Instance.shopBuyButton.GetComponentsInChildren<UISprite>())
				{
					if (foreColor.name.Contains("Background"))
					{
						foreColor.color = new Color(0.5f,0.5f,0.5f,1.0f);
					}
					if (foreColor.name.Contains("stroke"))
					{
						foreColor.color = new Color(1.0f,1.0f,1.0f,0.0f);
					}
				}
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject,false);
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject,true);
				AnimateShopPanel.Instance.shopItemPlayerGridParent.GetComponent<UIGrid>().Reposition();
				AnimateShopPanel.Instance.shopItemPlayerGridParent.GetComponent<UICenterOnChild>().Recenter();
			}
			// With isBuying false, the confirm handler takes the player's grids as the source of
			// the item being sold.
			AnimateShopPanel.Instance.isBuying = false;
		}
	}
}
