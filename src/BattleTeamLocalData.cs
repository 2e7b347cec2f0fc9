using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps mission enemy ids to BattleTeamData, built from the BattleTeam components under this object.
/// </summary>
public class BattleTeamLocalData : MonoBehaviour
{
	private static BattleTeamLocalData _myInstance;
	public static BattleTeamLocalData Instance
	{
		get
		{
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("BattleTeamLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<BattleTeamLocalData>();
				}

				if(_myInstance == null)
				{
					_myInstance = FindObjectOfType(typeof(BattleTeamLocalData)) as BattleTeamLocalData;
				}
			}

			return _myInstance;
		}
	}

	private Dictionary<string, BattleTeamData> _dataSet = new Dictionary<string, BattleTeamData>();

	private void Awake()
	{
		if(_myInstance == null)
		{
			_myInstance = this;
		}

		AssignDataSet();
	}

	/// <summary>
	/// Ids must be unique, or Add throws during Awake.
	/// </summary>
	public void AssignDataSet()
	{
		_dataSet.Clear();

		foreach(BattleTeam dataset in this.transform.GetComponentsInChildren<BattleTeam>())
		{
			if(dataset != null)
			{
				_dataSet.Add(dataset.data.id, dataset.data);
			}
		}
	}

	public BattleTeamData GetLocalData(string iName)
	{
		if(_dataSet == null) return null;

		BattleTeamData dataset = null;
		_dataSet.TryGetValue(iName, out dataset);
		return dataset;
	}
}
