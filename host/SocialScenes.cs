// A friend's farm (FarmFriend) and the standalone monster book (the "book" build, scene BookApp).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The friend's monsters (PlayerLocalData.friendMon) beside the player's own; a tap on the info button
		/// while a friend's monster is in view asks to battle it (-> Battle, which comes back here).</summary>
		static void FarmFriend()
		{
			Camera().AddComponent<CameraScript>();
			ClientData();
			GameObject managerObj = Obj("FriendFarmManager");
			managerObj.AddComponent<FarmReference>();
			FriendFarmManager manager = managerObj.AddComponent<FriendFarmManager>();
			GameObject info = Button<InfoButtonClick>("infoButton", Obj("infoBar").transform).gameObject;
			Obj("InfoIcon", info.transform).AddComponent<UISprite>();
			Label("InfoLabel", info.transform, "Info");
			MonsterArrows();
			MonsterInfo(false);
			manager.battleConfirmUI = Dialog<FriendHomeConfirmButtonClick>("battleConfirmUI", null, out manager.battleConfrimLabel, "BattleConfirmOK", "BattleConfirmCancel",
				(b, ok) => { b.isBattleConfirmButton = ok; b.isCancelButton = !ok; }, label: "BattleConfirmText");
			manager.backHomeConfirmUI = Dialog<FriendHomeConfirmButtonClick>("backHomeConfirmUI", null, out UILabel backHome, "BackHomeOK", "BackHomeCancel",
				(b, ok) => { b.isBackHomeConfirmButton = ok; b.isCancelButton = !ok; }, label: "BackHomeText");
			backHome.text = "Go back to your farm?";
			Button<FriendHomButtonClick>("HomeButton", null);
			WarningPopup();
			AchievementPopup();
			Switch("OptionButton", null, null, OptionPanel(false));
		}

		/// <summary>Every genus's book with every species in it; no network.</summary>
		static void BookApp()
		{
			Camera();
			Data.Holder<MonsterParameterLocalData>();
			Data.Holder<MonsterPrefabsLocalData>();
			GameObject root = Obj("BookAppManager");
			BookAppManager manager = root.AddComponent<BookAppManager>();
			SocialBookParts b = SocialBook(root, 15);
			manager.bookPrefab = b.prefab;
			manager.centerOnChild = b.list;
			manager.overallCollectionLabelParent = b.overall;
			manager.overallCollectionBookCount = b.count;
			manager.overallCollectionPercent = b.percent;
			manager.monsterGenusSpeciesLabelParent = b.names;
			manager.monsterGenusLabel = b.genus;
			manager.bookPageParent = b.pages;
			manager.bookGenusPercent = b.genusPercent;
			manager.pageLabelTransform = b.pageLabels;
			manager.monsterShowPositionParent = b.slots;
			manager.monsterParticlePosition = b.particles;
			manager.afterClickMonsterPanel = b.monster;
			manager.afterClickMonsterParent = b.model;
			manager.drawPolygonStat = b.chart;
		}
	}
}
