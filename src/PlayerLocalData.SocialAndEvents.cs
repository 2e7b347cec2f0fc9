/*
 * Handles the player's breeding, friend, tutorial, achievement, invite, ranking, login and event
 * actions as paired RPCs. A public client method sets isFinishRPC to false and sends a Request RPC
 * to the server. The server's Request method checks and changes its own copy of data, starts
 * GameDB write coroutines and replies to info.sender. The client's Response method then mirrors
 * the change into its own copy, drives the UI and sets isFinishRPC back to true. Callers can poll
 * that flag to learn when a round trip has ended.
 */
using System;
using System.Linq;
using uLink;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using uGameDB;
using Network = uLink.Network;
using NetworkMessageInfo = uLink.NetworkMessageInfo;
using RPCMode = uLink.RPCMode;

public partial class PlayerLocalData : uLink.MonoBehaviour
{
    #region BreedMonsterRPC

    /// <summary>
    /// Server side of breeding. It runs four checks in order: the egg list has room, neither index
    /// is -1, the two monsters differ in sex, and each last bred at least an hour ago. The first
    /// check that fails sends BreedMonsterResponseFail with its own message and changes nothing. On
    /// success it builds the egg, stamps both monsters' breed time, stores the egg, starts the egg
    /// and monster writes, and sends the egg and both updated monsters back.
    /// </summary>
    [RPC]
    private void BreedMonsterRequest(int maleMonsterIndex, int femaleMonsterIndex, NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Breed monster Request. Male Index : " + maleMonsterIndex + " Female Index : " + femaleMonsterIndex, data);
        // Capacity is 12 eggs per tray, so with 2 trays a player holding 23 eggs may breed but one
        // holding 24 gets the tray-full message.
        if (data.monsterEggs.Count < data.maximumEggTrays*12)
        {
            if (maleMonsterIndex == -1 || femaleMonsterIndex == -1)
            {
                networkView.RPC("BreedMonsterResponseFail", info.sender, "Incorrect Index");
                HelperClass.WritePlayerLogError("Send Breed monster Response (Fail : Incorrect Male/Female Index). Male Index : " + maleMonsterIndex + " Female Index : " + femaleMonsterIndex, data);
            }
            else if (data.monster[maleMonsterIndex].sex == data.monster[femaleMonsterIndex].sex)
            {
                networkView.RPC("BreedMonsterResponseFail", info.sender, "You need at least 2 monsters with different genders to breed.");
                HelperClass.WritePlayerLogError("Send Breed monster Response (Fail : Same sex breeding). Male Index : " + maleMonsterIndex + " Female Index : " + femaleMonsterIndex, data);
            }
            else if ((DateTime.UtcNow - data.monster[maleMonsterIndex].lastTimeMonsterBreed).TotalHours < 1 || (DateTime.UtcNow - data.monster[femaleMonsterIndex].lastTimeMonsterBreed).TotalHours < 1)
            {
                // Reached when either parent bred under an hour ago. For example, 59 minutes back
                // gives TotalHours of about 0.98, which is below 1.
                networkView.RPC("BreedMonsterResponseFail", info.sender, "Please let it rest for a while.");
                HelperClass.WritePlayerLogError("Send Breed monster Response (Fail : Cool down). Male Index : " + maleMonsterIndex + " Female Index : " + femaleMonsterIndex, data);
            }
            else
            {
                var monEgg = GenerateEggFromBreeding(data.monster[maleMonsterIndex], data.monster[femaleMonsterIndex]);
                // Both breed times are changed before WriteMonsterToGameDB is started. The updated
                // monster records are also sent in the response, so the client's copies get the
                // same timestamps.
                data.monster[maleMonsterIndex].lastTimeMonsterBreed = DateTime.UtcNow;
                data.monster[femaleMonsterIndex].lastTimeMonsterBreed = DateTime.UtcNow;
                data.monsterEggs.Add(monEgg);
                StartCoroutine(data.WriteEggToGameDB());
                StartCoroutine(data.WriteMonsterToGameDB());
                networkView.RPC("BreedMonsterResponse", info.sender, monEgg, maleMonsterIndex, data.monster[maleMonsterIndex], femaleMonsterIndex, data.monster[femaleMonsterIndex]);
                HelperClass.WritePlayerLog("Send Breed monster Response (Successful). Male Index : " + maleMonsterIndex + " Female Index : " + femaleMonsterIndex, data);
            }
        }
        else
        {
            networkView.RPC("BreedMonsterResponseFail", info.sender, "Your Egg Tray is full now.");
            HelperClass.WritePlayerLogError("Send Breed monster Response (Fail : Tray is full). Male Index : " + maleMonsterIndex + " Female Index : " + femaleMonsterIndex, data);
        }
    }

