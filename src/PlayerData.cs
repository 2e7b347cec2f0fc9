/*
 * Keeps one player's saved game state in memory (money, monsters, eggs, inventory, themes, books,
 * medals, missions and event flags) and mirrors each piece into its own uGameDB bucket. Most
 * buckets are keyed by the player's game id; PID maps a login name to that id, and the purchase
 * history buckets use purchase ids. InitializePlayerData drives login: it checks the client
 * version, looks the name up in PID, then either starts every read through GetAllDataFromGameDB or
 * makes a new id and a new player whose fields are written out through WriteAllDataToGameDB.
 * Gameplay methods change fields in memory and start write coroutines for what they touched, and
 * per-monster actions first call CheckAndUpdateMonsterStatus so time-based stats are caught up to
 * now. Reads and writes run as concurrent coroutines in no set order, while writeDBJobCount and
 * getDBJobCount count those still waiting, and AdduLinkCodec registers the JSON and uLink
 * BitStream codecs for the stored types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using uGameDB;
using Jboy;

/// <summary>
/// Every database read and write runs as a coroutine on this component, so each one yields until
/// its request is done while the method that started it carries on at once.
/// </summary>
public class PlayerData : UnityEngine.MonoBehaviour {
	
	#region Variables
	
	#region Login Data
	/// <summary>
	/// Only written into log lines here; nothing in this class assigns it.
	/// </summary>
	public string ip;
	/// <summary>
	/// Login name given to InitializePlayerData; a leading "F" on it decides whether the max level
	/// is read and written.
	/// </summary>
	public string loginID;
	/// <summary>
	/// Key for every per-player bucket except PID; it must already be set, from PID or from
	/// GenerateGameID, before any per-field coroutine starts.
	/// </summary>
	public string id;

	/// <summary>
	/// Kept within 0 to 999,999,999 by UpdateSilver and UpdateSilverServer; gold below is kept
	/// within 0 to 99,999 by the gold methods.
	/// </summary>
	public int silver;
	public int gold;
	public int gashaCoupon;

	/// <summary>
	/// Monsters the player owns; the per-monster methods take an index into this list, and a
	/// successful read replaces the whole list.
	/// </summary>
	public List<MonsterData> monster ;
	/// <summary>
	/// Raised when a write coroutine starts and lowered once its request is done, whether it
	/// succeeded or not, so zero means no write is waiting.
	/// </summary>
	public int writeDBJobCount { get; private set;}
	/// <summary>
	/// The same count for reads, including the PID lookup made during login.
	/// </summary>
	public int getDBJobCount { get; private set;}
	
	public List<MonsterEgg> monsterEggs;
	/// <summary>
	/// Set to 1 for a new player and otherwise only loaded and saved here.
	/// </summary>
	public int maximumEggTrays;
	
	public List<MonsterData> monsterInFreezer;
	/// <summary>
	/// Defaults to 0 when its bucket has no entry for this id.
	/// </summary>
	public int maximumFreezerPage;
	
	/// <summary>
	/// Kept within 0 to 10; UpdateHatchEnergy adds one for each full 30 minutes counted from
	/// eggHatchEnergyRefilTime.
	/// </summary>
	public int eggHatchEnergy;
	public System.DateTime eggHatchEnergyRefilTime;
	
	/// <summary>
	/// Holds the food and item stacks; the shop and gift methods keep each stack at 99 units or
	/// fewer.
	/// </summary>
	public InventoryData inventoryData;
	
	public int currentThemeID;
	/// <summary>
	/// Theme ids the player owns; saved as an int array and rebuilt as a new list on load.
	/// </summary>
	public List<int> themeInvent = new List<int>();
	
	public int hatchEggCountData;
	public int inviteFriendCountData;
	public int kappapagosCountData;
	public int eventScoreData;
	/// <summary>
	/// Only loaded and saved here.
	/// </summary>
	public int tutorialStep;
	
	public MailBoxData mailBoxData;
	
	/// <summary>
	/// Starts at "0001" for a new player or when its bucket has no entry.
	/// </summary>
	public string currentMission;
	public List<string> completedMission;
	
	/// <summary>
	/// Cleared by CheckEventStillActive once UTC time passes saleEventData.endDate; nothing here
	/// sets it to true.
	/// </summary>
	public bool isNowSaleEvent;
	/// <summary>
	/// Supplies the price and amount multipliers ShopItem uses while the sale is active.
	/// </summary>
	public SaleEventData saleEventData;
	
	public bool isNowFestivalEvent;
	/// <summary>
	/// Its eventGenus and eventSpecies lists, with their matching percent lists, steer
	/// GenerateEggFromGasha mode 2.
	/// </summary>
	public FestivalEventData festivalEventData;
	
	/// <summary>
	/// A new player, or one with no stored value, gets midnight UTC at the start of yesterday.
	/// </summary>
	public System.DateTime lastDailyGiftDate;
	public System.DateTime lastDailyBonusDate;
	
	/// <summary>
	/// Name and best monster level; trainingMonster refreshes it with loginID and
	/// calculateMaxMonsterLevel.
	/// </summary>
	public ScoreEntry maxMonsterlevel = new ScoreEntry();
	
	/// <summary>
	/// One MyBook per genus id, each listing the species ids recorded for that genus.
	/// </summary>
	public List<MyBook> books = new List<MyBook> ();
	/// <summary>
	/// One entry per genus id, whose Score is the medal tier from 0 to 4 set by UpdateMedal or
	/// CheckRollBackRewardMedal.
	/// </summary>
	public List<ScoreEntry> medals = new List<ScoreEntry> ();
	/// <summary>
	/// Ids of one-time rewards already paid: feedMonster uses 0 and UseItemToMonster uses 11.
	/// </summary>
	public List<int> achievementData = new List<int>();
	
	#endregion
	
	#region Other Data

	/// <summary>
	/// Compared with the client's version by its first two dot-separated parts only.
	/// </summary>
	public string gameVersion;
	/// <summary>
	/// Set true on either successful login path even though the reads or writes that path starts
	/// may still be running.
	/// </summary>
	public bool isLoginComplete;
	public string errorStatus;
	
	#endregion
	
	#endregion

	#region Methods
	
	#region Unity Script Methods
	private void Start () {
	}
	#endregion
	
	#region Login & Initialize Methods
	/// <summary>
	/// Registers codecs with Jboy's Json and uLink's BitStreamCodec for the stored and networked
	/// types. Eight types get JSON codecs, and the BitStream side also covers SaleEventData and
	/// FestivalEventData, which get no JSON codec here. Being static and changing only library-wide
	/// tables, it needs no PlayerData instance.
	/// </summary>
	public static void AdduLinkCodec(){
		
		Json.AddCodec<MonsterData>(MonsterData.JsonDeserializer,MonsterData.JsonSerializer);
		Json.AddCodec<MonsterEgg>(MonsterEgg.JsonDeserializer,MonsterEgg.JsonSerializer);
		Json.AddCodec<StackStorage>(StackStorage.JsonDeserializer,StackStorage.JsonSerializer);
		Json.AddCodec<InventoryData>(InventoryData.JsonDeserializer,InventoryData.JsonSerializer);
		Json.AddCodec<MyBook>(MyBook.JsonDeserializer,MyBook.JsonSerializer);
		Json.AddCodec<ScoreEntry>(ScoreEntry.JsonDeserializer,ScoreEntry.JsonSerializer);
		Json.AddCodec<MailData>(MailData.JsonDeserializer,MailData.JsonSerializer);
		Json.AddCodec<MailBoxData>(MailBoxData.JsonDeserializer,MailBoxData.JsonSerializer);
		
		// AddAndMakeArray also registers the array form of the type, so lists sent as arrays can
		// be streamed; InventoryData and MailBoxData go as single objects and use plain Add.
		uLink.BitStreamCodec.AddAndMakeArray<MonsterData>(MonsterData.BitStreamDeserializer,MonsterData.BitStreamSerializer);
		uLink.BitStreamCodec.AddAndMakeArray<MonsterEgg>(MonsterEgg.BitStreamDeserializer,MonsterEgg.BitStreamSerializer);
		uLink.BitStreamCodec.AddAndMakeArray<StackStorage>(StackStorage.BitStreamDeserializer,StackStorage.BitStreamSerializer);
		uLink.BitStreamCodec.Add<InventoryData>(InventoryData.BitStreamDeserializer,InventoryData.BitStreamSerializer);
		uLink.BitStreamCodec.AddAndMakeArray<MyBook>(MyBook.BitStreamDeserializer,MyBook.BitStreamSerializer);
		uLink.BitStreamCodec.AddAndMakeArray<ScoreEntry>(ScoreEntry.BitStreamDeserializer,ScoreEntry.BitStreamSerializer);
		uLink.BitStreamCodec.AddAndMakeArray<MailData>(MailData.BitStreamDeserializer,MailData.BitStreamSerializer);
		uLink.BitStreamCodec.Add<MailBoxData>(MailBoxData.BitStreamDeserializer,MailBoxData.BitStreamSerializer);

		uLink.BitStreamCodec.Add<SaleEventData>(SaleEventData.BitStreamDeserializer,SaleEventData.BitStreamSerializer);
		uLink.BitStreamCodec.Add<FestivalEventData>(FestivalEventData.BitStreamDeserializer,FestivalEventData.BitStreamSerializer);

	}
	
	/// <summary>
	/// Login coroutine: accepts the client only when its major and minor version parts equal the
	/// server's, then resolves the login name to a game id. An existing name loads all saved data,
	/// and a name missing from PID becomes a new player. Any other database error leaves
	/// isLoginComplete false with the error text in errorStatus.
	/// </summary>
	public IEnumerator InitializePlayerData(string userName,string uniqID,string gameVersionClient){
		
		// Both strings need at least one dot, or the [1] index below throws. Example: server
		// "1.4.0" with client "1.4.9" passes; client "1.5.0" or "2.4.0" fails.
		string[] gameVersionSplit = gameVersion.Split('.');
		string[] gameVersionClientSplit = gameVersionClient.Split('.');
		if((gameVersionClientSplit[0] == gameVersionSplit[0]) && (gameVersionClientSplit[1] == gameVersionSplit[1]) ){
			// Counts the PID read as an outstanding read until its request is done.
			getDBJobCount++;
			loginID = userName;
			// PID is keyed by the login name, not the game id, and stores the game id as its
			// value.
			Bucket bucket = new Bucket("PID");
			string key = userName;
			var getDataRequest = bucket.Get(key);
			yield return getDataRequest.WaitUntilDone();
			getDBJobCount--;
			if (getDataRequest.isSuccessful) {
				HelperClass.WritePlayerLoginLog("Login authorize.",this,userName);
				id = getDataRequest.GetValue<string>();
				// Waits for the duplicate-login check to finish before this object is registered
				// as online.
				yield return StartCoroutine(CurrentPlayer.Instance.CheckDuplicateLogin(userName));
				CurrentPlayer.Instance.AddOnlinePlayer(userName,this.gameObject);
				
				HelperClass.WritePlayerLoginLog("Get Data authorize.",this,userName);
				// Only starts the reads and returns, so each per-field value may still be its old
				// one when isLoginComplete is set; getDBJobCount shows how many reads remain.
				GetAllDataFromGameDB();
				isLoginComplete = true;
			}
			else if(getDataRequest.GetErrorString().Contains("key was not found")){
				HelperClass.WritePlayerLoginLog("New Player.",this,userName);
				// Passing true makes the coroutine build and write a new player after the PID
				// entry is stored; it returns before those per-field writes finish.
				yield return StartCoroutine(WritePlayerIdentificationToGameDB(true,userName,uniqID));
				CurrentPlayer.Instance.AddOnlinePlayer(userName,this.gameObject);
				isLoginComplete = true;
			}
			else {
				// Any other read error leaves id unchanged and registers nothing as online.
				isLoginComplete = false;
				errorStatus = getDataRequest.GetErrorString();
				HelperClass.WritePlayerLoginLogError("Error Initialize Player Data. Error : "+getDataRequest.GetErrorString(),this,userName);
			}
		}
		else{
			isLoginComplete = false;
			// This text is what ends up in errorStatus when the versions differ.
			errorStatus = "Game version is not update. Please update game via App Store";
			HelperClass.WritePlayerLoginLogError(" Game version is not valid (Client version : "+gameVersionClient+")",this,userName);
		}
		
	}
	
	/// <summary>
	/// Fills every saved field with a fresh player's starting values and then writes them all. It
	/// needs id already set, since WriteAllDataToGameDB keys each bucket by it;
	/// WritePlayerIdentificationToGameDB sets id before calling here.
	/// </summary>
	public void CreateNewPlayer(string userName){
		silver = 2000;
		gold = 50;
		gashaCoupon = 0;
		
		monster = new List<MonsterData>();
		monsterInFreezer = new List<MonsterData>();
		
		books = new List<MyBook> ();
		medals = new List<ScoreEntry>();
		
		// The monster list was just emptied, so calculateMaxMonsterLevel returns its floor of 1.
		maxMonsterlevel = new ScoreEntry(userName, calculateMaxMonsterLevel());
		
		monsterEggs = new List<MonsterEgg>();
		// Only names not starting with "F" receive this starter egg.
		if(!userName.StartsWith("F"))
			monsterEggs.Add(new MonsterEgg(MonsterGenus.Mimi,MonsterSpecies.Planus,0,"system"));
		maximumEggTrays = 1;
		
		eggHatchEnergy = 10;
		// Anchors the hatch energy refill timer at creation time.
		eggHatchEnergyRefilTime = System.DateTime.UtcNow;
		
		// The list is not recreated here, so this appends 0 to whatever themeInvent already holds.
		themeInvent.Add(0);
		currentThemeID = 0;
		
		inventoryData = new InventoryData();
		// Starting food stack of 5 units of one fixed item id.
		inventoryData.food.Add(new StackStorage("FD0056",5));
		
		hatchEggCountData = 0;
		inviteFriendCountData = 0;
		kappapagosCountData = 0;
		eventScoreData = 0;
		tutorialStep = 0;
		
		mailBoxData = new MailBoxData();
		
		currentMission = "0001";
		completedMission = new List<string>();
		
		// Midnight UTC at the start of yesterday, which is earlier than any time today.
		lastDailyGiftDate = System.DateTime.UtcNow.Date.AddDays(-1);
		
		// Starts all the write coroutines at once; they finish in no set order.
		WriteAllDataToGameDB();
		
		if(userName.StartsWith("F"))
		{
			// Names starting with "F" are also added to CurrentPlayer's allPlayerFBID list.
			CurrentPlayer.Instance.allPlayerFBID.Add(userName);
		}
		
	}
	
	/// <summary>
	/// Turns an id string into an egg deterministically, so the same string always yields the same
	/// genus and species codes; one hard-coded id short-circuits to a fixed egg. Otherwise the
	/// 16-byte MD5 of the ASCII text is split into four 4-byte words: the first picks the genus
	/// tier, the second the species tier, the third the genus number within its tier and the fourth
	/// the species number. Each code is the tier digit followed by a three-digit number, and the
	/// egg is built from the two strings with third argument 1 and the id last.
	/// </summary>
	public MonsterEgg GenerateEggFromFBID(string fbID)
	{
		string genusRarity = string.Empty;
		string speciesRarity = string.Empty;
		
		if (fbID == "Solratro Valtevo") {
			return new MonsterEgg(MonsterGenus.Grossafilla, MonsterSpecies.Mentha, 1, "Solratro Valtevo");
		}
		
		// MD5 here only mixes the id's bytes into evenly spread 32-bit words; the hash itself is
		// not kept.
		System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create();
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(fbID);
		byte[] hash = md5Hash.ComputeHash(inputBytes);
		byte[] genus = new byte[4];
		byte[] genusSub = new byte[4];
		byte[] species = new byte[4];
		byte[] speciesSub = new byte[4];
		// The hash always has 16 bytes, so each branch runs exactly four times and no byte is left
		// over.
		for(int i = 0; i < hash.Length; i++){
			if(i < 4){
				genus[i] = hash[i];
			}
			else if(i < 8){
				genusSub[i-4] = hash[i];
			}
			else if(i < 12){
				species[i-8] = hash[i];
			}
			else if(i < 16){
				speciesSub[i-12] = hash[i];
			}
		}
		
		//Check endian
		if(System.BitConverter.IsLittleEndian){
			// Reversing on little-endian hosts makes ToUInt32 read each word big-endian, so the
			// result does not depend on the machine's byte order.
			System.Array.Reverse(genus);
			System.Array.Reverse(genusSub);
			System.Array.Reverse(species);
			System.Array.Reverse(speciesSub);
		}
		
		// Genus process
		uint tempUInt = System.BitConverter.ToUInt32(genus, 0);
		// Gives 1 to 100: below 20 (19 values) is tier "1", 20 to 69 (50 values) tier "2", and 70
		// to 100 (31 values) tier "3".
		tempUInt = (tempUInt%100)+1;
		
		if(tempUInt<20) genusRarity = "1";
		else if(tempUInt<70) genusRarity = "2";
		else genusRarity = "3";
		
		// The second word decides the species tier, not a further genus detail.
		tempUInt = System.BitConverter.ToUInt32(genusSub, 0);
		// Gives 1 to 120: below 9 (8 values) is tier "1", 9 to 89 (81 values) tier "2", and 90 to
		// 120 (31 values) tier "3".
		tempUInt = (tempUInt%120)+1;
		
		if(tempUInt<9) speciesRarity = "1";
		else if(tempUInt<90) speciesRarity = "2";
		else speciesRarity = "3";
		
		//Species process
		tempUInt = System.BitConverter.ToUInt32(species, 0);
		// The genus number comes from this 1 to 1000 value: tier "1" gets 1 to 8, tier "2" 1 to
		// 17, tier "3" 1 to 15. Example: a word of 5000 gives 5000%1000+1 = 1, so in tier "2"
		// 1%17+1 = 2 and the genus code becomes "2002".
		tempUInt = (tempUInt%1000)+1;
		
		// From here genusRarity holds the whole genus code, tier digit plus zero-padded number.
		if(genusRarity == "1") genusRarity += (tempUInt%8+1).ToString("000");
		else if(genusRarity == "2") genusRarity += (tempUInt%17+1).ToString("000");
		else genusRarity += (tempUInt%15+1).ToString("000");
		
		tempUInt = System.BitConverter.ToUInt32(speciesSub, 0);
		// Species numbers: tier "1" gets 1 to 4, tier "2" 1 to 74, tier "3" 1 to 42, formatted the
		// same way.
		tempUInt = (tempUInt%1000)+1;
		
		if(speciesRarity == "1") speciesRarity += (tempUInt%4+1).ToString("000");
		else if(speciesRarity == "2") speciesRarity += (tempUInt%74+1).ToString("000");
		else speciesRarity += (tempUInt%42+1).ToString("000");
		
		MonsterEgg newEgg = new MonsterEgg(genusRarity,speciesRarity,1,fbID);
		return newEgg;
	}
	
	/// <summary>
	/// Draws a random egg for a gasha pull. Mode 1 flips a coin to choose whether the genus or the
	/// species comes from the high tiers 4 to 7, draws the other from tiers 1 to 7, and removes a
	/// fixed set of genera and species from both pools. Mode 2 uses the festival data: a weighted
	/// pick from the event genus list, or else from the event species list, with the other part
	/// drawn from the pool up to tier 3. Any other mode draws both from tiers 1 to 4, and every egg
	/// gets third argument 2 and source "Gashapon".
	/// </summary>
	public MonsterEgg GenerateEggFromGasha (int gashaMode)
	{
		string genusRarity = string.Empty;
		string speciesRarity = string.Empty;
		float myRandom ;
		
		if (gashaMode == 1) {
			myRandom = Random.value;
			// Half the mode 1 pulls take this branch, with the high tier on the genus; the else
			// branch puts it on the species.
			if (myRandom < 0.5f) {
				myRandom = Random.value;
				// High-tier odds: 60% tier 4, 20% tier 5, 15% tier 6, 5% tier 7.
				if(myRandom < 0.6f) genusRarity = "4";
				else if(myRandom < 0.8f) genusRarity = "5";
				else if(myRandom < 0.95f) genusRarity = "6";
				else genusRarity = "7";
				
				myRandom = Random.value;
				// Other-side odds: 2% tier 1, 40% tier 2, 26% tier 3, 20% tier 4, 8% tier 5, 3%
				// tier 6, 1% tier 7.
				if(myRandom < 0.02f) speciesRarity = "1";
				else if(myRandom < 0.42f) speciesRarity = "2";
				else if(myRandom < 0.68f) speciesRarity = "3";
				else if(myRandom < 0.88f) speciesRarity = "4";
				else if(myRandom < 0.96f) speciesRarity = "5";
				else if(myRandom < 0.99f) speciesRarity = "6";
				else speciesRarity = "7";
				
				var genusList = HelperClass.GetMonsterGenusInRarityList(genusRarity);
				var speciesList = HelperClass.GetMonsterSpeciesInRarityList(speciesRarity);
				
				// These genera and the species below are taken out of the mode 1 pools; Remove
				// drops only the first matching entry.
				if(genusList.Contains(MonsterGenus.Kappapagos)) genusList.Remove(MonsterGenus.Kappapagos);
				if(genusList.Contains(MonsterGenus.Fortuna)) genusList.Remove(MonsterGenus.Fortuna);
				if(genusList.Contains(MonsterGenus.Lanterna)) genusList.Remove(MonsterGenus.Lanterna);
				if(genusList.Contains(MonsterGenus.Frosty)) genusList.Remove(MonsterGenus.Frosty);
				
				if(speciesList.Contains(MonsterSpecies.Algafons)) speciesList.Remove(MonsterSpecies.Algafons);
				if(speciesList.Contains(MonsterSpecies.Venus)) speciesList.Remove(MonsterSpecies.Venus);
				if(speciesList.Contains(MonsterSpecies.Galaxias)) speciesList.Remove(MonsterSpecies.Galaxias);
				if(speciesList.Contains(MonsterSpecies.Ortus)) speciesList.Remove(MonsterSpecies.Ortus);
				if(speciesList.Contains(MonsterSpecies.Samkranti)) speciesList.Remove(MonsterSpecies.Samkranti);
				if(speciesList.Contains(MonsterSpecies.Aestiva)) speciesList.Remove(MonsterSpecies.Aestiva);
				if(speciesList.Contains(MonsterSpecies.Penicullus)) speciesList.Remove(MonsterSpecies.Penicullus);
				if(speciesList.Contains(MonsterSpecies.Nova)) speciesList.Remove(MonsterSpecies.Nova);
				// Random.Range with int bounds excludes the upper one, so the index is within the
				// list; each pool must still hold at least one entry after the removals.
				return new MonsterEgg (genusList[Random.Range(0,genusList.Count)],speciesList[Random.Range(0,speciesList.Count)],2,"Gashapon");
			} else {
				myRandom = Random.value;
				// Same odds as the other branch, with the roles of genus and species swapped.
				if(myRandom < 0.6f) speciesRarity = "4";
				else if(myRandom < 0.8f) speciesRarity = "5";
				else if(myRandom < 0.95f) speciesRarity = "6";
				else speciesRarity = "7";
				
				myRandom = Random.value;
				if(myRandom < 0.02f) genusRarity = "1";
				else if(myRandom < 0.42f) genusRarity = "2";
				else if(myRandom < 0.68f) genusRarity = "3";
				else if(myRandom < 0.88f) genusRarity = "4";
				else if(myRandom < 0.96f) genusRarity = "5";
				else if(myRandom < 0.99f) genusRarity = "6";
				else genusRarity = "7";
				
				var genusList = HelperClass.GetMonsterGenusInRarityList(genusRarity);
				var speciesList = HelperClass.GetMonsterSpeciesInRarityList(speciesRarity);
				
				if(genusList.Contains(MonsterGenus.Kappapagos)) genusList.Remove(MonsterGenus.Kappapagos);
				if(genusList.Contains(MonsterGenus.Fortuna)) genusList.Remove(MonsterGenus.Fortuna);
				if(genusList.Contains(MonsterGenus.Lanterna)) genusList.Remove(MonsterGenus.Lanterna);
				if(genusList.Contains(MonsterGenus.Frosty)) genusList.Remove(MonsterGenus.Frosty);
				
				if(speciesList.Contains(MonsterSpecies.Algafons)) speciesList.Remove(MonsterSpecies.Algafons);
				if(speciesList.Contains(MonsterSpecies.Venus)) speciesList.Remove(MonsterSpecies.Venus);
				if(speciesList.Contains(MonsterSpecies.Galaxias)) speciesList.Remove(MonsterSpecies.Galaxias);
				if(speciesList.Contains(MonsterSpecies.Ortus)) speciesList.Remove(MonsterSpecies.Ortus);
				if(speciesList.Contains(MonsterSpecies.Samkranti)) speciesList.Remove(MonsterSpecies.Samkranti);
				if(speciesList.Contains(MonsterSpecies.Aestiva)) speciesList.Remove(MonsterSpecies.Aestiva);
				if(speciesList.Contains(MonsterSpecies.Penicullus)) speciesList.Remove(MonsterSpecies.Penicullus);
				if(speciesList.Contains(MonsterSpecies.Nova)) speciesList.Remove(MonsterSpecies.Nova);
				return new MonsterEgg (genusList[Random.Range(0,genusList.Count)],speciesList[Random.Range(0,speciesList.Count)],2,"Gashapon");
			}
		} else if (gashaMode == 2) {
			// A filled festival genus list takes precedence, and the species list is then ignored.
			if (festivalEventData.eventGenus.Count > 0) {
				var eventMonGenusList = new List<MonsterGenus>();
				var eventMonGenusPercentList = new List<float>();
				
				for(int i=0;i<festivalEventData.eventGenus.Count;i++){
					// Event entries become enum values through MonsterParameterLocalData, and each
					// percent becomes a fraction; eventGenusPercent needs at least as many entries
					// as eventGenus.
					eventMonGenusList.Add((MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true,festivalEventData.eventGenus[i]));
					eventMonGenusPercentList.Add((float)festivalEventData.eventGenusPercent[i]/100f);
				}
				
				// Stays the first listed genus when the roll lands above the sum of all the
				// fractions.
				MonsterGenus lockedMonGenus = eventMonGenusList[0];
				var randomGenusR = Random.value;
				float cummulativeR = 0;
				for(int i=0;i<eventMonGenusList.Count;i++){
					// Cumulative pick: with percents 30 and 50, a roll of 0.6 fails 0.6 <= 0.3,
					// the running total becomes 0.3, then 0.6 <= 0.8 picks the second genus; a
					// roll of 0.9 matches neither and keeps the first.
					if(randomGenusR <= cummulativeR+eventMonGenusPercentList[i]){
						lockedMonGenus = eventMonGenusList[i];
						break;
					}else{
						cummulativeR +=eventMonGenusPercentList[i];
					}
				}
				
				// The species side comes from the pool returned for tier 3 including lower tiers.
				var lowerMonSpeciesList = HelperClass.GetMonsterSpeciesInRarityListIncludeLower(3);
				
				return new MonsterEgg (lockedMonGenus,lowerMonSpeciesList[Random.Range(0,lowerMonSpeciesList.Count)],2,"Gashapon");
			}else if(festivalEventData.eventSpecies.Count > 0) {
				var lowerMonGenusList = HelperClass.GetMonsterGenusInRarityListIncludeLower(3);
				var eventMonSpeciesList = new List<MonsterSpecies>();
				var eventMonSpeciesPercentList = new List<float>();
				
				for(int i=0;i<festivalEventData.eventSpecies.Count;i++){
					// Same conversion and percent rules as the genus list, with false selecting
					// the species lookup.
					eventMonSpeciesList.Add((MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false,festivalEventData.eventSpecies[i]));
					eventMonSpeciesPercentList.Add((float)festivalEventData.eventSpeciesPercent[i]/100f);
				}
				
				MonsterSpecies lockedMonSpecies = eventMonSpeciesList[0];
				var randomSpeciesR = Random.value;
				float cummulativeR = 0;
				for(int i=0;i<eventMonSpeciesList.Count;i++){
					if(randomSpeciesR <= cummulativeR+eventMonSpeciesPercentList[i]){
						lockedMonSpecies = eventMonSpeciesList[i];
						break;
					}else{
						cummulativeR +=eventMonSpeciesPercentList[i];
					}
				}
				
				return new MonsterEgg (lowerMonGenusList[Random.Range(0,lowerMonGenusList.Count)],lockedMonSpecies,2,"Gashapon");
			}else{
				// With neither event list filled, both parts come from the tier 3 and lower pools.
				var lowerMonGenusList = HelperClass.GetMonsterGenusInRarityListIncludeLower(3);
				var lowerMonSpeciesList = HelperClass.GetMonsterSpeciesInRarityListIncludeLower(3);
				
				return new MonsterEgg (lowerMonGenusList[Random.Range(0,lowerMonGenusList.Count)],lowerMonSpeciesList[Random.Range(0,lowerMonSpeciesList.Count)],2,"Gashapon");
			}
		}
		else{
			myRandom = Random.value;
			// Odds for both parts: 10% tier 1, 50% tier 2, 30% tier 3, 10% tier 4; unlike mode 1,
			// no genus or species is removed.
			if(myRandom < 0.1f) genusRarity = "1";
			else if(myRandom < 0.6f) genusRarity = "2";
			else if(myRandom < 0.9f) genusRarity = "3";
			else genusRarity = "4";
			
			myRandom = Random.value;
			if(myRandom < 0.1f) speciesRarity = "1";
			else if(myRandom < 0.6f) speciesRarity = "2";
			else if(myRandom < 0.9f) speciesRarity = "3";
			else speciesRarity = "4";
			
			var genusList = HelperClass.GetMonsterGenusInRarityList(genusRarity);
			var speciesList = HelperClass.GetMonsterSpeciesInRarityList(speciesRarity);
			
			return new MonsterEgg (genusList[Random.Range(0,genusList.Count)],speciesList[Random.Range(0,speciesList.Count)],2,"Gashapon");
		}
	}
	
	/// <summary>
	/// Highest level among owned monsters, never below 1; an empty list returns 1, but monster
	/// itself must not be null.
	/// </summary>
	public int calculateMaxMonsterLevel ()
	{
		int tempLv = 1;
		for (int i = 0; i < monster.Count; i++) {
			int calData = calculateLevel(monster[i]);
			if (tempLv < calData) {
				tempLv = calData;
			}
		}
		return tempLv;
	}
	
	/// <summary>
	/// Level is the whole-number square root of the eight training stats added together, with a
	/// floor of 1. Example: a total of 150 gives sqrt 12.25, truncated to 12; a total of 0 gives 1.
	/// </summary>
	public int calculateLevel (MonsterData monData)
	{
		float trianingAllSum;
		trianingAllSum = monData.strengthTraining + monData.magicTraining + monData.defenseTraining + monData.immunityTraining + monData.speedTraining + monData.accuracyTraining + monData.evasionTraining + monData.skillTraining;
		int resultLevel = (int)Mathf.Sqrt (trianingAllSum);
		if (resultLevel < 1) {
			resultLevel = 1;
		}
		
		return resultLevel;
	}
	
	/// <summary>
	/// Records a monster's genus and species in the book list as text ids taken from
	/// MonsterParameterLocalData. A genus with no matching book gets a new book holding this
	/// species, and an existing book gains the species if it is absent. It changes memory only, and
	/// saving the books is left to WriteBookToGameDB.
	/// </summary>
	public void UpdateMonsterBooks (MonsterData monsterData)
	{
		bool alreadyInBook = false;
		
		string tempGenus = MonsterParameterLocalData.Instance.GetLocalData (true, (int)monsterData.genus).id;
		string tempSpecies = MonsterParameterLocalData.Instance.GetLocalData (false, (int)monsterData.species).id;
		
		foreach (MyBook book in books) {
			// Matching is a Contains test on the stored genus id; once a book matches, the genus
			// counts as recorded even if its species was already listed.
			if (book.genusID.Contains (tempGenus)) {
				alreadyInBook = true;
				if(!book.speciesID.Contains(tempSpecies)){
					book.speciesID.Add(tempSpecies);
					break;
				}
			}
		}
		
		if (!alreadyInBook) {
			books.Add (new MyBook (tempGenus, tempSpecies));
		}
		
	}
	
	/// <summary>
	/// Pays medal rewards from the book list. A genus with no medal entry gets one at score 0 and 5
	/// gold, and its tiers are checked on a later call because the new entry is not revisited in
	/// this loop. For an existing entry the highest tier reached by species count decides: 180 or
	/// more gives 4 and 1000 gold, 100 gives 3 and 500, 50 gives 2 and 100, 10 gives 1 and 25. Only
	/// that tier's gold is paid, so a genus jumping from score 0 straight to 60 species gets 100,
	/// not 25 plus 100.
	/// </summary>
	public void UpdateMedal ()
	{
		foreach(MyBook myBook in books)
		{
			int genusIndex = medals.FindIndex (x => x.Name == myBook.genusID);
			
			if (genusIndex != -1) {
				if (myBook.speciesID.Count >= 180) {
					// Each tier is granted only when it raises the score, so repeated calls do not
					// pay twice.
					if (medals [genusIndex].Score < 4) {
						medals [genusIndex].Score = 4;
						// In a scene whose name contains "Server" gold is written to the database;
						// elsewhere it changes only in memory and a popup is shown outside "Start"
						// scenes.
						if (Application.loadedLevelName.Contains ("Server")) {
							UpdateGoldServer (1000);
						} else {
							UpdateGold (1000);
							if (!Application.loadedLevelName.Contains ("Start")) {
								StartCoroutine (FarmManager.Instance.PopupMedal (medals [genusIndex]));
							}
						}
					}
				} else if (myBook.speciesID.Count >= 100) {
					if (medals [genusIndex].Score < 3) {
						medals [genusIndex].Score = 3;
						if (Application.loadedLevelName.Contains ("Server")) {
							UpdateGoldServer (500);
						} else {
							UpdateGold (500);
							if (!Application.loadedLevelName.Contains ("Start")) {
								StartCoroutine (FarmManager.Instance.PopupMedal (medals [genusIndex]));
							}
						}
					}
				} else if (myBook.speciesID.Count >= 50) {
					if (medals [genusIndex].Score < 2) {
						medals [genusIndex].Score = 2;
						if (Application.loadedLevelName.Contains ("Server")) {
							UpdateGoldServer (100);
						} else {
							UpdateGold (100);
							if (!Application.loadedLevelName.Contains ("Start")) {
								StartCoroutine (FarmManager.Instance.PopupMedal (medals [genusIndex]));
							}
						}
					}
				} else if (myBook.speciesID.Count >= 10) {
					if(medals [genusIndex].Score < 1) {
						medals [genusIndex].Score = 1;
						if (Application.loadedLevelName.Contains ("Server")) {
							UpdateGoldServer (25);
						} else {
							UpdateGold (25);
							if (!Application.loadedLevelName.Contains ("Start")) {
								StartCoroutine (FarmManager.Instance.PopupMedal (medals [genusIndex]));
							}
						}
					}
				}			
			}else{
				//New Genus Found!!!
				medals.Add(new ScoreEntry(myBook.genusID,0));
				if (Application.loadedLevelName.Contains ("Server")) {
					UpdateGoldServer (5);
				} else {
					UpdateGold (5);
					// For a new genus the popup is also skipped in scenes whose name contains
					// "NewGameScene".
					if (!Application.loadedLevelName.Contains ("Start") && !Application.loadedLevelName.Contains ("NewGameScene")) {
						StartCoroutine (FarmManager.Instance.PopupMedal (new ScoreEntry(myBook.genusID,0)));
					}
				}
			}
		}
	}

	#endregion
	
	#region Write & Read GameDB Methods
	/// <summary>
	/// Starts one write coroutine for each saved field, 26 in all, without waiting for any; they
	/// complete in any order. The max level write does nothing unless loginID starts with "F".
	/// </summary>
	public void WriteAllDataToGameDB(){
		StartCoroutine(WriteSilverToGameDB());
		StartCoroutine(WriteGoldToGameDB());
		StartCoroutine(WriteGashaCouponToGameDB());
		StartCoroutine(WriteMonsterToGameDB());
		StartCoroutine(WriteMonsterFreezerToGameDB());
		StartCoroutine(WriteFreezerRoomNumberToGameDB());
		StartCoroutine(WriteMonsterMaxLevelToGameDB());
		StartCoroutine(WriteInventoryDataToGameDB());
		StartCoroutine(WriteThemeInventoryToGameDB());
		StartCoroutine(WriteCurrentThemeToGameDB());
		StartCoroutine(WriteEggToGameDB());
		StartCoroutine(WriteEggHatchEnergyToGameDB());
		StartCoroutine(WriteEggHatchEnergyRefilTimeToGameDB());
		StartCoroutine(WriteEggTrayNumberToGameDB());
		
		StartCoroutine(WriteBookToGameDB());
		StartCoroutine(WriteAchievementToGameDB());
		StartCoroutine(WriteMedalToGameDB());
		StartCoroutine(WriteAchievementHatchEggCountDataToGameDB());
		StartCoroutine(WriteAchievementVisitFriendCountDataToGameDB());
		StartCoroutine(WriteKappapagosCountDataToGameDB());
		StartCoroutine(WriteEventScoreDataToGameDB());
		StartCoroutine(WriteTutorialStepToGameDB());
		StartCoroutine(WriteMailBoxDataToGameDB());
		StartCoroutine(WriteDailyGiftLastTimeToGameDB());
		
		StartCoroutine(WriteCurrentMissionToGameDB());
		StartCoroutine(WriteCompletedMissionToGameDB());
	}
	
	/// <summary>
	/// Mirrors WriteAllDataToGameDB with one read per field; each read replaces its field only on
	/// success, and some create and write a default on a missing key.
	/// </summary>
	public void GetAllDataFromGameDB(){
		StartCoroutine(GetSilverFromGameDB());
		StartCoroutine(GetGoldFromGameDB());
		StartCoroutine(GetGashaCouponFromGameDB());
		StartCoroutine(GetMonsterFromGameDB());
		StartCoroutine(GetMonsterFreezerFromGameDB());
		StartCoroutine(GetFreezerRoomNumberFromGameDB());
		StartCoroutine(GetMonsterMaxLevelFromGameDB());
		StartCoroutine(GetInventoryDataFromGameDB());
		StartCoroutine(GetThemeInventoryFromGameDB());
		StartCoroutine(GetCurrentThemeFromGameDB());
		StartCoroutine(GetEggFromGameDB());
		StartCoroutine(GetEggHatchEnergyFromGameDB());
		StartCoroutine(GetEggHatchEnergyRefilTimeFromGameDB());
		StartCoroutine(GetEggTrayNumberFromGameDB());
	
		StartCoroutine(GetBookFromGameDB());
		StartCoroutine(GetAchievementFromGameDB());
		StartCoroutine(GetMedalFromGameDB());
		StartCoroutine(GetAchievementHatchEggCountDataFromGameDB());
		StartCoroutine(GetAchievementVisitFriendCountDataFromGameDB());
		StartCoroutine(GetKappapagosCountDataFromGameDB());
		StartCoroutine(GetEventScoreDataFromGameDB());
		StartCoroutine(GetTutorialStepFromGameDB());
		StartCoroutine(GetMailBoxDataFromGameDB());
		StartCoroutine(GetDailyGiftLastTimeFromGameDB());

		StartCoroutine(GetCurrentMissionFromGameDB());
		StartCoroutine(GetCompletedMissionFromGameDB());
	}
	
	#region Write & Get GashaCoupon
	
	/// <summary>
	/// Changes silver in memory only, kept within 0 to 999,999,999; a zero amount returns at once.
	/// Example: 100 silver with -300 becomes 0.
	/// </summary>
	public void UpdateSilver(int amount){
		if(amount == 0) return;
		silver = Mathf.Clamp(silver+amount,0,999999999);
	}
	
	/// <summary>
	/// Same clamping, but writes PSilver only when the value actually changed, so a spend at 0 or a
	/// gain at the cap writes nothing.
	/// </summary>
	public void UpdateSilverServer(int amount){
		if(amount == 0) return;
		int tempSilver = Mathf.Clamp(silver+amount,0,999999999);
		if(tempSilver != silver){
			silver = tempSilver;
			StartCoroutine(WriteSilverToGameDB());
		}
	}
	
	/// <summary>
	/// In-memory gold change kept within 0 to 99,999; for example 99,990 plus 50 becomes 99,999.
	/// </summary>
	public void UpdateGold(int amount){
		if(amount == 0) return;
		gold = Mathf.Clamp(gold+amount,0,99999);
	}
	
	/// <summary>
	/// Writes PGold only when the clamped value differs from the current one.
	/// </summary>
	public void UpdateGoldServer(int amount){
		if(amount == 0) return;
		int tempGold = Mathf.Clamp(gold+amount,0,99999);
		if(tempGold != gold){
			gold = tempGold;
			StartCoroutine(WriteGoldToGameDB());
		}
	}
	
	/// <summary>
	/// Makes a new game id and stores it under the login name in PID. id is set in memory before
	/// the write, so it keeps the new value even if the write fails; on success with
	/// isCreateNewPlayer true, CreateNewPlayer fills and writes every other field.
	/// </summary>
	public IEnumerator WritePlayerIdentificationToGameDB(bool isCreateNewPlayer,string userName,string uniqID) {
		writeDBJobCount++;
		id = GenerateGameID(uniqID);
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Player ID to GameDB. UserName : "+userName);
		Bucket bucket = new Bucket("PID");
		string key = userName;
		var writeDataRequest = bucket.Set(key, id);
		yield return writeDataRequest.WaitUntilDone();
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Player ID to GameDB. UserName : "+userName);
			if(isCreateNewPlayer){
				CreateNewPlayer(userName);
			}
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Player ID to GameDB. UserName : "+userName);
		}
		// Lowered only after CreateNewPlayer has started its writes, so the write count does not
		// reach zero between the PID write and the per-field writes.
		writeDBJobCount--;
	}
	
	/// <summary>
	/// Appends the current UTC time to the second as 14 digits in the form yyyyMMddHHmmss; two
	/// calls with the same uniqID within one second give the same id.
	/// </summary>
	public string GenerateGameID(string uniqID) {
		return uniqID+System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
	}
	
	/// <summary>
	/// Stores silver in PSilver under id, and the other single-field writers follow the same steps
	/// with their own bucket. Because Unity runs a coroutine's first step inside StartCoroutine,
	/// value-type fields are read when the write is started, not when it finishes.
	/// </summary>
	public IEnumerator WriteSilverToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Silver Data to GameDB");
		Bucket bucket = new Bucket("PSilver");
		string key = id;
		var writeDataRequest = bucket.Set(key, silver);
		yield return writeDataRequest.WaitUntilDone();
		// Lowered before the result is checked, so failures also leave the count balanced.
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Silver Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Silver Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces silver only on success; any failure, including a missing key, keeps the in-memory
	/// value and only logs an error.
	/// </summary>
	public IEnumerator GetSilverFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Silver Data from GameDB");
		Bucket bucket = new Bucket("PSilver");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Silver Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			silver = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Silver Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores gold in PGold under id.
	/// </summary>
	public IEnumerator WriteGoldToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Gold Data to GameDB");
		Bucket bucket = new Bucket("PGold");
		string key = id;
		var writeDataRequest = bucket.Set(key, gold);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Gold Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Gold Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces gold only on success; any failure leaves it as is.
	/// </summary>
	public IEnumerator GetGoldFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Gold Data from GameDB");
		Bucket bucket = new Bucket("PGold");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Gold Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			gold = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Gold Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores gashaCoupon in PGashaCP under id.
	/// </summary>
	public IEnumerator WriteGashaCouponToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Gasha Coupon Data to GameDB");
		Bucket bucket = new Bucket("PGashaCP");
		string key = id;
		var writeDataRequest = bucket.Set(key, gashaCoupon);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Gasha Coupon Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Gasha Coupon Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Unlike silver and gold, a missing key is repaired: the coupon count becomes 0 and is written
	/// back so the bucket gets an entry.
	/// </summary>
	public IEnumerator GetGashaCouponFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Gasha Coupon Data from GameDB");
		Bucket bucket = new Bucket("PGashaCP");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Gasha Coupon Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			gashaCoupon = temp;
		}
		else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Gasha Coupon Data from GameDB). Create new Gasha Coupon Data and write to GameDB.");
			gashaCoupon = 0;
			// The write runs as a separate coroutine, started after this read's count has already
			// been lowered.
			StartCoroutine(WriteGashaCouponToGameDB());
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Gasha Coupon Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores the mission text in PCMisNo.
	/// </summary>
	public IEnumerator WriteCurrentMissionToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Current Mission Data to GameDB");
		Bucket bucket = new Bucket("PCMisNo");
		string key = id;
		var writeDataRequest = bucket.Set(key, currentMission);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Current Mission Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Current Mission Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A missing key resets the mission to "0001" and writes it back; other errors leave it
	/// unchanged.
	/// </summary>
	public IEnumerator GetCurrentMissionFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Current Mission Data from GameDB");
		Bucket bucket = new Bucket("PCMisNo");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Current Mission Data from GameDB");
			string temp = getDataRequest.GetValue<string>();
			currentMission = temp;
		}
		else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Current Mission Data from GameDB). Create new Current Mission Data and write to GameDB.");
			currentMission = "0001";
			StartCoroutine(WriteCurrentMissionToGameDB());
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Current Mission Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores the completed mission list in PCompletedMis.
	/// </summary>
	public IEnumerator WriteCompletedMissionToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Completed Mission Data to GameDB");
		Bucket bucket = new Bucket("PCompletedMis");
		string key = id;
		var writeDataRequest = bucket.Set(key, completedMission);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Completed Mission Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Completed Mission Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A missing key gives an empty list, which is written back.
	/// </summary>
	public IEnumerator GetCompletedMissionFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Completed Mission Data from GameDB");
		Bucket bucket = new Bucket("PCompletedMis");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Completed Mission Data from GameDB");
			List<string> temp = getDataRequest.GetValue<List<string>>();
			completedMission = temp;
		}
		else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Completed Mission Data from GameDB). Create new Completed Mission Data and write to GameDB.");
			completedMission = new List<string>();
			StartCoroutine(WriteCompletedMissionToGameDB());
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Completed Mission Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	#endregion
	
	#region Write & Get Egg Energy
	
	/// <summary>
	/// Stores eggHatchEnergy in PEggEn.
	/// </summary>
	public IEnumerator WriteEggHatchEnergyToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Egg Hatch Energy Data to GameDB");
		Bucket bucket = new Bucket("PEggEn");
		string key = id;
		var writeDataRequest = bucket.Set(key, eggHatchEnergy);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Egg Hatch Energy Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Egg Hatch Energy Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// No default on a missing key; the field keeps its in-memory value.
	/// </summary>
	public IEnumerator GetEggHatchEnergyFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Egg Hatch Energy Data from GameDB");
		Bucket bucket = new Bucket("PEggEn");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Egg Hatch Energy Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			eggHatchEnergy = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Egg Hatch Energy Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	#endregion
	
	/// <summary>
	/// Stores maximumEggTrays in PEggTN.
	/// </summary>
	public IEnumerator WriteEggTrayNumberToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Maximum Egg tray to GameDB");
		Bucket bucket = new Bucket("PEggTN");
		string key = id;
		var writeDataRequest = bucket.Set(key, maximumEggTrays);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Maximum Egg tray to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Maximum Egg tray to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces maximumEggTrays only on success.
	/// </summary>
	public IEnumerator GetEggTrayNumberFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Maximum Egg tray from GameDB");
		Bucket bucket = new Bucket("PEggTN");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Maximum Egg tray from GameDB");
			int temp = getDataRequest.GetValue<int>();
			maximumEggTrays = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Maximum Egg tray from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	#region Write & Get Freezer Room Number
	/// <summary>
	/// Stores maximumFreezerPage in PFrezRN.
	/// </summary>
	public IEnumerator WriteFreezerRoomNumberToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Maximum Freezer Room to GameDB");
		Bucket bucket = new Bucket("PFrezRN");
		string key = id;
		var writeDataRequest = bucket.Set(key, maximumFreezerPage);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Maximum Freezer Room to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Maximum Freezer Room to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A missing key sets the page count to 0 and writes it back.
	/// </summary>
	public IEnumerator GetFreezerRoomNumberFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Maximum Freezer Room from GameDB");
		Bucket bucket = new Bucket("PFrezRN");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Maximum Freezer Room from GameDB");
			int temp = getDataRequest.GetValue<int>();
			maximumFreezerPage = temp;
		}
		else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Freezer Room Number Data from GameDB). Create new Freezer Room Number Data and write to GameDB.");
			maximumFreezerPage = 0;
			StartCoroutine(WriteFreezerRoomNumberToGameDB());
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Maximum Freezer Room from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion

	/// <summary>
	/// Stores the refill anchor DateTime in PEggRe.
	/// </summary>
	public IEnumerator WriteEggHatchEnergyRefilTimeToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Egg Hatch Energy Refil Time Data to GameDB");
		Bucket bucket = new Bucket("PEggRe");
		string key = id;
		var writeDataRequest = bucket.Set(key, eggHatchEnergyRefilTime);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Egg Hatch Energy Refil Time Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Egg Hatch Energy Refil Time Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Reads it back as a DateTime; a failure keeps the in-memory value, which on a fresh object is
	/// default(DateTime).
	/// </summary>
	public IEnumerator GetEggHatchEnergyRefilTimeFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Egg Hatch Energy Refil Time Data from GameDB");
		Bucket bucket = new Bucket("PEggRe");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Egg Hatch Energy Refil Time Data from GameDB");
			System.DateTime temp = getDataRequest.GetValue<System.DateTime>();
			eggHatchEnergyRefilTime = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Egg Hatch Energy Refil Time Data from GameDB"+getDataRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Stores lastDailyGiftDate in PDayG.
	/// </summary>
	public IEnumerator WriteDailyGiftLastTimeToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Daily Gift Last Time Data to GameDB");
		Bucket bucket = new Bucket("PDayG");
		string key = id;
		var writeDataRequest = bucket.Set(key, lastDailyGiftDate);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Daily Gift Last Time Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Daily Gift Last Time Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A missing key gives midnight UTC at the start of yesterday, the same value a new player
	/// gets, and writes it back.
	/// </summary>
	public IEnumerator GetDailyGiftLastTimeFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Daily Gift Last Time Data from GameDB");
		Bucket bucket = new Bucket("PDayG");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Daily Gift Last Time Data from GameDB");
			System.DateTime temp = getDataRequest.GetValue<System.DateTime>();
			lastDailyGiftDate = temp;
		}else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Daily Gift Last Time Data from GameDB). Create new Daily Gift Last Time and write to GameDB.");
			lastDailyGiftDate = System.DateTime.UtcNow.Date.AddDays(-1);
			StartCoroutine(WriteDailyGiftLastTimeToGameDB());
		}else{
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Daily Gift Last Time Data from GameDB"+getDataRequest.GetErrorString());
		}
	}
	
	#region Write & Get Inventory
	/// <summary>
	/// Stores the whole InventoryData object in PInv through its registered codec.
	/// </summary>
	public IEnumerator WriteInventoryDataToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Inventory Data to GameDB");
		Bucket bucket = new Bucket("PInv");
		string key = id;
		var writeDataRequest = bucket.Set(key, inventoryData);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Inventory Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Inventory Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A successful read swaps in a new InventoryData object.
	/// </summary>
	public IEnumerator GetInventoryDataFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Inventory Data from GameDB");
		Bucket bucket = new Bucket("PInv");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Inventory Data from GameDB");
			InventoryData temp = getDataRequest.GetValue<InventoryData>();
			inventoryData = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Inventory Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion
	
	#region Write & Get Mail box
	/// <summary>
	/// Stores the mailbox object in PMail.
	/// </summary>
	public IEnumerator WriteMailBoxDataToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Mail Data to GameDB");
		Bucket bucket = new Bucket("PMail");
		string key = id;
		var writeDataRequest = bucket.Set(key, mailBoxData);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Mail Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Mail Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A missing key gives an empty MailBoxData, which is written back.
	/// </summary>
	public IEnumerator GetMailBoxDataFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Mail Data from GameDB");
		Bucket bucket = new Bucket("PMail");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Mail Data from GameDB");
			MailBoxData temp = getDataRequest.GetValue<MailBoxData>();
			mailBoxData = temp;
		}
		else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Mail Data from GameDB). Create new Mail Data and write to GameDB.");
			mailBoxData = new MailBoxData();
			StartCoroutine(WriteMailBoxDataToGameDB());
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Mail Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion

	#region Write & Get Theme
	/// <summary>
	/// Stores currentThemeID in PTheme.
	/// </summary>
	public IEnumerator WriteCurrentThemeToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write CurrentTheme Data to GameDB");
		Bucket bucket = new Bucket("PTheme");
		string key = id;
		var writeDataRequest = bucket.Set(key, currentThemeID);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write CurrentTheme Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write CurrentTheme Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces currentThemeID only on success.
	/// </summary>
	public IEnumerator GetCurrentThemeFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get CurrentTheme Data from GameDB");
		Bucket bucket = new Bucket("PTheme");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get CurrentTheme Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			currentThemeID = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get CurrentTheme Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// The list is copied to an array before storing, so later changes to themeInvent do not alter
	/// what this request sends.
	/// </summary>
	public IEnumerator WriteThemeInventoryToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Theme Inventory Data to GameDB");
		Bucket bucket = new Bucket("PThemeInv");
		string key = id;
		var writeDataRequest = bucket.Set(key, themeInvent.ToArray());
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Theme Inventory Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Theme Inventory Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Read as an int array and turned into a new list that replaces the old one.
	/// </summary>
	public IEnumerator GetThemeInventoryFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Theme Inventory Data from GameDB");
		Bucket bucket = new Bucket("PThemeInv");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Theme Inventory Data from GameDB");
			int[] temp = getDataRequest.GetValue<System.Int32[]>();
			themeInvent = temp.ToList();
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Theme Inventory Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion
	
	#region Write & Get Monster
	/// <summary>
	/// Runs only for login names starting with "F"; otherwise the coroutine ends at once without
	/// touching writeDBJobCount.
	/// </summary>
	public IEnumerator WriteMonsterMaxLevelToGameDB() {
		if(loginID.StartsWith("F")){
			writeDBJobCount++;
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Max Level Data to GameDB");
			Bucket bucket = new Bucket("PMaxLV");
			string key = id;
			var writeDataRequest = bucket.Set(key, maxMonsterlevel);
			yield return writeDataRequest.WaitUntilDone();
			writeDBJobCount--;
			if (writeDataRequest.isSuccessful) {
				HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Max Level Data to GameDB");
			}
			else {
				HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Max Level Data to GameDB. Error : "+writeDataRequest.GetErrorString());
			}
		}
	}
	
	/// <summary>
	/// Same "F" condition for the read; other players keep the in-memory value.
	/// </summary>
	public IEnumerator GetMonsterMaxLevelFromGameDB() {
		if(loginID.StartsWith("F")){
			getDBJobCount++;
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Max Level Data from GameDB");
			Bucket bucket = new Bucket("PMaxLV");
			string key = id;
			var getDataRequest = bucket.Get(key);
			yield return getDataRequest.WaitUntilDone();
			getDBJobCount--;
			if (getDataRequest.isSuccessful) {
				HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Max Level Data from GameDB");
				ScoreEntry temp = getDataRequest.GetValue<ScoreEntry>();
				maxMonsterlevel = temp;
			}
			else {
				HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Max Level Data from GameDB. Error : "+getDataRequest.GetErrorString());
			}
		}
	}
	
	/// <summary>
	/// Stores the whole monster list in PMon; every per-monster change is saved by rewriting this
	/// list.
	/// </summary>
	public IEnumerator WriteMonsterToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Monster Data to GameDB");
		Bucket bucket = new Bucket("PMon");
		string key = id;
		var writeDataRequest = bucket.Set(key, monster);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Monster Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Monster Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces the list with the stored one on success.
	/// </summary>
	public IEnumerator GetMonsterFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Monster Data from GameDB");
		Bucket bucket = new Bucket("PMon");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Monster Data from GameDB");
			List<MonsterData> temp = getDataRequest.GetValue<List<MonsterData>>();
			monster = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Monster Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores the frozen monsters in PFrez.
	/// </summary>
	public IEnumerator WriteMonsterFreezerToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Monster Freezer Data to GameDB");
		Bucket bucket = new Bucket("PFrez");
		string key = id;
		var writeDataRequest = bucket.Set(key, monsterInFreezer);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Monster Freezer Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Monster Freezer Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// A missing key gives an empty freezer, which is written back.
	/// </summary>
	public IEnumerator GetMonsterFreezerFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Monster Freezer Data from GameDB");
		Bucket bucket = new Bucket("PFrez");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Monster Freezer Data from GameDB");
			List<MonsterData> temp = getDataRequest.GetValue<List<MonsterData>>();
			monsterInFreezer = temp;
		}
		else if(getDataRequest.GetErrorString().Contains("key was not found")){
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Key not found (No Freezer Data from GameDB). Create new Freezer Data and write to GameDB.");
			monsterInFreezer = new List<MonsterData>();
			StartCoroutine(WriteMonsterFreezerToGameDB());
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Monster Freezer Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Stores books in PBook.
	/// </summary>
	public IEnumerator WriteBookToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Books Data to GameDB");
		Bucket bucket = new Bucket("PBook");
		string key = id;
		var writeDataRequest = bucket.Set(key, books);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Books Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Books Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces books only on success.
	/// </summary>
	public IEnumerator GetBookFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Books Data from GameDB");
		Bucket bucket = new Bucket("PBook");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Books Data from GameDB");
			List<MyBook> temp = getDataRequest.GetValue<List<MyBook>>();
			books = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Books Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Stores medals in PMedal.
	/// </summary>
	public IEnumerator WriteMedalToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Medal Data to GameDB");
		Bucket bucket = new Bucket("PMedal");
		string key = id;
		var writeDataRequest = bucket.Set(key, medals);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Medal Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Medal Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces medals only on success.
	/// </summary>
	public IEnumerator GetMedalFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Medal Data from GameDB");
		Bucket bucket = new Bucket("PMedal");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Medal Data from GameDB");
			List<ScoreEntry> temp = getDataRequest.GetValue<List<ScoreEntry>>();
			medals = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Medal Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores monsterEggs in PEgg.
	/// </summary>
	public IEnumerator WriteEggToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Eggs Data to GameDB");
		Bucket bucket = new Bucket("PEgg");
		string key = id;
		var writeDataRequest = bucket.Set(key, monsterEggs);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Eggs Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Eggs Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Read as an array and turned into a new list.
	/// </summary>
	public IEnumerator GetEggFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Eggs Data from GameDB");
		Bucket bucket = new Bucket("PEgg");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Eggs Data from GameDB");
			List<MonsterEgg> temp = getDataRequest.GetValue<MonsterEgg[]>().ToList();
			monsterEggs = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Eggs Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion
	
	#region Write & Get Achievment
	/// <summary>
	/// Stores an array copy of achievementData in PAch.
	/// </summary>
	public IEnumerator WriteAchievementToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Achievement Data to GameDB");
		Bucket bucket = new Bucket("PAch");
		string key = id;
		var writeDataRequest = bucket.Set(key, achievementData.ToArray());
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Achievement Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Achievement Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Read as an int array and converted to a new list.
	/// </summary>
	public IEnumerator GetAchievementFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Achievement Data from GameDB");
		Bucket bucket = new Bucket("PAch");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Achievement Data from GameDB");
			int[] temp = getDataRequest.GetValue<int[]>();
			achievementData = temp.ToList();
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Achievement Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores hatchEggCountData in PAchHE.
	/// </summary>
	public IEnumerator WriteAchievementHatchEggCountDataToGameDB() {
		
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Achievement Hatch Egg Count Data to GameDB");
		Bucket bucket = new Bucket("PAchHE");
		string key = id;
		var writeDataRequest = bucket.Set(key, hatchEggCountData);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Achievement Hatch Egg Count Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Achievement Hatch Egg Count Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces hatchEggCountData only on success.
	/// </summary>
	public IEnumerator GetAchievementHatchEggCountDataFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Achievement Hatch Egg Count Data from GameDB");
		Bucket bucket = new Bucket("PAchHE");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Achievement Hatch Egg Count Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			hatchEggCountData = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Achievement Hatch Egg Count Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores inviteFriendCountData in PAchIF.
	/// </summary>
	public IEnumerator WriteAchievementVisitFriendCountDataToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Achievement Visit Friend Count Data to GameDB");
		Bucket bucket = new Bucket("PAchIF");
		string key = id;
		var writeDataRequest = bucket.Set(key, inviteFriendCountData);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Achievement Visit Friend Count Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Achievement Visit Friend Count Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Reads PAchIF back into inviteFriendCountData.
	/// </summary>
	public IEnumerator GetAchievementVisitFriendCountDataFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Achievement Invite Friend Count Data from GameDB");
		Bucket bucket = new Bucket("PAchIF");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Achievement Invite Friend Count Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			inviteFriendCountData = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Achievement Invite Friend Count Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Stores kappapagosCountData in PKapC.
	/// </summary>
	public IEnumerator WriteKappapagosCountDataToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Kappapagos Count Data to GameDB");
		Bucket bucket = new Bucket("PKapC");
		string key = id;
		var writeDataRequest = bucket.Set(key, kappapagosCountData);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Kappapagos Count Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Kappapagos Count Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces kappapagosCountData only on success.
	/// </summary>
	public IEnumerator GetKappapagosCountDataFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Kappapagos Count Data from GameDB");
		Bucket bucket = new Bucket("PKapC");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Kappapagos Count Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			kappapagosCountData = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Kappapagos Count Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}

	/// <summary>
	/// Stores eventScoreData in PEventS.
	/// </summary>
	public IEnumerator WriteEventScoreDataToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write Event Score Data to GameDB");
		Bucket bucket = new Bucket("PEventS");
		string key = id;
		var writeDataRequest = bucket.Set(key, eventScoreData);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write Event Score Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write Event Score Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces eventScoreData only on success.
	/// </summary>
	public IEnumerator GetEventScoreDataFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get Event Score Data from GameDB");
		Bucket bucket = new Bucket("PEventS");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get Event Score Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			eventScoreData = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get Event Score Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion
	#region Write & Get Tutorial
	/// <summary>
	/// Stores tutorialStep in PTut.
	/// </summary>
	public IEnumerator WriteTutorialStepToGameDB() {
		writeDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Write tutorialStep Data to GameDB");
		Bucket bucket = new Bucket("PTut");
		string key = id;
		var writeDataRequest = bucket.Set(key, tutorialStep);
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Write tutorialStep Data to GameDB");
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Write tutorialStep Data to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Replaces tutorialStep only on success; there is no default on a missing key.
	/// </summary>
	public IEnumerator GetTutorialStepFromGameDB() {
		getDBJobCount++;
		HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Start Get tutorialStep Data from GameDB");
		Bucket bucket = new Bucket("PTut");
		string key = id;
		var getDataRequest = bucket.Get(key);
		yield return getDataRequest.WaitUntilDone();
		getDBJobCount--;
		if (getDataRequest.isSuccessful) {
			HelperClass.WriteServerLog("ID : "+id+" IP : "+ip+" Successfully Get tutorialStep Data from GameDB");
			int temp = getDataRequest.GetValue<int>();
			tutorialStep = temp;
		}
		else {
			HelperClass.WriteServerLogError("ID : "+id+" IP : "+ip+" Fail to Get tutorialStep Data from GameDB. Error : "+getDataRequest.GetErrorString());
		}
	}
	#endregion
	
	#endregion
	
	#region Update Data Methods
	/// <summary>
	/// Applies a play session to one monster, and an index outside the list does nothing. The play
	/// time is set timeFromStart seconds back from now, timed stats are caught up, and each tap
	/// changes happiness: taps 1 to 9 add 5, tap 10 adds 20, later taps subtract 5. Example: 12
	/// taps give 9×5 + 20 − 2×5 = 55 happiness before clamping, with friendship following through
	/// addHappiness.
	/// </summary>
	public void PlayWithMonster (int currentIndex, float timeFromStart, int tapCount)
	{
		if(currentIndex < 0 || currentIndex >= monster.Count) return;
		
		monster [currentIndex].lastTimePlayWithMonster = System.DateTime.UtcNow.AddSeconds (-timeFromStart);
		// CheckAndUpdateMonsterStatus starts its own monster write, so one session starts two.
		CheckAndUpdateMonsterStatus (currentIndex);
		for (int i=1; i<=tapCount; i++) {
			if(i<10){
				addHappiness (currentIndex, 5);
			}else if(i==10){
				addHappiness (currentIndex, 20);
			}else{
				addHappiness (currentIndex, -5);
			}
		}
		StartCoroutine (WriteMonsterToGameDB ());
	}
	
	/// <summary>
	/// Happiness stays within 0 to 1000; friendship gets the value divided by 5, truncated toward
	/// zero: 5 gives 1, 20 gives 4, 50 gives 10, 150 gives 30 and -5 gives -1.
	/// </summary>
	void addHappiness (int currentIndex, int value)
	{
		monster [currentIndex].happiness = Mathf.Clamp (monster [currentIndex].happiness + value, 0, 1000);
		addFriendship(currentIndex,(int)(value/5f));
	}
	
	/// <summary>
	/// Stamina stays within 0 to 1000.
	/// </summary>
	void addStamina (int currentIndex, int value)
	{
		monster [currentIndex].stamina = Mathf.Clamp (monster [currentIndex].stamina + value, 0, 1000);
	}
	
	/// <summary>
	/// Friendship gains are capped at 200 per UTC day through friendshipAddToday, which
	/// CheckAndUpdateMonsterStatus resets on a new day. Example: with 195 already added today, a
	/// value of 10 adds only 5. Once 200 is reached no change is applied, positive or negative.
	/// </summary>
	void addFriendship (int currentIndex, int value)
	{
		if(monster[currentIndex].friendshipAddToday<200){
			if((monster[currentIndex].friendshipAddToday+value)>200){
				value = 200-monster[currentIndex].friendshipAddToday;
			}
			monster[currentIndex].friendshipAddToday+=value;
			monster [currentIndex].friendship = Mathf.Clamp (monster [currentIndex].friendship + value, 0, 1000);
		}
	}
	
	/// <summary>
	/// Runs one training session and returns a code: -10 when the monster or player cannot pay, -2
	/// when the roll fails, -1 on success with no new skill, or the index of a newly learned skill.
	/// Part-time training needs trainingAmount above 0 and 100 stamina per unit; the other kind
	/// needs 800 stamina and 5000 silver. Both pay their cost whether the roll succeeds or not, and
	/// afterwards the monster list and max level are written.
	/// </summary>
	public int trainingMonster (bool isPartTime, int trainingId, int currentIndex, int trainingAmount)
	{
		float trainingSuccess;
		float trainingSkill;
		int learnStatus = -2;
		// Catches up stamina and clears an expired potion effect first, so the checks below see
		// current values.
		CheckAndUpdateMonsterStatus (currentIndex);
		if (isPartTime) {
			if(trainingAmount <= 0 || (monster[currentIndex].stamina)<(100*trainingAmount)){
				return -10;
			}
		} else {
			if(((monster[currentIndex].stamina)<800)||(silver<5000)){
				return -10;
			}
		}
		// The roll is taken before the chance is worked out; the chance depends only on the
		// monster and the kind of training.
		var trainingRandom = Random.value;
		if (monster [currentIndex].isTrainPartTimeActive) {
			if (isPartTime) {
				// Part-time base chance in percent: 90 at rarity 2, plus 5/6 per rarity step, so
				// rarity 8 reaches 95.
				float trainingSuccessBase = 90f + ((5f / 6f) * (monster [currentIndex].rarity - 2));
				// An active potion closes part of the gap to 100%: S a quarter, M half, L three
				// quarters, XL all of it. Example: base 90 with M adds 5 for 95%.
				float trainingSuccessPotionBase = 100f - trainingSuccessBase;
				float trainingSuccessPotion = 0;
				switch (monster [currentIndex].trainEffectSize) {
				case ItemSize.S:
					trainingSuccessPotion = trainingSuccessPotionBase / 4f;
					break;
				case ItemSize.M:
					trainingSuccessPotion = trainingSuccessPotionBase * 2f / 4f;
					break;
				case ItemSize.L:
					trainingSuccessPotion = trainingSuccessPotionBase * 3f / 4f;
					break;
				case ItemSize.XL:
					trainingSuccessPotion = trainingSuccessPotionBase;
					break;
				}
				trainingSuccess = (trainingSuccessBase + trainingSuccessPotion) / 100f;
			} else {
				// Full training base: 60 at rarity 2, plus 10/3 per step, so rarity 5 gives 70 and
				// rarity 14 reaches 100.
				float trainingSuccessBase = 60f + ((10f / 3f) * (monster [currentIndex].rarity - 2));
				// Same quarter steps as part-time; base 70 with M gives 70 + 15 = 85%.
				float trainingSuccessPotionBase = 100f - trainingSuccessBase;
				float trainingSuccessPotion = 0;
				switch (monster [currentIndex].trainEffectSize) {
				case ItemSize.S:
					trainingSuccessPotion = trainingSuccessPotionBase / 4f;
					break;
				case ItemSize.M:
					trainingSuccessPotion = trainingSuccessPotionBase * 2f / 4f;
					break;
				case ItemSize.L:
					trainingSuccessPotion = trainingSuccessPotionBase * 3f / 4f;
					break;
				case ItemSize.XL:
					trainingSuccessPotion = trainingSuccessPotionBase;
					break;
				}
				trainingSuccess = (trainingSuccessBase + trainingSuccessPotion) / 100f;
			}
		} else if (isPartTime) {
			// Without an active potion only the base chance is used.
			trainingSuccess = (90f + ((5f / 6f) * (monster [currentIndex].rarity - 2))) / 100f;
		} else {
			trainingSuccess = (60f + ((10f / 3f) * (monster [currentIndex].rarity - 2))) / 100f;
		}
		
		if (isPartTime) {
			if (trainingRandom < trainingSuccess) {
				// A successful part-time session pays 200 silver per unit, written through
				// UpdateSilverServer.
				UpdateSilverServer(200*trainingAmount);
				// trainingId 1 to 8 picks the stat, raised by trainingAmount up to 99,999; other
				// ids raise nothing but the session still counts as a success.
				switch (trainingId) {
				case 1:
					monster [currentIndex].strengthTraining = Mathf.Clamp (monster [currentIndex].strengthTraining + trainingAmount, 0, 99999);
					break;
				case 2:
					monster [currentIndex].magicTraining = Mathf.Clamp (monster [currentIndex].magicTraining + trainingAmount, 0, 99999);
					break;
				case 3:
					monster [currentIndex].defenseTraining = Mathf.Clamp (monster [currentIndex].defenseTraining + trainingAmount, 0, 99999);
					break;
				case 4:
					monster [currentIndex].immunityTraining = Mathf.Clamp (monster [currentIndex].immunityTraining + trainingAmount, 0, 99999);
					break;
				case 5:
					monster [currentIndex].speedTraining = Mathf.Clamp (monster [currentIndex].speedTraining + trainingAmount, 0, 99999);
					break;
				case 6:
					monster [currentIndex].accuracyTraining = Mathf.Clamp (monster [currentIndex].accuracyTraining + trainingAmount, 0, 99999);
					break;
				case 7:
					monster [currentIndex].evasionTraining = Mathf.Clamp (monster [currentIndex].evasionTraining + trainingAmount, 0, 99999);
					break;
				case 8:
					monster [currentIndex].skillTraining = Mathf.Clamp (monster [currentIndex].skillTraining + trainingAmount, 0, 99999);
					break;
				}
				learnStatus = -1;
			}
			// Stamina is spent on a failed roll too.
			monster [currentIndex].stamina = Mathf.Clamp (monster [currentIndex].stamina - (100*trainingAmount), 0, 1000);
		} else {
			if (trainingRandom < trainingSuccess) {
				//Train success, level up monster training
				List<int> availableSkill = new List<int> ();
				// Each stat rises by 10 and then, with 52% odds, unlocks one random skill not yet
				// active from its own index range; when none remain, the result is -1.
				switch (trainingId) {
				case 1:
					monster [currentIndex].strengthTraining = Mathf.Clamp (monster [currentIndex].strengthTraining + 10, 0, 99999);
					availableSkill.Clear ();
					// Strength draws from indexes 4 to 11; magic uses 16 to 23, defense, immunity
					// and speed 2 to 7 and 14 to 19, accuracy and evasion 2 to 3 and 14 to 15,
					// skill 8 to 11 and 20 to 23. skillActive must have at least 24 entries.
					for (int i=4; i<=11; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						// A learned skill also fills skillSet slot index % 4 when that slot holds
						// -1. Example: skill 18 goes to slot 2; a filled slot is left alone.
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 2:
					monster [currentIndex].magicTraining = Mathf.Clamp (monster [currentIndex].magicTraining + 10, 0, 99999);
					availableSkill.Clear ();
					for (int i=16; i<=23; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 3:
					monster [currentIndex].defenseTraining = Mathf.Clamp (monster [currentIndex].defenseTraining + 10, 0, 99999);
					availableSkill.Clear ();
					for (int i=2; i<=7; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					for (int i=14; i<=19; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 4:
					monster [currentIndex].immunityTraining = Mathf.Clamp (monster [currentIndex].immunityTraining + 10, 0, 99999);
					//Skill availability adding
					availableSkill.Clear ();
					for (int i=2; i<=7; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					for (int i=14; i<=19; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 5:
					monster [currentIndex].speedTraining = Mathf.Clamp (monster [currentIndex].speedTraining + 10, 0, 99999);
					//Skill availability checking
					availableSkill.Clear ();
					for (int i=2; i<=7; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					for (int i=14; i<=19; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 6:
					monster [currentIndex].accuracyTraining = Mathf.Clamp (monster [currentIndex].accuracyTraining + 10, 0, 99999);
					//Skill availability checking
					availableSkill.Clear ();
					for (int i=2; i<=3; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					for (int i=14; i<=15; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 7:
					monster [currentIndex].evasionTraining = Mathf.Clamp (monster [currentIndex].evasionTraining + 10, 0, 99999);
					//Skill availability checking
					availableSkill.Clear ();
					for (int i=2; i<=3; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					for (int i=14; i<=15; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				case 8:
					monster [currentIndex].skillTraining = Mathf.Clamp (monster [currentIndex].skillTraining + 10, 0, 99999);
					//Skill availability checking
					availableSkill.Clear ();
					for (int i=8; i<=11; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					for (int i=20; i<=23; i++) {
						if (!monster [currentIndex].skillActive [i]) {
							availableSkill.Add (i);
						}
					}
					if (availableSkill.Count > 0 && Random.value < 0.52f) {
						trainingSkill = Random.Range (0, availableSkill.Count);
						learnStatus = availableSkill [(int)trainingSkill];
						monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
						if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
							monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
						}
					} else {
						learnStatus = -1;
					}
					break;
				}
			}
			// The 5000 silver and 800 stamina are charged whether or not the roll succeeded.
			UpdateSilverServer(-5000);
			monster [currentIndex].stamina = Mathf.Clamp (monster [currentIndex].stamina - 800, 0, 1000);
		}
		
		StartCoroutine (WriteMonsterToGameDB ());
		//Update Max monster level
		maxMonsterlevel.Name = loginID;
		maxMonsterlevel.Score = calculateMaxMonsterLevel ();
		// This write is skipped unless loginID starts with "F".
		StartCoroutine (WriteMonsterMaxLevelToGameDB ());
		
		return learnStatus;
	}
	
	/// <summary>
	/// Feeds one food item. Current satiety is the last meal's value less 1 point per 2 minutes
	/// since then; example: 600 eaten 100 minutes ago leaves 550. The feed is refused when the food
	/// is not in stock, the monster is at 1000, or the item would push satiety past 1000. Liked
	/// food gives staminaUpWhenLike and 150 happiness, disliked food costs 5 happiness and gives no
	/// stamina, and other food gives staminaUpWhenOK and 50.
	/// </summary>
	public bool feedMonster (string itemID, int currentIndex)
	{
		CheckAndUpdateMonsterStatus (currentIndex);
		// Matches the stack by exact targetID, where ShopItem and the gift methods use Contains.
		int foundIndex = inventoryData.food.FindIndex (x => x.targetID == itemID);
		int currentEat = Mathf.Clamp (monster [currentIndex].satietiesLastEat - (int)((System.DateTime.UtcNow - monster [currentIndex].lastTimeMonsterEat).TotalMinutes / 2), 0, 1000);
		if (foundIndex != -1 && currentEat < 1000) {
			ItemData itemData = ItemLocalData.Instance.GetLocalData (itemID);
			if(currentEat+itemData.satiety > 1000) return false;
			
			if (monster [currentIndex].likeFood == itemData.foodType) {
				monster [currentIndex].stamina = Mathf.Clamp (monster [currentIndex].stamina + itemData.staminaUpWhenLike, 0, 1000);
				addHappiness (currentIndex, 150);
				// Achievement 0 is granted once, the first time a liked food is eaten; its 10 gold
				// and the achievement list are written at once.
				if(!achievementData.Contains(0)){
					achievementData.Add(0);
					UpdateGoldServer(10);
					StartCoroutine(WriteAchievementToGameDB());
				}
			}else if (monster [currentIndex].dislikeFood == itemData.foodType) {
				addHappiness (currentIndex, -5);
			}else {
				monster [currentIndex].stamina = Mathf.Clamp (monster [currentIndex].stamina + itemData.staminaUpWhenOK, 0, 1000);
				addHappiness (currentIndex, 50);
			}
			monster [currentIndex].satietiesLastEat = Mathf.Clamp (currentEat + itemData.satiety, 0, 1000);
			monster [currentIndex].lastTimeMonsterEat = System.DateTime.UtcNow;
			//Reduce food from invent
			inventoryData.food [foundIndex].amount--;
			// An emptied stack is removed rather than kept at 0.
			if (inventoryData.food [foundIndex].amount <= 0) {
				inventoryData.food.RemoveAt (foundIndex);
			}
			StartCoroutine (WriteInventoryDataToGameDB ());
			StartCoroutine (WriteMonsterToGameDB ());
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Tutorial feeding: always gives the liked-food stamina and 50 happiness whatever the
	/// monster's taste, and has no overfill check, since satiety is clamped at 1000 instead.
	/// </summary>
	public bool feedMonsterTutorial (string itemID, int currentIndex)
	{
		CheckAndUpdateMonsterStatus (currentIndex);
		//Update food invent
		int foundIndex = inventoryData.food.FindIndex (x => x.targetID == itemID);
		int currentEat = Mathf.Clamp (monster [currentIndex].satietiesLastEat - (int)((System.DateTime.UtcNow - monster [currentIndex].lastTimeMonsterEat).TotalMinutes / 2), 0, 1000);
		if (foundIndex != -1 && currentEat < 1000) {
			// The unit is taken from stock before the item's data is looked up.
			inventoryData.food [foundIndex].amount--;
			if (inventoryData.food [foundIndex].amount <= 0) {
				inventoryData.food.RemoveAt (foundIndex);
			}
			ItemData itemData = ItemLocalData.Instance.GetLocalData (itemID);
			monster [currentIndex].stamina = Mathf.Clamp (monster [currentIndex].stamina + itemData.staminaUpWhenLike, 0, 1000);
			addHappiness (currentIndex, 50);
			monster [currentIndex].satietiesLastEat = Mathf.Clamp (currentEat + itemData.satiety, 0, 1000);
			monster [currentIndex].lastTimeMonsterEat = System.DateTime.UtcNow;
			
			StartCoroutine (WriteInventoryDataToGameDB ());
			StartCoroutine (WriteMonsterToGameDB ());
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Uses one inventory item on a monster, applying each effect the item has in turn: health,
	/// random skill, gender, age, full stamina, training potion. It returns false when an effect
	/// cannot apply: health already 1000, all skills learned, age already equal, stamina already
	/// full, or a weaker potion over an active one. On success one unit is taken from stock and
	/// inventory and monsters are written.
	/// </summary>
	public bool UseItemToMonster (string itemID, int currentIndex)
	{
		CheckAndUpdateMonsterStatus (currentIndex);
		//Update item inventory
		int foundIndex = inventoryData.item.FindIndex (x => x.targetID == itemID);
		if (foundIndex != -1) {
			ItemData itemData = ItemLocalData.Instance.GetLocalData (itemID);
			if (itemData.health > 0) {
				if (monster [currentIndex].health == 1000) {
					return false;
				} else {
					monster [currentIndex].health = Mathf.Clamp (monster [currentIndex].health + itemData.health, 0, 1000);
				}
			}
			// Picks any inactive skill index, not only the ranges training uses, and fills the
			// matching skillSet slot if it holds -1.
			if (itemData.isRandomLearnNewMove) {
				if(isMonsterLearnAllSkill(currentIndex)) return false;
				
				List<int> availableSkill = new List<int> ();
				for(int i=0 ; i<monster [currentIndex].skillActive.Length ; i++){
					if (!monster [currentIndex].skillActive [i]) {
						availableSkill.Add (i);
					}
				}
				if(availableSkill.Count>0){
					int trainingSkill = Random.Range (0, availableSkill.Count);
					monster [currentIndex].skillActive [(int)availableSkill [(int)trainingSkill]] = true;
					if (monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] == -1) {
						monster [currentIndex].skillSet [((int)availableSkill [(int)trainingSkill]) % 4] = (int)availableSkill [(int)trainingSkill];
					}
				}
				
				monster [currentIndex].isLearnNewMoveFromPotion = true;
				// Achievement 11 and 200 gold are granted once, when this item leaves every skill
				// active.
				if(!achievementData.Contains(11) && checkIsMonsterLearnAllSkill(currentIndex)){
					achievementData.Add(11);
					UpdateGoldServer(200);
					StartCoroutine(WriteAchievementToGameDB());
				}
			}
			if (itemData.isChangeGender) {
				monster [currentIndex].sex = !monster [currentIndex].sex;
			}
			if (itemData.isChangeAge) {
				// Applies only when it changes the effective age: the override if set, otherwise
				// the age from CalculateAge.
				if((!monster [currentIndex].isOverRideAge && CalculateAge(currentIndex) != itemData.changeAgeNumber)||(monster [currentIndex].isOverRideAge && monster [currentIndex].ageOverRide != itemData.changeAgeNumber)){
					monster [currentIndex].isOverRideAge = true;
					monster [currentIndex].ageOverRide = itemData.changeAgeNumber;
				}else{
					return false;
				}
			}
			if (itemData.isRestoreStamina) {
				if(monster [currentIndex].stamina == 1000) return false;
				
				monster [currentIndex].stamina = 1000;
			}
			if (itemData.isPartTimeAndExtraUp) {
				if (monster [currentIndex].isTrainPartTimeActive) {
					// Replaces an active potion when the new one has a larger ItemSize by enum
					// order, or the same size with at least as many hours.
					if (itemData.trainingSize > monster [currentIndex].trainEffectSize) {
						SetPotionEffect (itemData, currentIndex);
					} else if (itemData.trainingSize == monster [currentIndex].trainEffectSize) {
						if (itemData.itemDurationHour >= monster [currentIndex].trainHourEffectValue) {
							SetPotionEffect (itemData, currentIndex);
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else {
					SetPotionEffect (itemData, currentIndex);
				}
			}
			// The unit is taken only after every effect the item has was applied.
			inventoryData.item [foundIndex].amount--;
			if (inventoryData.item [foundIndex].amount <= 0) {
				inventoryData.item.RemoveAt (foundIndex);
			}
			StartCoroutine (WriteInventoryDataToGameDB ());
			StartCoroutine (WriteMonsterToGameDB ());
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True when every skillActive entry is set; an empty array also returns true.
	/// </summary>
	bool checkIsMonsterLearnAllSkill(int monIndex){
		bool tempResult = true;
		for(int i=0 ; i<monster [monIndex].skillActive.Length ; i++){
			if (!monster [monIndex].skillActive [i]) {
				tempResult = false;
				break;
			}
		}
		return tempResult;
	}
	
	/// <summary>
	/// The override wins; otherwise whole days since birth decide: 0 or 1 day gives 0, 2 to 4 days
	/// gives 1, 5 or more gives 2. Example: 3 days gives 1.
	/// </summary>
	public int CalculateAge(int monIndex){
		if(monster[monIndex].isOverRideAge) return monster[monIndex].ageOverRide;
		if((System.DateTime.UtcNow-monster[monIndex].birthDate).Days<=1) return 0;
		if((System.DateTime.UtcNow-monster[monIndex].birthDate).Days<=4) return 1;
		return 2;
	}
	
	/// <summary>
	/// Same test as checkIsMonsterLearnAllSkill; UseItemToMonster uses it to refuse a skill item.
	/// </summary>
	public bool isMonsterLearnAllSkill(int monIndex){
		bool tempResult = true;
		for(int i=0 ; i<monster [monIndex].skillActive.Length ; i++){
			if (!monster [monIndex].skillActive [i]) {
				tempResult = false;
				break;
			}
		}
		return tempResult;
	}
	
	/// <summary>
	/// Starts or restarts the training boost from now for itemDurationHour hours;
	/// CheckAndUpdateMonsterStatus switches it off once that many hours have passed.
	/// </summary>
	public void SetPotionEffect (ItemData itemData, int currentMonIndex)
	{
		monster [currentMonIndex].trainRatioUpEffectStartTime = System.DateTime.UtcNow;
		monster [currentMonIndex].trainHourEffectValue = itemData.itemDurationHour;
		monster [currentMonIndex].trainEffectSize = itemData.trainingSize;
		monster [currentMonIndex].isTrainPartTimeActive = true;
	}
	
	/// <summary>
	/// Buys or sells amount units of an item; amounts of 0 or less and unknown ids return false.
	/// Buying costs silver when buyPriceSilver is above 0, otherwise gold, and is free when both
	/// are 0; during a sale both price and units received are scaled by saleEventData. Every stack
	/// is kept at 99 or fewer. Selling removes exactly amount units, refusing more than held, and
	/// pays sellPrice per unit in silver, and inventory is written after every successful call.
	/// </summary>
	public bool ShopItem (bool isBuying,string itemDataID, int amount)
	{
		if (amount <= 0) {
			return false;
		}
		ItemData itemData = ItemLocalData.Instance.GetLocalData (itemDataID);
		if (itemData == null) {
			return false;
		}
		if (isBuying) {
			//Limit max to 99 before any money is taken
			StackStorage stack = (itemData.itemType == ItemType.Food ? inventoryData.food : inventoryData.item).Find (x => x.targetID.Contains (itemDataID));
			// The amount factor applies only while the sale is active. Example: a factor of 1.5
			// and 3 units bought gives ceil(4.5) = 5 units.
			float amountFactor = !CheckEventStillActive (0) ? 1 : itemData.itemType == ItemType.Food ? saleEventData.multiplyFactorFoodAmount : saleEventData.multiplyFactorPotionAmount;
			if ((stack == null ? 0 : stack.amount) + Mathf.CeilToInt (amount * amountFactor) > 99) {
				return false;
			}
			if (CheckEventStillActive (0)) {
				if (itemData.buyPriceSilver > 0) {
					if (itemData.itemType == ItemType.Food) {
						// Affordability uses the unrounded price; the charge uses the per-unit
						// price truncated to an int with a floor of 1. Example: 15 silver at
						// factor 0.3 is 4.5, so 3 units cost 4 × 3 = 12.
						if (silver < itemData.buyPriceSilver * saleEventData.multiplyFactorFoodPrize * amount) {
							return false;
						}
						int price = (int)(itemData.buyPriceSilver * saleEventData.multiplyFactorFoodPrize);
						if(price < 1) price=1; //Limit min value to 1
						UpdateSilverServer (-1 * price * amount);
					}else{
						if (silver < itemData.buyPriceSilver * saleEventData.multiplyFactorPotionPrice * amount) {
							return false;
						}
						int price = (int)(itemData.buyPriceSilver * saleEventData.multiplyFactorPotionPrice);
						if(price < 1) price=1; //Limit min value to 1
						UpdateSilverServer (-1 * price * amount);
					}
				} else if (itemData.buyPriceGold > 0) {
					if (itemData.itemType == ItemType.Food) {
						if (gold < itemData.buyPriceGold * saleEventData.multiplyFactorFoodPrize * amount) {
							return false;
						}
						int price = (int)(itemData.buyPriceGold * saleEventData.multiplyFactorFoodPrize);
						if(price < 1) price=1; //Limit min value to 1
						UpdateGoldServer (-1 * price * amount);
					}else{
						if (gold < itemData.buyPriceGold * saleEventData.multiplyFactorPotionPrice * amount) {
							return false;
						}
						int price = (int)(itemData.buyPriceGold * saleEventData.multiplyFactorPotionPrice);
						if(price < 1) price=1; //Limit min value to 1
						UpdateGoldServer (-1 * price * amount);
					}
				}
				int foundIndex;
				if (itemData.itemType == ItemType.Food) {
					foundIndex = inventoryData.food.FindIndex (x => x.targetID.Contains (itemDataID));
				} else {
					foundIndex = inventoryData.item.FindIndex (x => x.targetID.Contains (itemDataID));
				}
				// Adds a new stack or grows the existing one with the scaled count, again limited
				// to 99.
				if (foundIndex == -1) {
					if (itemData.itemType == ItemType.Food) {
						int tempAmount = Mathf.CeilToInt(amount*saleEventData.multiplyFactorFoodAmount);
						if(tempAmount>99) return false; //Limit max to 99
						inventoryData.food.Add (new StackStorage (itemDataID, tempAmount));
					}else{
						int tempAmount = Mathf.CeilToInt(amount*saleEventData.multiplyFactorPotionAmount);
						if(tempAmount>99) return false; //Limit max to 99
						inventoryData.item.Add (new StackStorage (itemDataID, tempAmount));
					}
				} else {
					if (itemData.itemType == ItemType.Food) {
						int tempAmount = Mathf.CeilToInt(amount*saleEventData.multiplyFactorFoodAmount);
						if((inventoryData.food [foundIndex].amount+tempAmount)>99) return false; //Limit max to 99
						inventoryData.food [foundIndex].amount += tempAmount;
					}else{
						int tempAmount = Mathf.CeilToInt(amount*saleEventData.multiplyFactorPotionAmount);
						if((inventoryData.item [foundIndex].amount+tempAmount)>99) return false; //Limit max to 99
						inventoryData.item [foundIndex].amount += tempAmount;
					}
				}
			} else {
				// Outside a sale the full listed price is charged per unit.
				if (itemData.buyPriceSilver > 0) {
					if (silver < itemData.buyPriceSilver * amount) {
						return false;
					}
					UpdateSilverServer (-1 * itemData.buyPriceSilver * amount);
				} else if (itemData.buyPriceGold > 0) {
					if (gold < itemData.buyPriceGold * amount) {
						return false;
					}
					UpdateGoldServer (-1 * itemData.buyPriceGold * amount);
				}
				int foundIndex;
				if (itemData.itemType == ItemType.Food) {
					foundIndex = inventoryData.food.FindIndex (x => x.targetID.Contains (itemDataID));
				} else {
					foundIndex = inventoryData.item.FindIndex (x => x.targetID.Contains (itemDataID));
				}
				// A new stack is limited to 99 units, and an existing one to 99 after adding.
				if (foundIndex == -1) {
					if(amount>99) return false; //Limit max to 99
					
					if (itemData.itemType == ItemType.Food) {
						inventoryData.food.Add (new StackStorage (itemDataID, amount));
					} else {
						inventoryData.item.Add (new StackStorage (itemDataID, amount));
					}
				} else {
					if (itemData.itemType == ItemType.Food) {
						if((inventoryData.food [foundIndex].amount+amount)>99) return false; //Limit max to 99
						inventoryData.food [foundIndex].amount += amount;
					} else {
						if((inventoryData.item [foundIndex].amount+amount)>99) return false; //Limit max to 99
						inventoryData.item [foundIndex].amount += amount;
					}
				}
			}
		} else {
			int foundIndex;
			if (itemData.itemType == ItemType.Food) {
				foundIndex = inventoryData.food.FindIndex (x => x.targetID.Contains (itemDataID));
			} else {
				foundIndex = inventoryData.item.FindIndex (x => x.targetID.Contains (itemDataID));
			}
			if (foundIndex == -1) {
				return false;
			} else {
				if (itemData.itemType == ItemType.Food) {
					if (amount > inventoryData.food [foundIndex].amount) {
						return false;
					} else if (amount == inventoryData.food [foundIndex].amount) {
						inventoryData.food.RemoveAt (foundIndex);
					} else {
						inventoryData.food [foundIndex].amount -= amount;
					}
				} else {
					if (amount > inventoryData.item [foundIndex].amount) {
						return false;
					} else if (amount == inventoryData.item [foundIndex].amount) {
						inventoryData.item.RemoveAt (foundIndex);
					} else {
						inventoryData.item [foundIndex].amount -= amount;
					}
				}
				// Sale proceeds go through UpdateSilverServer, so silver is written too.
				UpdateSilverServer (itemData.sellPrice * amount);
			}
		}
		StartCoroutine (WriteInventoryDataToGameDB ());
		return true;
	}
	
	/// <summary>
	/// Adds a gift to inventory and writes it. Counts are capped instead of refused: a new stack
	/// holds at most 99, and an existing stack is raised to 99 when the sum would pass it. Example:
	/// 90 held plus 20 gifted leaves 99. Unknown ids return false.
	/// </summary>
	public bool GiftItemServer (string itemDataID, int amount)
	{
		ItemData itemData = ItemLocalData.Instance.GetLocalData (itemDataID);
		if (itemData == null) {
			return false;
		}
		int foundIndex;
		if (itemData.itemType == ItemType.Food) {
			foundIndex = inventoryData.food.FindIndex (x => x.targetID.Contains (itemDataID));
		} else {
			foundIndex = inventoryData.item.FindIndex (x => x.targetID.Contains (itemDataID));
		}
		if (foundIndex == -1) {
			if(amount>99){
				if (itemData.itemType == ItemType.Food) {
					inventoryData.food.Add (new StackStorage (itemDataID, 99));
				} else {
					inventoryData.item.Add (new StackStorage (itemDataID, 99));
				}
			}else{
				if (itemData.itemType == ItemType.Food) {
					inventoryData.food.Add (new StackStorage (itemDataID, amount));
				} else {
					inventoryData.item.Add (new StackStorage (itemDataID, amount));
				}
			}
		} else {
			if (itemData.itemType == ItemType.Food) {
				if((inventoryData.food [foundIndex].amount+amount)>99){
					inventoryData.food [foundIndex].amount = 99;
				}else{
					inventoryData.food [foundIndex].amount += amount;
				}
			} else {
				if((inventoryData.item [foundIndex].amount+amount)>99){
					inventoryData.item [foundIndex].amount = 99;
				}else{
					inventoryData.item [foundIndex].amount += amount;
				}
			}
		}
		StartCoroutine (WriteInventoryDataToGameDB ());
		return true;
	}
	
	/// <summary>
	/// Same capping as GiftItemServer, but the inventory is not written; it returns the item's
	/// data, or null for an unknown id.
	/// </summary>
	public ItemData GiftItem (string itemDataID, int amount)
	{
		ItemData itemData = ItemLocalData.Instance.GetLocalData (itemDataID);
		if (itemData == null) {
			return null;
		}
		int foundIndex;
		if (itemData.itemType == ItemType.Food) {
			foundIndex = inventoryData.food.FindIndex (x => x.targetID.Contains (itemDataID));
		} else {
			foundIndex = inventoryData.item.FindIndex (x => x.targetID.Contains (itemDataID));
		}
		if (foundIndex == -1) {
			if(amount>99){
				if (itemData.itemType == ItemType.Food) {
					inventoryData.food.Add (new StackStorage (itemDataID, 99));
				} else {
					inventoryData.item.Add (new StackStorage (itemDataID, 99));
				}
			}else{
				if (itemData.itemType == ItemType.Food) {
					inventoryData.food.Add (new StackStorage (itemDataID, amount));
				} else {
					inventoryData.item.Add (new StackStorage (itemDataID, amount));
				}
			}
		} else {
			if (itemData.itemType == ItemType.Food) {
				if((inventoryData.food [foundIndex].amount+amount)>99){
					inventoryData.food [foundIndex].amount = 99;
				}else{
					inventoryData.food [foundIndex].amount += amount;
				}
			} else {
				if((inventoryData.item [foundIndex].amount+amount)>99){
					inventoryData.item [foundIndex].amount = 99;
				}else{
					inventoryData.item [foundIndex].amount += amount;
				}
			}
		}
		return itemData;
	}
	
	/// <summary>
	/// Switches to a theme the player owns, or buys it when isBuy is set and the theme has no
	/// unlock condition. Gold is tried first when the theme has a gold price the player can afford,
	/// then silver, and the new theme is added to themeInvent, made current and both are written.
	/// themeID must resolve in ThemeLocalData, since the result is used without a null check.
	/// </summary>
	public bool SetCurrentTheme (string themeID,bool isBuy)
	{
		ThemeData themeData = ThemeLocalData.Instance.GetLocalData (themeID);
		if(themeInvent.Contains(themeData.themeID)){
			currentThemeID = themeData.themeID;
			StartCoroutine (WriteCurrentThemeToGameDB ());
			return true;
		}
		if(isBuy){
			if (!themeData.hasUnlockCondition) {
				if (themeData.buyPriceGold > 0 && gold >= themeData.buyPriceGold) {
					UpdateGoldServer(-themeData.buyPriceGold);
					themeInvent.Add(themeData.themeID);
					currentThemeID = themeData.themeID;
					StartCoroutine (WriteCurrentThemeToGameDB ());
					StartCoroutine(WriteThemeInventoryToGameDB());
					return true;
				}
				if (themeData.buyPriceSilver > 0 && silver >= themeData.buyPriceSilver) {
					UpdateSilverServer(-themeData.buyPriceSilver);
					themeInvent.Add(themeData.themeID);
					currentThemeID = themeData.themeID;
					StartCoroutine (WriteCurrentThemeToGameDB ());
					StartCoroutine(WriteThemeInventoryToGameDB());
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Adds one hatch energy for each full 30 minutes since the refill anchor, up to 10, and moves
	/// the anchor to now minus the leftover part of 30 minutes. Example: 75 minutes gives 2 energy
	/// and an anchor 15 minutes back. Nothing happens at 30 minutes or less, and time beyond the
	/// cap of 10 is not carried over.
	/// </summary>
	public void UpdateHatchEnergy ()
	{
		System.TimeSpan diffTime = System.DateTime.UtcNow - eggHatchEnergyRefilTime;
		if (diffTime.TotalMinutes > 30) {
			int deltaEnergy = (int)(diffTime.TotalMinutes / 30);
			eggHatchEnergy = Mathf.Clamp (eggHatchEnergy + deltaEnergy, 0, 10);
			eggHatchEnergyRefilTime = System.DateTime.UtcNow.AddSeconds (-(diffTime.TotalSeconds % 1800));
			//Write to GameDB egg energy and energy refil time
			StartCoroutine (WriteEggHatchEnergyToGameDB ());
			StartCoroutine (WriteEggHatchEnergyRefilTimeToGameDB ());
		}
	}
	
	/// <summary>
	/// Catches a monster's timed stats up from its last interaction to now and writes the monster
	/// list. Stamina regains 1 per 15 seconds; health rises 1 per hour while satiety was above 500
	/// after stamina climbed back to 500, and falls 1 per 5 hours once satiety would be empty.
	/// Happiness above 100 falls 1 per 10 minutes after the first hour, and friendship falls 10 per
	/// full day after 7 days. Example: stamina 400, satiety 800 at the last interaction and 10
	/// hours away gives health +9 with no loss, stamina 1000 and happiness −54.
	/// </summary>
	public void CheckAndUpdateMonsterStatus (int currentIndex)
	{
		// Every step below measures time from this same stored moment, which is moved to now at
		// the end.
		double timeSpendFromLastSeenMonster = (System.DateTime.UtcNow - monster [currentIndex].lastTimeInteractWithMonster).TotalSeconds;
		
		//Stamina check
		double staminaEmptyTimeRemain = 0;
		if(monster [currentIndex].stamina < 500){
			// Seconds needed to climb from the current stamina to 500 at 1 per 15 seconds; 0 when
			// already at 500 or more; 1500 in the example.
			staminaEmptyTimeRemain = Mathf.Clamp(500-(monster [currentIndex].stamina),0,1000)*15;
		}
		
		
		//Satiety check
		double satietiesEmpty = (int)((monster [currentIndex].lastTimeInteractWithMonster - monster [currentIndex].lastTimeMonsterEat).TotalMinutes / 2);
		
		// decreaseSatieties is the satiety left at the last interaction: the last meal's value
		// less 1 point per 2 minutes between that meal and that interaction.
		int decreaseSatieties = 0;
		if (satietiesEmpty < monster [currentIndex].satietiesLastEat) {
			decreaseSatieties = Mathf.Clamp (monster [currentIndex].satietiesLastEat - (int)satietiesEmpty, 0, 1000);
		}
		
		double itemEmptyTimeRemainHealth = 0;
		if(decreaseSatieties > 500){
			// Seconds during which satiety stays above 500, at 120 seconds per point; 300 × 120 =
			// 36000 in the example.
			itemEmptyTimeRemainHealth = Mathf.Clamp(decreaseSatieties-500,0,1000)*120;
		}
		
		if(staminaEmptyTimeRemain <= timeSpendFromLastSeenMonster){ //Stamina 500-0 decaying timeout
			//If it's not timeout
			
			//Check is satiety run out before stamina run out (try to get stamina up from satiety)
			if(itemEmptyTimeRemainHealth>timeSpendFromLastSeenMonster){
				//If yes
				itemEmptyTimeRemainHealth = timeSpendFromLastSeenMonster;
			}
			//Set item limit to stamina empty time
			double itemEmptyExtraTime = 0;
			if(itemEmptyTimeRemainHealth >= staminaEmptyTimeRemain){ //Item not run out before stamina empty
				itemEmptyExtraTime = itemEmptyTimeRemainHealth-staminaEmptyTimeRemain; //Item may run out in the middle of stamina
			}
			// Health gained is 1 per full hour that is both above 500 satiety and after stamina
			// reached 500; in the example 36000 − 1500 = 34500 seconds gives +9.
			monster [currentIndex].health = Mathf.Clamp (monster [currentIndex].health + (int)((itemEmptyExtraTime) / 3600), 0, 1000);
		}
		
		//Food decay to health if little
		itemEmptyTimeRemainHealth = 0; //Reset to 0
		
		if(decreaseSatieties > 0){ //Food empty time
			// Seconds until satiety reaches 0 from its value at the last interaction; in the
			// example 800 × 120 = 96000, longer than the 36000 away, so no health is lost.
			itemEmptyTimeRemainHealth = decreaseSatieties*120;
		}
		
		double timeSpendExtraOverItemEmptyTime = 0;
		if (timeSpendFromLastSeenMonster > itemEmptyTimeRemainHealth) {
			timeSpendExtraOverItemEmptyTime = timeSpendFromLastSeenMonster - itemEmptyTimeRemainHealth;
		}
		// One health is lost per 18000 seconds spent with satiety empty.
		monster [currentIndex].health = Mathf.Clamp (monster [currentIndex].health - (int)((timeSpendExtraOverItemEmptyTime) / 18000), 0, 1000);
		
		//Happiness check (60 min happy)
		if(timeSpendFromLastSeenMonster > 3600){
			double delayTimeDecreaseHappiness = timeSpendFromLastSeenMonster-3600;
			//if monster still unhappy, decrease happiness more
			if(monster [currentIndex].happiness > 100){
				// Floor 100: happiness already at 100 or below is left alone; in the example
				// (36000 − 3600) / 600 = 54 is lost.
				monster [currentIndex].happiness = Mathf.Clamp (monster [currentIndex].happiness - (int)((delayTimeDecreaseHappiness) / 600), 100, 1000);
			}
		}
		
		//Update current stamina status
		monster [currentIndex].stamina = Mathf.Clamp ((int)(monster [currentIndex].stamina + (timeSpendFromLastSeenMonster/15)), 0, 1000);
		
		//Friendship decreasing check (after 7 days no play time, -10 friendship per day)
		if(timeSpendFromLastSeenMonster > 604800){
			// After 604800 seconds away, 10 friendship is lost per full 86400 seconds beyond that.
			double delayTimeDecreaseFriendship = timeSpendFromLastSeenMonster-604800;
			//decrease friendship
			monster [currentIndex].friendship = Mathf.Clamp (monster [currentIndex].friendship-(int)(delayTimeDecreaseFriendship/86400)*10, 0, 1000);
		}
		
		//Monster status last checking
		if (monster [currentIndex].health < 100) {
			// This method only ever sets Exhausted; it sets no other status.
			monster [currentIndex].status = MonsterStatus.Exhausted;
		}
		
		//Check if trainning effect is still active
		if (monster [currentIndex].isTrainPartTimeActive) {
			// The potion effect ends once its hours, converted to seconds, have passed since it
			// started.
			if ((System.DateTime.UtcNow - monster [currentIndex].trainRatioUpEffectStartTime).TotalSeconds >= monster [currentIndex].trainHourEffectValue * 60 * 60) {
				monster [currentIndex].isTrainPartTimeActive = false;
			}
		}
		
		//Check is new day and has reset friendship add
		if(System.DateTime.UtcNow.Date != monster[currentIndex].lastTimeInteractWithMonster.Date){
			// Compared before the timestamp below is moved, so the daily friendship cap resets on
			// the first interaction of a new UTC day.
			monster[currentIndex].friendshipAddToday = 0;
		}
		
		//Update Last time interaction
		monster [currentIndex].lastTimeInteractWithMonster = System.DateTime.UtcNow;
		
		StartCoroutine (WriteMonsterToGameDB ());
	}
	
	/// <summary>
	/// Runs the same catch-up as CheckAndUpdateMonsterStatus, then rebases satiety to now: the last
	/// meal's value is reduced by what was spent since that meal, and the meal and play times are
	/// set to now, so stored satiety and its timestamp describe the same moment.
	/// </summary>
	public void CheckAndUpdateMonsterStatusForFreezing (int currentIndex)
	{
		double timeSpendFromLastSeenMonster = (System.DateTime.UtcNow - monster [currentIndex].lastTimeInteractWithMonster).TotalSeconds;
		
		//Stamina check
		double staminaEmptyTimeRemain = 0;
		if(monster [currentIndex].stamina < 500){
			staminaEmptyTimeRemain = Mathf.Clamp(500-(monster [currentIndex].stamina),0,1000)*15;
		}
		
		
		//Satiety check
		double satietiesEmpty = (int)((monster [currentIndex].lastTimeInteractWithMonster - monster [currentIndex].lastTimeMonsterEat).TotalMinutes / 2);
		
		int decreaseSatieties = 0;
		if (satietiesEmpty < monster [currentIndex].satietiesLastEat) {
			decreaseSatieties = Mathf.Clamp (monster [currentIndex].satietiesLastEat - (int)satietiesEmpty, 0, 1000);
		}
		
		double itemEmptyTimeRemainHealth = 0;
		if(decreaseSatieties > 500){
			itemEmptyTimeRemainHealth = Mathf.Clamp(decreaseSatieties-500,0,1000)*120;
		}
		
		if(staminaEmptyTimeRemain <= timeSpendFromLastSeenMonster){ //Stamina 500-0 decaying timeout
			//If it's not timeout
			
			//Check is satiety run out before stamina run out (try to get stamina up from satiety)
			if(itemEmptyTimeRemainHealth>timeSpendFromLastSeenMonster){
				//If yes
				itemEmptyTimeRemainHealth = timeSpendFromLastSeenMonster;
			}
			//Set item limit to stamina empty time
			double itemEmptyExtraTime = 0;
			if(itemEmptyTimeRemainHealth >= staminaEmptyTimeRemain){ //Item not run out before stamina empty
				itemEmptyExtraTime = itemEmptyTimeRemainHealth-staminaEmptyTimeRemain; //Item may run out in the middle of stamina
			}
			monster [currentIndex].health = Mathf.Clamp (monster [currentIndex].health + (int)((itemEmptyExtraTime) / 3600), 0, 1000);
		}
		
		//Food decay to health if little
		itemEmptyTimeRemainHealth = 0; //Reset to 0
		
		if(decreaseSatieties > 0){ //Food empty time
			itemEmptyTimeRemainHealth = decreaseSatieties*120;
		}
		
		double timeSpendExtraOverItemEmptyTime = 0;
		if (timeSpendFromLastSeenMonster > itemEmptyTimeRemainHealth) {
			timeSpendExtraOverItemEmptyTime = timeSpendFromLastSeenMonster - itemEmptyTimeRemainHealth;
		}
		monster [currentIndex].health = Mathf.Clamp (monster [currentIndex].health - (int)((timeSpendExtraOverItemEmptyTime) / 18000), 0, 1000);
		
		//Happiness check (60 min happy)
		if(timeSpendFromLastSeenMonster > 3600){
			double delayTimeDecreaseHappiness = timeSpendFromLastSeenMonster-3600;
			//if monster still unhappy, decrease happiness more
			if(monster [currentIndex].happiness > 100){
				monster [currentIndex].happiness = Mathf.Clamp (monster [currentIndex].happiness - (int)((delayTimeDecreaseHappiness) / 600), 100, 1000);
			}
		}
		
		//Update current stamina status
		monster [currentIndex].stamina = Mathf.Clamp ((int)(monster [currentIndex].stamina + (timeSpendFromLastSeenMonster/15)), 0, 1000);
		
		//Friendship decreasing check (after 7 days no play time, -10 friendship per day)
		if(timeSpendFromLastSeenMonster > 604800){
			double delayTimeDecreaseFriendship = timeSpendFromLastSeenMonster-604800;
			//decrease friendship
			monster [currentIndex].friendship = Mathf.Clamp (monster [currentIndex].friendship-(int)(delayTimeDecreaseFriendship/86400)*10, 0, 1000);
		}
		
		//Monster status last checking
		if (monster [currentIndex].health < 100) {
			monster [currentIndex].status = MonsterStatus.Exhausted;
		}
		
		//Check if trainning effect is still active
		if (monster [currentIndex].isTrainPartTimeActive) {
			if ((System.DateTime.UtcNow - monster [currentIndex].trainRatioUpEffectStartTime).TotalSeconds >= monster [currentIndex].trainHourEffectValue * 60 * 60) {
				monster [currentIndex].isTrainPartTimeActive = false;
			}
		}
		
		//Check is new day and has reset friendship add
		if(System.DateTime.UtcNow.Date != monster[currentIndex].lastTimeInteractWithMonster.Date){
			monster[currentIndex].friendshipAddToday = 0;
		}
		
		//Update Last time interaction
		monster [currentIndex].lastTimeInteractWithMonster = System.DateTime.UtcNow;
		
		// Example: 600 at a meal 100 minutes ago becomes 550, with the meal time then set to now.
		monster[currentIndex].satietiesLastEat = Mathf.Clamp (monster [currentIndex].satietiesLastEat - (int)((System.DateTime.UtcNow - monster [currentIndex].lastTimeMonsterEat).TotalMinutes / 2), 0, 1000);
		monster[currentIndex].lastTimeMonsterEat = System.DateTime.UtcNow;
		monster[currentIndex].lastTimePlayWithMonster = System.DateTime.UtcNow;
		
		StartCoroutine(WriteMonsterToGameDB());
	}
	
	/// <summary>
	/// Records an in-app purchase in InAppHistory under the product id joined to the transaction
	/// id, with a readable text value; the same pair writes to the same key again.
	/// </summary>
	public IEnumerator WriteInAppHistoryToGameDB(string pID,string tID)
	{
		writeDBJobCount++;
		HelperClass.WriteServerBuyPackageLog("ID : "+id+" IP : "+ip+" Start Write InApp Purchase History to GameDB");
		Bucket bucket = new Bucket("InAppHistory");
		string key = pID+tID;
		string value = "PlayerID : "+id+", ProductID : "+pID+", TransactionID : "+tID;
		var writeDataRequest = bucket.Set(key, value);
		
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerBuyPackageLog("ID : "+id+" IP : "+ip+" Successfully Write InApp Purchase History to GameDB");
		}
		else {
			HelperClass.WriteServerBuyPackageLogError("ID : "+id+" IP : "+ip+" Fail to Write InApp Purchase History to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}
	
	/// <summary>
	/// Records a purchase in IABHistory keyed by the purchase token alone, so one token maps to one
	/// entry.
	/// </summary>
	public IEnumerator WriteIABHistoryToGameDB(string pID,string token)
	{
		writeDBJobCount++;
		HelperClass.WriteServerBuyPackageLog("ID : "+id+" IP : "+ip+" Start Write IAB Purchase History to GameDB");
		Bucket bucket = new Bucket("IABHistory");
		string key = token;
		string value = "PlayerID : "+id+", ProductID : "+pID+", PurchaseToken : "+token;
		var writeDataRequest = bucket.Set(key, value);
		
		yield return writeDataRequest.WaitUntilDone();
		writeDBJobCount--;
		if (writeDataRequest.isSuccessful) {
			HelperClass.WriteServerBuyPackageLog("ID : "+id+" IP : "+ip+" Successfully Write IAB Purchase History to GameDB");
		}
		else {
			HelperClass.WriteServerBuyPackageLogError("ID : "+id+" IP : "+ip+" Fail to Write IAB Purchase History to GameDB. Error : "+writeDataRequest.GetErrorString());
		}
	}

	/// <summary>
	/// 0 checks the sale and 1 the festival; any other value returns false. An active flag is
	/// cleared once UTC time passes its endDate and stays cleared, since nothing here sets it back.
	/// </summary>
	public bool CheckEventStillActive (int eventTypeToCheck)
	{
		if (eventTypeToCheck == 0) {
			if(!isNowSaleEvent) return false;

			if (System.DateTime.UtcNow > saleEventData.endDate) {
				isNowSaleEvent = false;
			}
			return isNowSaleEvent;
		} else if (eventTypeToCheck == 1) {
			if(!isNowFestivalEvent) return false;

			if (System.DateTime.UtcNow > festivalEventData.endDate) {
				isNowFestivalEvent = false;
			}
			return isNowFestivalEvent;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds medals only when books exist but the medal list is empty. Each book gets the
	/// highest tier its species count reaches, and gold is summed for the entry and every tier
	/// passed, unlike UpdateMedal, which pays only the top tier reached. Example: 60 species gives
	/// score 2 and 5 + 25 + 100 = 130 gold. The gold total is written once for all books, then the
	/// medal list.
	/// </summary>
	public void CheckRollBackRewardMedal (){
		//Check fix the year 1 glitch bug.
		int tempGold = 0;
		if (books.Count > 0 && medals.Count == 0) {
			for (int i=0; i<books.Count; i++) {
				int medalScore = 0;
				tempGold += 5;
				int speciesCount = books [i].speciesID.Count;
				if (speciesCount >= 10) {
					tempGold += 25;
					medalScore = 1;
				}
				if (speciesCount >= 50) {
					tempGold += 100;
					medalScore = 2;
				}
				if (speciesCount >= 100) {
					tempGold += 500;
					medalScore = 3;
				}
				if (speciesCount >= 180) {
					tempGold += 1000;
					medalScore = 4;
				}
				medals.Add(new ScoreEntry(books[i].genusID,medalScore));
			}
			UpdateGoldServer (tempGold);
			StartCoroutine (WriteMedalToGameDB ());
		}
	}
	#endregion
	
	#endregion

}
