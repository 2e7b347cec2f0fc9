// A friend's farm (FarmFriend) and the standalone monster book (the "book" build, scene BookApp).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmFriend()
		{
			Camera();
		}

		static void BookApp()
		{
			Camera();
		}
	}
}