    /// <summary>
    /// Client side of a successful breed. It replaces the two monsters at the same indices with the
    /// server's copies, so the cooldown stamps match, adds the egg, and plays the new-egg animation
    /// before ending the wait.
    /// </summary>
    [RPC]
    private void BreedMonsterResponse(MonsterEgg monEgg, int maleMonsterIndex, MonsterData maleMonsterData, int femaleMonsterIndex, MonsterData femaleMonsterData)
    {
        data.monsterEggs.Add(monEgg);
        data.monster[maleMonsterIndex] = maleMonsterData;
        data.monster[femaleMonsterIndex] = femaleMonsterData;
        StartCoroutine(AnimateBreedingPanel.Instance.GotNewEggAnimation(monEgg));
        isFinishRPC = true;
    }

    /// <summary>
    /// Client side of a refused breed: shows the server's reason under a fixed heading and ends the
    /// wait.
    /// </summary>
    [RPC]
    private void BreedMonsterResponseFail(string err)
    {
        FarmManager.Instance.showWarningUI("Breeding Fail.."+"\n"+err);
        isFinishRPC = true;
    }

    /// <summary>
    /// Picks one of four genus and species pairings from the parents. Each pairing is weighted by
    /// the inverse of the sum of two values parsed from GetStingIDFromInt strings, so smaller sums
    /// make a pairing likelier. The all-male and all-female pairings get half weight, which favours
    /// mixed offspring. The egg is created with 3 and the source "Breeding".
    /// </summary>
    private MonsterEgg GenerateEggFromBreeding(MonsterData maleMonData, MonsterData femaleMonData)
    {
        string stingID = MonsterParameterLocalData.Instance.GetStingIDFromInt(true, (int)maleMonData.genus);
        // Only the first character of the string is parsed, and int.Parse throws FormatException
        // if that character is not a digit.
        int cantMaleGenus= int.Parse(stingID.Substring(0, 1));

        stingID = MonsterParameterLocalData.Instance.GetStingIDFromInt(false, (int)maleMonData.species);
        int cantMaleSpecies=int.Parse(stingID.Substring(0, 1));

        stingID = MonsterParameterLocalData.Instance.GetStingIDFromInt(true, (int)femaleMonData.genus);
        int cantFemaleGenus = int.Parse(stingID.Substring(0, 1));

        stingID = MonsterParameterLocalData.Instance.GetStingIDFromInt(false, (int)femaleMonData.species);
        int cantFemaleSpecies = int.Parse(stingID.Substring(0, 1));

        // Worked example: male genus 1 and species 1, female genus 2 and species 2. The weights
        // are 1/2/2 = 0.25, 1/3 ≈ 0.333, 1/3 ≈ 0.333 and 1/4/2 = 0.125. Their total, countSum, is
        // ≈ 1.042.
        float countSum = (1 / (float)(cantMaleGenus + cantMaleSpecies) / 2) + (1 / (float)(cantMaleGenus + cantFemaleSpecies)) + (1 / (float)(cantFemaleGenus + cantMaleSpecies)) + (1 / (float)(cantFemaleGenus + cantFemaleSpecies) / 2);

        // Dividing by countSum makes the four entries add to 1. In the example above they become
        // about 0.24, 0.32, 0.32 and 0.12.
        float[] probability =
            {
                (1 / (float)(cantMaleGenus + cantMaleSpecies) / 2) / countSum,
                (1 / (float)(cantMaleGenus + cantFemaleSpecies)) / countSum,
                (1 / (float)(cantFemaleGenus + cantMaleSpecies)) / countSum,
                (1 / (float)(cantFemaleGenus + cantFemaleSpecies) / 2) / countSum,
            };

        // The chained comparisons walk cumulative sums of probability. In the example, a roll of
        // 0.5 is past 0.24 but under 0.56, so it yields male genus with female species. A roll at
        // or past the first three sums, including rounding leftovers, takes the last branch.
        float randomProb = UnityEngine.Random.value;

        MonsterEgg monEgg;
        if (randomProb < probability[0])
        {
            monEgg = new MonsterEgg(maleMonData.genus, maleMonData.species, 3, "Breeding");
        }
        else if (randomProb < probability[0] + probability[1])
        {
            monEgg = new MonsterEgg(maleMonData.genus, femaleMonData.species, 3, "Breeding");
        }
        else if (randomProb < probability[0] + probability[1] + probability[2])
        {
            monEgg = new MonsterEgg(femaleMonData.genus, maleMonData.species, 3, "Breeding");
        }
        else
        {
            monEgg = new MonsterEgg(femaleMonData.genus, femaleMonData.species, 3, "Breeding");
        }
        return monEgg;
    }

    #endregion

    #region VisitFriendRPC

    /// <summary>
    /// Client entry for visiting a friend's farm. The server answers with
    /// VisitFriendResponseSuccess or VisitFriendResponseFail.
    /// </summary>
    public void VisitFriend(string friendFBID)
    {
        isFinishRPC = false;
        networkView.RPC("VisitFriendRequest", RPCMode.Server, friendFBID);
    }

    [RPC]
    private void VisitFriendRequest(string friendFBID, NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Visit Friend Request. Friend FB ID : " + friendFBID, data);
        // The lookup runs as a coroutine because each uGameDB Get is awaited with WaitUntilDone.
        // info is carried along so the reply reaches the requesting client.
        StartCoroutine(GetFriendFarmInfo(friendFBID, info));
    }

