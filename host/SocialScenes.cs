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
			GameObject info = Obj("infoButton", Obj("infoBar").transform);
			info.AddComponent<InfoButtonClick>();
			Obj("InfoIcon", info.transform).AddComponent<UISprite>();
			SocialLabel("InfoLabel", info, "Info");
			SocialButton("NextMonsterButton", null).AddComponent<NextTargetMonsterButton>().isNext = true;
			SocialButton("PreviousMonsterButton", null).AddComponent<NextTargetMonsterButton>();
			manager.battleConfirmUI = SocialHidden("battleConfirmUI", null, p =>
			{
				manager.battleConfrimLabel = SocialLabel("BattleConfirmText", p, null);
				SocialButton("BattleConfirmOK", p).AddComponent<FriendHomeConfirmButtonClick>().isBattleConfirmButton = true;
				SocialButton("BattleConfirmCancel", p).AddComponent<FriendHomeConfirmButtonClick>().isCancelButton = true;
			});
			manager.backHomeConfirmUI = SocialHidden("backHomeConfirmUI", null, p =>
			{
				SocialLabel("BackHomeText", p, "Go back to your farm?");
				SocialButton("BackHomeOK", p).AddComponent<FriendHomeConfirmButtonClick>().isBackHomeConfirmButton = true;
				SocialButton("BackHomeCancel", p).AddComponent<FriendHomeConfirmButtonClick>().isCancelButton = true;
			});
			SocialButton("HomeButton", null).AddComponent<FriendHomButtonClick>();
			SocialWarning();
			SocialAchievementPopup();
			SocialSwitch("OptionButton", null, null, OptionPanel(false));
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
