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
			Engine.RegisterScene("Battle", Battle);
			Engine.RegisterScene("BattleTutorial", BattleTutorial);
			Engine.RegisterScene("FarmFriend", FarmFriend);
		}

		/// <summary>The scene's camera, tagged MainCamera (Camera.main) and named like the managers' mainCamera field.</summary>
		static GameObject Camera(string name = "mainCamera")
		{
			GameObject camera = Obj(name, "MainCamera");
			camera.AddComponent<UnityEngine.Camera>();
			return camera;
		}

		/// <summary>The main farm. Each area of the game adds its panels and buttons (Farm*.cs); a panel object is named
		/// like its FarmReference field, so the manager's references find it.</summary>
		static void Farm()
		{
			CameraScript cameraScript = Camera().AddComponent<CameraScript>();
			cameraScript.monsterDefaultFov = 40f;
			cameraScript.monsterZoominFov = 20f;
			cameraScript.monsterZoomoutFov = 60f;
			ClientData();
			GameObject manager = Obj("FarmManager");
			manager.AddComponent<FarmReference>();
			manager.AddComponent<FarmManager>();
			Obj("mainMenuUI");
			Obj("bottomUI");
			// The warning popup: its text, and the caption of its button.
			GameObject warning = Obj("warningUI");
			warning.SetActive(false);
			Obj("warningLabel", warning.transform).AddComponent<UILabel>();
			Obj("warningButtonLabel", Obj("warningButton", warning.transform).transform).AddComponent<UILabel>();
			FarmCare();
			FarmEggs();
			FarmShop();
			FarmBattle();
			FarmSocial();
		}

		static void ClientData()
		{
			DataHolders();
			Data.Holder<MonsterPrefabsLocalData>();
		}
	}
}
