// The client's scenes after the title screen: what each one holds.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterClientScenes()
		{
			Engine.RegisterScene("NewGameScene", NewGameScene);
			Engine.RegisterScene("FarmStart", FarmStart);
			Engine.RegisterScene("Farm", Farm);
		}

		static void Camera(string name = "Main Camera")
		{
			Obj(name, "MainCamera").AddComponent<UnityEngine.Camera>();
		}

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

		static void Farm()
		{
			Camera();
			ClientData();
			GameObject manager = Obj("FarmManager");
			manager.AddComponent<FarmReference>();
			manager.AddComponent<FarmManager>();
		}

		static void ClientData()
		{
			Data.Holder<ItemLocalData>();
			Data.Holder<ThemeLocalData>();
			Data.Holder<MonsterParameterLocalData>();
			Data.Holder<MonsterPrefabsLocalData>();
			Data.Holder<MissionLocalData>();
			Data.Holder<CashItemLocalData>();
			Data.Holder<AchievementLocalData>();
		}
	}
}
