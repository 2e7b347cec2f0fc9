using UnityEngine;
using System;

/// <summary>
/// Monster Prefabs MonoBehavior Script : 各個モンスタープレハブのスクリプト
/// </summary>
public class MonsterPrefabs : MonoBehaviour {
	
	public MonsterPrefabsData data;
}

/// <summary>
/// Four prefab paths per genus, loaded on each index access through Resources.Load, so a path must
/// lie under a Resources folder. An empty or unknown path yields null.
/// </summary>
[Serializable]
public class ArrayResourceProperty
{
	public string [] prefabResourcePath = new string[4];
	
	public GameObject this[int i]
	{
		get{
			return Resources.Load<GameObject>(prefabResourcePath[i]);
		}
	}
}


/// <summary>
/// Monster Prefabs Data : 各素材の生データ
/// </summary>
[Serializable]
public class MonsterPrefabsData
{
	public MonsterGenus genus;
	public string resourcePath;
	/// <summary>
	/// Slots line up with prefabResourcePath by index, from [0] to [3].
	/// </summary>
	public GameObject [] prefabInspector = new GameObject[4];//Id 順に[0]～[3] 実体
	public ArrayResourceProperty prefab = new ArrayResourceProperty();
}
