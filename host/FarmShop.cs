// The farm's shop panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmShop()
		{
		}
	}
}
