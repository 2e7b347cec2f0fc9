using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps achievement names to AchievementData, built from the AchievementEntry components under this
/// object. achievement[] holds the names indexed by achievement id, one for each id 0 to 26.
/// </summary>
public class AchievementLocalData : MonoBehaviour
{
	private static AchievementLocalData _myInstance;
	public static AchievementLocalData Instance
	{
		get
		{
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("AchievementLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<AchievementLocalData>();
				}

				if(_myInstance == null)
				{
					_myInstance = FindObjectOfType(typeof(AchievementLocalData)) as AchievementLocalData;
				}
			}

			return _myInstance;
		}
	}

	private Dictionary<string, AchievementData> _dataSet = new Dictionary<string, AchievementData>();

	public string[] achievement;

	private void Awake()
	{
		if(_myInstance == null)
		{
			_myInstance = this;
		}

		AssignDataSet();
	}

	/// <summary>
	/// Each entry is keyed, and named, by achievement[achievementID], so the panels can look an
	/// achievement up again by the achievementDataName they keep. The id must lie inside that array
	/// and each name must be unique, or Add throws.
	/// </summary>
	public void AssignDataSet()
	{
		_dataSet.Clear();

		foreach(AchievementEntry entry in this.transform.GetComponentsInChildren<AchievementEntry>())
		{
			if(entry != null)
			{
				entry.data.achievementDataName = achievement[entry.data.achievementID];
				_dataSet.Add(entry.data.achievementDataName, entry.data);
			}
		}
	}

	/// <summary>
	/// An id outside achievement[] throws rather than returning null.
	/// </summary>
	public AchievementData GetLocalData(int id)
	{
		if(_dataSet == null) return null;

		AchievementData data = null;
		_dataSet.TryGetValue(achievement[id], out data);
		return data;
	}

	public AchievementData GetLocalData(string iName)
	{
		if(_dataSet == null) return null;

		AchievementData data = null;
		_dataSet.TryGetValue(iName, out data);
		return data;
	}
}
