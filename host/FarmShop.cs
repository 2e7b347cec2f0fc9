// The farm's shop panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmShop()
		{
			// Stand-in (care branch) until the shop area lands: the panels the care jobs look at, closed.
			GameObject shopUI = Obj("shopUI");
			AnimateShopPanel shop = shopUI.AddComponent<AnimateShopPanel>();
			Transform Grid(string name) { GameObject v = Obj(name + "View", shopUI.transform); v.AddComponent<UIScrollView>(); GameObject g = Obj(name, v.transform); g.AddComponent<UIGrid>(); g.AddComponent<UICenterOnChild>(); return g.transform; }
			shop.shopFoodGirdParent = Grid("shopFoodGirdParent");
			shop.shopItemGirdParent = Grid("shopItemGirdParent");
			shop.shopFoodPlayerGridParent = Grid("shopFoodPlayerGridParent");
			shop.shopItemPlayerGridParent = Grid("shopItemPlayerGridParent");
			Obj("themeUI").SetActive(false);
			Obj("getCoinUI").SetActive(false);
		}
	}
}
