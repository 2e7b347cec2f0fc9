// The farm's eggs panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmEggs()
		{
		}
	}
}
