/*
 * Indexes MonsterPrefabsData by genus from the MonsterPrefabs components on this object and its
 * children, and serves them through a lazily found scene-wide instance. AssignResourcePath records
 * a Resources path for each prefab slot from the prefab's name. ResetResource then clears the held
 * prefab references, leaving only those paths, which the data's prefab indexer loads with
 * Resources.Load.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Monster Prefabs Local Data MonoBehavior Script
/// モンスタープレハブのローカルデータをまとめたスクリプト
/// </summary>
public class MonsterPrefabsLocalData : MonoBehaviour {

	private const string _keyPrefix = "MON_PREFAB";
	
	private static MonsterPrefabsLocalData _myInstance;
	public static MonsterPrefabsLocalData Instance
	{
		get {
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("MonsterPrefabsLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<MonsterPrefabsLocalData>();
				}
				if(_myInstance == null)
				{
					_myInstance = GameObject.FindObjectOfType(typeof(MonsterPrefabsLocalData)) as MonsterPrefabsLocalData;
				}
			}
			return _myInstance;
		}
	}

	private Dictionary<string, MonsterPrefabsData> _dataSet = new Dictionary<string, MonsterPrefabsData>();

	void Awake () {
		if(_myInstance == null)
		{
			_myInstance = this;
		}
		AssignDataSet();
	}
	
	public void AssignDataSet()
	{
		_dataSet.Clear();
		MonsterPrefabs [] monPrefabs = this.transform.GetComponentsInChildren<MonsterPrefabs>();
		foreach(MonsterPrefabs monPrefab  in monPrefabs)
		{
			if(monPrefab != null)
			{
				// The key is "MON_PREFAB" plus the string form of the genus value; a second
				// component with the same genus makes Add throw an ArgumentException.
				_dataSet.Add(_keyPrefix + monPrefab.data.genus, monPrefab.data);
			}
		}
	}

	public void AssignResourcePath()
	{
		MonsterPrefabs [] monPrefabs = this.transform.GetComponentsInChildren<MonsterPrefabs>();
		foreach(MonsterPrefabs monPrefab  in monPrefabs)
		{
			if(monPrefab != null)
			{
				for(int i = 0; i < monPrefab.data.prefabInspector.Length; i++)
				{
					// Empty slots are skipped and keep whatever path they already held. A named
					// prefab gets resourcePath + name, so "Prefabs/Wolf/" + "wolf_0" gives
					// "Prefabs/Wolf/wolf_0".
					if(monPrefab.data.prefabInspector[i]==null) continue;
					monPrefab.data.prefab.prefabResourcePath[i] = monPrefab.data.resourcePath + monPrefab.data.prefabInspector[i].name;
				}
			}
		}
	}
	
	public void ResetResource()
	{
		MonsterPrefabs [] monPrefabs = this.transform.GetComponentsInChildren<MonsterPrefabs>();
		foreach(MonsterPrefabs monPrefab in monPrefabs)
		{
			if(monPrefab != null)
			{
				for(int i = 0; i < monPrefab.data.prefabInspector.Length; i++)
				{
					monPrefab.data.prefabInspector[i] = null;
				}
			}
		}
	}

	/// <summary>
	/// mName must be the genus's string form as used in the key; an unknown name returns null.
	/// </summary>
	public MonsterPrefabsData GetLocalData(string mName)
	{
		if(_dataSet == null)
		{
			return null;
		}
		
		MonsterPrefabsData data;
		_dataSet.TryGetValue(_keyPrefix + mName, out data);
		return data;
	}
}
