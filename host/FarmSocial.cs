// The farm's social panels and buttons: mail, friends, worldwide ranking, achievements and medals, monster book,
// options, credits, the support form, the daily gift popups and the ask-to-connect-Facebook popup.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Runs after the main menu, the bottom bar and the FarmManager exist in the scene, because
		/// it looks each up by name. It first builds the stand-alone popups and the new-mail icon,
		/// then builds each social panel and wires the button that opens it.
		/// </summary>
		static void FarmSocial()
		{
			Transform menu = GameObject.Find("mainMenuUI").transform;
			GameObject bottom = GameObject.Find("bottomUI");
			// GameObject.Find returns null when no active object has this name, so an inactive or
			// missing FarmManager makes the GetComponent call throw.
			FarmManager farm = GameObject.Find("FarmManager").GetComponent<FarmManager>();
			farm.eggMatList = RarityMaterials();
			// Both daily popups set DisableAfterTouchOrTime's timeDelayDisable to the same 3
			// seconds; only the gift popup gets fixed text.
			Hidden("dailyGiftUI", null, p =>
			{
				p.AddComponent<DisableAfterTouchOrTime>().timeDelayDisable = 3f;
				Label("DailyGiftText", p.transform, "A free monster egg is waiting in your mail.");
			});
			Hidden("dailyBonusUI", null, p =>
			{
				p.AddComponent<DisableAfterTouchOrTime>().timeDelayDisable = 3f;
				Label("dailyBonusDetailLabel", p.transform);
				Label("dailyBonusAmoungLabel", p.transform);
			});
			// The new-mail icon is built with Obj rather than Hidden, so it is not made hidden
			// here as the popups are.
			Label("NewMailLabel", Obj("newMailIconObj").transform, "New mail!");
			// A null parent puts these popups at the scene root, outside the main menu.
			Hidden("askConnectWithFacebookUI", null, p => Label("AskConnectText", p.transform, "Connect with Facebook to play with friends."));
			Hidden("noticeUI", null, p => Label("noticeLabel", p.transform));

			// The mail panel is built before its button, which gets no parent and no panel to
			// close, unlike the menu buttons below, which close the main menu.
			GameObject mail = MailPanel(bottom);
			Switch("MailButton", null, null, mail);
			// The trailing true is the same facebookOnly flag EggPanel passes for the egg-gen
			// button, so only the friend and worldwide buttons carry it.
			Switch("FriendButton", menu, menu.gameObject, FriendPanel(bottom), true);
			Switch("WorldwideButton", menu, menu.gameObject, WorldwidePanel(bottom), true);
			Switch("AchievementButton", menu, menu.gameObject, AchievementPanel(bottom));
			// BookPanel takes no bottom bar; its way back is the BackBookUIButtonClick that
			// SocialBook adds.
			Switch("BookButton", menu, menu.gameObject, BookPanel());
			// true selects the home-farm options, the variant that also gets the fan page and the
			// support form.
			Switch("OptionButton", null, null, OptionPanel(true));
		}

		static GameObject MailPanel(GameObject bottom)
		{
			GameObject item = Prefab("MailItem", p =>
			{
				MailButtonReference r = p.AddComponent<MailButtonReference>();
				r.TitleTextLabel = Label("Title", p.transform);
				r.BodyTextLabel = Label("Body", p.transform);
				r.ItemTextLabel = Label("Item", p.transform);
				r.AmountTextlabel = Label("Amount", p.transform);
				r.MoneyTextLabel = Label("Money", p.transform);
				Button<CheckAndSendReadMail>("ReadButton", p.transform);
				// Of the item's buttons, only the receive button is stored on the reference; read
				// and delete are left unstored.
				r.RecieveButton = Button<RecieveMailButtonClick>("RecieveButton", p.transform).gameObject;
				Button<DeleteMailButtonClick>("DeleteButton", p.transform);
			});
			GameObject mail = Obj("mailUI");
			AnimateMailPanel panel = mail.AddComponent<AnimateMailPanel>();
			panel.MailButtonPrefab = item;
			panel.TextMailUnreadParent = Obj("TextMailUnread", mail.transform);
			Label("TextMailUnreadCount", panel.TextMailUnreadParent.transform);
			panel.GiftMailUnreadParent = Obj("GiftMailUnread", mail.transform);
			Label("GiftMailUnreadCount", panel.GiftMailUnreadParent.transform);
			// Text mail is built first, then gift mail; each inside panel gets its isTextMail flag
			// and a one-column UITable, so its mails stack in a single column.
			foreach (bool text in new[] { true, false })
			{
				GameObject inside = Obj(text ? "TextMailPanel" : "GiftMailPanel", mail.transform);
				inside.AddComponent<AnimateMailInsidePanel>().isTextMail = text;
				Obj(text ? "TextMails" : "GiftMails", inside.transform).AddComponent<UITable>().columns = 1;
			}
			panel.NoMailUI = Label("NoMailLabel", mail.transform, "You have no mail.").gameObject;
			// The callback sets isOKButton from its ok flag, so the delete OK and cancel buttons
			// share one script type and differ only by that flag; the dialog's label comes back
			// through the out field.
			panel.ConfirmPanel = Dialog<DeleteMailConfirmButtonClick>("MailConfirmPanel", mail.transform, out panel.ConfirmTextLabel, "MailDeleteOK", "MailDeleteCancel",
				(b, ok) => b.isOKButton = ok, label: "MailConfirmText");
			panel.MaximumConfirmPanel = Dialog<RecieveMailMaximumConfirmButtonClick>("MailMaxPanel", mail.transform, out panel.MaximumConfirmTextLabel, "MailMaxOK", "MailMaxCancel",
				(b, ok) => b.isOKButton = ok, label: "MailMaxText");
			Switch("MailBackButton", mail.transform, mail, bottom);
			// The panel is hidden only after all its children are built, and it is returned for
			// FarmSocial to wire to MailButton.
			mail.SetActive(false);
			return mail;
		}

		/// <summary>A friend's button in the friend and ranking carousels: the picture, the name and the invite mark (hidden
		/// until the friend panel shows it on a friend to invite).</summary>
		static GameObject FriendItemPrefab()
		{
			// Each caller gets its own prefab from this, so the friend and worldwide panels do not
			// share one object.
			return Prefab("FriendItem", p =>
			{
				EggGenButtonReference r = p.AddComponent<EggGenButtonReference>();
				GameObject frame = Obj("Frame", p.transform);
				r.sprite = Obj("Picture", frame.transform);
				r.label = Label("FriendName", frame.transform);
				r.inviteLabel = Label("InviteMark", frame.transform, "Invite").gameObject;
				// The invite mark is built but hidden.
				r.inviteLabel.SetActive(false);
				p.AddComponent<ManageScaleFacebookButton>();
			});
		}

		static GameObject FriendPanel(GameObject bottom)
		{
			GameObject friend = Obj("friendUI");
			AnimateFriendPanel panel = friend.AddComponent<AnimateFriendPanel>();
			panel.buttonPrefabs = FriendItemPrefab();
			panel.centerOnChild = Carousel("FriendScroll", "FriendList", friend.transform, false);
			panel.selectedFrameAlphabet = Letters(friend.transform, false);
			ListArrows("friend", friend.transform, b => b.isFriendPanel = true);
			panel.confirmPanel = Dialog<FriendConfirmButtonClick>("FriendConfirmPanel", friend.transform, out panel.confirmTextLabel, "FriendVisitOK", "FriendVisitCancel",
				(b, ok) => b.isOKButton = ok, label: "FriendConfirmText");
			panel.invitePanel = Dialog<FriendConfirmButtonClick>("FriendInvitePanel", friend.transform, out panel.inviteTextLabel, "FriendInviteOK", "FriendInviteCancel",
				(b, ok) => b.isOKButton = b.isInviteButton = ok, label: "FriendInviteText");
			panel.KappapagosRemainingOutsideLabel = Label("KappaRemaining", friend.transform);
			panel.KappapagosPanel = Hidden("KappapagosPanel", friend.transform, p =>
			{
				panel.KappapagosAnimParent = Obj("KappaStamps", p.transform).transform;
				// Twenty stamps, Stamp0 to Stamp19, each with its own sprite and Animation, all
				// under the KappaStamps parent.
				for (int i = 0; i < 20; i++)
				{
					GameObject stamp = Obj("Stamp" + i, panel.KappapagosAnimParent);
					stamp.AddComponent<UISprite>();
					stamp.AddComponent<Animation>();
				}
				panel.KappapagosRemainingToGetLabel = Label("KappaToGet", p.transform);
				panel.GetNewKappaEggLabel = Label("KappaNewEgg", p.transform, "You got Kappapagos's egg!");
				panel.GetNewEggAnimParent = Hidden("KappaEggAnim", p.transform);
			});
			Switch("FriendBackButton", friend.transform, friend, bottom);
			// Hidden last, after its back button is wired, like the mail and worldwide panels.
			friend.SetActive(false);
			return friend;
		}

		static GameObject WorldwidePanel(GameObject bottom)
		{
			GameObject world = Obj("worldwideUI");
			AnimateWorldwidePanel panel = world.AddComponent<AnimateWorldwidePanel>();
			panel.buttonPrefabs = FriendItemPrefab();
			panel.centerOnChildRival = Carousel("RivalScroll", "RivalList", world.transform, false);
			panel.centerOnChildTopRank = Carousel("TopRankScroll", "TopRankList", world.transform, false);
			// The loop variable is a fresh variable on each foreach pass, so each tab's callback
			// keeps its own rival value: true for the Rival tab, false for Top Rank.
			foreach (bool rival in new[] { true, false })
			{
				string name = rival ? "Rival" : "TopRank";
				GameObject tab = Button<RivalButtonClick>(name + "Button", world.transform, b => b.isRival = rival).gameObject;
				Obj(name + "Background", tab.transform).AddComponent<UISprite>();
				Label(name + "Label", tab.transform, rival ? "Rival" : "Top Rank");
				// The same loop body fills whichever of the two tab fields matches the pass.
				if (rival) panel.rivalButton = tab; else panel.topRankButton = tab;
			}
			panel.confirmPanel = Dialog<FriendConfirmButtonClick>("WorldConfirmPanel", world.transform, out panel.confirmTextLabel, "WorldVisitOK", "WorldVisitCancel",
				(b, ok) => b.isOKButton = ok, label: "WorldConfirmText");
			Switch("WorldwideBackButton", world.transform, world, bottom);
			world.SetActive(false);
			return world;
		}

		/// <summary>Starts shown: its Start builds the 27 achievement buttons and the medals, then hides it.</summary>
		static GameObject AchievementPanel(GameObject bottom)
		{
			// The medals' buttons (always owned) have their lock hidden; the achievements' show it until the panel hides it.
			GameObject Item(string name, bool locked) => Prefab(name, p =>
			{
				// Achievement and medal items reuse ThemeButtonReference with its field names as
				// they stand; themeUnlockLabel holds the achievement's name.
				ThemeButtonReference r = p.AddComponent<ThemeButtonReference>();
				r.themeIconSprite = Obj("Icon", p.transform).AddComponent<UISprite>();
				r.themeUnlockLabel = Label("AchievementName", p.transform);
				r.achievementRewardlabel = Label("Reward", p.transform);
				r.themeUnlockMoneySprite = Obj("MedalSprite", p.transform).AddComponent<UISprite>();
				// lockParent is the Locked label itself, so SetActive(locked) shows it on
				// achievement items and hides it on medal items.
				r.lockParent = Label("Locked", p.transform, "Locked").gameObject;
				r.lockParent.SetActive(locked);
				r.goldRewardObj = Obj("GoldReward", p.transform);
				r.themeRewardObj = Obj("ThemeReward", p.transform);
				r.themeRewardObj.AddComponent<UISprite>();
			});
			GameObject achievement = Obj("achievementUI");
			AnimateAchievementPanel panel = achievement.AddComponent<AnimateAchievementPanel>();
			panel.achievementButtonPrefab = Item("AchievementItem", true);
			panel.medalButtonPrefab = Item("MedalItem", false);
			panel.achievementGridParent = Carousel("AchievementScroll", "AchievementList", achievement.transform).transform;
			panel.medalGridParent = Carousel("MedalScroll", "MedalList", achievement.transform).transform;
			// The achievement tab is built before the medal tab, and each tab's isMedal is set
			// from the pass.
			foreach (bool medal in new[] { false, true })
			{
				string name = medal ? "MedalTab" : "AchievementTab";
				GameObject tab = Button<SelectTypeAchievementButtonClick>(name, achievement.transform, b => b.isMedal = medal).gameObject;
				Obj(name + "Background", tab.transform).AddComponent<UISprite>();
				Label(name + "Label", tab.transform, medal ? "Medals" : "Achievements");
				if (medal) panel.medalButton = tab; else panel.achievementButton = tab;
			}
			// The info balloon's label field is assigned inside the callback that builds the
			// balloon.
			panel.showInfoBalloonPanel = Hidden("AchievementInfo", achievement.transform, p => panel.showInfoBalloonLabel = Label("AchievementInfoText", p.transform));
			Switch("AchievementBackButton", achievement.transform, achievement, bottom);
			return achievement;
		}

		/// <summary>The parts of a monster book screen, shared by the farm's book panel and the BookApp scene.</summary>
		class SocialBookParts
		{
			/// <summary>
			/// The slot and particle arrays are fixed at 12, matching SocialBook's 12-slot loop;
			/// the caller sizes pageLabels.
			/// </summary>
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
			// pageLabels gets pageCount entries, so the page loop below fills every index from 0
			// to pageCount - 1.
			var b = new SocialBookParts { pageLabels = new Transform[pageCount] };
			b.prefab = Prefab("BookItem", p =>
			{
				BookReference r = p.AddComponent<BookReference>();
				GameObject model = Obj("BookModel", p.transform);
				r.bookOpenAnimation = model.AddComponent<Animation>();
				r.genusNameLabelCorner = Label("BookGenus", model.transform);
				r.genusNameLabelFront = Label("BookGenusFront", model.transform);
				r.genusSprite = Obj("BookGenusSprite", model.transform).AddComponent<UISprite>();
				p.AddComponent<ManageBookButton>();
			});
			b.list = Carousel("BookScroll", "BookList", root.transform);
			b.overall = Obj("BookOverall", root.transform);
			b.count = Label("BookCount", b.overall.transform);
			b.percent = Label("BookPercent", b.overall.transform);
			b.names = Obj("BookMonsterName", root.transform);
			b.genus = Label("BookMonsterGenus", b.names.transform);
			b.pages = Hidden("BookPages", root.transform, p =>
			{
				b.genusPercent = Label("BookGenusPercent", p.transform);
				for (int i = 0; i < pageCount; i++)
				{
					// Pages are numbered from 1 while the array is indexed from 0; with pageCount
					// 16, i = 0 makes object Page1 with text "1" and pageNumber 1, stored at
					// pageLabels[0], up to Page16 at index 15.
					UILabel page = Label("Page" + (i + 1), p.transform, (i + 1).ToString());
					page.gameObject.AddComponent<BookPageNumberButtonClick>().pageNumber = i + 1;
					b.pageLabels[i] = page.transform;
				}
				// Indices 0 to 11 fill the two 12-entry arrays exactly; a larger bound would run
				// past them.
				for (int i = 0; i < 12; i++)
				{
					b.slots[i] = Obj("Slot" + i, p.transform).transform;
					b.particles[i] = Obj("SlotParticle" + i, p.transform).AddComponent<UISprite>();
				}
			});
			b.monster = Hidden("BookMonster", root.transform, p =>
			{
				b.model = Obj("BookMonsterModel", p.transform).transform;
				b.chart = Obj("drawPolygonStat", p.transform).AddComponent<DrawPolygon>();
			});
			Button<BackBookUIButtonClick>("BookBackButton", root.transform);
			return b;
		}

		static GameObject BookPanel()
		{
			GameObject book = Obj("bookUI");
			AnimateBookPanel panel = book.AddComponent<AnimateBookPanel>();
			// The farm's book is built with 16 pages.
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
			// Hidden only after all the parts are copied onto the panel.
			book.SetActive(false);
			return book;
		}

		/// <summary>Options (starts shown; its Start hides it) with credits; on the home farm also the fan page and the support form.</summary>
		static GameObject OptionPanel(bool home)
		{
			GameObject option = Obj("optionUI");
			AnimateOptionPanel panel = option.AddComponent<AnimateOptionPanel>();
			panel.bgmSlider = Obj("BGMSlider", option.transform).AddComponent<UISlider>();
			// EventDelegate.Add hooks each slider's onChange to the panel's own handler, the same
			// pattern the shop uses for its amount slider.
			EventDelegate.Add(panel.bgmSlider.onChange, panel.OnBGMSliderChange);
			panel.sfxSlider = Obj("SFXSlider", option.transform).AddComponent<UISlider>();
			EventDelegate.Add(panel.sfxSlider.onChange, panel.OnSFXSliderChange);
			panel.facebookConnectButton = Obj("FacebookConnectButton", option.transform);
			// The end-game button is added in both variants; the fan page and support form are
			// added only when home is true.
			Button<EndGameButtonClick>("EndGameButton", option.transform);
			if (home)
			{
				FanPageButtonClick fan = Button<FanPageButtonClick>("FanPageButton", option.transform);
				fan.isFanPage = true;
				fan.urlToLink = "https://fanpage.example/";
				// The support button is given null as the panel to close.
				Switch("SupportButton", option.transform, null, SupportPanel());
			}
			Switch("OptionCloseButton", option.transform, option, null);
			// The credits panel is built here but not returned; it ends hidden and has its own
			// close button, added through Close rather than Switch.
			GameObject credit = Obj("creditUI");
			AnimateCredit roll = credit.AddComponent<AnimateCredit>();
			roll.translateObj = Obj("CreditRoll", credit.transform).transform;
			roll.translateSpd = 1000f;
			// The version label is a child of the moving roll, so it travels with it.
			roll.versionLabel = Label("CreditVersion", roll.translateObj);
			Close("CreditCloseButton", credit.transform, credit);
			credit.SetActive(false);
			return option;
		}

		static GameObject SupportPanel()
		{
			return Hidden("supportUI", null, p =>
			{
				// An input with the label that shows its text.
				UIInput Input(string name) { UIInput i = Obj(name, p.transform).AddComponent<UIInput>(); i.label = Label(name + "Label", i.transform); return i; }
				// The send button holds the three inputs, so it can read the email, subject and
				// body when it is pressed.
				SendMailSupportButtonClick send = Button<SendMailSupportButtonClick>("SupportSendButton", p.transform);
				send.emailInput = Input("SupportEmail");
				send.subjectInput = Input("SupportSubject");
				send.bodyInput = Input("SupportBody");
				Switch("SupportCloseButton", p.transform, p, null);
			});
		}
	}
}
