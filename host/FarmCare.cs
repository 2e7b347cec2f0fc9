// The farm's care panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmCare()
		{
		}
	}
}
