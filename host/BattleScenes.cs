// The battle scenes (Battle, BattleTutorial).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Battle()
		{
			Camera();
		}

		static void BattleTutorial()
		{
			Battle();
		}
	}
}
