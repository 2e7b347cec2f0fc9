// The farm's battle panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmBattle()
		{
			// Stand-in (care branch) until the battle area lands: the battle tab, closed.
			Obj("battleUI").SetActive(false);
		}
	}
}
