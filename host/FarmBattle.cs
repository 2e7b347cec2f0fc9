// The farm's battle panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmBattle()
		{
		}
	}
}
