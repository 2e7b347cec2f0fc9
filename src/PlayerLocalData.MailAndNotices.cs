/*
 * Handles the player's mailbox, daily gifts, mission enemy setup, broadcast notices and support
 * mail over uLink RPCs. Most exchanges split into a client call, a server handler and a response
 * back to the sender or owner. For deletes and gift claims, the server edits data.mailBoxData,
 * persists it through WriteMailBoxDataToGameDB coroutines and sends its whole mailbox back, and
 * the client replaces its copy, so mail indices on both sides line up afterwards. RecieveItemMail
 * clears isFinishRPC and shows allScreenWall; both response handlers set the flag again and hide
 * the wall. Text and gift mail are separate lists, each capped at 100 with the oldest dropped
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Xml.Serialization;
using UnityEngine;



public partial class PlayerLocalData : uLink.MonoBehaviour
{
	#region All Mail Stuff
	
    /// <summary>
    /// Server side: a bad index only logs an error, and the mailbox is sent back to the caller
    /// either way, so the client's response handler still runs and leaves its waiting state.
    /// </summary>
    [RPC]
    private void DeleteMailRequest(bool isTextMail, int mailIndex, uLink.NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Delete Mail Request. isTextMail : " + isTextMail + " Index : " + mailIndex, data);

        if (isTextMail)
		{
			if (mailIndex >= 0 && mailIndex < data.mailBoxData.textMail.Count)
			{
				// RemoveAt shifts every later mail down by one, so an index the client still holds
				// past this point now names the next mail; replacing the client's list in the
				// response keeps them matching.
				data.mailBoxData.textMail.RemoveAt(mailIndex);
				StartCoroutine(data.WriteMailBoxDataToGameDB());
                HelperClass.WritePlayerLog("Send Delete Text Mail Response (Success). Index : " + mailIndex, data);
			}
			else
			{
                HelperClass.WritePlayerLogError("Send Get Event Data Response (Fail). Index : " + mailIndex, data);
			}
		}
		else
		{
			if (mailIndex >= 0 && mailIndex < data.mailBoxData.giftMail.Count)
			{
				data.mailBoxData.giftMail.RemoveAt(mailIndex);
				StartCoroutine(data.WriteMailBoxDataToGameDB());
                HelperClass.WritePlayerLog("Send Delete Gift Mail Response (Success). Index : " + mailIndex, data);
			}
			else
			{
                HelperClass.WritePlayerLogError("Send Get Event Data Response (Fail). Index : " + mailIndex, data);
			}
		}

        // Sent only to info.sender, not to other clients.
        networkView.RPC("DeleteMailResponse", info.sender, data.mailBoxData);
	}

    /// <summary>
    /// Client side: replaces the local mailbox wholesale with the server's copy instead of applying
    /// the delete locally, then refreshes the mail panel and hides the full-screen wall.
    /// </summary>
    [RPC]
    private void DeleteMailResponse(MailBoxData mailBoxData)
	{
		isFinishRPC = true;
		
		data.mailBoxData = mailBoxData;
		
		AnimateMailPanel.Instance.ReCheckReadData();
		AnimateMailPanel.Instance.ResetMailIconInside();
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	/// <summary>
	/// Marking a mail as read is fire-and-forget: no response RPC; the client marks its own copy.
	/// </summary>
	public void ReadMailAtIndex(int mailIndex, bool isTextMail)
	{
		(isTextMail ? data.mailBoxData.textMail : data.mailBoxData.giftMail)[mailIndex].SetAlreadyRead(true);
        networkView.RPC("RecieveReadMailRequest", uLink.RPCMode.Server, mailIndex, isTextMail);
	}
	
    /// <summary>
    /// Server side of ReadMailAtIndex: an out-of-range index, or one valid only for the other list,
    /// is dropped with no error log and no reply.
    /// </summary>
    [RPC]
    private void RecieveReadMailRequest(int mailIndex, bool isTextMail, uLink.NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Recieve Item From Mail Request. TextMail : " + isTextMail + " Index : " + mailIndex, data);

		if (isTextMail && mailIndex >= 0 && mailIndex < data.mailBoxData.textMail.Count)
		{
			data.mailBoxData.textMail[mailIndex].SetAlreadyRead(true);
			StartCoroutine(data.WriteMailBoxDataToGameDB());
		}
		
		if (!isTextMail && mailIndex >= 0 && mailIndex < data.mailBoxData.giftMail.Count)
		{
			data.mailBoxData.giftMail[mailIndex].SetAlreadyRead(true);
			StartCoroutine(data.WriteMailBoxDataToGameDB());
		}
	}
	
	/// <summary>
	/// Client entry for claiming a gift mail: isFinishRPC stays false and allScreenWall stays on
	/// until RecieveItemMailResponse arrives.
	/// </summary>
	public void RecieveItemMail(int mailIndex)
    {
		isFinishRPC = false;

        networkView.RPC("RecieveItemMailRequest", uLink.RPCMode.Server, mailIndex);
		FarmReference.Instance.allScreenWall.SetActive(true);
	}
	
    /// <summary>
    /// Server side: grants the gift through the server-side methods and removes and persists the
    /// mail only when the grant succeeds, so a failed claim leaves the mail in the box.
    /// </summary>
    [RPC]
    private void RecieveItemMailRequest(int mailIndex, uLink.NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Recieve Item From Mail Request. Index : " + mailIndex, data);

		if (mailIndex >= 0 && mailIndex < data.mailBoxData.giftMail.Count)
		{
			bool isSuccess = false;
			
			MailData mailData = data.mailBoxData.giftMail[mailIndex];
			// A type with no case here, such as Text, keeps isSuccess false, so that mail is not
			// removed.
			switch (mailData.targetType)
			{
				case MailType.Food:
                    // Food and Potion succeed or fail on whatever GiftItemServer returns.
                    isSuccess = data.GiftItemServer(mailData.targetID, mailData.amount);
			        break;
				case MailType.Potion:
                    isSuccess = data.GiftItemServer(mailData.targetID, mailData.amount);
			        break;
				case MailType.Egg:
			        // Eggs are capped at 12 per tray. For example, with maximumEggTrays = 2 the
			        // cap is 24, so while 24 eggs are held a new one is refused and the mail
			        // stays.
			        if (data.monsterEggs.Count < 12 * data.maximumEggTrays)
    				{
    					MonsterEgg egg = new MonsterEgg(mailData.genusMonster, mailData.speciesMonster, 0, "Gift item");
    					data.monsterEggs.Add(egg);

    					StartCoroutine(data.WriteEggToGameDB());

    					isSuccess = true;
    				}
			        break;
				case MailType.Silver:
                    // Silver and Gold set isSuccess without checking anything first.
                    data.UpdateSilverServer(mailData.amount);
					isSuccess = true;
			        break;
				case MailType.Gold:
                    data.UpdateGoldServer(mailData.amount);
					isSuccess = true;
			        break;
			}

			if (isSuccess)
			{
				data.mailBoxData.giftMail.RemoveAt(mailIndex);
				StartCoroutine(data.WriteMailBoxDataToGameDB());
                HelperClass.WritePlayerLog("Send Recieve Item From Mail Response (Success). Index : " + mailIndex, data);
			}
			else
			{
                HelperClass.WritePlayerLogError("Send Recieve Item From Mail Response (Fail). Index : " + mailIndex, data);
			}

			// mailData was read before RemoveAt, so the client still gets the granted mail to
			// replay even though it is gone from the returned list.
			networkView.RPC("RecieveItemMailResponse", info.sender, data.mailBoxData, isSuccess, mailData);
		}
		else
		{
            HelperClass.WritePlayerLogError("Send Recieve Item From Mail Response (Fail). Invalid index. Index : " + mailIndex, data);
			// An empty MailData fills the response's third argument; the client reads it only when
			// isSuccessful is true.
			networkView.RPC("RecieveItemMailResponse", info.sender, data.mailBoxData, false, new MailData());
		}
	}
	
    /// <summary>
    /// Client side: takes the server's mailbox, then repeats the grant on local data and plays the
    /// shop and item panel slot animations in turn, yielding on each before starting the next.
    /// </summary>
    [RPC]
    private IEnumerator RecieveItemMailResponse(MailBoxData mailBoxData, bool isSuccessful, MailData mailData)
	{
		isFinishRPC = true;
		
		data.mailBoxData = mailBoxData;

		if (isSuccessful)
		{
			ItemData givedItem;
			int itemIndex;
			bool isAlreadyActive;
			switch (mailData.targetType)
			{
				case MailType.Food:
					// GiftItem updates the local inventory, and FindIndex then finds the stack
					// whose targetID contains the mail's ID, so its new amount can be shown.
					givedItem = data.GiftItem(mailData.targetID, mailData.amount);
					
					itemIndex = data.inventoryData.food.FindIndex(x => x.targetID.Contains(mailData.targetID));
					
					// Each grid parent is switched on only if it was off and switched back off
					// after the animation, so a panel the player already had open stays as it was.
					NGUITools.SetActiveSelf(FarmReference.Instance.shopUI, true);
					isAlreadyActive = AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject.activeSelf;
					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject, true);
					}
					
					yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(true, givedItem, data.inventoryData.food[itemIndex].amount));

					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject, false);
					}
					// itemUI is turned on for the item panel animation and set off afterwards
					// whatever its earlier state.
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, true);
					isAlreadyActive = AnimateItemPanel.Instance.foodGridParent.parent.gameObject.activeSelf;
					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject, true);
					}
					
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(true, givedItem, data.inventoryData.food[itemIndex].amount));
					
					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject, false);
					}
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, false);
			        break;
				case MailType.Potion:
					givedItem = data.GiftItem(mailData.targetID, mailData.amount);
					
					itemIndex = data.inventoryData.item.FindIndex(x => x.targetID.Contains(mailData.targetID));
					
					NGUITools.SetActiveSelf(FarmReference.Instance.shopUI, true);
					isAlreadyActive = AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject.activeSelf;
					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject, true);
					}
					
					yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(false, givedItem, data.inventoryData.item[itemIndex].amount));

					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject, false);
					}
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, true);
					isAlreadyActive = AnimateItemPanel.Instance.itemGridParent.parent.gameObject.activeSelf;
					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject, true);
					}
					
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(false, givedItem, data.inventoryData.item[itemIndex].amount));
					
					if (!isAlreadyActive)
					{
						NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject, false);
					}
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, false);
			        break;
				case MailType.Egg:
					// Same 12-per-tray cap as the server; here the egg goes into the local list
					// only, with no game DB write.
					if (data.monsterEggs.Count < 12 * data.maximumEggTrays)
    				{
    					MonsterEgg egg = new MonsterEgg(mailData.genusMonster, mailData.speciesMonster, 0, "Gift item");
    					data.monsterEggs.Add(egg);
    				}
			        break;
				case MailType.Silver:
					// Client-side counterparts of the server's currency calls, given the same
					// amount.
					data.UpdateSilver(mailData.amount);
			        break;
				case MailType.Gold:
					data.UpdateGold(mailData.amount);
			        break;
			}
		}

		// Runs for both success and failure, so the panel refresh and wall removal happen even
		// when nothing was granted.
		AnimateMailPanel.Instance.ReCheckReadData();
		AnimateMailPanel.Instance.ResetMailIconInside();
		FarmReference.Instance.allScreenWall.SetActive(false);
	}

    /// <summary>
    /// Runs where it is called; it writes to the game DB and then sends AddMailResponse to the
    /// player's own client. Each list keeps at most 100 mails; at the cap the oldest, at index 0,
    /// is dropped first.
    /// </summary>
    public void AddMailRequest(MailData mailData)
    {
        HelperClass.WritePlayerLog("Recieve Add MailBox Data Request.", data);

        // Any mail type other than Text goes to the gift list.
        if (mailData.targetType == MailType.Text)
        {
            if (data.mailBoxData.textMail.Count < 100)
            {
                data.mailBoxData.textMail.Add(mailData);
            }
            else
            {
                // At the cap, for example 100 text mails, index 0 is removed first so the list
                // drops to 99, and the add brings it back to 100.
                data.mailBoxData.textMail.RemoveAt(0);
                data.mailBoxData.textMail.Add(mailData);
            }
        }
        else
        {
            if (data.mailBoxData.giftMail.Count < 100)
            {
                data.mailBoxData.giftMail.Add(mailData);
            }
            else
            {
                data.mailBoxData.giftMail.RemoveAt(0);
                data.mailBoxData.giftMail.Add(mailData);
            }
        }

        StartCoroutine(data.WriteMailBoxDataToGameDB());

        // Goes to the owning client only, which adds this one mail to its own copy instead of
        // receiving the whole mailbox.
        networkView.RPC("AddMailResponse", uLink.RPCMode.Owner, mailData);

        HelperClass.WritePlayerLog("Send Add MailBox Data Response.", data);
    }

    [RPC]
    private void AddMailResponse(MailData mailData)
    {
        // Repeats AddMailRequest's cap logic on the client copy, so both sides evict the same
        // oldest mail and indices keep matching.
        if (mailData.targetType == MailType.Text)
        {
            if (data.mailBoxData.textMail.Count < 100)
            {
                data.mailBoxData.textMail.Add(mailData);
            }
            else
            {
                data.mailBoxData.textMail.RemoveAt(0);
                data.mailBoxData.textMail.Add(mailData);
            }
        }
        else
        {
            if (data.mailBoxData.giftMail.Count < 100)
            {
                data.mailBoxData.giftMail.Add(mailData);
            }
            else
            {
                data.mailBoxData.giftMail.RemoveAt(0);
                data.mailBoxData.giftMail.Add(mailData);
            }
        }
        
        print("Add mail response");
        // The unread check runs only while the Farm scene is loaded; in other scenes the mail is
        // stored but nothing is refreshed.
        if (Application.loadedLevelName == "Farm")
        {
            FarmManager.Instance.CheckUnReadMail();
        }
    }
	
	/// <summary>
	/// Counts countdownSendMailTime down from 300 by each frame's deltaTime until it reaches zero
	/// or below; starting it again resets the value to 300.
	/// </summary>
	public IEnumerator CountdownSendMailSupport()
	{
        countdownSendMailTime = 300;
		while (countdownSendMailTime > 0)
        {
            countdownSendMailTime -= Time.deltaTime;
            yield return null;
        }
	}
	
	/// <summary>
	/// Grants only when lastDailyGiftDate differs from today's UTC date. It then queues a daily egg
	/// gift, adds a bonus gift if any monster qualifies, and stores today as the last gift date.
	/// isGetDailyGift records whether this call granted anything.
	/// </summary>
	public void CheckDailyGiftAndBonus()
	{
        if (data.lastDailyGiftDate.Date != DateTime.UtcNow.Date)
        {
            MonsterEgg eggEarned = data.GenerateEggFromFBID(DateTime.UtcNow.Date.ToString());

            if (data.mailBoxData.giftMail.Count < 100)
            {
                data.mailBoxData.giftMail.Add(new MailData("Daily Gift", "Log in everyday for free monster eggs.", eggEarned.genus, eggEarned.species));
            }
            else
            {
                data.mailBoxData.giftMail.RemoveAt(0);
                data.mailBoxData.giftMail.Add(new MailData("Daily Gift", "Log in everyday for free monster eggs.", eggEarned.genus, eggEarned.species));
            }

            dailyGiftRairity = HelperClass.GetMonsterRarity(eggEarned.genus, eggEarned.species);

            isGetDailyGift = true;
            dailyBonusAmount = 0;
            
            // A monster counts toward the bonus if its friendship after decay is above 950. Decay
            // starts after 604800 seconds (seven days) without interaction and takes 10 per
            // further full day, clamped to 0–1000. Only the local tempFriendship changes, not the
            // monster.
            for (int i = 0; i < data.monster.Count; i++)
            {
                float tempFriendship = data.monster[i].friendship;

                TimeSpan ts = DateTime.UtcNow - data.monster[i].lastTimeInteractWithMonster;
                double decaySeconds = ts.TotalSeconds;
                if (decaySeconds > 604800)
                {
                    double friendshipProccessSecond = decaySeconds - 604800;
                    // Example: 10 days idle gives 864000 − 604800 = 259200 seconds, or 3 full
                    // days, so 990 becomes 960 and counts. 12 days idle gives 5 days, so 990
                    // becomes 940 and does not count.
                    tempFriendship = Mathf.Clamp(data.monster[i].friendship - (((int)(friendshipProccessSecond / 86400)) * 10), 0, 1000);
                }

                if (tempFriendship > 950)
                {
                    dailyBonusAmount++;
                }
            }
            
            // The bonus mail is added only when at least one monster qualifies, and
            // lastDailyBonusDate is set only then.
            if (dailyBonusAmount > 0)
            {
				if (data.mailBoxData.giftMail.Count < 100)
	            {
	                data.mailBoxData.giftMail.Add(new MailData(false, "Daily Bonus", "Rewards for taking care of your monsters.", "PT0016", dailyBonusAmount));
	            }
	            else
	            {
	                data.mailBoxData.giftMail.RemoveAt(0);
	                data.mailBoxData.giftMail.Add(new MailData(false, "Daily Bonus", "Rewards for taking care of your monsters.", "PT0016", dailyBonusAmount));
	            }
                data.lastDailyBonusDate = DateTime.UtcNow.Date;
            }

            // One mailbox write covers both new mails; lastDailyGiftDate is set after them and
            // written by its own coroutine.
            StartCoroutine(data.WriteMailBoxDataToGameDB());
            data.lastDailyGiftDate = DateTime.UtcNow.Date;
            StartCoroutine(data.WriteDailyGiftLastTimeToGameDB());
        }
        else
        {
            isGetDailyGift = false;
        }
	}
	#endregion
	
	#region Battle Event
	/// <summary>
	/// Rebuilds enemyCurrentQueueData from the mission's enemy team, one MonsterData per non-empty
	/// slot in slot order, copying training points, an overriding age and the skill set.
	/// </summary>
	private void SetEnemyForMission(string missionID)
	{
		enemyCurrentQueueData.Clear();

		MissionData missionData = MissionLocalData.Instance.GetLocalData(missionID);
		for (int j = 0; j < missionData.enemyBattleTeam.Length; j++)
		{
			// Empty slot names are skipped, so queue positions can differ from slot positions;
			// GetEnemyAILevelForMission skips the same way.
			if (!string.IsNullOrEmpty(missionData.enemyBattleTeam[j]))
	        {
        		BattleTeamData enemy = BattleTeamLocalData.Instance.GetLocalData(missionData.enemyBattleTeam[j]);

				MonsterData monsterData = new MonsterData((MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, enemy.genusID), (MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, enemy.speciesID), enemy.monsterName);

				monsterData.strengthTraining = enemy.trainingPointStrength;
				monsterData.magicTraining = enemy.trainingPointMagic;
				monsterData.defenseTraining = enemy.trainingPointDefense;
				monsterData.immunityTraining = enemy.trainingPointImmunity;
				monsterData.speedTraining = enemy.trainingPointSpeed;
				monsterData.accuracyTraining = enemy.trainingPointAccuracy;
				monsterData.evasionTraining = enemy.trainingPointEvasion;
				monsterData.skillTraining = enemy.trainingPointSkill;
				
				monsterData.isOverRideAge = true;
				monsterData.ageOverRide = enemy.age;
				

				// Skill slots 0 and 1 are always active, and -1 in skillSet[2] or [3] marks an
				// unused slot. Example: enemy skills {5, 7, 8, -1} give skillCount 3, which
				// activates and copies slots 0–2 and leaves slot 3 as the MonsterData constructor
				// set it.
				monsterData.skillActive[0] = true;
				monsterData.skillActive[1] = true;
				
				int skillCount = 2;
				if (enemy.skillSet[2] != -1)
				{
					skillCount = 3;
					monsterData.skillActive[2] = true;
				}
				if (enemy.skillSet[3] != -1)
				{
					skillCount = 4;
					monsterData.skillActive[2] = true;
					monsterData.skillActive[3] = true;
				}
				for (int k = 0; k < skillCount; k++)
				{
					monsterData.skillSet[k] = enemy.skillSet[k];
				}


				enemyCurrentQueueData.Add(monsterData);
			}
		}
	}
	
	/// <summary>
	/// Returns one AI level per enemy, skipping empty team slots as SetEnemyForMission does, so the
	/// result's indices line up with the enemy queue.
	/// </summary>
	private int[] GetEnemyAILevelForMission(string missionID)
	{
		MissionData missionData = MissionLocalData.Instance.GetLocalData(missionID);
		List<int> result = new List<int>();
		for (int i = 0; i < missionData.enemyBattleTeam.Length; i++)
		{
			if (!string.IsNullOrEmpty(missionData.enemyBattleTeam[i]))
			{
				// difficultRarity is cast to int and returned as the AI level.
				result.Add((int)BattleTeamLocalData.Instance.GetLocalData(missionData.enemyBattleTeam[i]).difficultRarity);
			}
		}
		return result.ToArray();
	}
	
	/// <summary>
	/// Sent through RPCMode.All; each receiver shows the notice only if it is in the Farm scene.
	/// </summary>
	public void SendNotice(string noticeText)
	{
		networkView.RPC("SendNoticeResponse", uLink.RPCMode.All, noticeText);
	}
	
    [RPC]
	public void SendNoticeResponse(string noticeText)
	{
        if (Application.loadedLevelName == "Farm")
        {
		    StartCoroutine(FarmManager.Instance.showNoticeUI(noticeText));
        }
	}
	#endregion
	
	/// <summary>
	/// The client attaches OptionSetting's game version to the request; the server only writes the
	/// message to the support log and sends nothing back.
	/// </summary>
	public void SendMailToSupport(string userID, string userEmail, string subjectText, string bodyText)
	{
        networkView.RPC("SendMailToSupportRequest", uLink.RPCMode.Server, userID, userEmail, OptionSetting.Instance.gameVersion, subjectText, bodyText);
	}
	
    [RPC]
    private void SendMailToSupportRequest(string userID, string userEmail, string gameVersionString, string subjectText, string bodyText, uLink.NetworkMessageInfo info)
	{
        HelperClass.WriteSupportLog(userID, userEmail, gameVersionString, subjectText, bodyText);
	}
}
