// The farm's care panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmCare()
		{
			// Stand-in (shop branch) until the care area lands: the monster info's hearts and skill slots that the farm
			// walks, the item panel that the shop's answer refreshes (its Start fills it and closes it), training closed.
			Transform hearts = Obj("heartGroup").transform, skills = Obj("skillGroup").transform;
			for (int i = 0; i < 10; i++) Obj("heart" + i, hearts).AddComponent<UISprite>();
			for (int i = 0; i < 24; i++) Obj("Background", Obj("skill" + i, skills).AddComponent<BoxCollider>().transform).AddComponent<UISprite>();
			AnimateItemPanel item = Obj("itemUI").AddComponent<AnimateItemPanel>();
			Transform Grid(string name) { GameObject g = Obj(name, Obj(name + "View", item.transform).transform); g.AddComponent<UIGrid>(); g.AddComponent<UICenterOnChild>(); return g.transform; }
			item.foodGridParent = Grid("foodGridParent");
			item.itemGridParent = Grid("itemGridParent");
			Obj("trainingUI").SetActive(false);
		}
	}
}
