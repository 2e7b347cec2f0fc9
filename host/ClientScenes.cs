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
			MonsterModels();
		}

		/// <summary>What a monster model prefab holds that the code looks up: its name, a box that taps hit (monsters are on
		/// layer 9, "RaycastHitLayer"), and the points the camera aims at, attacks hit and emotions rise from.</summary>
		static void MonsterModels()
		{
			LayerMask.SetLayerName(9, "RaycastHitLayer");
			foreach (MonsterPrefabs prefabs in UnityEngine.Object.FindObjectsOfType<MonsterPrefabs>())
				foreach (string path in prefabs.data.prefab.prefabResourcePath)
				{
					GameObject model = Resources.Load<GameObject>(path);
					if (model.transform.Find("CamAim") != null) continue;
					model.name = path.Substring(path.LastIndexOf('/') + 1);
					BoxCollider box = model.AddComponent<BoxCollider>();
					box.center = Vector3.up;
					box.size = new Vector3(2f, 2f, 2f);
					foreach (string point in new[] { "CamAim", "BodyAttack", "emotion_emit" }) Engine.MakePrefab(Obj(point, model.transform)).transform.localPosition = Vector3.up;
				}
		}
	}
}
