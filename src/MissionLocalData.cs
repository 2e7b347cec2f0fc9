/*
 * Indexes mission definitions, held as Mission components under a MissionLocalData object, by
 * their id, and finds which mission follows a given one. Awake builds the index from the children,
 * and every lookup reads it. The next mission is the one after the given id when all missions are
 * sorted by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Mission : MonoBehaviour
{
	public MissionData data;
}

[Serializable]
public class MissionData
{
	public string id;
	public string missionName;
	public string description;
	public bool firstTimeSilver;
	public int firstTimeSilverValue;
	public bool firstTimeGold;
	public int firstTimeGoldValue;
	public bool firstTimeToken;
	public int firstTimeTokenValue;
	public bool firstTimeEgg;
	public MonsterGenus firstTimeEggGenus;
	public MonsterSpecies firstTimeEggSpecies;
	public bool firstTimePotion;
	public string firstTimePotionID;
	public int firstTimePotionAmount;
	public int normalRewardSilver;
	public string battleThemeID;
	public string[] enemyBattleTeam = new string[5];
}

public class MissionLocalData : MonoBehaviour {
	private static MissionLocalData _myInstance;
	public static MissionLocalData Instance
	{
		get
		{
			// Searches by tag first, then by type, and keeps the first one found.
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("MissionLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<MissionLocalData>();

				}

				if(_myInstance == null)
				{
					_myInstance = FindObjectOfType(typeof(MissionLocalData)) as MissionLocalData;
				}
			}

			return _myInstance;	
		}
	}
	
	private Dictionary<string, MissionData> _dataSet = new Dictionary<string, MissionData>();
	
	private void Awake()
	{
		if(_myInstance == null)
		{
			_myInstance = this;
		}
		
		AssignDataSet();
	}
	
	public void AssignDataSet()
	{
		_dataSet.Clear();
		
		foreach(Mission dataset in this.transform.GetComponentsInChildren<Mission>())
		{
			if(dataset != null)
			{
				// A null id makes Dictionary.Add throw ArgumentNullException, and a repeated id
				// throws ArgumentException.
				_dataSet.Add(dataset.data.id, dataset.data);
			}
		}
	}
	
	public MissionData GetLocalData(string iName)
	{
		if(_dataSet == null) return null;
		
		MissionData dataset = null;
		
		_dataSet.TryGetValue(iName, out dataset);
		
		return dataset;
	}
	
	public List<MissionData> GetAllLocalData()
	{
		if(_dataSet == null) return null;
		
		// Returns a copy, so callers can sort or change it without touching the index.
		return new List<MissionData>(_dataSet.Values);
	}
	
	public MissionData GetNextMissionData(MissionData prevMissionData)
	{
		if(prevMissionData == null) return null;
		
		// Ids sort as strings, not as numbers. With ids M1, M2 and M10 the order is M1, M10, M2,
		// so the mission after M1 is M10. The list is rebuilt and sorted on every call.
		List<MissionData > missionList = (from zz in GetAllLocalData()  orderby zz.id select zz).ToList();
				
		int index;
		
		// An id not in the list, or the last id in the order, yields null.
		index = missionList.FindIndex(x => x.id == prevMissionData.id);
		if(index >= 0)
		{
			int nextIndex = index + 1;
			if(nextIndex < missionList.Count)
			{
				return missionList[nextIndex];
			}
			else
			{
				return null;
			}
		}
		else
		{
			return null;
		}
		
	}
	
	public MissionData GetNextMissionData(string prevMissionID)
	{
		if(string.IsNullOrEmpty(prevMissionID)) return null;

		return GetNextMissionData(GetLocalData(prevMissionID));
		
	}
	
	public string GetNextMissionDataID(MissionData prevMissionData)
	{
		// Every path that finds no next mission returns an empty string, never null.
		if(prevMissionData == null) return string.Empty;
		
		var missionData = GetNextMissionData(prevMissionData);
		if(missionData != null)
		{
			return missionData.id;
		}
		else
		{
			return string.Empty;
		}
	}
	
	public string GetNextMissionDataID(string prevMissionID)
	{
		if(string.IsNullOrEmpty(prevMissionID)) return string.Empty;
		
		return GetNextMissionDataID(GetLocalData(prevMissionID));
	}
}
