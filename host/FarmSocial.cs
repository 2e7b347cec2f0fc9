// The farm's social panels and buttons: mail, friends, worldwide ranking, achievements and medals, monster book,
// options, credits, the support form, the daily gift popups and the ask-to-connect-Facebook popup.
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmSocial()
		{
			Transform menu = GameObject.Find("mainMenuUI").transform;
			GameObject bottom = SocialShared("bottomUI");
			// The friend buttons and the achievement popup ask whether the egg panels (the eggs area's) are open: they
			// must exist, hidden.
			SocialShared("eggGenUI", true);
			SocialShared("eggTrayUI", true);
			SocialWarning();
			SocialAchievementPopup();
			FarmManager farm = GameObject.Find("FarmManager").GetComponent<FarmManager>();
			farm.eggMatList = Enumerable.Range(0, 7).Select(i => new Material((Shader)null)).ToList();
			SocialHidden("dailyGiftUI", null, p =>
			{
				p.AddComponent<DisableAfterTouchOrTime>().timeDelayDisable = 3f;
				SocialLabel("DailyGiftText", p, "A free monster egg is waiting in your mail.");
			});
			SocialHidden("dailyBonusUI", null, p =>
			{
				p.AddComponent<DisableAfterTouchOrTime>().timeDelayDisable = 3f;
				SocialLabel("dailyBonusDetailLabel", p, null);
				SocialLabel("dailyBonusAmoungLabel", p, null);
			});
			GameObject newMail = Obj("newMailIconObj");
			SocialLabel("NewMailLabel", newMail, "New mail!");
			GameObject ask = Obj("askConnectWithFacebookUI");
			SocialLabel("AskConnectText", ask, "Connect with Facebook to play with friends.");
			ask.SetActive(false);

			GameObject mail = MailPanel(bottom);
			SocialSwitch("MailButton", null, null, mail);
			SocialSwitch("FriendButton", menu, menu.gameObject, FriendPanel(bottom), true);
			SocialSwitch("WorldwideButton", menu, menu.gameObject, WorldwidePanel(bottom), true);
			SocialSwitch("AchievementButton", menu, menu.gameObject, AchievementPanel(bottom));
			SocialSwitch("BookButton", menu, menu.gameObject, BookPanel());
			SocialSwitch("OptionButton", null, null, OptionPanel(true));
		}

		/// <summary>The scene object of that name (shown or hidden) another area has built, or null.</summary>
		static GameObject SocialBuilt(string name)
		{
			return Engine.objects.FirstOrDefault(g => g.name == name && !g.isPlaceholder && !g.destroyed);
		}

		/// <summary>An object of that name already built by another area, else a new one (hidden, for a panel).</summary>
		static GameObject SocialShared(string name, bool hidden = false)
		{
			return SocialBuilt(name) ?? (hidden ? SocialHidden(name, null) : Obj(name));
		}

		/// <summary>The warning popup every area's messages use (FarmReference.warningUI, its label and its button's
		/// caption), unless another area has built it.</summary>
		static void SocialWarning()
		{
			if (SocialBuilt("warningUI") != null) return;
			SocialHidden("warningUI", null, p =>
			{
				SocialLabel("warningLabel", p, null);
				SocialLabel("warningButtonLabel", Obj("WarningOKButton", p.transform), null);
			});
		}

		/// <summary>The popup that announces an achievement or a medal for two seconds, unless another area has built it.</summary>
		static void SocialAchievementPopup()
		{
			if (SocialBuilt("achievementPopupPanel") != null) return;
			SocialHidden("achievementPopupPanel", null, p =>
			{
				foreach (string label in new[] { "headPopupTitle", "achievementPopupTitle", "achievementPopupReward" }) SocialLabel(label, p, null);
				Obj("achievementPopupSprite", Obj("achievementPopupSpriteParent", p.transform).transform).AddComponent<UISprite>();
				GameObject medal = Obj("medalPopupSpriteParent", p.transform);
				Obj("medalPopupTypeSprite", medal.transform).AddComponent<UISprite>();
				Obj("medalPopupGenusSprite", medal.transform).AddComponent<UISprite>();
			});
		}

		static UILabel SocialLabel(string name, GameObject parent, string text)
		{
			UILabel label = SocialButton(name, parent).AddComponent<UILabel>();
			if (text != null) label.text = text;
			return label;
		}

		/// <summary>A button the player taps (NGUI's collider stands in as a plain object), or any object under parent.</summary>
		static GameObject SocialButton(string name, GameObject parent)
		{
			return Obj(name, parent == null ? null : parent.transform);
		}

		static ChangeUIButtonClick SocialSwitch(string name, Transform parent, GameObject hide, GameObject show, bool facebookOnly = false)
		{
			ChangeUIButtonClick change = SocialButton(name, parent == null ? null : parent.gameObject).AddComponent<ChangeUIButtonClick>();
			change.hideUI = hide;
			change.showUI = show;
			change.isNotChangeWhenGuest = facebookOnly;
			return change;
		}

		/// <summary>A panel or popup that starts hidden; the builder's callback fills it first.</summary>
		static GameObject SocialHidden(string name, GameObject parent, Action<GameObject> fill = null)
		{
			GameObject go = SocialButton(name, parent);
			if (fill != null) fill(go);
			go.SetActive(false);
			return go;
		}

		/// <summary>A prefab (kept out of the scene) built by the callback.</summary>
		static GameObject SocialPrefab(string name, Action<GameObject> fill)
		{
			GameObject prefab = null;
			Engine.Build(() =>
			{
				prefab = Obj(name);
				fill(prefab);
				Engine.MakePrefab(prefab);
			});
			return prefab;
		}

		/// <summary>A carousel: a scroll view holding the grid whose children are centred.</summary>
		static UICenterOnChild SocialCarousel(string name, GameObject parent, bool grid = false)
		{
			GameObject scroll = Obj(name + "Scroll", parent.transform);
			scroll.AddComponent<UIScrollView>();
			GameObject list = Obj(name + "List", scroll.transform);
			if (grid) list.AddComponent<UIGrid>();
			return list.AddComponent<UICenterOnChild>();
		}

		static GameObject MailPanel(GameObject bottom)
		{
			GameObject item = SocialPrefab("MailItem", p =>
			{
				MailButtonReference r = p.AddComponent<MailButtonReference>();
				r.TitleTextLabel = SocialLabel("Title", p, null);
				r.BodyTextLabel = SocialLabel("Body", p, null);
				r.ItemTextLabel = SocialLabel("Item", p, null);
				r.AmountTextlabel = SocialLabel("Amount", p, null);
				r.MoneyTextLabel = SocialLabel("Money", p, null);
				SocialButton("ReadButton", p).AddComponent<CheckAndSendReadMail>();
				(r.RecieveButton = SocialButton("RecieveButton", p)).AddComponent<RecieveMailButtonClick>();
				SocialButton("DeleteButton", p).AddComponent<DeleteMailButtonClick>();
			});
			GameObject mail = Obj("mailUI");
			AnimateMailPanel panel = mail.AddComponent<AnimateMailPanel>();
			panel.MailButtonPrefab = item;
			panel.TextMailUnreadParent = Obj("TextMailUnread", mail.transform);
			SocialLabel("TextMailUnreadCount", panel.TextMailUnreadParent, null);
			panel.GiftMailUnreadParent = Obj("GiftMailUnread", mail.transform);
			SocialLabel("GiftMailUnreadCount", panel.GiftMailUnreadParent, null);
			foreach (bool text in new[] { true, false })
			{
				GameObject inside = Obj(text ? "TextMailPanel" : "GiftMailPanel", mail.transform);
				inside.AddComponent<AnimateMailInsidePanel>().isTextMail = text;
				Obj(text ? "TextMails" : "GiftMails", inside.transform).AddComponent<UITable>().columns = 1;
			}
			panel.NoMailUI = SocialLabel("NoMailLabel", mail, "You have no mail.").gameObject;
			panel.ConfirmPanel = SocialHidden("MailConfirmPanel", mail, p =>
			{
				panel.ConfirmTextLabel = SocialLabel("MailConfirmText", p, null);
				SocialButton("MailDeleteOK", p).AddComponent<DeleteMailConfirmButtonClick>().isOKButton = true;
				SocialButton("MailDeleteCancel", p).AddComponent<DeleteMailConfirmButtonClick>();
			});
			panel.MaximumConfirmPanel = SocialHidden("MailMaxPanel", mail, p =>
			{
				panel.MaximumConfirmTextLabel = SocialLabel("MailMaxText", p, null);
				SocialButton("MailMaxOK", p).AddComponent<RecieveMailMaximumConfirmButtonClick>().isOKButton = true;
				SocialButton("MailMaxCancel", p).AddComponent<RecieveMailMaximumConfirmButtonClick>();
			});
			SocialSwitch("MailBackButton", mail.transform, mail, bottom);
			mail.SetActive(false);
			return mail;
		}

		/// <summary>A friend's button in the friend and ranking carousels: the picture, the name and the invite mark.</summary>
		static GameObject FriendItemPrefab()
		{
			return SocialPrefab("FriendItem", p =>
			{
				EggGenButtonReference r = p.AddComponent<EggGenButtonReference>();
				GameObject frame = Obj("Frame", p.transform);
				r.sprite = Obj("Picture", frame.transform);
				r.label = SocialLabel("FriendName", frame, null);
				r.inviteLabel = SocialLabel("InviteMark", frame, "Invite").gameObject;
				p.AddComponent<ManageScaleFacebookButton>();
			});
		}

		static GameObject FriendPanel(GameObject bottom)
		{
			GameObject friend = Obj("friendUI");
			AnimateFriendPanel panel = friend.AddComponent<AnimateFriendPanel>();
			panel.buttonPrefabs = FriendItemPrefab();
			panel.centerOnChild = SocialCarousel("Friend", friend);
			panel.confirmPanel = SocialHidden("FriendConfirmPanel", friend, p =>
			{
				panel.confirmTextLabel = SocialLabel("FriendConfirmText", p, null);
				SocialButton("FriendVisitOK", p).AddComponent<FriendConfirmButtonClick>().isOKButton = true;
				SocialButton("FriendVisitCancel", p).AddComponent<FriendConfirmButtonClick>();
			});
			panel.invitePanel = SocialHidden("FriendInvitePanel", friend, p =>
			{
				panel.inviteTextLabel = SocialLabel("FriendInviteText", p, null);
				FriendConfirmButtonClick ok = SocialButton("FriendInviteOK", p).AddComponent<FriendConfirmButtonClick>();
				ok.isOKButton = ok.isInviteButton = true;
				SocialButton("FriendInviteCancel", p).AddComponent<FriendConfirmButtonClick>();
			});
			panel.KappapagosRemainingOutsideLabel = SocialLabel("KappaRemaining", friend, null);
			panel.KappapagosPanel = SocialHidden("KappapagosPanel", friend, p =>
			{
				panel.KappapagosAnimParent = Obj("KappaStamps", p.transform).transform;
				for (int i = 0; i < 20; i++)
				{
					GameObject stamp = Obj("Stamp" + i, panel.KappapagosAnimParent);
					stamp.AddComponent<UISprite>();
					stamp.AddComponent<Animation>();
				}
				panel.KappapagosRemainingToGetLabel = SocialLabel("KappaToGet", p, null);
				panel.GetNewKappaEggLabel = SocialLabel("KappaNewEgg", p, "You got Kappapagos's egg!");
				panel.GetNewEggAnimParent = SocialHidden("KappaEggAnim", p);
			});
			SocialSwitch("FriendBackButton", friend.transform, friend, bottom);
			friend.SetActive(false);
			return friend;
		}

		static GameObject WorldwidePanel(GameObject bottom)
		{
			GameObject world = Obj("worldwideUI");
			AnimateWorldwidePanel panel = world.AddComponent<AnimateWorldwidePanel>();
			panel.buttonPrefabs = FriendItemPrefab();
			panel.centerOnChildRival = SocialCarousel("Rival", world);
			panel.centerOnChildTopRank = SocialCarousel("TopRank", world);
			foreach (bool rival in new[] { true, false })
			{
				string name = rival ? "Rival" : "TopRank";
				GameObject tab = SocialButton(name + "Button", world);
				tab.AddComponent<RivalButtonClick>().isRival = rival;
				Obj(name + "Background", tab.transform).AddComponent<UISprite>();
				SocialLabel(name + "Label", tab, rival ? "Rival" : "Top Rank");
				if (rival) panel.rivalButton = tab; else panel.topRankButton = tab;
			}
			panel.confirmPanel = SocialHidden("WorldConfirmPanel", world, p =>
			{
				panel.confirmTextLabel = SocialLabel("WorldConfirmText", p, null);
				SocialButton("WorldVisitOK", p).AddComponent<FriendConfirmButtonClick>().isOKButton = true;
				SocialButton("WorldVisitCancel", p).AddComponent<FriendConfirmButtonClick>();
			});
			SocialSwitch("WorldwideBackButton", world.transform, world, bottom);
			world.SetActive(false);
			return world;
		}

		/// <summary>Starts shown: its Start builds the 27 achievement buttons and the medals, then hides it.</summary>
		static GameObject AchievementPanel(GameObject bottom)
		{
			GameObject item = SocialPrefab("AchievementItem", p =>
			{
				ThemeButtonReference r = p.AddComponent<ThemeButtonReference>();
				r.themeIconSprite = Obj("Icon", p.transform).AddComponent<UISprite>();
				r.themeUnlockLabel = SocialLabel("AchievementName", p, null);
				r.achievementRewardlabel = SocialLabel("Reward", p, null);
				r.themeUnlockMoneySprite = Obj("MedalSprite", p.transform).AddComponent<UISprite>();
				r.lockParent = SocialLabel("Locked", p, "Locked").gameObject;
				r.goldRewardObj = Obj("GoldReward", p.transform);
				r.themeRewardObj = Obj("ThemeReward", p.transform);
				r.themeRewardObj.AddComponent<UISprite>();
			});
			GameObject achievement = Obj("achievementUI");
			AnimateAchievementPanel panel = achievement.AddComponent<AnimateAchievementPanel>();
			panel.achievementButtonPrefab = panel.medalButtonPrefab = item;
			panel.achievementGridParent = SocialCarousel("Achievement", achievement, true).transform;
			panel.medalGridParent = SocialCarousel("Medal", achievement, true).transform;
			foreach (bool medal in new[] { false, true })
			{
				string name = medal ? "MedalTab" : "AchievementTab";
				GameObject tab = SocialButton(name, achievement);
				tab.AddComponent<SelectTypeAchievementButtonClick>().isMedal = medal;
				Obj(name + "Background", tab.transform).AddComponent<UISprite>();
				SocialLabel(name + "Label", tab, medal ? "Medals" : "Achievements");
				if (medal) panel.medalButton = tab; else panel.achievementButton = tab;
			}
			panel.showInfoBalloonPanel = SocialHidden("AchievementInfo", achievement, p => panel.showInfoBalloonLabel = SocialLabel("AchievementInfoText", p, null));
			SocialSwitch("AchievementBackButton", achievement.transform, achievement, bottom);
			return achievement;
		}

		/// <summary>The parts of a monster book screen, shared by the farm's book panel and the BookApp scene.</summary>
		class SocialBookParts
		{
			public GameObject prefab, overall, names, pages, monster;
			public UICenterOnChild list;
			public UILabel count, percent, genus, genusPercent;
			public Transform[] pageLabels;
			public Transform[] slots = new Transform[12];
			public UISprite[] particles = new UISprite[12];
			public Transform model;
			public DrawPolygon chart;
		}

		/// <summary>The books carousel, the collection labels, the pages (number buttons and 12 monster slots), the close-up
		/// view of a monster with its stat chart, and the back button.</summary>
		static SocialBookParts SocialBook(GameObject root, int pageCount)
		{
			var b = new SocialBookParts { pageLabels = new Transform[pageCount] };
			b.prefab = SocialPrefab("BookItem", p =>
			{
				BookReference r = p.AddComponent<BookReference>();
				GameObject model = Obj("BookModel", p.transform);
				r.bookOpenAnimation = model.AddComponent<Animation>();
				r.genusNameLabelCorner = SocialLabel("BookGenus", model, null);
				r.genusNameLabelFront = SocialLabel("BookGenusFront", model, null);
				r.genusSprite = Obj("BookGenusSprite", model.transform).AddComponent<UISprite>();
				p.AddComponent<ManageBookButton>();
			});
			b.list = SocialCarousel("Book", root, true);
			b.overall = Obj("BookOverall", root.transform);
			b.count = SocialLabel("BookCount", b.overall, null);
			b.percent = SocialLabel("BookPercent", b.overall, null);
			b.names = Obj("BookMonsterName", root.transform);
			b.genus = SocialLabel("BookMonsterGenus", b.names, null);
			b.pages = SocialHidden("BookPages", root, p =>
			{
				b.genusPercent = SocialLabel("BookGenusPercent", p, null);
				for (int i = 0; i < pageCount; i++)
				{
					UILabel page = SocialLabel("Page" + (i + 1), p, (i + 1).ToString());
					page.gameObject.AddComponent<BookPageNumberButtonClick>().pageNumber = i + 1;
					b.pageLabels[i] = page.transform;
				}
				for (int i = 0; i < 12; i++)
				{
					b.slots[i] = Obj("Slot" + i, p.transform).transform;
					b.particles[i] = Obj("SlotParticle" + i, p.transform).AddComponent<UISprite>();
				}
			});
			b.monster = SocialHidden("BookMonster", root, p =>
			{
				b.model = Obj("BookMonsterModel", p.transform).transform;
				b.chart = Obj("drawPolygonStat", p.transform).AddComponent<DrawPolygon>();
			});
			SocialButton("BookBackButton", root).AddComponent<BackBookUIButtonClick>();
			return b;
		}

		static GameObject BookPanel()
		{
			GameObject book = Obj("bookUI");
			AnimateBookPanel panel = book.AddComponent<AnimateBookPanel>();
			SocialBookParts b = SocialBook(book, 16);
			panel.bookPrefab = b.prefab;
			panel.centerOnChild = b.list;
			panel.overallCollectionLabelParent = b.overall;
			panel.overallCollectionBookCount = b.count;
			panel.overallCollectionPercent = b.percent;
			panel.monsterGenusSpeciesLabelParent = b.names;
			panel.monsterGenusLabel = b.genus;
			panel.bookPageParent = b.pages;
			panel.bookGenusPercent = b.genusPercent;
			panel.pageLabelTransform = b.pageLabels;
			panel.monsterShowPositionParent = b.slots;
			panel.monsterParticlePosition = b.particles;
			panel.afterClickMonsterPanel = b.monster;
			panel.afterClickMonsterParent = b.model;
			book.SetActive(false);
			return book;
		}

		/// <summary>Options (starts shown; its Start hides it) with credits; on the home farm also the fan page and the support form.</summary>
		static GameObject OptionPanel(bool home)
		{
			GameObject option = Obj("optionUI");
			AnimateOptionPanel panel = option.AddComponent<AnimateOptionPanel>();
			panel.bgmSlider = Obj("BGMSlider", option.transform).AddComponent<UISlider>();
			EventDelegate.Add(panel.bgmSlider.onChange, panel.OnBGMSliderChange);
			panel.sfxSlider = Obj("SFXSlider", option.transform).AddComponent<UISlider>();
			EventDelegate.Add(panel.sfxSlider.onChange, panel.OnSFXSliderChange);
			panel.facebookConnectButton = SocialButton("FacebookConnectButton", option);
			SocialButton("EndGameButton", option).AddComponent<EndGameButtonClick>();
			if (home)
			{
				FanPageButtonClick fan = SocialButton("FanPageButton", option).AddComponent<FanPageButtonClick>();
				fan.isFanPage = true;
				fan.urlToLink = "https://fanpage.example/";
				SocialSwitch("SupportButton", option.transform, null, SupportPanel());
			}
			SocialSwitch("OptionCloseButton", option.transform, option, null);
			GameObject credit = Obj("creditUI");
			AnimateCredit roll = credit.AddComponent<AnimateCredit>();
			roll.translateObj = Obj("CreditRoll", credit.transform).transform;
			roll.translateSpd = 1000f;
			roll.versionLabel = SocialLabel("CreditVersion", roll.translateObj.gameObject, null);
			credit.SetActive(false);
			return option;
		}

		static GameObject SupportPanel()
		{
			return SocialHidden("supportUI", null, p =>
			{
				SendMailSupportButtonClick send = SocialButton("SupportSendButton", p).AddComponent<SendMailSupportButtonClick>();
				send.emailInput = Obj("SupportEmail", p.transform).AddComponent<UIInput>();
				send.subjectInput = Obj("SupportSubject", p.transform).AddComponent<UIInput>();
				send.bodyInput = Obj("SupportBody", p.transform).AddComponent<UIInput>();
				SocialSwitch("SupportCloseButton", p.transform, p, null);
			});
		}
	}
}