    /// <summary>
    /// Chains three reads. The PID bucket maps "F" plus the friend ID to a stored key, and that key
    /// then indexes the PMon bucket for the monster array and the PTheme bucket for an int theme
    /// index. A failed read stops the chain at that step, sends VisitFriendResponseFail and logs
    /// which read failed with its error string.
    /// </summary>
    private IEnumerator GetFriendFarmInfo(string friendFBID, NetworkMessageInfo info)
    {
        Bucket bucket = new Bucket("PID");
        string key = "F" + friendFBID;
        var getDataRequest = bucket.Get(key);

        yield return getDataRequest.WaitUntilDone();

        if (getDataRequest.isSuccessful)
        {
            bucket = new Bucket("PMon");
            // From here on, key holds the value read from PID, not the friend ID, and the theme
            // read below reuses it.
            key = getDataRequest.GetValue<string>();
            var getDataRequestMon = bucket.Get(key);

            yield return getDataRequestMon.WaitUntilDone();

            if (getDataRequestMon.isSuccessful)
            {
                List<MonsterData> friendMonData = getDataRequestMon.GetValue<MonsterData[]>().ToList();

                bucket = new Bucket("PTheme");
                var getDataRequestTheme = bucket.Get(key);

                yield return getDataRequestTheme.WaitUntilDone();

                if (getDataRequestTheme.isSuccessful)
                {
                    int themeIndex = getDataRequestTheme.GetValue<int>();

                    networkView.RPC("VisitFriendResponseSuccess", info.sender, friendMonData.ToArray(), themeIndex, friendFBID);
                    HelperClass.WritePlayerLog("Send Visit Friend Response (Success). Friend FB ID : " + friendFBID, data);
                }
                else
                {
                    networkView.RPC("VisitFriendResponseFail", info.sender);
                    HelperClass.WritePlayerLogError("Send Visit Friend Response (Fail) Error : Cannot Get Friend Theme (" + getDataRequestTheme.GetErrorString() + "). Friend FB ID : " + friendFBID, data);
                }

            }
            else
            {
                networkView.RPC("VisitFriendResponseFail", info.sender);
                HelperClass.WritePlayerLogError("Send Visit Friend Response (Fail) Error : Cannot Get Friend Monster (" + getDataRequestMon.GetErrorString() + "). Friend FB ID : " + friendFBID, data);
            }
        }
        else
        {
            networkView.RPC("VisitFriendResponseFail", info.sender);
            HelperClass.WritePlayerLogError("Send Visit Friend Response (Fail) Error : Cannot Get Friend ID (" + getDataRequest.GetErrorString() + "). Friend FB ID : " + friendFBID, data);
        }
    }

    /// <summary>
    /// Stores the friend's monsters, theme and ID in this component's friend fields and remembers
    /// the camera's current target monster in playerMonIndex. It then starts the visit through the
    /// friend panel when friendUI is active, otherwise through the worldwide panel.
    /// </summary>
    [RPC]
    private void VisitFriendResponseSuccess(MonsterData[] friendMonRPC, int friendThemeRPC,string friendFBIDRPC)
    {
        friendMon = friendMonRPC.ToList();
        friendTheme = friendThemeRPC;
        friendID = friendFBIDRPC;
        playerMonIndex = FarmManager.Instance.targetCameraMonster;
        if (FarmReference.Instance.friendUI.activeSelf)
        {
            AnimateFriendPanel.Instance.VisitFriendHome();
        }
        else
        {
            AnimateWorldwidePanel.Instance.VisitFriendHome();
        }

        isFinishRPC = true;
    }

    /// <summary>
    /// Shows a fixed retry message; unlike breeding, the server passes no reason here.
    /// </summary>
    [RPC]
    private void VisitFriendResponseFail()
    {
        FarmManager.Instance.showWarningUI("Visit Friend Fail..\n Please try again later.");
        isFinishRPC = true;
    }

    #endregion
    
    #region GenerateFriendListHasDataRPC

    /// <summary>
    /// Client entry: sends the IDs as an array. GenerateFriendListHasDataResponse later receives
    /// back the subset that have a PID record.
    /// </summary>
    public void GenerateFriendListHasData(List<string> friendIDList)
    {
        isFinishRPC = false;
        networkView.RPC("GenerateFriendListHasDataRequest", RPCMode.Server, friendIDList.ToArray());
    }

    [RPC]
    private void GenerateFriendListHasDataRequest(string[] friendIDList, NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Generate Friend List Has Data Request.", data);
        StartCoroutine(GetFriendListHasData(friendIDList.ToList(), info));
    }

