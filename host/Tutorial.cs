// The tutorial's scenes: choosing the first monster (NewGameScene) and the tutorial farm (FarmStart).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void NewGameScene()
		{
			Camera();
			Data.Holder<MonsterParameterLocalData>();
			Data.Holder<MonsterPrefabsLocalData>();
			Obj("StartPlayManager").AddComponent<StartPlayManager>();
		}

		static void FarmStart()
		{
			Camera();
			ClientData();
			GameObject manager = Obj("FarmStartManager");
			manager.AddComponent<FarmReference>();
			manager.AddComponent<FarmStartManager>();
		}

	}
}
