// The farm's eggs panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmEggs()
		{
			// Stand-in (care branch) until the eggs area lands: the egg panels, closed.
			Obj("eggTrayUI").SetActive(false);
			Obj("eggGenUI").SetActive(false);
		}
	}
}
