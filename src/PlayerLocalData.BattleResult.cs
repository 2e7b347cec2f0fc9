/*
 * Settles battle rewards between the two ends of a uLink connection. sendBattleResultRequest runs
 * on the receiving side: it picks a reward by battleMode and outcome, adds it to the player's
 * data, starts a coroutine to write each changed part to the game DB, and answers the sender with
 * one of three response RPCs. Each response handler repeats the same grants on the local copy of
 * the data, with no DB writes, and then sets isFinishRPC. In survival mode (1), a won round's
 * reward is held in battleReward until survivalNextRound asks the server to fight on or stop;
 * stopping grants the reward on both sides.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class PlayerLocalData : uLink.MonoBehaviour
{
    /// <summary>
    /// Rewards are granted on the receiving side's data and DB, and every reply goes only to
    /// info.sender, the peer that sent the request.
    /// </summary>
    [UnityEngine.RPC]
    private void sendBattleResultRequest(bool isWin, int leftHP, uLink.NetworkMessageInfo info)
    {
      HelperClass.WritePlayerLog("Recieve Battle Result Request. isWin : " + isWin + " HP : " + leftHP, this.data);
      // The reward starts as a StackStorage whose targetID is "null". Every grant block below
      // skips ids that contain "null", so any mode or outcome that sets no reward grants nothing.
      this.battleReward = new StackStorage();
      this.battleReward.SetData("null", 0);
      this.battleRewardMission.Clear();
      // On a win, modes 0 and 4 pass the remaining HP to GenerateBattleWinItem and mode 1 passes
      // the round just won. A mode 1 win is only stored here and is not granted below, because the
      // player may still fight on. A mode 1 loss after round 1 yields the reward of the last round
      // won: losing in round 3 gives GenerateBattleWinItem(2), and losing in round 1 gives
      // nothing.
      if (isWin)
      {
        if (this.battleMode == 0 || this.battleMode == 4)
          this.battleReward = this.GenerateBattleWinItem(leftHP);
        if (this.battleMode == 1)
          this.battleReward = this.GenerateBattleWinItem(this.battleRound);
        if (this.battleMode == 5)
        {
          this.battleRewardMission = this.GenerateMissionReward(this.currentMissionID);
          // The mission is completed only if it is the player's current mission and not already
          // completed. Replaying an older mission still generates its rewards but leaves
          // currentMission where it is.
          if (this.data.currentMission == this.currentMissionID && !this.data.completedMission.Contains(this.currentMissionID))
          {
            this.data.completedMission.Add(this.currentMissionID);
            this.data.currentMission = MissionLocalData.Instance.GetNextMissionDataID(this.currentMissionID);
            this.StartCoroutine(this.data.WriteCurrentMissionToGameDB());
            this.StartCoroutine(this.data.WriteCompletedMissionToGameDB());
          }
        }
      }
      else if (this.battleMode == 1 && this.battleRound > 1)
        this.battleReward = this.GenerateBattleWinItem(this.battleRound - 1);
      // Grants a mode 0 or 4 reward. The Contains checks run in order and the first match wins. A
      // "gold" id adds to data.silver and a "cash" id adds to data.gold. Each changed field starts
      // its own DB write coroutine.
      if (this.battleMode == 0 || this.battleMode == 4)
      {
        if (!this.battleReward.targetID.Contains("null"))
        {
          if (this.battleReward.targetID.Contains("gold"))
          {
            this.data.silver += this.battleReward.amount;
            this.StartCoroutine(this.data.WriteSilverToGameDB());
          }
          else if (this.battleReward.targetID.Contains("cash"))
          {
            this.data.gold += this.battleReward.amount;
            this.StartCoroutine(this.data.WriteGoldToGameDB());
          }
          else if (this.battleReward.targetID.Contains("8BitResident"))
          {
            // Theme 33 is added each time this branch runs, while achievement 24 is added only if
            // it is not already held.
            this.data.themeInvent.Add(33);
            this.StartCoroutine(this.data.WriteThemeInventoryToGameDB());
            if (!this.data.achievementData.Contains(24))
            {
              this.data.achievementData.Add(24);
              this.StartCoroutine(this.data.WriteAchievementToGameDB());
            }
          }
          else if (this.battleReward.targetID.Contains("LSizeAllFood"))
          {
            // LSizeAllFood ignores the reward amount and gives 12 of every food whose display name
            // contains " L". A stack already held is capped at 99, so 95 becomes 99, and a food
            // not yet held is added as a new stack of 12.
            foreach (string str1 in ItemLocalData.Instance.food)
            {
              string foodDataID = str1;
              ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
              if (localData.showName.Contains(" L"))
              {
                int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
                if (index != -1)
                  this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
                else
                  this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
              }
              this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
            }
          }
          else
          {
            // Any other id is an item. An existing stack grows by the reward amount, capped at 99,
            // so 90 plus 15 gives 99. Otherwise the reward object itself is appended to the
            // inventory list.
            int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
            if (index != -1)
              this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
            else
              this.data.inventoryData.item.Add(this.battleReward);
            this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
          }
        }
      }
      // Mission rewards are a list. Each entry follows the rules above, plus two more kinds:
      // tokens add to gashaCoupon, and eggs go to the egg list or to mail.
      if (this.battleMode == 5)
      {
        foreach (StackStorage stackStorage in this.battleRewardMission)
        {
          StackStorage battleRewardMissionData = stackStorage;
          if (!battleRewardMissionData.targetID.Contains("null"))
          {
            if (battleRewardMissionData.targetID.Contains("gold"))
            {
              this.data.silver += battleRewardMissionData.amount;
              this.StartCoroutine(this.data.WriteSilverToGameDB());
            }
            else if (battleRewardMissionData.targetID.Contains("cash"))
            {
              this.data.gold += battleRewardMissionData.amount;
              this.StartCoroutine(this.data.WriteGoldToGameDB());
            }
            else if (battleRewardMissionData.targetID.Contains("token"))
            {
              this.data.gashaCoupon = this.data.gashaCoupon + battleRewardMissionData.amount;
              this.StartCoroutine(this.data.WriteGashaCouponToGameDB());
            }
            else if (battleRewardMissionData.targetID.Contains("egg"))
            {
              // An egg id carries its genus and species as the second and third '|'-separated
              // fields. An id with fewer fields throws IndexOutOfRangeException here.
              string[] strArray = battleRewardMissionData.targetID.Split('|');
              MonsterEgg monsterEgg = new MonsterEgg(strArray[1], strArray[2], 5, "System");
              // Capacity is 12 eggs per tray. With 3 trays the cap is 36, so a 37th egg is sent as
              // mail instead of being added to the list.
              if (this.data.monsterEggs.Count < this.data.maximumEggTrays * 12)
              {
                this.data.monsterEggs.Add(monsterEgg);
                this.StartCoroutine(this.data.WriteEggToGameDB());
              }
              else
                this.AddMailRequest(new MailData("Quest reward", "You got egg from quest!", monsterEgg.genus, monsterEgg.species));
            }
            else if (battleRewardMissionData.targetID.Contains("LSizeAllFood"))
            {
              foreach (string str1 in ItemLocalData.Instance.food)
              {
                string foodDataID = str1;
                ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
                if (localData.showName.Contains(" L"))
                {
                  int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
                  if (index != -1)
                    this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
                  else
                    this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
                }
                this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
              }
            }
            else
            {
              int index = this.data.inventoryData.item.FindIndex(x => x.targetID == battleRewardMissionData.targetID);
              if (index != -1)
                this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + battleRewardMissionData.amount, 0, 99);
              else
                this.data.inventoryData.item.Add(battleRewardMissionData);
              this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
            }
          }
        }
      }
      // A lost survival run grants the reward chosen above at once. A won round's reward instead
      // waits for survivalNextRoundRequest.
      if (this.battleMode == 1 && !isWin && !this.battleReward.targetID.Contains("null"))
      {
        if (this.battleReward.targetID.Contains("gold"))
        {
          this.data.silver += this.battleReward.amount;
          this.StartCoroutine(this.data.WriteSilverToGameDB());
        }
        else if (this.battleReward.targetID.Contains("cash"))
        {
          this.data.gold += this.battleReward.amount;
          this.StartCoroutine(this.data.WriteGoldToGameDB());
        }
        else if (this.battleReward.targetID.Contains("8BitResident"))
        {
          this.data.themeInvent.Add(33);
          this.StartCoroutine(this.data.WriteThemeInventoryToGameDB());
          if (!this.data.achievementData.Contains(24))
          {
            this.data.achievementData.Add(24);
            this.StartCoroutine(this.data.WriteAchievementToGameDB());
          }
        }
        else if (this.battleReward.targetID.Contains("LSizeAllFood"))
        {
          foreach (string str1 in ItemLocalData.Instance.food)
          {
            string foodDataID = str1;
            ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
            if (localData.showName.Contains(" L"))
            {
              int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
              if (index != -1)
                this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
              else
                this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
            }
            this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
          }
        }
        else
        {
          int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
          if (index != -1)
            this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
          else
            this.data.inventoryData.item.Add(this.battleReward);
          this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
        }
      }
      // Chooses the reply. Mission mode sends the whole reward list. Otherwise, during a festival
      // event, a win may also carry an extra egg rarity.
      if (this.battleMode == 5)
      {
        // The list is sent as an array, and the receiver turns it back into a list.
        this.networkView.RPC("sendBattleMissionResultResponse", info.sender, new object[] { this.battleRewardMission.ToArray(), isWin });
        HelperClass.WritePlayerLog("Send Battle Mission Result Response. isWin : " + isWin + " HP : " + leftHP, this.data);
      }
      else if (this.data.isNowFestivalEvent)
      {
        if (isWin)
        {
          // GenerateBattleAdditionEgg returns -1 when there is no extra egg, and then the plain
          // response is sent.
          int rarityEgg = this.GenerateBattleAdditionEgg();
          if (rarityEgg != -1)
          {
            this.networkView.RPC("sendBattleResultResponseWithEgg", info.sender, this.battleReward, isWin, rarityEgg);
            HelperClass.WritePlayerLog("Send Battle Result Response w/ Addition Event Egg. isWin : " + isWin + " HP : " + leftHP, this.data);
          }
          else
          {
            this.networkView.RPC("sendBattleResultResponse", info.sender, this.battleReward, isWin);
            HelperClass.WritePlayerLog("Send Battle Result Response. isWin : " + isWin + " HP : " + leftHP, this.data);
          }
        }
        else
        {
          this.networkView.RPC("sendBattleResultResponse", info.sender, this.battleReward, isWin);
          HelperClass.WritePlayerLog("Send Battle Result Response. isWin : " + isWin + " HP : " + leftHP, this.data);
        }
      }
      else
      {
        this.networkView.RPC("sendBattleResultResponse", info.sender, this.battleReward, isWin);
        HelperClass.WritePlayerLog("Send Battle Result Response. isWin : " + isWin + " HP : " + leftHP, this.data);
      }
    }

    /// <summary>
    /// Applies on this side the single reward the server granted, using the same id rules but with
    /// no DB writes. A newly earned 8BitResident achievement shows a popup and flags the
    /// achievement panel. isFinishRPC is set last, so it becomes true only after the grant is done.
    /// </summary>
    [UnityEngine.RPC]
    private void sendBattleResultResponse(StackStorage reward, bool isWin)
    {
      // Stored so that survivalNextRoundResponse can later pass this same reward back in when the
      // player stops.
      this.battleReward = reward;
      if (this.battleMode == 0 || this.battleMode == 4)
      {
        if (!this.battleReward.targetID.Contains("null"))
        {
          if (this.battleReward.targetID.Contains("gold"))
            this.data.silver += this.battleReward.amount;
          else if (this.battleReward.targetID.Contains("cash"))
            this.data.gold += this.battleReward.amount;
          else if (this.battleReward.targetID.Contains("8BitResident"))
          {
            this.data.themeInvent.Add(33);
            if (!this.data.achievementData.Contains(24))
            {
              this.data.achievementData.Add(24);
              this.StartCoroutine(BattleManager.Instance.PopupAchievement("Lucky", "8-Bit Resident", 24));
              AnimateAchievementPanel.Instance.isGotNewAchievement = true;
            }
          }
          else if (this.battleReward.targetID.Contains("LSizeAllFood"))
          {
            foreach (string str1 in ItemLocalData.Instance.food)
            {
              string foodDataID = str1;
              ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
              if (localData.showName.Contains(" L"))
              {
                int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
                if (index != -1)
                  this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
                else
                  this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
              }
            }
          }
          else
          {
            int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
            if (index != -1)
              this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
            else
              this.data.inventoryData.item.Add(this.battleReward);
          }
        }
      }
      // On a survival loss the server has already granted the reward, so it is applied here too. A
      // win is left ungranted, matching the server, which holds the reward until the player
      // chooses whether to continue.
      if (this.battleMode == 1 && !isWin && !this.battleReward.targetID.Contains("null"))
      {
        if (this.battleReward.targetID.Contains("gold"))
          this.data.silver += this.battleReward.amount;
        else if (this.battleReward.targetID.Contains("cash"))
          this.data.gold += this.battleReward.amount;
        else if (this.battleReward.targetID.Contains("8BitResident"))
        {
          this.data.themeInvent.Add(33);
          if (!this.data.achievementData.Contains(24))
          {
            this.data.achievementData.Add(24);
            this.StartCoroutine(BattleManager.Instance.PopupAchievement("Lucky", "8-Bit Resident", 24));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
          }
        }
        else if (this.battleReward.targetID.Contains("LSizeAllFood"))
        {
          foreach (string str1 in ItemLocalData.Instance.food)
          {
            string foodDataID = str1;
            ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
            if (localData.showName.Contains(" L"))
            {
              int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
              if (index != -1)
                this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
              else
                this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
            }
          }
        }
        else
        {
          int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
          if (index != -1)
            this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
          else
            this.data.inventoryData.item.Add(this.battleReward);
        }
      }
      this.isFinishRPC = true;
    }

    /// <summary>
    /// Handles the mission result on this side. It applies the same completion rule as the server,
    /// then grants every entry in the received list.
    /// </summary>
    [UnityEngine.RPC]
    private void sendBattleMissionResultResponse(StackStorage[] reward, bool isWin)
    {
      // A win marks the mission complete only when it is the current mission and not yet
      // completed. This mirrors the server, so both copies move currentMission together.
      if (isWin && !this.data.completedMission.Contains(this.currentMissionID) && this.data.currentMission == this.currentMissionID)
      {
        this.data.completedMission.Add(this.currentMissionID);
        this.data.currentMission = MissionLocalData.Instance.GetNextMissionDataID(this.currentMissionID);
      }
      this.battleRewardMission = reward.ToList();
      foreach (StackStorage stackStorage in this.battleRewardMission)
      {
        StackStorage battleRewardMissionData = stackStorage;
        if (!battleRewardMissionData.targetID.Contains("null"))
        {
          if (battleRewardMissionData.targetID.Contains("gold"))
            this.data.silver += battleRewardMissionData.amount;
          else if (battleRewardMissionData.targetID.Contains("cash"))
            this.data.gold += battleRewardMissionData.amount;
          else if (battleRewardMissionData.targetID.Contains("token"))
            this.data.gashaCoupon = this.data.gashaCoupon + battleRewardMissionData.amount;
          else if (battleRewardMissionData.targetID.Contains("egg"))
          {
            string[] strArray = battleRewardMissionData.targetID.Split('|');
            MonsterEgg monsterEgg = new MonsterEgg(strArray[1], strArray[2], 5, "System");
            // When the trays are full the egg is not added here, because the server sent it by
            // mail instead; only isMissionRewardEggSendToMail is set.
            if (this.data.monsterEggs.Count < this.data.maximumEggTrays * 12)
              this.data.monsterEggs.Add(monsterEgg);
            else
              this.isMissionRewardEggSendToMail = true;
            // The rarity is recorded whether or not the egg fit. If the list holds several eggs,
            // the last one's rarity is the one kept.
            this.EventEggRarity = (int) HelperClass.GetMonsterRarity(monsterEgg.genus, monsterEgg.species);
          }
          else if (battleRewardMissionData.targetID.Contains("LSizeAllFood"))
          {
            foreach (string str1 in ItemLocalData.Instance.food)
            {
              string foodDataID = str1;
              ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
              if (localData.showName.Contains(" L"))
              {
                int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
                if (index != -1)
                  this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
                else
                  this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
              }
            }
          }
          else
          {
            int index = this.data.inventoryData.item.FindIndex(x => x.targetID == battleRewardMissionData.targetID);
            if (index != -1)
              this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + battleRewardMissionData.amount, 0, 99);
            else
              this.data.inventoryData.item.Add(battleRewardMissionData);
          }
        }
      }
      this.isFinishRPC = true;
    }

    /// <summary>
    /// Works like sendBattleResultResponse and also stores the festival egg's rarity. Modes 0 and 4
    /// apply the reward on any outcome, while modes 1 and 3 apply it only on a loss.
    /// </summary>
    [UnityEngine.RPC]
    private void sendBattleResultResponseWithEgg(StackStorage reward, bool isWin, int rarityEgg)
    {
      this.battleReward = reward;
      this.EventEggRarity = rarityEgg;
      if (this.battleMode == 0 || this.battleMode == 4)
      {
        if (!this.battleReward.targetID.Contains("null"))
        {
          if (this.battleReward.targetID.Contains("gold"))
            this.data.silver += this.battleReward.amount;
          else if (this.battleReward.targetID.Contains("cash"))
            this.data.gold += this.battleReward.amount;
          else if (this.battleReward.targetID.Contains("8BitResident"))
          {
            this.data.themeInvent.Add(33);
            if (!this.data.achievementData.Contains(24))
            {
              this.data.achievementData.Add(24);
              this.StartCoroutine(BattleManager.Instance.PopupAchievement("Lucky", "8-Bit Resident", 24));
              AnimateAchievementPanel.Instance.isGotNewAchievement = true;
            }
          }
          else if (this.battleReward.targetID.Contains("LSizeAllFood"))
          {
            foreach (string str1 in ItemLocalData.Instance.food)
            {
              string foodDataID = str1;
              ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
              if (localData.showName.Contains(" L"))
              {
                int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
                if (index != -1)
                  this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
                else
                  this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
              }
            }
          }
          else
          {
            int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
            if (index != -1)
              this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
            else
              this.data.inventoryData.item.Add(this.battleReward);
          }
        }
      }
      else if (this.battleMode == 1 || this.battleMode == 3)
      {
        if (!isWin && !this.battleReward.targetID.Contains("null"))
        {
          if (this.battleReward.targetID.Contains("gold"))
            this.data.silver += this.battleReward.amount;
          else if (this.battleReward.targetID.Contains("cash"))
            this.data.gold += this.battleReward.amount;
          else if (this.battleReward.targetID.Contains("8BitResident"))
          {
            this.data.themeInvent.Add(33);
            if (!this.data.achievementData.Contains(24))
            {
              this.data.achievementData.Add(24);
              this.StartCoroutine(BattleManager.Instance.PopupAchievement("Lucky", "8-Bit Resident", 24));
              AnimateAchievementPanel.Instance.isGotNewAchievement = true;
            }
          }
          else if (this.battleReward.targetID.Contains("LSizeAllFood"))
          {
            foreach (string str1 in ItemLocalData.Instance.food)
            {
              string foodDataID = str1;
              ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
              if (localData.showName.Contains(" L"))
              {
                int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
                if (index != -1)
                  this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
                else
                  this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
              }
            }
          }
          else
          {
            int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
            if (index != -1)
              this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
            else
              this.data.inventoryData.item.Add(this.battleReward);
          }
        }
      }
      this.isFinishRPC = true;
    }

    /// <summary>
    /// Sends the survival choice after a won round: true fights the next round against a new enemy,
    /// and false claims the held reward. isFinishRPC is cleared first, so it only turns true again
    /// once survivalNextRoundResponse has been handled.
    /// </summary>
    public void survivalNextRound(bool isFightNextRound)
    {
      this.isFinishRPC = false;
      this.networkView.RPC<bool>("survivalNextRoundRequest", uLink.RPCMode.Server, isFightNextRound);
    }

    /// <summary>
    /// Runs on the server, as survivalNextRound sends it with RPCMode.Server, and replies only to
    /// the sender.
    /// </summary>
    [UnityEngine.RPC]
    private void survivalNextRoundRequest(bool isFightNextRound, uLink.NetworkMessageInfo info)
    {
      HelperClass.WritePlayerLog("Recieve Survival Battle Request. isFightNextRound : " + isFightNextRound, this.data);
      if (isFightNextRound)
      {
        // The round goes up before the new enemy is generated from the player's current monster.
        // The held battleReward is kept, and the next result request replaces it.
        ++this.battleRound;
        this.enemyData = this.GenerateEnemyMonster(this.data.monster[this.playerMonIndex]);
      }
      else if (!this.battleReward.targetID.Contains("null"))
      {
        if (this.battleReward.targetID.Contains("gold"))
        {
          this.data.silver += this.battleReward.amount;
          this.StartCoroutine(this.data.WriteSilverToGameDB());
        }
        else if (this.battleReward.targetID.Contains("cash"))
        {
          this.data.gold += this.battleReward.amount;
          this.StartCoroutine(this.data.WriteGoldToGameDB());
        }
        else if (this.battleReward.targetID.Contains("8BitResident"))
        {
          this.data.themeInvent.Add(33);
          this.StartCoroutine(this.data.WriteThemeInventoryToGameDB());
          if (!this.data.achievementData.Contains(24))
          {
            this.data.achievementData.Add(24);
            this.StartCoroutine(this.data.WriteAchievementToGameDB());
          }
        }
        else if (this.battleReward.targetID.Contains("LSizeAllFood"))
        {
          // The same LSizeAllFood rule as in the result request: 12 of each " L" food, with each
          // stack capped at 99.
          foreach (string str1 in ItemLocalData.Instance.food)
          {
            string foodDataID = str1;
            ItemData localData = ItemLocalData.Instance.GetLocalData(foodDataID);
            if (localData.showName.Contains(" L"))
            {
              int index = this.data.inventoryData.food.FindIndex(x => x.targetID == foodDataID);
              if (index != -1)
                this.data.inventoryData.food[index].amount = Mathf.Clamp(this.data.inventoryData.food[index].amount + 12, 0, 99);
              else
                this.data.inventoryData.food.Add(new StackStorage(foodDataID, 12));
            }
          }
          this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
        }
        else
        {
          int index = this.data.inventoryData.item.FindIndex(x => x.targetID == this.battleReward.targetID);
          if (index != -1)
            this.data.inventoryData.item[index].amount = Mathf.Clamp(this.data.inventoryData.item[index].amount + this.battleReward.amount, 0, 99);
          else
            this.data.inventoryData.item.Add(this.battleReward);
          this.StartCoroutine(this.data.WriteInventoryDataToGameDB());
        }
        // Reset after granting, so the held reward is no longer carried once the player has
        // claimed it.
        this.battleReward = new StackStorage("null", 0);
      }
      // Both branches send the current state. After a stop, battleRound is unchanged and enemyData
      // is still the last enemy; the receiver uses the unchanged round to tell a stop from a new
      // round.
      this.networkView.RPC("survivalNextRoundResponse", info.sender, this.enemyData, this.battleMode, this.playerMonIndex, this.battleRound);
      HelperClass.WritePlayerLog("Send Survival Battle Response. isFightNextRound : " + isFightNextRound + " Round Number : " + this.battleRound, this.data);
    }

    /// <summary>
    /// Runs on the client and copies the server's enemy, mode, monster index and round. The round
    /// check must come before battleRound is overwritten. On a stop, the reward is granted through
    /// sendBattleResultResponse's mode 1 loss branch, which also sets isFinishRPC before it is set
    /// again below.
    /// </summary>
    [UnityEngine.RPC]
    private void survivalNextRoundResponse(MonsterData monData, int mode, int playerIndex, int round)
    {
      // The same round means the player stopped: the server kept the reward of the rounds won, as after a loss.
      if (round == this.battleRound)
        this.sendBattleResultResponse(this.battleReward, false);
      this.enemyData = monData;
      this.battleMode = mode;
      this.battleRound = round;
      this.playerMonIndex = playerIndex;
      this.isFinishRPC = true;
    }
}
