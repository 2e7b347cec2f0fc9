/*
 * Keeps server-side player state as a static singleton. Start loads every key starting with "F"
 * from the "PID" bucket, then the top scores from "PMaxLV" through map/reduce. Only after both
 * succeed does it mark the server started and begin the daily stat loop. CheckDuplicateLogin and
 * AddOnlinePlayer maintain the onlinePlayer map keyed by login ID, plus the daily unique-login
 * list and the peak concurrent count that the loop resets. ReCalculateRank edits the ranking list
 * in place and keeps it in descending Score order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uGameDB;

public class CurrentPlayer : MonoBehaviour
{
    #region Declare variables
    public List<ScoreEntry> TopRankPlayerID;
    public List<string> allPlayerFBID;

    public Dictionary<string, GameObject> onlinePlayer = new Dictionary<string, GameObject>();
    public List<string> PlayerOnlineDaily = new List<string>();
    /// <summary>
    /// Highest onlinePlayer.Count seen since the last daily reset; AddOnlinePlayer only raises it
    /// and CheckUpdateLog sets it back to zero.
    /// </summary>
    public int MaxCCUDaily = 0;

    public bool IsServerAlreadyStarted = false;
    public bool IsServerAlreadyDown = false;
    public DateTime LastTimeStat;

    /// <summary>
    /// Awake overwrites this without checking for an existing instance, so the last CurrentPlayer
    /// to wake is the one used.
    /// </summary>
    public static CurrentPlayer Instance;
    #endregion

    private void Awake()
    {
        Instance = this;
    }

    public IEnumerator Start()
    {
        // Setting the stamp one day back makes the first CheckUpdateLog pass see a later date and
        // write a stat log at once.
        LastTimeStat = DateTime.UtcNow.AddDays(-1);

        #region Get All player's FIDs

        var bucketPID = new Bucket("PID"); // Initialize a new bucket and set which bucket to be used

        GetKeysRequest getReq = bucketPID.GetKeys(); // Get all keys in the bucket based on RIAK API, it return string

        yield return getReq.WaitUntilDone();

        if (getReq.isSuccessful)
        {
            // Collect the keys starting with "F", GetKeyEnumerable() converts GetKeysRequest.Result from string[] to IEnumerable<string>
            foreach (string key in getReq.GetKeyEnumerable())
            {
                if(key.StartsWith("F"))
                {
                    allPlayerFBID.Add(key);
                }                
            }
            Debug.Log("All Player FID : " + allPlayerFBID.Count);
        }
        else
        {
            Debug.Log("Get All PlayerID Error : " + getReq.GetErrorString());

            // On failure the coroutine ends here: highscores are not loaded,
            // IsServerAlreadyStarted stays false and CheckUpdateLog never starts.
            yield break;
        }
        #endregion

        yield return StartCoroutine(GetHighscores(100));

        Debug.Log("Start Server Complete...");
        IsServerAlreadyStarted = true;

        StartCoroutine(CheckUpdateLog());
    }

    // MAP/REDUCE Constants
    private const string GetHighscoresMapFunction = @"
	function(value, keydata, arg) {
		var scoreEntry = JSON.parse(value.values[0].data);
		return [scoreEntry];
	}
	";

    /// <summary>
    /// Sorts the mapped entries by Score, highest first, and cuts the list to maxScoreCount, which
    /// is 100 when called from Start.
    /// </summary>
    private const string GetHighscoresReduceFunction = @"
	function(valueList, maxScoreCount) {
		var descendingOrder = function(a, b) { return b.Score - a.Score; };
		valueList.sort(descendingOrder);
		if (valueList.length > maxScoreCount) { valueList.length = maxScoreCount; }
		return valueList;
	}
	";

    IEnumerator GetHighscores(uint maxScoreCount)
    {
        var bucket = new Bucket("PMaxLV");

        // Query Highscores based on pure Riak API, using Map Reduce
        var getHighscoresRequest = bucket.MapReduce(new JavaScriptMapPhase(GetHighscoresMapFunction), new JavaScriptReducePhase(GetHighscoresReduceFunction, maxScoreCount));

        yield return getHighscoresRequest.WaitUntilDone();

        // Entries are appended to whatever TopRankPlayerID already holds and then sorted again.
        // The comparator y.Score - x.Score gives descending order: for scores 30 and 50 it returns
        // 20, so 50 comes first.
        var _hightScoreEntry = getHighscoresRequest.GetResult<ScoreEntry>();

        foreach (ScoreEntry entry in _hightScoreEntry)
        {
            TopRankPlayerID.Add(entry);
        }

        TopRankPlayerID.Sort((ScoreEntry x, ScoreEntry y) => { return y.Score - x.Score; });
    }

    #region Player ID Manager

    public IEnumerator CheckDuplicateLogin(string loginID)
    {
        // The check runs one frame after StartCoroutine. If the ID is already mapped, the old
        // client is told to leave and given 3 seconds before its connection is closed. The entry
        // is removed even when its object is null, then one more second passes.
        yield return null;

        // Check Duplicate Login
        if (onlinePlayer.ContainsKey(loginID))
        {
            if (onlinePlayer[loginID] != null)
            {
                Debug.Log("[" + DateTime.UtcNow + "] Login duplicate : ID " + loginID);

                if(onlinePlayer[loginID].uLinkNetworkView().owner.isConnected)
                {
                    onlinePlayer[loginID].GetComponent<PlayerLocalData>().SendDuplicateLoginDisconnectFromServer();

                    yield return new WaitForSeconds(3);

                    // Checked again because during the 3-second wait the entry may have been
                    // removed or its owner may have disconnected.
                    if (onlinePlayer.ContainsKey(loginID) && onlinePlayer[loginID] != null && onlinePlayer[loginID].uLinkNetworkView().owner.isConnected)
                    {
                        uLink.Network.CloseConnection(onlinePlayer[loginID].uLinkNetworkView().owner, false);
                    }
                }
            }

            onlinePlayer.Remove(loginID);

            yield return new WaitForSeconds(1);
        }
    }

    public void AddOnlinePlayer(string loginID, GameObject valueObj)
    {
        // A duplicate ID is ignored, so the object first registered for it stays until
        // CheckDuplicateLogin removes it.
        if (!onlinePlayer.ContainsKey(loginID))
        {
            onlinePlayer.Add(loginID, valueObj);
        }

        if (!PlayerOnlineDaily.Contains(loginID))
        {
            PlayerOnlineDaily.Add(loginID);
        }

        // For example, with 3 entries in the map and MaxCCUDaily at 2, the peak becomes 3.
        if (MaxCCUDaily < onlinePlayer.Count)
        {
            MaxCCUDaily = onlinePlayer.Count;
        }
    }
    #endregion

    #region Check CCU Everyday

    IEnumerator CheckUpdateLog()
    {
        while (true)
        {
            // Dates are compared in UTC. With 300-second waits, the reset happens up to five
            // minutes after UTC midnight.
            if (DateTime.UtcNow.Date > LastTimeStat.Date)
            {
                LastTimeStat = DateTime.UtcNow;
                HelperClass.WriteDailyStatLog();

                PlayerOnlineDaily.Clear();
                Instance.MaxCCUDaily = 0;
            }

            yield return new WaitForSeconds(300);
        }
    }
    #endregion

    public void ReCalculateRank(ScoreEntry newTopRankScore)
    {
        bool isFoundIndexInList = false;
        int findIndexInList = -1;

        // Entries are matched by Name, found by a linear search.
        for(int i=0; i<TopRankPlayerID.Count; i++)
        {
            if(newTopRankScore.Name == TopRankPlayerID[i].Name)
            {
                isFoundIndexInList = true;
                findIndexInList = i;
                break;
            }
        }

        if (isFoundIndexInList)
        {
            TopRankPlayerID[findIndexInList] = newTopRankScore;
            TopRankPlayerID.Sort((ScoreEntry x, ScoreEntry y) => { return y.Score - x.Score; });
        }
        else
        {
            TopRankPlayerID.Add(newTopRankScore);
            TopRankPlayerID.Sort((ScoreEntry x, ScoreEntry y) => { return y.Score - x.Score; });

            // The cap of 50 applies only when a new name is added. A list loaded with 100 entries
            // keeps all 100 through updates and is cut to 50 when the first new name arrives.
            while (TopRankPlayerID.Count > 50)
            {
                TopRankPlayerID.RemoveAt(50);
            }
        }
    }
}
