// The farm's social panels and buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmSocial()
		{
		}
	}
}
