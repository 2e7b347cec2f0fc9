/*
 * Handles a player's monster and egg actions as request and response round trips over uLink RPCs:
 * hatching, naming, releasing, freezing, melting, releasing frozen monsters, and making eggs from
 * an FB ID or a gasha draw. Each public client method clears isFinishRPC, usually raises the
 * allScreenWall object (and sometimes loadScenePanel), and sends a matching ...Request to the
 * server. The server handler checks indices and limits against its own copy of data, changes it,
 * saves the changed parts with Write...ToGameDB coroutines and answers info.sender with a
 * ...Response. The client response handler applies the change to its local data, drives the UI
 * panels and sets isFinishRPC back to true.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class PlayerLocalData : uLink.MonoBehaviour {
	
//-------------------------------- Hatch Egg --------------------------------
	[RPC]
	public void HatchEggMonsterResponse(MonsterData monData, int eggRemoveIndex, MyBook[] books, int eggHatchEn, int achievementHatchEggCount){
		// Client handler for a successful hatch. The new monster goes to whichever egg panel is
		// open: the egg tray if its UI is active, otherwise the egg generation panel.
		if(FarmReference.Instance.eggTrayUI.activeSelf){
			EggTrayManager.Instance.hatchEgg(monData);
		}
		else{
			AnimateEggGenPanel.Instance.hatchEgg(monData);
		}
		// The server removed the egg at eggRemoveIndex, so this relies on the local monsterEggs
		// list being in the same order as the server's.
		data.monster.Add(monData);
		data.monsterEggs.RemoveAt(eggRemoveIndex);
		
		// Achievement rewards and popups are only recorded locally outside scenes whose name
		// contains "Start"; the server has already granted and saved them.
		if(!Application.loadedLevelName.Contains("Start")){
			// Achievement 4 is granted when the farm holds exactly 10 monsters, which is also the
			// most the server lets a hatch reach.
			if(!data.achievementData.Contains(4) && data.monster.Count == 10){
				data.achievementData.Add(4);
				data.UpdateGold (10);
				StartCoroutine(FarmManager.Instance.PopupAchievement(4));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
		}

		// If energy was full before this hatch, the refill timer restarts now in server time via
		// serverDateTimeDiff, matching what the server did before spending a point.
		if(data.eggHatchEnergy >= 10){
			data.eggHatchEnergyRefilTime = DateTime.UtcNow.AddSeconds(serverDateTimeDiff);
		}
		// Takes the server's energy value, which already has this hatch's point taken off.
		data.eggHatchEnergy = eggHatchEn;
		
		// The server reports at most one hatch-count achievement id (12 to 15) or -1, so at most
		// one branch below fires; the rewards are 10, 50, 100 and 500 gold.
		if(!Application.loadedLevelName.Contains("Start")){
			if(achievementHatchEggCount == 12 && !data.achievementData.Contains(12)){
				data.achievementData.Add(12);
				data.UpdateGold (10);
				StartCoroutine(FarmManager.Instance.PopupAchievement(12));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
			if(achievementHatchEggCount == 13 && !data.achievementData.Contains(13)){
				data.achievementData.Add(13);
				data.UpdateGold (50);
				StartCoroutine(FarmManager.Instance.PopupAchievement(13));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
			if(achievementHatchEggCount == 14 && !data.achievementData.Contains(14)){
				data.achievementData.Add(14);
				data.UpdateGold (100);
				StartCoroutine(FarmManager.Instance.PopupAchievement(14));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
			if(achievementHatchEggCount == 15 && !data.achievementData.Contains(15)){
				data.achievementData.Add(15);
				data.UpdateGold (500);
				StartCoroutine(FarmManager.Instance.PopupAchievement(15));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
		}
		
		// The server sends its whole book list after UpdateMonsterBooks, so the local list is
		// replaced, not merged, and medals are recomputed from it.
		data.books = books.ToList();

		data.UpdateMedal();
		
		// Book-count achievements use the server's thresholds: 5, 10, 20 and 40 books for ids 16
		// to 19. Each check uses >= and a Contains guard, so several can be granted at once but
		// none twice.
		if(!Application.loadedLevelName.Contains("Start")){
			if(!data.achievementData.Contains(16) && data.books.Count >= 5){
				data.achievementData.Add(16);
				data.UpdateGold (10);
				StartCoroutine(FarmManager.Instance.PopupAchievement(16));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
			if(!data.achievementData.Contains(17) && data.books.Count >= 10){
				data.achievementData.Add(17);
				data.UpdateGold (50);
				StartCoroutine(FarmManager.Instance.PopupAchievement(17));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
			if(!data.achievementData.Contains(18) && data.books.Count >= 20){
				data.achievementData.Add(18);
				data.UpdateGold (100);
				StartCoroutine(FarmManager.Instance.PopupAchievement(18));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
			if(!data.achievementData.Contains(19) && data.books.Count >= 40){
				data.achievementData.Add(19);
				data.UpdateGold (500);
				StartCoroutine(FarmManager.Instance.PopupAchievement(19));
				AnimateAchievementPanel.Instance.isGotNewAchievement = true;
			}
		}
		
		// Adds one energy point per full 30 minutes since the refill time, capped at 10, and keeps
		// the unused part of a period. Example: 75 minutes elapsed gives amount 2, and 4500 % 1800
		// = 900 seconds, so the refill time becomes 15 minutes ago and the next point comes 15
		// minutes later.
		TimeSpan tempDiff = DateTime.UtcNow.AddSeconds(Instance.serverDateTimeDiff) - data.eggHatchEnergyRefilTime;
		if(tempDiff.TotalMinutes > 30){
			int amount = (int)(tempDiff.TotalMinutes / 30);
			data.eggHatchEnergy = Mathf.Clamp(data.eggHatchEnergy + amount, 0, 10);
			data.eggHatchEnergyRefilTime = DateTime.UtcNow.AddSeconds(serverDateTimeDiff).AddSeconds(-(tempDiff.TotalSeconds % 1800d));
		}
		
		
		// The monster is placed on whichever farm is loaded: the start scene's manager or the main
		// farm manager.
		if(Application.loadedLevelName.Contains("Start")){
			StartCoroutine(FarmStartManager.Instance.AddMonsterToFarm(monData));
		}
		else{
			StartCoroutine(FarmManager.Instance.AddMonsterToFarm(monData));	
		}
		
		// Marks the round trip begun by HatchEggMonster as finished.
		isFinishRPC = true;
	}	
	
	/// <summary>
	/// Client entry for hatching the egg at eggIndex; the result arrives in HatchEggMonsterResponse
	/// or HatchEggMonsterResponseFail.
	/// </summary>
	public void HatchEggMonster(int eggIndex){
		isFinishRPC = false;
		NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall, true);
		networkView.RPC ("HatchEggMonsterRequest",uLink.RPCMode.Server, eggIndex);
	}
	/// <summary>
	/// Server side of a hatch. It refuses when the farm already holds 10 or more monsters, when
	/// eggIndex is outside monsterEggs, or when no hatch energy is left; every refusal answers with
	/// HatchEggMonsterResponseFail.
	/// </summary>
	[RPC]
	private void HatchEggMonsterRequest(int eggIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Hatch Egg monster Request. Egg Index : "+eggIndex, data);
		if(data.monster.Count < 10){		
			if(eggIndex >= 0 && eggIndex < data.monsterEggs.Count && checkHatchEnergy()){
				int index = eggIndex;
				// The monster is built only from the egg's genus and species; the egg itself is
				// removed after the book and medal updates.
				MonsterData mon = new MonsterData(data.monsterEggs[index].genus, data.monsterEggs[index].species);
				data.monster.Add(mon);
				data.UpdateMonsterBooks(mon);
				data.UpdateMedal();
				data.monsterEggs.RemoveAt(index);
				// Lifetime hatch counter that drives achievements 12 to 15.
				data.hatchEggCountData ++;
				//Achievement
				if(!data.achievementData.Contains(4) && data.monster.Count == 10){
					data.achievementData.Add(4);
                    data.UpdateGoldServer(10);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }
                // Sent to the client so it can show the reward; stays -1 when none is granted. If
                // several are granted in one call, the last and highest id is the one sent.
                int achievementHatchEggCount = -1;
				// Thresholds are 10, 50, 100 and 500 hatched eggs, paying the same amounts in
				// gold; each grant is saved at once with WriteAchievementToGameDB.
				if(!data.achievementData.Contains(12) && data.hatchEggCountData >= 10){
					data.achievementData.Add(12);
					data.UpdateGoldServer(10);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    achievementHatchEggCount = 12;
                }
                if (!data.achievementData.Contains(13) && data.hatchEggCountData >= 50) {
                    data.achievementData.Add(13);
                    data.UpdateGoldServer(50);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    achievementHatchEggCount = 13;
                }
                if (!data.achievementData.Contains(14) && data.hatchEggCountData >= 100) {
                    data.achievementData.Add(14);
                    data.UpdateGoldServer(100);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    achievementHatchEggCount = 14;
                }
                if (!data.achievementData.Contains(15) && data.hatchEggCountData >= 500) {
                    data.achievementData.Add(15);
                    data.UpdateGoldServer(500);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    achievementHatchEggCount = 15;
                }
				// Book-count achievements 16 to 19 unlock at 5, 10, 20 and 40 books, counted after
				// UpdateMonsterBooks has included the new monster.
				if(!data.achievementData.Contains(16) && data.books.Count >= 5){
					data.achievementData.Add(16);
					data.UpdateGoldServer(10);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }
				if (!data.achievementData.Contains(17) && data.books.Count >= 10) {
					data.achievementData.Add(17);
					data.UpdateGoldServer(50);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }	
				if(!data.achievementData.Contains(18) && data.books.Count >= 20){
					data.achievementData.Add(18);
					data.UpdateGoldServer(100);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }	
				if (!data.achievementData.Contains(19) && data.books.Count >= 40) {
					data.achievementData.Add(19);
					data.UpdateGoldServer(500);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }	
				
				// Spending from a full bar of 10 restarts the refill timer at this moment, and the
				// new time is saved.
				if(data.eggHatchEnergy >= 10){
					data.eggHatchEnergyRefilTime = DateTime.UtcNow;
                    StartCoroutine(data.WriteEggHatchEnergyRefilTimeToGameDB());
                }
				// Clamped to 0..10; checkHatchEnergy already ensured at least one point, so
				// exactly one is spent.
				data.eggHatchEnergy = Mathf.Clamp(data.eggHatchEnergy - 1, 0, 10);
				// Each changed part is saved by its own coroutine; they are started and not waited
				// for here, so the response below is sent right after.
				StartCoroutine(data.WriteMonsterToGameDB());
				StartCoroutine(data.WriteBookToGameDB());
				StartCoroutine(data.WriteMedalToGameDB());
				StartCoroutine(data.WriteEggToGameDB());
                StartCoroutine(data.WriteAchievementHatchEggCountDataToGameDB());
                StartCoroutine(data.WriteEggHatchEnergyToGameDB());
                // The last monster in the list is the one just added; index is the removed egg's
                // position, which the client removes in turn.
                networkView.RPC("HatchEggMonsterResponse", info.sender, 
                    data.monster[data.monster.Count-1], index, data.books.ToArray(), data.eggHatchEnergy, achievementHatchEggCount);
                HelperClass.WritePlayerLog("Send Hatch Egg monster Response (Successful). Egg Index : "+eggIndex, data);
			}
			else{
                // The client gets no reason for the refusal, only a generic warning.
                networkView.RPC("HatchEggMonsterResponseFail", info.sender);
                HelperClass.WritePlayerLogError("Send Hatch Egg monster Response (Fail : Not enought energy). Egg Index : "+eggIndex, data);
            }
		}
		else{
			networkView.RPC("HatchEggMonsterResponseFail", info.sender);
            HelperClass.WritePlayerLogError("Send Hatch Egg monster Response (Fail : Full Farm). Egg Index : "+eggIndex, data);
        }
	}	
		
	/// <summary>
	/// Client handler for any refused hatch: warns on the loaded farm and lowers the allScreenWall
	/// raised by HatchEggMonster.
	/// </summary>
	[RPC]
	public void HatchEggMonsterResponseFail(){
		if(Application.loadedLevelName.Contains("Start")){
			FarmStartManager.Instance.showWarningUI("Hatching Fail....");
		}
		else{
			FarmManager.Instance.showWarningUI("Hatching Fail....");
		}
		NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall,false);
		isFinishRPC = true;
	}	

//-------------------------------- Name Monster --------------------------------

	public void NameMonster(int monIndex,string monName){	
		// The name is cut to its first 20 characters and applied to the local monster before the
		// server answers.
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		if(monName.Length > 20){
			monName = monName.Substring(0, 20);
		}
		data.monster[monIndex].monsterName = monName;
		networkView.RPC ("NameMonsterRequest",uLink.RPCMode.Server, monIndex, monName);
	}
	/// <summary>
	/// Server side of naming: only the index is checked; the name is stored as received and the
	/// monster list saved.
	/// </summary>
	[RPC]
	private void NameMonsterRequest(int monIndex, string monName, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Name monster Request. MonsterIndex : "+monIndex+" Name : "+monName, data);
		if(monIndex >= 0 && monIndex < data.monster.Count){				
			data.monster[monIndex].monsterName = monName;
			StartCoroutine(data.WriteMonsterToGameDB());
            networkView.RPC("NameMonsterResponse", info.sender, true);
            HelperClass.WritePlayerLog("Send Name monster Response (Successful). MonsterIndex : "+monIndex+" Name : "+monName, data);
        }
		else{
			networkView.RPC("NameMonsterResponse", info.sender, false);
            HelperClass.WritePlayerLogError("Send Name monster Response (Fail). MonsterIndex : "+monIndex+" Name : "+monName, data);
        }		
	}	
	
	/// <summary>
	/// On success the panel to notify depends on which UI is open: the egg tray first, then the egg
	/// generation panel, else the item panel. In the item-panel case the farm's target monster also
	/// takes the name from local data, which NameMonster already set.
	/// </summary>
	[RPC]
	public void NameMonsterResponse(bool isSuccess){
		if(isSuccess){
			if(FarmReference.Instance.eggTrayUI.activeSelf){
				EggTrayManager.Instance.finishNamingMonster();
			}
			else if(FarmReference.Instance.eggGenUI.activeSelf){
				AnimateEggGenPanel.Instance.finishNamingMonster();
			}
			else{
				AnimateItemPanel.Instance.finishNamingMonster();
				FarmManager.Instance.targetMonster.monsterName = data.monster[FarmManager.Instance.targetCameraMonster].monsterName;
			}
		}
		else if(Application.loadedLevelName.Contains("Start")){
			FarmStartManager.Instance.showWarningUI("Naming monster Fail..");
		}
		else{
			FarmManager.Instance.showWarningUI("Naming monster Fail..");
		}
		// Runs on success and failure alike, so the wall raised by NameMonster is always lowered.
		FarmReference.Instance.allScreenWall.SetActive(false);
		isFinishRPC = true;
	}
	
	/// <summary>
	/// Server-side energy check; UpdateHatchEnergy runs first so regenerated points count before
	/// testing for at least one.
	/// </summary>
	private bool checkHatchEnergy(){
		data.UpdateHatchEnergy();
		if(data.eggHatchEnergy > 0){
			return true;
		}
		return false;
	}
	
//-------------------------------- ReleaseMonster --------------------------------
	
	public void ReleaseMonster(int monsterIndex){
		// Raises the screen wall and load panel; ReleaseMonsterResponse lowers both whatever the
		// result.
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);	
		networkView.RPC ("ReleaseMonsterRequest",uLink.RPCMode.Server, monsterIndex);
	}
	/// <summary>
	/// Server side of a release. The Count &gt; 1 check means the last monster on the farm can
	/// never be released.
	/// </summary>
	[RPC]
	private void ReleaseMonsterRequest(int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Release Monster Request. MonsterIndex : "+monsterIndex, data);
		if(monsterIndex >= 0 && monsterIndex < data.monster.Count && data.monster.Count > 1){
			data.monster.RemoveAt(monsterIndex);
			// The max monster level may change with the monster gone, so the score is recalculated
			// and saved.
			data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
			
			StartCoroutine(data.WriteMonsterToGameDB());
			StartCoroutine(data.WriteMonsterMaxLevelToGameDB());
			
			// Only for login IDs starting with "F": the rank is recalculated when the top rank
			// list is empty or the new score beats its last entry's score.
			if(data.loginID.StartsWith("F"))
				if(CurrentPlayer.Instance.TopRankPlayerID.Count == 0 || data.maxMonsterlevel.Score > CurrentPlayer.Instance.TopRankPlayerID[CurrentPlayer.Instance.TopRankPlayerID.Count-1].Score)
					CurrentPlayer.Instance.ReCalculateRank(data.maxMonsterlevel);
			
			networkView.RPC ("ReleaseMonsterResponse", info.sender, true, monsterIndex);
			HelperClass.WritePlayerLog("Send Release Monster Response (Successful). MonsterIndex : "+monsterIndex, data);
		}
		else{
			networkView.RPC ("ReleaseMonsterResponse", info.sender, false, monsterIndex);	
			HelperClass.WritePlayerLogError("Send Release Monster Response (Fail). MonsterIndex : "+monsterIndex, data);
		}
	}		
	
	/// <summary>
	/// On success the monster panel plays the removal for that index and the max level score is
	/// refreshed locally.
	/// </summary>
	[RPC]
	private void ReleaseMonsterResponse(bool isSuccess,int monIndex){	
		if(isSuccess){
			StartCoroutine(AnimateMonsterPanel.Instance.ReleaseMonsterComplete(monIndex));
			data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
		}
		else{
			FarmManager.Instance.showWarningUI("Cannot release monster!");
		}
		FarmReference.Instance.allScreenWall.SetActive(false);	
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		isFinishRPC = true;
	}
	
//-------------------------------- Freeze Monster --------------------------------
	
	public void FreezeMonster(int monsterIndex){
		// Same flow as ReleaseMonster, but the server moves the monster into the freezer instead
		// of deleting it.
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);	
		networkView.RPC ("FreezeMonsterRequest",uLink.RPCMode.Server, monsterIndex);
	}
	/// <summary>
	/// Server side of freezing; like release, it keeps at least one monster on the farm.
	/// </summary>
	[RPC]
	private void FreezeMonsterRequest(int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Freeze Monster Request. MonsterIndex : "+monsterIndex, data);
		if(monsterIndex >= 0 && monsterIndex < data.monster.Count && data.monster.Count > 1){
			// Runs while the monster still sits at monsterIndex; the Add must also come before
			// RemoveAt, since after removal that index points at a different monster.
			data.CheckAndUpdateMonsterStatusForFreezing (monsterIndex);
			data.monsterInFreezer.Add(data.monster[monsterIndex]);
			data.monster.RemoveAt(monsterIndex);
			data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
			
			StartCoroutine(data.WriteMonsterFreezerToGameDB());
			StartCoroutine(data.WriteMonsterToGameDB());
			StartCoroutine(data.WriteMonsterMaxLevelToGameDB());
			
			if(data.loginID.StartsWith("F"))
				if(CurrentPlayer.Instance.TopRankPlayerID.Count == 0 || data.maxMonsterlevel.Score > CurrentPlayer.Instance.TopRankPlayerID[CurrentPlayer.Instance.TopRankPlayerID.Count-1].Score)
					CurrentPlayer.Instance.ReCalculateRank(data.maxMonsterlevel);
			
			// Sends the freezer entry just appended so the client can add the same data to its own
			// freezer list.
			networkView.RPC ("FreezeMonsterResponse", info.sender, true, monsterIndex, data.monsterInFreezer[data.monsterInFreezer.Count - 1]);
			HelperClass.WritePlayerLog("Send Freeze Monster Response (Successful). MonsterIndex : "+monsterIndex, data);
		}
		else{
			// On failure an empty MonsterData fills the third parameter; the client ignores it.
			networkView.RPC ("FreezeMonsterResponse", info.sender, false, monsterIndex , new MonsterData());	
			HelperClass.WritePlayerLogError("Send Freeze Monster Response (Fail). MonsterIndex : "+monsterIndex, data);
		}
	}		
	
	/// <summary>
	/// On success the server's freezer entry is appended locally, and the farm side uses the same
	/// ReleaseMonsterComplete call as a release with the monster's old index.
	/// </summary>
	[RPC]
	private void FreezeMonsterResponse(bool isSuccess, int monIndex, MonsterData monInFreezerData){	
		if(isSuccess){
			data.monsterInFreezer.Add(monInFreezerData);
			StartCoroutine(AnimateMonsterPanel.Instance.ReleaseMonsterComplete(monIndex));
			data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
		}
		else{
			FarmManager.Instance.showWarningUI("Cannot Freeze monster!");
		}
		FarmReference.Instance.allScreenWall.SetActive(false);	
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		isFinishRPC = true;
	}	
	
//-------------------------------- Melt Monster --------------------------------
	
	public void MeltMonster(int monsterIndex){
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);	
		networkView.RPC ("MeltMonsterRequest",uLink.RPCMode.Server, monsterIndex);
	}
	/// <summary>
	/// Server side of melting: moves a frozen monster back to the farm. The three last-time fields
	/// are set to now, so the time since the last play, meal and interaction restarts at zero.
	/// </summary>
	[RPC]
	private void MeltMonsterRequest(int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Melt Monster Request. MonsterIndex : "+monsterIndex, data);
		if(monsterIndex >= 0 && monsterIndex < data.monsterInFreezer.Count){
			MonsterData targetMon = data.monsterInFreezer[monsterIndex];
			targetMon.lastTimePlayWithMonster = DateTime.UtcNow;
			targetMon.lastTimeMonsterEat = DateTime.UtcNow;
			targetMon.lastTimeInteractWithMonster = DateTime.UtcNow;
			// targetMon already holds the entry, so removing it from the freezer afterwards leaves
			// the added monster in place.
			data.monster.Add(targetMon);
			data.monsterInFreezer.RemoveAt(monsterIndex);
			
			data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
			
			StartCoroutine(data.WriteMonsterFreezerToGameDB());
			StartCoroutine(data.WriteMonsterToGameDB());
			StartCoroutine(data.WriteMonsterMaxLevelToGameDB());
			
			if(data.loginID.StartsWith("F"))
				if(CurrentPlayer.Instance.TopRankPlayerID.Count == 0 || data.maxMonsterlevel.Score > CurrentPlayer.Instance.TopRankPlayerID[CurrentPlayer.Instance.TopRankPlayerID.Count-1].Score)
					CurrentPlayer.Instance.ReCalculateRank(data.maxMonsterlevel);
			
			// Returns the melted monster so the client can spawn it on the farm.
			networkView.RPC ("MeltMonsterResponse", info.sender, true, monsterIndex, targetMon);
			HelperClass.WritePlayerLog("Send Melt Monster Response (Successful). MonsterIndex : "+monsterIndex, data);
		}
		else{
			networkView.RPC ("MeltMonsterResponse", info.sender, false, monsterIndex, new MonsterData());	
			HelperClass.WritePlayerLogError("Send Melt Monster Response (Fail). MonsterIndex : "+monsterIndex, data);
		}
	}		
	
	/// <summary>
	/// The client makes the same move on its own freezer list at monIndex, resetting the same three
	/// times to its own clock, then spawns the server's copy on the farm.
	/// </summary>
	[RPC]
	private void MeltMonsterResponse(bool isSuccess, int monIndex, MonsterData monInFreezerData){	
		if(isSuccess){
			
			MonsterData targetMon = data.monsterInFreezer[monIndex];
			targetMon.lastTimePlayWithMonster = DateTime.UtcNow;
			targetMon.lastTimeMonsterEat = DateTime.UtcNow;
			targetMon.lastTimeInteractWithMonster = DateTime.UtcNow;
			data.monster.Add(targetMon);
			data.monsterInFreezer.RemoveAt(monIndex);
			
			data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
			StartCoroutine(FarmManager.Instance.AddMonsterToFarm(monInFreezerData));
			AnimateFreezingPanel.Instance.MeltMonsterComplete();
		}
		else{
			FarmManager.Instance.showWarningUI("Cannot Melt monster!");
		}
		FarmReference.Instance.allScreenWall.SetActive(false);	
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		isFinishRPC = true;
	}	
	
//-------------------------------- Release Freezer Monster --------------------------------
	
	public void ReleaseFreezerMonster(int monsterIndex){
		// Discards a frozen monster. Unlike ReleaseMonster there is no minimum count, and the max
		// level and rank are not recalculated.
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);	
		networkView.RPC ("ReleaseFreezerMonsterRequest",uLink.RPCMode.Server, monsterIndex);
	}
	[RPC]
	private void ReleaseFreezerMonsterRequest(int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Release Freezer Monster Request. MonsterIndex : "+monsterIndex, data);
		if(monsterIndex >= 0 && monsterIndex < data.monsterInFreezer.Count){
			data.monsterInFreezer.RemoveAt(monsterIndex);
			
			StartCoroutine(data.WriteMonsterFreezerToGameDB());
			
			networkView.RPC ("ReleaseFreezerMonsterResponse", info.sender, true, monsterIndex);
			HelperClass.WritePlayerLog("Send Release Freezer Monster Response (Successful). MonsterIndex : "+monsterIndex, data);
		}
		else{
			networkView.RPC ("ReleaseFreezerMonsterResponse", info.sender, false, monsterIndex);	
			HelperClass.WritePlayerLogError("Send Release Freezer Monster Response (Fail). MonsterIndex : "+monsterIndex, data);
		}
	}		
	
	/// <summary>
	/// This handler does not change data.monsterInFreezer itself; on success it only hands the
	/// index to the freezing panel.
	/// </summary>
	[RPC]
	private void ReleaseFreezerMonsterResponse(bool isSuccess,int monIndex){	
		if(isSuccess){
			AnimateFreezingPanel.Instance.ReleaseMonsterComplete(monIndex);
		}
		else{
			FarmManager.Instance.showWarningUI("Cannot release Frozen monster!");
		}
		FarmReference.Instance.allScreenWall.SetActive(false);	
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		isFinishRPC = true;
	}		
//-------------------------------- Gen Egg From FB --------------------------------
	public void GenEggFromFBID(string fbID){
		// Requests an egg generated from an FB ID. No overlay is raised for this request.
		isFinishRPC = false;
		networkView.RPC ("GenEggFromFBIDRequest",uLink.RPCMode.Server, fbID);
	}
	/// <summary>
	/// Capacity is 12 eggs per tray. With 2 trays, 23 eggs present allows a 24th, while 24 present
	/// is refused.
	/// </summary>
	[RPC]
	private void GenEggFromFBIDRequest(string fbID, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Gen Egg From FB ID Request. FBID : "+fbID, data);
		if(data.monsterEggs.Count < data.maximumEggTrays*12){
			MonsterEgg egg = data.GenerateEggFromFBID(fbID);
			data.monsterEggs.Add(egg);
			StartCoroutine(data.WriteEggToGameDB());
			networkView.RPC("GenEggFromFBIDResponse", info.sender, true, egg);
			HelperClass.WritePlayerLog("Send Gen Egg From FB ID Response (Successful). FBID : "+fbID, data);
		}
		else{
			// Failure sends an empty MonsterEgg to fill the parameter.
			networkView.RPC("GenEggFromFBIDResponse", info.sender, false, new MonsterEgg());
			HelperClass.WritePlayerLogError("Send Gen Egg From FB ID Response (Fail). FBID : "+fbID, data);
		}
	}
	/// <summary>
	/// On success the client appends the server's egg and plays the new-egg animation; failure
	/// warns only through the main farm manager.
	/// </summary>
	[RPC]
	private void GenEggFromFBIDResponse(bool isSuccess, MonsterEgg monEgg){
		if(isSuccess){
			data.monsterEggs.Add(monEgg);
			StartCoroutine(AnimateEggGenPanel.Instance.GotNewEggAnimation(monEgg));
		}
		else{
			FarmManager.Instance.showWarningUI("Cannot Generate monster's egg!\n(Check your Egg tray)");
		}
		isFinishRPC = true;
	}		
	
	/// <summary>
	/// Tutorial variant of GenEggFromFBID with the same server checks; only its response handler
	/// differs.
	/// </summary>
	public void GenEggFromFBIDTutorial(string fbID){
		isFinishRPC = false;
		networkView.RPC ("GenEggFromFBIDTutorialRequest",uLink.RPCMode.Server, fbID);
	}
	[RPC]
	private void GenEggFromFBIDTutorialRequest(string fbID, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Gen Egg From FB ID Request (Tutorial). FBID : "+fbID, data);
		if(data.monsterEggs.Count < data.maximumEggTrays*12){
			MonsterEgg egg = data.GenerateEggFromFBID(fbID);
			data.monsterEggs.Add(egg);
			StartCoroutine(data.WriteEggToGameDB());
			networkView.RPC("GenEggFromFBIDTutorialResponse", info.sender, true, egg);
			HelperClass.WritePlayerLog("Send Gen Egg From FB ID Response (Turotial) Successful. FBID : "+fbID, data);
		}
		else{
			networkView.RPC("GenEggFromFBIDTutorialResponse", info.sender, false, new MonsterEgg());
			HelperClass.WritePlayerLogError("Send Gen Egg From FB ID Response (Tutorial) Fail. FBID : "+fbID, data);
		}
	}
	/// <summary>
	/// Unlike GenEggFromFBIDResponse, a failure warning goes to the start scene's manager when a
	/// scene with "Start" in its name is loaded.
	/// </summary>
	[RPC]
	private void GenEggFromFBIDTutorialResponse(bool isSuccess, MonsterEgg monEgg){
		if(isSuccess){
			data.monsterEggs.Add(monEgg);
			StartCoroutine(AnimateEggGenPanel.Instance.GotNewEggAnimation(monEgg));
		}
		else{
			if(Application.loadedLevelName.Contains("Start")){
				FarmStartManager.Instance.showWarningUI("Cannot Generate monster's egg!\n(Check your Egg tray)");
			}
			else{
				FarmManager.Instance.showWarningUI("Cannot Generate monster's egg!\n(Check your Egg tray)");
			}
		}
		isFinishRPC = true;
	}		
//-------------------------------- Gen Egg From Gasha --------------------------------
	public void GenEggFromGasha(int gashaMode, int gashaAmount){
		// Asks the server for gashaAmount eggs in gashaMode; the price is decided on the server
		// from the mode and amount.
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);		
		networkView.RPC ("GenEggFromGashaRequest",uLink.RPCMode.Server, gashaMode, gashaAmount);
	}
	[RPC]
	private void GenEggFromGashaRequest(int gashaMode, int gashaAmount, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Gen Egg From Gasha Request. Mode : "+gashaMode+" Amount : "+gashaAmount, data);
		// Amount must be positive and fit in the free tray slots. Example: 2 trays and 20 eggs
		// leave 24 - 20 = 4 slots, so 1 to 4 is accepted and 5 is refused.
		if(gashaAmount > 0 && gashaAmount <= data.maximumEggTrays*12 - data.monsterEggs.Count){
			// Gold price of the draw; stays 0 when a coupon pays for a single draw.
			int egg = 0;
			
			
			// Mode 0 and any unknown mode share one table: 1 egg costs 5 or one coupon, 5 eggs
			// cost 22, 10 eggs cost 40, and any other amount costs 5 each (3 eggs cost 15).
			switch(gashaMode){
			case 0:
				if(gashaAmount == 1){
					// The coupon is spent and saved here, before the gold check below, and the
					// draw is then free.
					if(data.gashaCoupon > 0){
						data.gashaCoupon --;
						StartCoroutine(data.WriteGashaCouponToGameDB());		
					}
					else{
						egg = 5;	
					}
				}
				else if(gashaAmount == 5){
					egg = 22;				
				}
				else if(gashaAmount == 10){		
					egg = 40;
				}
				else{
					egg = 5 * gashaAmount;
				}
				break;
			// Mode 1: 100 per egg, with bundles of 5 for 450 and 10 for 800.
			case 1:
				if(gashaAmount == 1){
					egg = 100;				
				}
				else if(gashaAmount == 5){
					egg = 450;
				}		
				else if(gashaAmount == 10){
					egg = 800;
				}
				else{
					egg = 100 * gashaAmount;
				}
				break;
			// Mode 2: 25 per egg, with bundles of 5 for 112 and 10 for 200; it is also refused
			// once event 1 is no longer active.
			case 2:
				if(gashaAmount == 1){
					egg = 25;				
				}
				else if(gashaAmount == 5){
					egg = 112;				
				}
				else if(gashaAmount == 10){
					egg = 200;
				}		
				else{
					egg = 25 * gashaAmount;
				}
				break;
			default:
				if(gashaAmount == 1){
					if(data.gashaCoupon > 0){
						data.gashaCoupon --;
						StartCoroutine(data.WriteGashaCouponToGameDB());		
					}
					else{
						egg = 5;	
					}
				}
				else if(gashaAmount == 5){
					egg = 22;
				}
				else if(gashaAmount == 10){
					egg = 40;
				}
				else{
					egg = 5 * gashaAmount;
				}
				break;
			}
			
			
			// Too little gold fails before any egg is made; a single draw paid by coupon passes
			// because egg is 0.
			if(data.gold < egg){
				networkView.RPC ("GenEggFromGashaResponse", info.sender, false, new MonsterEgg[0], gashaMode);
				HelperClass.WritePlayerLogError("Send Gen Egg From Gasha Response (Fail) Error : Not enought Gold Coin. Mode : "+gashaMode+" Amount : "+gashaAmount, data);
			}
			else if(gashaMode == 2 && !data.CheckEventStillActive(1)){
				networkView.RPC ("GenEggFromGashaResponse", info.sender, false, new MonsterEgg[0], gashaMode);	
				HelperClass.WritePlayerLogError("Send Gen Egg From Gasha Response (Fail) Error : Event end. Mode : "+gashaMode+" Amount : "+gashaAmount, data);
			}
			else{
				// Gold is taken once for the whole batch, then each egg is generated separately
				// and added both to the reply and to the server's tray list.
				data.UpdateGoldServer(-egg);
				List<MonsterEgg> monEgg = new List<MonsterEgg>();
				for(int i=0; i < gashaAmount; i ++){
					MonsterEgg temp = data.GenerateEggFromGasha(gashaMode);
					monEgg.Add(temp);
					data.monsterEggs.Add(temp);
				}
				StartCoroutine(data.WriteEggToGameDB());
				networkView.RPC("GenEggFromGashaResponse", info.sender, true, monEgg.ToArray(), gashaMode);
				HelperClass.WritePlayerLog("Send Gen Egg From Gasha Response (Successful). Mode : "+gashaMode+" Amount : "+gashaAmount, data);
			}
		}
		else{
			// Amounts out of range, including 0 or negatives, end here and are logged as a full
			// tray.
			networkView.RPC("GenEggFromGashaResponse", info.sender, false, new MonsterEgg[0], gashaMode);
			HelperClass.WritePlayerLogError("Send Gen Egg From Gasha Response (Fail) Error : Tray is full. Mode : "+gashaMode+" Amount : "+gashaAmount, data);
		}
	}
	/// <summary>
	/// The client recomputes the price with the server's table from the number of eggs received, so
	/// its local gold and coupon count follow the server's charge.
	/// </summary>
	[RPC]
	private void GenEggFromGashaResponse(bool isSuccess, MonsterEgg[] monEgg, int gashaMode){	
		if(isSuccess){
			
			int egg = 0;
			// On success the array length equals the requested gashaAmount, so it selects the same
			// price branch as on the server.
			int amount = monEgg.Length;
			switch(gashaMode){
			case 0:
				if(amount == 1){
					// Mirrors the server's coupon spend and lets the gasha panel update its
					// free-draw state.
					if(data.gashaCoupon > 0){
						data.gashaCoupon --;
						AnimateGashaPanel.Instance.CheckFreeWithCoupon();					
					}
					else{
						egg = 5;	
					}
				}
				else if(amount == 5){
					egg = 22;				
				}		
				else if(amount == 10){
					egg = 40;				
				}			
				else{
					egg = 5 * amount;
				}
				break;
			case 1:
				if(amount == 1){
					egg = 100;				
				}
				else if(amount == 5){
					egg = 450;				
				}		
				else if(amount == 10){
					egg = 800;				
				}
				else{
					egg = 100 * amount;
				}
				break;
			case 2:
				if(amount == 1){
					egg = 25;				
				}
				else if(amount == 5){
					egg = 112;			
				}	
				else if(amount == 10){
					egg = 200;				
				}		
				else{
					egg = 25 * amount;
				}
				break;
			default:
				if(amount == 1){			
					if(data.gashaCoupon > 0){
						data.gashaCoupon --;
						AnimateGashaPanel.Instance.CheckFreeWithCoupon();					
					}
					else{
						egg = 5;	
					}
				}
				else if(amount == 5){
					egg = 22;
				}		
				else if(amount == 10){
					egg = 40;				
				}		
				else{
					egg = 5 * amount;
				}
				break;
			}
			
			
			
			// The eggs and animation are applied only if local gold covers the price; otherwise
			// this handler adds nothing.
			if(data.gold >= egg){	
				data.UpdateGold(-egg);
				for(int i=0; i < monEgg.Length; i ++){
					data.monsterEggs.Add(monEgg[i]);
				}
				StartCoroutine(AnimateGashaPanel.Instance.GotNewEggAnimation(monEgg.ToList(), gashaMode));
			}
		}
		else{
			FarmManager.Instance.showWarningUI("Error Occur. Generate Egg From Gasha Fail..");
		}
		// The wall raised by GenEggFromGasha is lowered on every outcome.
		FarmReference.Instance.allScreenWall.SetActive(false);
		isFinishRPC = true;
	}		
	
	/// <summary>
	/// Sends the male and then the female monster index to the server for breeding; no overlay is
	/// raised here.
	/// </summary>
	public void BreedMonster(int maleMonsterIndex, int femaleMonsterIndex){
		isFinishRPC = false;
		networkView.RPC ("BreedMonsterRequest",uLink.RPCMode.Server, maleMonsterIndex, femaleMonsterIndex);
	}
}