    /// <summary>
    /// Fans out and joins. It clears friendHasDB, starts one CheckIsIDExist coroutine per ID, then
    /// yields one frame at a time until getDBJobCount is zero before sending what was collected.
    /// The result follows the order in which lookups finish, not the input order. With an empty
    /// list and no other counted job, it sends an empty array at once.
    /// </summary>
    private IEnumerator GetFriendListHasData(List<string> friendIDList, NetworkMessageInfo info)
    {
        friendHasDB.Clear();

        for (int i = 0; i < friendIDList.Count; i++)
        {
            // StartCoroutine runs each check up to its first yield right away, so getDBJobCount is
            // already raised before the waiting loop below first tests it.
            StartCoroutine(CheckIsIDExist(friendIDList[i]));
        }

        while (getDBJobCount >0)
        {
            yield return null;
        }

        networkView.RPC("GenerateFriendListHasDataResponse", info.sender, friendHasDB.ToArray());
        HelperClass.WritePlayerLog("Send Generate Friend List Has Data Response.", data);
    }

    /// <summary>
    /// Adds the ID to friendHasDB only when the PID read for "F" plus the ID succeeds.
    /// getDBJobCount goes up on entry and down after the read, which lets GetFriendListHasData know
    /// when all checks are done.
    /// </summary>
    private IEnumerator CheckIsIDExist(string fbIDForCheck)
    {
        getDBJobCount++;
        Bucket bucket = new Bucket("PID");
        string key = "F" + fbIDForCheck;
        var getDataRequest = bucket.Get(key);

        yield return getDataRequest.WaitUntilDone();

        if (getDataRequest.isSuccessful)
        {
            friendHasDB.Add(fbIDForCheck);
        }
        getDBJobCount--;
    }

    [RPC]
    private void GenerateFriendListHasDataResponse(string[] friendListHasDB)
    {
        // The server's list replaces the client's friendHasDB as a whole.
        friendHasDB = friendListHasDB.ToList();

        isFinishRPC = true;
    }

    #endregion
    
    #region SetTutorialStepRPC

    /// <summary>
    /// Client entry for saving tutorial progress; the server stores only increases.
    /// </summary>
    public void setTutorialStep(int step)
    {
        isFinishRPC = false;
        networkView.RPC("setTutorialStepRequest", RPCMode.Server, step);
    }

    [RPC]
    private void setTutorialStepRequest(int step, NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Set Tutorial Step Request. Step : " + step, data);
        // Progress never moves backward here. With tutorialStep 3, a request for step 2 changes
        // and writes nothing.
        if (data.tutorialStep < step)
        {
            data.tutorialStep = step;
            StartCoroutine(data.WriteTutorialStepToGameDB());
        }

        // Sent in either branch, so the client's wait ends even when nothing changed.
        networkView.RPC("setTutorialStepResponse", info.sender);
        HelperClass.WritePlayerLog("Send Set Tutorial Step Response. Step : " + step, data);
    }

    [RPC]
    private void setTutorialStepResponse()
    {
        isFinishRPC = true;
    }

    #endregion

    #region HelloRPC

    /// <summary>
    /// Connectivity check: the server answers each HelloServer with HelloClient to the sender, and
    /// each side only prints.
    /// </summary>
    [RPC]
    private void HelloServer(NetworkMessageInfo info)
    {
        print("Hello Server!");
        networkView.RPC("HelloClient", info.sender);
    }

    [RPC]
    private void HelloClient(NetworkMessageInfo info)
    {
        print("Hello Client!");
    }

    #endregion

    #region AchievementRPC

    #region GetAchievementRPC
    /// <summary>
    /// Client entry to claim an achievement. Its rewards are applied in getAchievementRequest to
    /// the server's copy; the response only ends the wait.
    /// </summary>
    public void getAchievement(int achievementIndex)
    {
        isFinishRPC = false;
        networkView.RPC("getAchievementRequest", RPCMode.Server, achievementIndex);
    }

