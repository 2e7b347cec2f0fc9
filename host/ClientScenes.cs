// The client's scenes after the title screen: what each one holds.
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
			GameObject menu = Obj("mainMenuUI"), bottom = Obj("bottomUI");
			Switch("menuButton", bottom.transform, bottom, menu);
			Switch("MenuCloseButton", menu.transform, menu, bottom);
			MonsterArrows();
			WarningPopup();
			FarmCare();
			FarmEggs();
			FarmShop();
			FarmBattle();
			AchievementPopup();
			FarmSocial();
		}

		/// <summary>The warning popup every area's messages use (FarmReference.warningUI): its text, and its button (which
		/// closes it) with its caption.</summary>
		static void WarningPopup()
		{
			Hidden("warningUI", null, p =>
			{
				Label("warningLabel", p.transform);
				Label("warningButtonLabel", Close("warningButton", p.transform, p).transform);
			});
		}

		/// <summary>The arrows to the next and previous monster, in the objects the farm slides away with its bars
		/// (FarmReference.nextButtonUI, previousButtonUI).</summary>
		static void MonsterArrows()
		{
			Button<NextTargetMonsterButton>("NextMonsterButton", Obj("nextButtonUI").transform).isNext = true;
			Button<NextTargetMonsterButton>("PreviousMonsterButton", Obj("previousButtonUI").transform);
		}

		/// <summary>The popup that announces an achievement or a medal for two seconds: head title, title, reward, the
		/// achievement's sprite and the medal's type and genus sprites.</summary>
		static void AchievementPopup()
		{
			Hidden("achievementPopupPanel", null, p =>
			{
				foreach (string label in new[] { "headPopupTitle", "achievementPopupTitle", "achievementPopupReward" }) Label(label, p.transform);
				Obj("achievementPopupSprite", Obj("achievementPopupSpriteParent", p.transform).transform).AddComponent<UISprite>();
				GameObject medal = Obj("medalPopupSpriteParent", p.transform);
				Obj("medalPopupTypeSprite", medal.transform).AddComponent<UISprite>();
				Obj("medalPopupGenusSprite", medal.transform).AddComponent<UISprite>();
			});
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
