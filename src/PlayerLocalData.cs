/*
 * Carries a player's session between a uLink client and the server through paired RPCs on one
 * networkView. A public client method clears isFinishRPC and calls a matching Request RPC on the
 * server. The server validates the request, updates the PlayerData component and calls a Response
 * RPC back on the sender. The response handler copies the result into local state and sets
 * isFinishRPC to true, so callers can poll that flag before reading results. Login follows the
 * same pattern: the server loads the player from the game database, and the client may send a
 * follow-up event-data request before the login handshake finishes. Guest-to-FB registration moves
 * the player's record between keys in the "PID" bucket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using uLink;
using uGameDB;
using Network = uLink.Network;
using NetworkPeerType = uLink.NetworkPeerType;
using NetworkStatus = uLink.NetworkStatus;
using RPCMode = uLink.RPCMode;
using NetworkMessageInfo = uLink.NetworkMessageInfo;
using RPC = UnityEngine.RPC;

public partial class PlayerLocalData : uLink.MonoBehaviour 
{
	/// <summary>
	/// Fetched from the same GameObject in Awake, so every RPC here reads and writes the PlayerData
	/// attached beside this component.
	/// </summary>
	public PlayerData data { get; private set; }
    
	[HideInInspector]
	public float[] randomValue = new float[1];
	public List<string> friendHasDB;

	/// <summary>
	/// Handshake flag for the request/response pairs. Client methods set it false before sending,
	/// and the response handlers (including LoginResponseFail) set it true after applying the
	/// reply.
	/// </summary>
	public bool isFinishRPC { get; private set; }
	/// <summary>
	/// Seconds by which the server's UTC clock was ahead of the client's at login. The value is
	/// negative when the client clock is ahead.
	/// </summary>
	public double serverDateTimeDiff { get; private set; }
	
	public MonsterData enemyData = new MonsterData();
	public List<MonsterData> enemyCurrentQueueData = new List<MonsterData>();
	public List<int> enemyCurrentQueueAILevel = new List<int>();
	public List<int> playerMonTeamIndex = new List<int>();
	
	public int battleMode;
	public int battleRound;
	public StackStorage battleReward = new StackStorage();
	public List<StackStorage> battleRewardMission = new List<StackStorage>();
	public string currentMissionID;
	public int playerMonIndex;
	
	public float countdownSendMailTime { get; set; }
	
	public bool isMissionRewardEggSendToMail;
    public int EventEggRarity;

    public bool battleFromFriendFarm = false;
    public bool isFriendPlayer = false;
    public int friendTheme;
    public string friendID;
    public List<MonsterData> friendMon = new List<MonsterData>();
    public MonsterData friendFocusMonster = new MonsterData();

    public List<string> inAppProcessedReceipt = new List<string>();
    public List<string> iabProcessedReceipt = new List<string>();

    public bool isGetDailyGift = false;
    public Rarity dailyGiftRairity;
    public int dailyBonusAmount = 0;
    private int getDBJobCount = 0;
	private static PlayerLocalData _instance;
	/// <summary>
	/// Only non-server peers get an instance; on the server this returns null. Server-side handlers
	/// here work through their own data field instead. On a client the scene is searched once, the
	/// first time the field is still null.
	/// </summary>
	public static PlayerLocalData Instance
	{
		get
		{
			if(Network.peerType != NetworkPeerType.Server)
			{			
				//If _instance hasn't been set yet, we grab it from the scene! //This will only happen the first time this reference is used.
				if( _instance == null )
					_instance = GameObject.FindObjectOfType(typeof(PlayerLocalData)) as PlayerLocalData;
				return _instance;
			}
			return null;
		}
	}
    
	/// <summary>
	/// On clients, registers this component as the singleton and keeps its GameObject across scene
	/// loads. On the server the static is cleared, so server copies are never reached through
	/// Instance.
	/// </summary>
	void Awake()
	{
		if(Network.peerType != NetworkPeerType.Server)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			_instance = null;	
		}
		data = GetComponent<PlayerData>();
		countdownSendMailTime = 00;
	}
	
	/// <summary>
	/// Polls once per frame until the uLink connection is up, then sends the login ID, this
	/// device's unique identifier and the configured game version. The reply arrives later through
	/// LoginResponse2 or LoginResponseFail, and both set isFinishRPC.
	/// </summary>
	public IEnumerator LoginToServer(string userName)
	{
		// Cleared before the loop so a caller waiting on the flag does not see a true left over
		// from an earlier request.
		isFinishRPC = false;
        OptionSetting.Instance.isDuplicateLogin = false;
		string uniqID = SystemInfo.deviceUniqueIdentifier;
		
		while (true)
		{
	        if (Network.status == NetworkStatus.Connected)
	        {
	            networkView.RPC("LoginRequest", RPCMode.Server, userName, uniqID, OptionSetting.Instance.gameVersion);
	            break;
	        }
	        
	        yield return null;
		}
	}
	
	public void CloseConnection()
	{
		Network.CloseConnection(networkView.owner, true);
	}
	
	/// <summary>
	/// Server side of login. It rejects early while the server is still starting or already down,
	/// and otherwise waits for InitializePlayerData to load the player. On success it derives the
	/// event flags, waits for pending database jobs, may grant an achievement, and then sends the
	/// full snapshot to the sender only.
	/// </summary>
	[RPC]
	private IEnumerator LoginRequest(string loginID, string uniqID, string gameVersion, NetworkMessageInfo info)
	{
        // Both guards reply with LoginResponseFail and stop before any player data is loaded.
        if (!CurrentPlayer.Instance.IsServerAlreadyStarted)
        {
            networkView.RPC("LoginResponseFail", info.sender, "Server is starting. Please try again in a few minutes.");
            HelperClass.WriteServerLogError("Send Login Response (Fail). Login while server starting : " + loginID);
            yield break;
        }

        if (CurrentPlayer.Instance.IsServerAlreadyDown)
        {
            networkView.RPC("LoginResponseFail", info.sender, "Server is down for maintenane.");
            HelperClass.WriteServerLogError("Send Login Response (Fail). Login while Server Down : " + loginID);
            yield break;
        }
        HelperClass.WritePlayerLoginLog("Recieve Login Request", data, loginID);
		// Yielding on the nested coroutine makes the rest of this method wait until
		// InitializePlayerData has finished and set isLoginComplete or errorStatus.
		yield return StartCoroutine(data.InitializePlayerData(loginID, uniqID, gameVersion));
		
        if(data.isLoginComplete)
        {
            data.isNowSaleEvent = false;
            // This loop has no break, so when several sale events cover the current time, the last
            // matching entry is kept. For example, if entries 0 and 2 are both active,
            // saleEventData ends as entry 2. GetEventForPlayerRequest takes the first match
            // instead.
            for (int i = 0; i < SaleEventLocalData.Instance.SaleEventDataList.Count; i++)
            {
                if (SaleEventLocalData.Instance.SaleEventDataList[i].startDate <= DateTime.UtcNow && DateTime.UtcNow <= SaleEventLocalData.Instance.SaleEventDataList[i].endDate)
                {
                    data.isNowSaleEvent = true;
                    data.saleEventData = SaleEventLocalData.Instance.SaleEventDataList[i];
                }
            }
            data.isNowFestivalEvent = false;
            // Same scan for festivals, again keeping the last active entry. Both flags are reset
            // to false first, so a true from an earlier login does not survive when no event is
            // active now.
            for (int i = 0; i < FestivalEventLocalData.Instance.FestivalEventDataList.Count; i++)
            {
                if (FestivalEventLocalData.Instance.FestivalEventDataList[i].startDate <= DateTime.UtcNow && DateTime.UtcNow <= FestivalEventLocalData.Instance.FestivalEventDataList[i].endDate)
                {
                    data.isNowFestivalEvent = true;
                    data.festivalEventData = FestivalEventLocalData.Instance.FestivalEventDataList[i];
                }
            }

            // Checks every 0.2 seconds until PlayerData reports no outstanding database reads or
            // writes, so the snapshot sent below is built after those jobs finish.
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                if (data.getDBJobCount == 0 && data.writeDBJobCount == 0)
                {
                    break;
                }
            }
            
            
            
            // Grants the learn-all-skills achievement to players who already qualify. The first
            // monster with every skill active awards it, adds 200 through UpdateGoldServer and
            // saves achievements. The loop then stops, so the reward is given once rather than
            // once per qualifying monster.
            if (!data.achievementData.Contains((int)Achievement.LEARN_ALL_SKILL))
            {
                for (int i = 0; i < data.monster.Count; i++)
                {
                    if (checkIsMonsterLearnAllSkill(i))
                    {
                        data.achievementData.Add((int)Achievement.LEARN_ALL_SKILL);
                        data.UpdateGoldServer(200);
                        StartCoroutine(data.WriteAchievementToGameDB());
                        break;
                    }
                }
            }

            CheckDailyGiftAndBonus();
            data.CheckRollBackRewardMedal();
            // uLink binds RPC arguments by position, so this argument order must match
            // LoginResponse2's parameter list. data.silver goes into the parameter named gold and
            // data.gold into cash. The server's current UTC time is included so the client can
            // compute serverDateTimeDiff.
            networkView.RPC("LoginResponse2",
                            info.sender,
                            data.silver,
                            data.gold,
                            data.gashaCoupon,
                            data.monster.ToArray(),
                            data.inventoryData,
                            data.themeInvent.ToArray(),
                            data.currentThemeID,
                            data.monsterEggs.ToArray(),
                            data.eggHatchEnergy,
                            data.eggHatchEnergyRefilTime,
                            data.maximumEggTrays,
                            data.monsterInFreezer.ToArray(),
                            data.maximumFreezerPage,
                            data.books.ToArray(),
                            data.achievementData.ToArray(),
                            data.medals.ToArray(),
                            data.tutorialStep,
                            data.currentMission,
                            data.completedMission.ToArray(),
                            (System.DateTime.UtcNow),
                            data.mailBoxData,
                            data.isNowSaleEvent, 
                            data.isNowFestivalEvent,
                            isGetDailyGift,
                            (int)dailyGiftRairity,
                            dailyBonusAmount,
                            data.kappapagosCountData);
			HelperClass.WritePlayerLoginLog("Send Login Response (Successful)", data, loginID);
		}
		else
        {
            // The failure path also waits for pending database jobs before replying, so
            // errorStatus is read only after those jobs finish.
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                if (data.getDBJobCount == 0 && data.writeDBJobCount == 0)
                {
                    break;
                }
            }
            
            // Only an error text containing the version-mismatch phrase is passed on to the client
            // as is. Any other failure is replaced with a generic retry message.
            if (data.errorStatus.Contains("Game version is not update"))
            {
                networkView.RPC("LoginResponseFail", info.sender, data.errorStatus);
            }
            else
            {
                networkView.RPC("LoginResponseFail", info.sender, "Login fail. Please try again.");
            }
            HelperClass.WritePlayerLoginLogError("Send Login Response (Fail)", data, loginID);
		}
	}
	
	/// <summary>
	/// Client handler for the rejections sent by LoginRequest. It stores the server's text in
	/// errorStatus and releases the isFinishRPC wait with isLoginComplete false, which lets callers
	/// tell failure from success.
	/// </summary>
	[RPC]
	private void LoginResponseFail(string errorText)
	{
		data.isLoginComplete = false;
		data.errorStatus = errorText;
		isFinishRPC = true;
	}
	
	/// <summary>
	/// Same client-side handling as LoginResponse2 but without the kappapagos count parameter; the
	/// steps are described there.
	/// </summary>
	[RPC]
	private void LoginResponse(int gold, int cash, int gashaC, MonsterData[] monData, InventoryData invData, int[] themeInv, int currentThemeData, 
								MonsterEgg[] monEgg, int eggEnergy, DateTime eggRefilTime, int maxEggPage, MonsterData[] monInFreezer, int maxFreezePage,
								MyBook[] books, int[] achevements, ScoreEntry[] medals, int tutorialStep, string currentMis, string[] completeMis, DateTime serverTime, MailBoxData mailBoxData,
                                bool nowSaleEvent, bool nowFestivalEvent, bool isGetDailyGiftToday, int rarityGetFromDaily, int dailyBonusAmountToday)
	{
		data.isLoginComplete = true;
		data.silver = gold;
		data.gold = cash;
		data.gashaCoupon = gashaC;
		
		data.monster = monData.ToList();
        data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
		data.inventoryData = invData;

		data.themeInvent = themeInv.ToList();
        data.currentThemeID = currentThemeData;
		
		data.monsterEggs = monEgg.ToList();
		data.eggHatchEnergy = eggEnergy;
		data.eggHatchEnergyRefilTime = eggRefilTime;
		data.maximumEggTrays = maxEggPage;
		
		data.monsterInFreezer = monInFreezer.ToList();
		data.maximumFreezerPage = maxFreezePage;
		data.books = books.ToList();
		data.achievementData = achevements.ToList();
		data.medals = medals.ToList();
		
		data.tutorialStep = tutorialStep;
		data.mailBoxData = mailBoxData;
		
		data.currentMission = currentMis;
		data.completedMission = completeMis.ToList();
          
		serverDateTimeDiff = (serverTime - System.DateTime.UtcNow).TotalSeconds;

        data.isNowSaleEvent = nowSaleEvent;
        data.isNowFestivalEvent = nowFestivalEvent;

        isGetDailyGift = isGetDailyGiftToday;
        dailyGiftRairity = (Rarity)rarityGetFromDaily;
        dailyBonusAmount = dailyBonusAmountToday;

        ClientLogic.Instance.gameID = data.id;
        if (!InAppBillingEventListener.Instance.isProcessingIAB &&
            !InAppBillingEventListener.Instance.isProcessingPlayerPrefIAB && InAppBillingEventListener.Instance.processingIABPurchaseEventCount == 0 &&
            PlayerPrefs.HasKey(data.id + "IAB"))
        {
            InAppBillingEventListener.WriteUnProcessedIABPlayerPref();
        }
        if (PlayerPrefs.HasKey(data.id + "IABUnProcessedCount"))
        {
            PlayerPrefs.DeleteKey(data.id + "IABUnProcessedCount");
        }

        if (data.isNowFestivalEvent || data.isNowSaleEvent)
        {
            networkView.RPC("GetEventForPlayerRequest", RPCMode.Server);
        }
        else
        {
            isFinishRPC = true;
        }
	}

    /// <summary>
    /// Client handler for a successful login. It replaces every PlayerData collection with the
    /// received arrays (converted to lists) and recomputes the max monster level from the new
    /// monster list. It then records the clock offset and the daily-gift results.
    /// </summary>
    [RPC]
    private void LoginResponse2(int gold, int cash, int gashaC, MonsterData[] monData, InventoryData invData, int[] themeInv, int currentThemeData,
								MonsterEgg[] monEgg, int eggEnergy, DateTime eggRefilTime, int maxEggPage, MonsterData[] monInFreezer, int maxFreezePage,
								MyBook[] books, int[] achevements, ScoreEntry[] medals, int tutorialStep, string currentMis, string[] completeMis, DateTime serverTime, MailBoxData mailBoxData,
                                bool nowSaleEvent, bool nowFestivalEvent, bool isGetDailyGiftToday, int rarityGetFromDaily, int dailyBonusAmountToday, int kappaCountData)
    {
        data.isLoginComplete = true;
        data.silver = gold;
        data.gold = cash;
        data.gashaCoupon = gashaC;

        data.monster = monData.ToList();
        data.maxMonsterlevel.Score = data.calculateMaxMonsterLevel();
        data.inventoryData = invData;

        data.themeInvent = themeInv.ToList();
        data.currentThemeID = currentThemeData;

        data.monsterEggs = monEgg.ToList();
        data.eggHatchEnergy = eggEnergy;
        data.eggHatchEnergyRefilTime = eggRefilTime;
        data.maximumEggTrays = maxEggPage;

        data.monsterInFreezer = monInFreezer.ToList();
        data.maximumFreezerPage = maxFreezePage;
        data.books = books.ToList();
        data.achievementData = achevements.ToList();
        data.medals = medals.ToList();

        data.tutorialStep = tutorialStep;
        data.mailBoxData = mailBoxData;

        data.currentMission = currentMis;
        data.completedMission = completeMis.ToList();

        data.kappapagosCountData = kappaCountData;

        // Example: if the server stamped 10:00:05 UTC and the client clock reads 10:00:00 on
        // arrival, the offset is +5 seconds. Any network delay is folded into this value.
        serverDateTimeDiff = (serverTime - System.DateTime.UtcNow).TotalSeconds;

        data.isNowSaleEvent = nowSaleEvent;
        data.isNowFestivalEvent = nowFestivalEvent;

        isGetDailyGift = isGetDailyGiftToday;
        dailyGiftRairity = (Rarity)rarityGetFromDaily;
        dailyBonusAmount = dailyBonusAmountToday;

        ClientLogic.Instance.gameID = data.id;
        // Pending in-app-billing data saved in PlayerPrefs under the player ID plus "IAB" is
        // written out only when no billing flow or purchase event is currently being processed.
        if (!InAppBillingEventListener.Instance.isProcessingIAB &&
            !InAppBillingEventListener.Instance.isProcessingPlayerPrefIAB && InAppBillingEventListener.Instance.processingIABPurchaseEventCount == 0 &&
            PlayerPrefs.HasKey(data.id + "IAB"))
        {
            InAppBillingEventListener.WriteUnProcessedIABPlayerPref();
        }
        // The unprocessed-count key for this player is deleted whenever it exists, regardless of
        // the branch above.
        if (PlayerPrefs.HasKey(data.id + "IABUnProcessedCount"))
        {
            PlayerPrefs.DeleteKey(data.id + "IABUnProcessedCount");
        }

        // When a sale or festival is active, login is not finished yet. isFinishRPC stays false
        // until GetEventForPlayerResponse delivers the event details.
        if (data.isNowFestivalEvent || data.isNowSaleEvent)
        {
            networkView.RPC("GetEventForPlayerRequest", RPCMode.Server);
        }
        else
        {
            isFinishRPC = true;
        }
    }
    /// <summary>
    /// Server handler that finds the currently active sale and festival by UTC time, taking the
    /// first match in each list. When none is active, freshly constructed default objects are sent
    /// instead of null.
    /// </summary>
    [RPC]
    private void GetEventForPlayerRequest(NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Get Event Data Request.", data);
        SaleEventData saleEventData = new SaleEventData();
        FestivalEventData festivalEventData = new FestivalEventData();
        for (int i = 0; i < SaleEventLocalData.Instance.SaleEventDataList.Count; i++)
        {
            if (SaleEventLocalData.Instance.SaleEventDataList[i].startDate <= DateTime.UtcNow && DateTime.UtcNow <= SaleEventLocalData.Instance.SaleEventDataList[i].endDate)
            {
                saleEventData = SaleEventLocalData.Instance.SaleEventDataList[i];
                break;
            }
        }
        
        for (int i = 0; i < FestivalEventLocalData.Instance.FestivalEventDataList.Count; i++)
        {
            if (FestivalEventLocalData.Instance.FestivalEventDataList[i].startDate <= DateTime.UtcNow && DateTime.UtcNow <= FestivalEventLocalData.Instance.FestivalEventDataList[i].endDate)
            {
                festivalEventData = FestivalEventLocalData.Instance.FestivalEventDataList[i];
                break;
            }
        }
        networkView.RPC("GetEventForPlayerResponse", info.sender, saleEventData, festivalEventData);
        HelperClass.WritePlayerLog("Send Get Event Data Response.", data);
    }
    /// <summary>
    /// Stores the event details and completes the login handshake begun by LoginResponse or
    /// LoginResponse2.
    /// </summary>
    [RPC]
    private void GetEventForPlayerResponse(SaleEventData saleData, FestivalEventData festivalData)
    {
        data.saleEventData = saleData;
        data.festivalEventData = festivalData;
        isFinishRPC = true;
    }
	/// <summary>
	/// Starts linking this device's guest account to an FB ID. The server rebuilds the guest key
	/// from the same device identifier that was used at login.
	/// </summary>
	public void registerGuestToFB(string fbID)
	{
		isFinishRPC = false;
		string gid = SystemInfo.deviceUniqueIdentifier;
		networkView.RPC("registerGuestToFBRequest", RPCMode.Server, fbID, gid);
	}
	
	[RPC]
	private void registerGuestToFBRequest(string fbID, string uniqID, NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Register Guest To FB Request. From G" + uniqID + " to " + fbID, data);
		// Replies with status 2 unless the sender is logged in under exactly "G" followed by the
		// given device ID. Only a session logged in as that guest reaches the database routine.
		if (!data.isLoginComplete || data.loginID != "G" + uniqID)
		{
			networkView.RPC("registerGuestToFBResponse", info.sender, 2);
			HelperClass.WritePlayerLogError("Send Register Guest to FB Response (Fail : guest ID does not match login). From G" + uniqID + " to " + fbID, data);
			return;
		}
		StartCoroutine(registerGuestToFBRoutine(fbID, uniqID, info));
	}
	
	/// <summary>
	/// Sends status 0 when linked, 1 when the FB key already exists and 2 on any other failure. The
	/// guest record's value is copied to the new "F" key before the old "G" key is removed. A
	/// failure between those steps therefore leaves the value under both keys rather than neither.
	/// </summary>
	private IEnumerator registerGuestToFBRoutine(string fbID, string uniqID, NetworkMessageInfo info)
	{
		Bucket bucket = new Bucket("PID");
		string key = "F"+fbID;
		GetRequest checkDataRequest = bucket.Get(key);
		yield return checkDataRequest.WaitUntilDone();
		
		string guestID  = "G"+uniqID;
		
		if(checkDataRequest.isSuccessful)
		{
			networkView.RPC("registerGuestToFBResponse", info.sender, 1);
            HelperClass.WritePlayerLogError("Send Register Guest to FB Response (Fail : Already had FBID). From " + guestID + " to " + fbID, data);
		}
		else if(checkDataRequest.GetErrorString().Contains("key was not found"))
		{

			// The copy continues only when reading the FB key failed with a not-found error. Any
			// other read error goes to the final branch with status 2.
			GetRequest getOldIDDataRequest = bucket.Get(guestID);
			yield return getOldIDDataRequest.WaitUntilDone();
			
			if (getOldIDDataRequest.isSuccessful)
			{
				// The value read from the guest key is stored unchanged under the FB key, using
				// binary encoding.
				SetRequest<string> writeDataRequest = bucket.Set(key, getOldIDDataRequest.GetValue<string>(), uGameDB.Encoding.Binary);
				yield return writeDataRequest.WaitUntilDone();	// Waiting until job has done.
				if (writeDataRequest.isSuccessful)
				{
					// The session switches to the FB login ID as soon as the write succeeds,
					// before the old key is removed.
					data.loginID = key;
					CurrentPlayer.Instance.allPlayerFBID.Add(key);
					RemoveRequest removeDataRequest = bucket.Remove(guestID);
					yield return removeDataRequest.WaitUntilDone();
					if (removeDataRequest.isSuccessful)
					{
						// The max-level score entry is rebuilt under the new login ID and saved,
						// so ranking data uses the FB key.
						data.maxMonsterlevel = new ScoreEntry(key, data.calculateMaxMonsterLevel());
                        StartCoroutine(data.WriteMonsterMaxLevelToGameDB());
						
						networkView.RPC("registerGuestToFBResponse", info.sender, 0);
                        HelperClass.WritePlayerLog("Send Register Guest to FB Response (Successful). From " + guestID + " to " + fbID + " and remove guest ID successful.", data);
					}
					else
					{
						// A failed removal still reports success to the client because the FB key
						// already holds the data; only the log records the error.
						networkView.RPC("registerGuestToFBResponse", info.sender, 0);
                        HelperClass.WritePlayerLog("Send Register Guest to FB Response (Successful). From " + guestID + " to " + fbID + " but remove guest ID not successfult.(Error : " + removeDataRequest.GetErrorString(), data);
					}
				}
				else
				{
					networkView.RPC("registerGuestToFBResponse", info.sender, 2);
                    HelperClass.WritePlayerLogError("Send Register Guest to FB Response (Fail. Error : " + writeDataRequest.GetErrorString() + "). From " + guestID + " to " + fbID, data);
				}
			}
			else
			{
				networkView.RPC("registerGuestToFBResponse", info.sender, 2);
                HelperClass.WritePlayerLogError("Send Register Guest to FB Response (Fail. Error : " + getOldIDDataRequest.GetErrorString() + "). From " + guestID + " to " + fbID, data);
			}
		}
		else
		{
			networkView.RPC("registerGuestToFBResponse", info.sender, 2);
            HelperClass.WritePlayerLogError("Send Register Guest to FB Response (Fail. Error : " + checkDataRequest.GetErrorString() + "). From " + guestID + " to " + fbID, data);
		}
	}
	
	/// <summary>
	/// Shows the outcome in whichever farm manager is active, chosen by whether the loaded scene
	/// name contains "Friend". On success it also marks FB login in OptionSetting and in
	/// PlayerPrefs under "FBLOGINBF". Any other status value shows no message but still hides the
	/// wall and loading panel.
	/// </summary>
	[RPC]
	private void registerGuestToFBResponse(int transferStatus)
	{
		if(transferStatus == 0)
		{
			OptionSetting.Instance.isLoginWithFB = true;
			PlayerPrefs.SetInt("FBLOGINBF", 1);
			if(Application.loadedLevelName.Contains("Friend"))
			{
				FriendFarmManager.Instance.showWarningUI("Connect to Facebook Account Complete.");
				FriendFarmManager.Instance.setFBUserName(false);
			}
			else
			{
				FarmManager.Instance.showWarningUI("Connect to Facebook Account Complete.");
				FarmManager.Instance.setFBUserName(false);
			}
		}
		else if(transferStatus == 1)
		{
			if(Application.loadedLevelName.Contains("Friend"))
				FriendFarmManager.Instance.showWarningUI("This Facebook ID already registered.");
			else
				FarmManager.Instance.showWarningUI("This Facebook ID already registered.");
		}
		else if(transferStatus == 2)
		{
			if(Application.loadedLevelName.Contains("Friend"))
				FriendFarmManager.Instance.showWarningUI("Some error occur, please try again later.");
			else
				FarmManager.Instance.showWarningUI("Some error occur, please try again later.");
		}
		FarmReference.Instance.allScreenWall.SetActive(false);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		isFinishRPC = true;
	}
	
	
	/// <summary>
	/// Asks the server for count random floats. The result is in randomValue once isFinishRPC turns
	/// true.
	/// </summary>
	public void RandomValue(int count)
	{
		isFinishRPC = false;
		networkView.RPC("RandomRequest", RPCMode.Server, count);
	}
	
	[RPC]
	private void RandomRequest(int count, NetworkMessageInfo info)
	{
		// Counts from 0 to 1000 inclusive are served, and a count of 0 returns an empty array. Any
		// other count is logged and gets no RandomResponse.
		if (count < 0 || count > 1000)
		{
			HelperClass.WritePlayerLog("Send Random Value Response (Error : invalid count). Count : " + count, data);
			return;
		}
		float[] value = new float[count];
		for(int i = 0; i < value.Length; i++)
		{
			// UnityEngine.Random.value gives a float from 0 to 1 inclusive, drawn on the server.
			value[i] = UnityEngine.Random.value;	
		}

		networkView.RPC("RandomResponse", info.sender, value);
        HelperClass.WritePlayerLog("Send Random Value Response", data);
	}
	
	[RPC]
	private void RandomResponse(float[] rand)
	{
		randomValue = rand;
		isFinishRPC = true;
	}
	
	
	public void PlayWithMonster(int currentFocusMonster, float timeFromStart, int tapCount)
	{
		print ("send play with monster");
		isFinishRPC = false;
		networkView.RPC("PlayWithMonsterRequest", RPCMode.Server, currentFocusMonster, timeFromStart, tapCount);
	}
	
	/// <summary>
	/// Out-of-range indices are logged and get no reply. The reply goes to
	/// PlayerWithMonsterResponse; uLink finds RPCs by this name string, so the string and the
	/// handler name must stay identical.
	/// </summary>
	[RPC]
	private void PlayWithMonsterRequest(int currentFocusMonster, float timeFromStart, int tapCount, NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Play with monster Request. MonsterIndex : " + currentFocusMonster + " Tap count : " + tapCount, data);
        if (currentFocusMonster >= 0 && currentFocusMonster < data.monster.Count)
        {
            
            data.PlayWithMonster(currentFocusMonster, timeFromStart, tapCount);

            networkView.RPC("PlayerWithMonsterResponse", info.sender, currentFocusMonster, data.monster[currentFocusMonster]);

            HelperClass.WritePlayerLog("Send Play with monster Response. MonsterIndex : " + currentFocusMonster + " Tap count : " + tapCount, data);
        }
        else
        {
            HelperClass.WritePlayerLog("Send Play with monster Response (Error : index out of bound). MonsterIndex : " + currentFocusMonster + " Tap count : " + tapCount, data);
        }
    }
	
	[RPC]
	private void PlayerWithMonsterResponse(int currentFocusMonster, MonsterData monData)
	{
        // Overwrites the local monster at that index with the server's copy, using the index the
        // server already checked against its own list.
        data.monster[currentFocusMonster] = monData;
        if (Application.loadedLevelName.Contains("Start"))
        {
            FarmStartManager.Instance.isAllowClickMonster = false;
        }
        isFinishRPC = true;
	}
	
	
	public void UpdateMonsterStatus(int currentFocusMonster)
	{
		isFinishRPC = false;
		networkView.RPC("UpdateMonsterStatusRequest", RPCMode.Server, currentFocusMonster);
	}
	
	[RPC]
	private void UpdateMonsterStatusRequest(int currentFocusMonster, NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Update monster status Request. MonsterIndex : " + currentFocusMonster, data);
        // Same pattern as PlayWithMonsterRequest: the index is bounds-checked first, then
        // CheckAndUpdateMonsterStatus runs and the updated monster is sent back.
        if (currentFocusMonster < 0 || currentFocusMonster >= data.monster.Count)
        {
            HelperClass.WritePlayerLog("Send Update monster status Response (Error : index out of bound). MonsterIndex : " + currentFocusMonster, data);
            return;
        }
        data.CheckAndUpdateMonsterStatus(currentFocusMonster);
		networkView.RPC("UpdateMonsterStatusResponse", info.sender, currentFocusMonster, data.monster[currentFocusMonster]);
        HelperClass.WritePlayerLog("Send Update monster status Response. MonsterIndex : " + currentFocusMonster, data);
    }
	
	[RPC]
	private void UpdateMonsterStatusResponse(int currentFocusMonster, MonsterData monData)
	{
        data.monster[currentFocusMonster] = monData;
		// After storing the monster, FarmManager recalculates that monster's status on the client.
		FarmManager.Instance.reCalculateMonsterStatus(currentFocusMonster);
		isFinishRPC = true;
	}
	
	/// <summary>
	/// Blocks input with the screen wall and shows the loading panel before sending.
	/// TrainMonsterResponse hides the loading panel when the reply arrives.
	/// </summary>
	public void TrainMonster(bool isPartTime, int trainingId, int monsterIndex, int amount)
	{
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
		networkView.RPC("TrainMonsterRequest", RPCMode.Server, isPartTime, trainingId, monsterIndex, amount);
	}
	
	[RPC]
	private void TrainMonsterRequest(bool isPartTime, int trainingId, int monsterIndex, int amount, NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Train Monster Request. MonsterIndex : " + monsterIndex + " IsPartTime : " + isPartTime + " TrainingID : " + trainingId + " Training Amount : " + amount, data);
        if (monsterIndex < 0 || monsterIndex >= data.monster.Count)
        {
            HelperClass.WritePlayerLog("Send Train Monster Response (Error : index out of bound). MonsterIndex : " + monsterIndex + " IsPartTime : " + isPartTime + " TrainingID : " + trainingId + " Training Amount : " + amount, data);
            return;
        }
        // The first non-part-time training grants TRAIN_PART_TIME and theme ID 32, but only when
        // neither is owned yet, and saves both lists.
        if (!data.achievementData.Contains((int)Achievement.TRAIN_PART_TIME) && !data.themeInvent.Contains(32) && !isPartTime)
        {
            data.achievementData.Add((int)Achievement.TRAIN_PART_TIME);
            data.themeInvent.Add(32);
            StartCoroutine(data.WriteAchievementToGameDB());
            StartCoroutine(data.WriteThemeInventoryToGameDB());
        }

        // The achievement checks below only apply when the returned learnSkill is 0 or more.
        int learnSkill = data.trainingMonster(isPartTime, trainingId, monsterIndex, amount);
        

        // FIRST_TRAINING adds 30 and LEARN_ALL_SKILL adds 200 through UpdateGoldServer. The
        // Contains checks ensure each is added only once.
        if (!data.achievementData.Contains((int)Achievement.FIRST_TRAINING) && learnSkill >= 0)
        {
            data.achievementData.Add((int)Achievement.FIRST_TRAINING);
            data.UpdateGoldServer(30);
            StartCoroutine(data.WriteAchievementToGameDB());
        }
        if (!data.achievementData.Contains((int)Achievement.LEARN_ALL_SKILL)  && learnSkill >= 0)
        {
            if (checkIsMonsterLearnAllSkill(monsterIndex))
            {
                data.achievementData.Add((int)Achievement.LEARN_ALL_SKILL);
                data.UpdateGoldServer(200);
                StartCoroutine(data.WriteAchievementToGameDB());
            }
        }

        // Only login IDs starting with "F" are ranked. The rank is recalculated when the top list
        // is empty or this player's max level beats the last entry's score, for example 41 against
        // a last entry of 40.
        if (data.loginID.StartsWith("F"))
            if (CurrentPlayer.Instance.TopRankPlayerID.Count == 0 || data.maxMonsterlevel.Score > CurrentPlayer.Instance.TopRankPlayerID[CurrentPlayer.Instance.TopRankPlayerID.Count - 1].Score)
            {
                CurrentPlayer.Instance.ReCalculateRank(data.maxMonsterlevel);
            }

		// data.silver is sent as currentGold, which the client passes to the training animation.
		networkView.RPC("TrainMonsterResponse", info.sender, learnSkill, monsterIndex, data.monster[monsterIndex], isPartTime, trainingId, amount, data.silver);
        HelperClass.WritePlayerLog("Send Train Monster Response. MonsterIndex : " + monsterIndex + " IsPartTime : " + isPartTime + " TrainingID : " + trainingId + " Training Amount : " + amount + " Skill learn index : " + learnSkill, data);
    }
	
	/// <summary>
	/// Repeats the server's achievement grants on the client so the popups can show. Here
	/// FIRST_TRAINING adds 30 through UpdateGold, whereas the server used UpdateGoldServer.
	/// </summary>
	[RPC]
	private void TrainMonsterResponse(int skillLearnIndex, int monsterIndex , MonsterData monData, bool isPartTime, int trainingId, int amount, int currentGold)
	{	
		if(!isPartTime)
			FarmManager.Instance.payMoneyPlaySound(false);
		//Add Achievement

        if (!data.achievementData.Contains((int)Achievement.TRAIN_PART_TIME) && !data.themeInvent.Contains(32) && !isPartTime)
        {
            data.achievementData.Add((int)Achievement.TRAIN_PART_TIME);
            data.themeInvent.Add(32);
            StartCoroutine(FarmManager.Instance.PopupAchievement((int)Achievement.TRAIN_PART_TIME));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }

        if (!data.achievementData.Contains((int)Achievement.FIRST_TRAINING) && skillLearnIndex >= 0)
        {
            data.achievementData.Add((int)Achievement.FIRST_TRAINING);
            data.UpdateGold(30);
            StartCoroutine(FarmManager.Instance.PopupAchievement((int)Achievement.FIRST_TRAINING));
            AnimateAchievementPanel.Instance.isGotNewAchievement = true;
        }
        StartCoroutine(AnimateTrainingPanel.Instance.TrainingAnimation(skillLearnIndex, monsterIndex, monData, isPartTime, trainingId, currentGold));
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		isFinishRPC = true;
	}
	
	/// <summary>
	/// Returns false at the first inactive skill. A monster with an empty skillActive array counts
	/// as having learned everything. monIndex must be valid for data.monster.
	/// </summary>
	public bool checkIsMonsterLearnAllSkill(int monIndex)
	{
        bool isLearnAllSkill = true;
		for(int i = 0; i < data.monster[monIndex].skillActive.Length; i++)
		{
			if(!data.monster[monIndex].skillActive[i])
			{
				isLearnAllSkill = false;
				break;
			}
		}
		
		return isLearnAllSkill;
    }
   
	/// <summary>
	/// Same wall-and-loading-panel pattern as TrainMonster; FeedMonsterResponse handles the reply.
	/// </summary>
	public void FeedMonster(string itemID, int monsterIndex)
	{
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
		networkView.RPC("FeedMonsterRequest", RPCMode.Server, itemID, monsterIndex);
	}
	
	[RPC]
	private void FeedMonsterRequest(string itemID, int monsterIndex, NetworkMessageInfo info)
	{
        HelperClass.WritePlayerLog("Recieve Feed Monster Request. MonsterIndex : " + monsterIndex + " Food ID : " + itemID, data);
        if (monsterIndex < 0 || monsterIndex >= data.monster.Count)
        {
            HelperClass.WritePlayerLog("Send Feed Monster Response (Error : index out of bound). MonsterIndex : " + monsterIndex + " Food ID : " + itemID, data);
            return;
        }
        // The result of feedMonster is sent as the completion flag. The monster and the remaining
        // food count are sent even when the flag is false.
        bool ifFeedComplete = data.feedMonster(itemID, monsterIndex);

        // foodAmount holds the list index of the food entry, not a quantity. When no entry has
        // this targetID, the reported amount stays 0.
        int foodAmount = data.inventoryData.food.FindIndex(x => x.targetID == itemID);
        int itemAmount = 0;
        if (foodAmount != -1)
        {
            itemAmount = data.inventoryData.food[foodAmount].amount;
        }
		networkView.RPC("FeedMonsterResponse", info.sender, ifFeedComplete, monsterIndex, data.monster[monsterIndex], itemID, itemAmount);
        HelperClass.WritePlayerLog("Send Feed Monster Response. MonsterIndex : " + monsterIndex + " Food ID : " + itemID + " isComplete : " + ifFeedComplete, data);
    }
	
	/// <summary>
	/// Hides the loading panel at once, then passes the results to FeedMonsterResponseRoutine for
	/// the rest of the handling.
	/// </summary>
	[RPC]
	private void FeedMonsterResponse(bool isFeedComplete, int monsterIndex, MonsterData monsters, string itemID, int itemAmount)
    {
        NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		StartCoroutine(FeedMonsterResponseRoutine(isFeedComplete, monsterIndex, monsters, itemID, itemAmount));
	}
}