    /// <summary>
    /// Server side. It looks up the achievement's local definition first, for the log. Only if the
    /// index is not yet in achievementData does it add it, credit a non-zero goldReward through
    /// UpdateGoldServer, and add a non-empty themeReward's theme to themeInvent unless already
    /// owned. A repeated claim changes nothing but still gets a response.
    /// </summary>
    [RPC]
    private void getAchievementRequest(int achievementIndex, NetworkMessageInfo info)
    {
        AchievementData tmpAchievementData = AchievementLocalData.Instance.GetLocalData(achievementIndex);
        HelperClass.WritePlayerLog("Recieve Get Achievement Request. Index : " + achievementIndex + " ID : " + tmpAchievementData.achievementDataName, data);
        if (!data.achievementData.Contains(achievementIndex))
        {
            data.achievementData.Add(achievementIndex);
            if (tmpAchievementData.goldReward != 0)
            {
                data.UpdateGoldServer(tmpAchievementData.goldReward);
            }
            if (!String.IsNullOrEmpty(tmpAchievementData.themeReward))
            {
                var tmpThemeLocalData = ThemeLocalData.Instance.GetLocalData(tmpAchievementData.themeReward);
                if (!data.themeInvent.Contains(tmpThemeLocalData.themeID))
                {
                    data.themeInvent.Add(tmpThemeLocalData.themeID);
                    // The theme inventory is written only when it changed, while the achievement
                    // list below is written for every new achievement.
                    StartCoroutine(data.WriteThemeInventoryToGameDB());
                }
            }
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        networkView.RPC("getAchievementResponse", info.sender);
        HelperClass.WritePlayerLog("Send Get Achievement Response. Index : " + achievementIndex, data);
    }

    [RPC]
    private void getAchievementResponse()
    {
        isFinishRPC = true;
    }
    #endregion

    #region LikeFanPageRPC
    /// <summary>
    /// Grants achievement 20 on the client. It marks the achievement, adds theme 29 and 20 gold to
    /// the local copy and shows the popup, while getAchievement(20) has the server apply the reward
    /// from its own definition. The Contains check turns a second call into a no-op.
    /// </summary>
    public void likeFanPage()
    {
        if (!data.achievementData.Contains(20))
        {
            data.achievementData.Add(20);
            getAchievement(20);
            data.themeInvent.Add(29);
            data.UpdateGold(20);
            StartCoroutine(FarmManager.Instance.PopupAchievement(20));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
            NGUITools.SetActiveSelf(FarmReference.Instance.bubleFanPageBonus, false);
        }
    }
    #endregion

    #region HasFriendMoreThan50AchievementRPC
    /// <summary>
    /// Same pattern as likeFanPage for achievement 25 with theme 34, but with no gold change and no
    /// bubble to hide.
    /// </summary>
    public void hasFriendMoreThan50Achievement()
    {
        if (!data.achievementData.Contains(25))
        {
            data.achievementData.Add(25);
            getAchievement(25);
            data.themeInvent.Add(34);
            StartCoroutine(FarmManager.Instance.PopupAchievement(25));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
    }
    #endregion

    #endregion

    #region InviteFriendRPC

    #region No Kappa

    /// <summary>
    /// Sends inviteFriendsWithKappapagosRequest, so each invite also counts toward the Kappapagos
    /// counter, and the reply arrives in inviteFriendsWithKappapagosResponse.
    /// </summary>
    public void inviteFriends()
    {
        isFinishRPC = false;
        networkView.RPC("inviteFriendsWithKappapagosRequest", RPCMode.Server);
    }

    /// <summary>
    /// Server side of an invite that skips the Kappapagos counter. It increments
    /// inviteFriendCountData and grants, once each, achievement 5 at 5 invites for 20 gold, 6 at 10
    /// for 40, 7 at 20 for 100 and 8 at 50 for 200. The checks are independent, so a count already
    /// past several thresholds without those achievements earns all of them in one call.
    /// </summary>
    [RPC]
    private void inviteFriendsRequest(NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve invite Friends Request. Current Count : " + data.inviteFriendCountData, data);
        data.inviteFriendCountData++;
        if (!data.achievementData.Contains(5) && data.inviteFriendCountData >= 5)
        {
            data.achievementData.Add(5);
            data.UpdateGoldServer(20);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains(6) && data.inviteFriendCountData >= 10)
        {
            data.achievementData.Add(6);
            data.UpdateGoldServer(40);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains(7) && data.inviteFriendCountData >= 20)
        {
            data.achievementData.Add(7);
            data.UpdateGoldServer(100);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains(8) && data.inviteFriendCountData >= 50)
        {
            data.achievementData.Add(8);
            data.UpdateGoldServer(200);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        // The invite count is saved here whether or not an achievement was earned.
        StartCoroutine(data.WriteAchievementVisitFriendCountDataToGameDB());
        networkView.RPC("inviteFriendsResponse", info.sender);
        HelperClass.WritePlayerLog("Send invite Friends Response. Updated Count : " + data.inviteFriendCountData, data);
    }

    /// <summary>
    /// Client mirror of inviteFriendsRequest. It applies its own increment and the same thresholds
    /// to the local copy with UpdateGold, and pops up each newly earned achievement.
    /// </summary>
    [RPC]
    private void inviteFriendsResponse()
    {
        data.inviteFriendCountData++;
        if (!data.achievementData.Contains(5) && data.inviteFriendCountData >= 5)
        {
            data.achievementData.Add(5);
            data.UpdateGold(20);
            StartCoroutine(FarmManager.Instance.PopupAchievement(5));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        if (!data.achievementData.Contains(6) && data.inviteFriendCountData >= 10)
        {
            data.achievementData.Add(6);
            data.UpdateGold(40);
            StartCoroutine(FarmManager.Instance.PopupAchievement(6));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        if (!data.achievementData.Contains(7) && data.inviteFriendCountData >= 20)
        {
            data.achievementData.Add(7);
            data.UpdateGold(100);
            StartCoroutine(FarmManager.Instance.PopupAchievement(7));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        if (!data.achievementData.Contains(8) && data.inviteFriendCountData >= 50)
        {
            data.achievementData.Add(8);
            data.UpdateGold(200);
            StartCoroutine(FarmManager.Instance.PopupAchievement(8));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        isFinishRPC = true;
    }

    #endregion

    #region Kappa

    /// <summary>
    /// Same invite thresholds as inviteFriendsRequest, plus an increment of kappapagosCountData.
    /// Once that counter reaches 20 or more, a mail with a Kappapagos egg is queued through
    /// AddMailRequest and the counter restarts at 0 before it is saved.
    /// </summary>
    [RPC]
    private void inviteFriendsWithKappapagosRequest(NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve invite Friends Request. Current Count : " + data.inviteFriendCountData + " Current Kappapagos Count : " + data.kappapagosCountData, data);
        data.inviteFriendCountData++;
        data.kappapagosCountData++;
        if (!data.achievementData.Contains(5) && data.inviteFriendCountData >= 5)
        {
            data.achievementData.Add(5);
            data.UpdateGoldServer(20);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains(6) && data.inviteFriendCountData >= 10)
        {
            data.achievementData.Add(6);
            data.UpdateGoldServer(40);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains(7) && data.inviteFriendCountData >= 20)
        {
            data.achievementData.Add(7);
            data.UpdateGoldServer(100);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains(8) && data.inviteFriendCountData >= 50)
        {
            data.achievementData.Add(8);
            data.UpdateGoldServer(200);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        StartCoroutine(data.WriteAchievementVisitFriendCountDataToGameDB());
        // Sent before the reset below, so on the 20th counted invite the client receives 20 while
        // the stored count becomes 0.
        networkView.RPC("inviteFriendsWithKappapagosResponse", info.sender, data.kappapagosCountData);
        if (data.kappapagosCountData >= 20)
        {
            AddMailRequest(new MailData("Kappapagos is here!","You got Kappapagos's egg!",MonsterGenus.Kappapagos,MonsterSpecies.Algafons));
            data.kappapagosCountData = 0;
        }
        StartCoroutine(data.WriteKappapagosCountDataToGameDB());
        HelperClass.WritePlayerLog("Send invite Friends Response. Updated Count : " + data.inviteFriendCountData + " Current Kappapagos Count : " + data.kappapagosCountData, data);
    }

    /// <summary>
    /// Applies the same invite thresholds locally, but takes kappapagosCountData from the server
    /// instead of counting it. It then plays the Kappapagos animation with that count and hides
    /// loadScenePanel.
    /// </summary>
    [RPC]
    private void inviteFriendsWithKappapagosResponse(int kappapagosCountData)
    {
        data.inviteFriendCountData++;
        if (!data.achievementData.Contains(5) && data.inviteFriendCountData >= 5)
        {
            data.achievementData.Add(5);
            data.UpdateGold(20);
            StartCoroutine(FarmManager.Instance.PopupAchievement(5));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        if (!data.achievementData.Contains(6) && data.inviteFriendCountData >= 10)
        {
            data.achievementData.Add(6);
            data.UpdateGold(40);
            StartCoroutine(FarmManager.Instance.PopupAchievement(6));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        if (!data.achievementData.Contains(7) && data.inviteFriendCountData >= 20)
        {
            data.achievementData.Add(7);
            data.UpdateGold(100);
            StartCoroutine(FarmManager.Instance.PopupAchievement(7));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        if (!data.achievementData.Contains(8) && data.inviteFriendCountData >= 50)
        {
            data.achievementData.Add(8);
            data.UpdateGold(200);
            StartCoroutine(FarmManager.Instance.PopupAchievement(8));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        data.kappapagosCountData = kappapagosCountData;
        isFinishRPC = true;
        StartCoroutine(AnimateFriendPanel.Instance.PlayKappapagosAnim(kappapagosCountData));
        NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
    }

    #endregion

    #endregion

    #region GetTopRankRPC

    /// <summary>
    /// Client entry; the server replies with CurrentPlayer.Instance.TopRankPlayerID as a ScoreEntry
    /// array.
    /// </summary>
    public void getTopRank()
    {
        isFinishRPC = false;
        networkView.RPC("getTopRankRequest", RPCMode.Server);
    }

    [RPC]
    private void getTopRankRequest(NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Get Top Rank Request", data);
        networkView.RPC("getTopRankResponse", info.sender,CurrentPlayer.Instance.TopRankPlayerID.ToArray());
        HelperClass.WritePlayerLog("Send Get Top Rank Response", data);
    }

    /// <summary>
    /// In a level whose name contains TestLoad the list is dropped and isFinishRPC stays false.
    /// </summary>
    [RPC]
    private void getTopRankResponse(ScoreEntry[] topRankList)
    {
        if (Application.loadedLevelName.Contains("TestLoad"))
        {
            return;
        }
        AnimateWorldwidePanel.Instance.isOpenTopRankBefore = true;
        AnimateWorldwidePanel.Instance.CallBackGetFriendsTopRank(topRankList.ToList());
        isFinishRPC = true;
    }

    #endregion

    #region GetRivalRPC

    /// <summary>
    /// Client entry that uses getRivalRequest2, which replies with plain ID strings.
    /// </summary>
    public void getRival()
    {
        isFinishRPC = false;
        networkView.RPC("getRivalRequest2", RPCMode.Server);
    }

    /// <summary>
    /// Draws random indices, with repeats allowed, into allPlayerFBID and keeps IDs not already
    /// chosen. It stops at 50 or at the list's Count. With 3 players it keeps drawing until all 3
    /// are picked, in random order; with an empty list it sends an empty array.
    /// </summary>
    [RPC]
    private void getRivalRequest2(NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Get Rival Request 2", data);
        List<string> rivalList = new List<string>();

        while (rivalList.Count < 50 && rivalList.Count < CurrentPlayer.Instance.allPlayerFBID.Count)
        {
            int rand = UnityEngine.Random.Range(0, CurrentPlayer.Instance.allPlayerFBID.Count);
            string tmpPlayerIDData = CurrentPlayer.Instance.allPlayerFBID[rand];
            if (!rivalList.Contains(tmpPlayerIDData))
            {
                rivalList.Add(tmpPlayerIDData);
            }
        }
        networkView.RPC("getRivalResponse2", info.sender, rivalList.ToArray());
        HelperClass.WritePlayerLog("Send Get Rival Response 2", data);
    }

    [RPC]
    private void getRivalResponse2(string[] rivalList)
    {
        if (Application.loadedLevelName.Contains("TestLoad"))
        {
            return;
        }
        AnimateWorldwidePanel.Instance.isOpenRivalBefore = true;
        AnimateWorldwidePanel.Instance.CallBackGetFriendsRival(rivalList.ToList());
        isFinishRPC = true;
    }

    /// <summary>
    /// Variant of getRivalRequest2 that wraps each ID in a ScoreEntry with score 0 and checks names
    /// by a linear scan. It stops under the same rule and replies through getRivalResponse.
    /// </summary>
    [RPC]
    private void getRivalRequest(NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Get Rival Request", data);
        List<ScoreEntry> rivalList = new List<ScoreEntry>();

        while (rivalList.Count < 50 && rivalList.Count < CurrentPlayer.Instance.allPlayerFBID.Count)
        {
            int rand = UnityEngine.Random.Range(0, CurrentPlayer.Instance.allPlayerFBID.Count);
            var tmpScoreEntry = new ScoreEntry(CurrentPlayer.Instance.allPlayerFBID[rand], 0);
            bool hasPlayerinThatList = false;
            for (int i = 0; i < rivalList.Count; i++)
            {
                if (rivalList[i].Name == tmpScoreEntry.Name)
                {
                    hasPlayerinThatList = true;
                    break;
                }
            }
            if (!hasPlayerinThatList)
            {
                rivalList.Add(tmpScoreEntry);
            }
        }
        networkView.RPC("getRivalResponse", info.sender, rivalList.ToArray());
        HelperClass.WritePlayerLog("Send Get Rival Response", data);
    }

    #endregion

    #region FirstMonsterChooseRPC

    /// <summary>
    /// Client entry that sends the chosen genus, species and name; the reply adds the monster
    /// locally and loads FarmStart.
    /// </summary>
    public void firstMonsterChoose(MonsterGenus selectedGenus, MonsterSpecies selectedSpecies, string nameValue)
    {
        isFinishRPC = false;
        networkView.RPC("firstMonsterChooseRequest", RPCMode.Server, selectedGenus, selectedSpecies, nameValue);
    }

    /// <summary>
    /// Server side. It creates the monster, sets sex to false only for genus Alangel and to true
    /// otherwise, adds it, and updates books and medals. It sets tutorialStep to 1 directly,
    /// bypassing the increase-only rule of setTutorialStepRequest, then starts the four matching
    /// writes before replying.
    /// </summary>
    [RPC]
    private void firstMonsterChooseRequest(MonsterGenus selectedGenus, MonsterSpecies selectedSpecies, string nameValue, NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve First Monster Choose Request. Genus : " + selectedGenus + " Species : " + selectedSpecies + " Name : " + nameValue, data);
        MonsterData monsterData = new MonsterData(selectedGenus, selectedSpecies, nameValue);
        if (monsterData.genus == MonsterGenus.Alangel)
        {
            monsterData.sex = false;
        }
        else
        {
            monsterData.sex = true;
        }
        data.monster.Add(monsterData);
        data.UpdateMonsterBooks(monsterData);
        data.UpdateMedal();
        data.tutorialStep = 1;
        StartCoroutine(data.WriteMonsterToGameDB());
        StartCoroutine(data.WriteBookToGameDB());
        StartCoroutine(data.WriteMedalToGameDB());
        StartCoroutine(data.WriteTutorialStepToGameDB());
        networkView.RPC("firstMonsterChooseResponse", info.sender, monsterData);
        HelperClass.WritePlayerLog("Send First Monster Choose Response. Genus : " + selectedGenus + " Species : " + selectedSpecies + " Name : " + nameValue, data);
    }

    /// <summary>
    /// Repeats the same monster, book, medal and step updates on the client's copy with the
    /// server's monster, then starts loading FarmStart asynchronously.
    /// </summary>
    [RPC]
    private void firstMonsterChooseResponse(MonsterData monData)
    {
        data.monster.Add(monData);
        data.UpdateMonsterBooks(monData);
        data.UpdateMedal();
        data.tutorialStep = 1;
        isFinishRPC = true;
        Application.LoadLevelAsync("FarmStart");
    }

    #endregion

    #region DuplicateLoginRPC
    /// <summary>
    /// RPCMode.Owner sends the notice to the client that owns this network view.
    /// </summary>
    public void SendDuplicateLoginDisconnectFromServer()
    {
        networkView.RPC("SendDuplicateLoginDisconnectFromServerRequest", RPCMode.Owner);

        HelperClass.WritePlayerLog("Send Duplicate Login Disconnect From Server.", data);
    }

    /// <summary>
    /// Chooses the warning UI by the loaded level name, tested in the order Client, Start, Friend,
    /// Farm. A name containing several of these takes the first match, so FarmStart goes to
    /// FarmStartManager. In every level it then removes the FBLOGINBF preference, sets
    /// isDuplicateLogin and disconnects.
    /// </summary>
    [RPC]
    private void SendDuplicateLoginDisconnectFromServerRequest()
    {
        if (Application.loadedLevelName.Contains("Client"))
        {
            MainManager.instance.errorText.text = "Another device has accessed your account recently. This device will automatically log out.";
            NGUITools.SetActiveSelf(MainManager.instance.errorPanel, true);
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            FarmStartManager.Instance.showWarningUI("Another device has accessed your account recently. This device will automatically log out.");
        }
        else if (Application.loadedLevelName.Contains("Friend"))
        {
            FriendFarmManager.Instance.showWarningUI("Another device has accessed your account recently. This device will automatically log out.");
        }
        else if (Application.loadedLevelName.Contains("Farm"))
        {
            FarmManager.Instance.showWarningUI("Another device has accessed your account recently. This device will automatically log out.");
        }
        
        PlayerPrefs.DeleteKey("FBLOGINBF");
        OptionSetting.Instance.isDuplicateLogin = true;
        Network.Disconnect();
    }
    #endregion

    #region GetEventData

    /// <summary>
    /// Client entry; the server replies with GetEventDataResponse2, which carries only festival
    /// data.
    /// </summary>
    public void GetEventData()
    {
        isFinishRPC = false;
        networkView.RPC("GetEventDataRequest", RPCMode.Server);
    }

    /// <summary>
    /// Takes the first sale and the first festival in their local lists whose start and end dates,
    /// both inclusive, contain the current UTC time. A new default object stands when none matches.
    /// Only the festival result is sent.
    /// </summary>
    [RPC]
    private void GetEventDataRequest(NetworkMessageInfo info)
    {
        HelperClass.WriteServerLog("Recieve Get Event Data Request.");
        //Sale
        SaleEventData tmpSaleEventData = new SaleEventData();
        for (int i = 0; i < SaleEventLocalData.Instance.SaleEventDataList.Count; i++)
        {
            if (SaleEventLocalData.Instance.SaleEventDataList[i].startDate<=DateTime.UtcNow
                && DateTime.UtcNow <= SaleEventLocalData.Instance.SaleEventDataList[i].endDate)
            {
                tmpSaleEventData = SaleEventLocalData.Instance.SaleEventDataList[i];
                break;
            }
        }
        //Fest
        FestivalEventData tmpFestivalEventData = new FestivalEventData();
        for (int i = 0; i < FestivalEventLocalData.Instance.FestivalEventDataList.Count; i++)
        {
            if (FestivalEventLocalData.Instance.FestivalEventDataList[i].startDate <= DateTime.UtcNow
                && DateTime.UtcNow <= FestivalEventLocalData.Instance.FestivalEventDataList[i].endDate)
            {
                tmpFestivalEventData = FestivalEventLocalData.Instance.FestivalEventDataList[i];
                break;
            }
        }
        networkView.RPC("GetEventDataResponse2", info.sender, tmpFestivalEventData);
        HelperClass.WriteServerLog("Send Get Event Data Response.");
    }

    /// <summary>
    /// Skips an event whose eventName equals "Null". The sale background is applied before the
    /// festival one, so the festival's setThemeBG call comes last.
    /// </summary>
    [RPC]
    private void GetEventDataResponse(SaleEventData saleData, FestivalEventData festivalData)
    {
        if (saleData.eventName != "Null")
        {
            MainManager.instance.setThemeBG(saleData);
        }
        if (festivalData.eventName != "Null")
        {
            MainManager.instance.setThemeBG(festivalData);
        }
        isFinishRPC = true;
    }

    /// <summary>
    /// Festival-only form of GetEventDataResponse, with the same "Null" name check.
    /// </summary>
    [RPC]
    private void GetEventDataResponse2(FestivalEventData festivalData)
    {
        if (festivalData.eventName != "Null")
        {
            MainManager.instance.setThemeBG(festivalData);
        }
        isFinishRPC = true;
    }

    #endregion

    #region DeleteMailRPC

    /// <summary>
    /// Clears isFinishRPC and sends the mail kind and index. Unlike the other client entries, it
    /// also activates allScreenWall right after sending.
    /// </summary>
    public void DeleteMail(bool isTextMail, int mailIndex)
    {
        isFinishRPC = false;
        networkView.RPC("DeleteMailRequest", RPCMode.Server, isTextMail, mailIndex);
        FarmReference.Instance.allScreenWall.SetActive(true);
    }

    #endregion
}
