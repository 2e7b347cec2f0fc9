/*
 * Builds lookup tables of monster genus and species attributes from the MonsterParameter
 * components on this object and its children, and serves them through a scene-wide instance.
 * AssignDataSet, run from Awake, fills two maps: one from prefixed id to attribute, and one from
 * positional index to id, which the integer overload of GetLocalData, GetIntCompareData and
 * GetStingIDFromInt use to translate between indexes and ids. AssignResourcePath and ResetResource
 * work on the species entries directly. The first records a resource path for each texture and
 * particle slot from its asset name, and the second then drops the held asset references while the
 * paths stay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterParameterLocalData : MonoBehaviour {

	/// <summary>
	/// Prefix of every _dataSet key. GetLocalData's string overload spells out the same text
	/// inline, so the two must agree.
	/// </summary>
	private const string _keyPrefix = "MON_PARAM";

	private static MonsterParameterLocalData _myInstance;
	/// <summary>
	/// Resolves lazily from a component on the object tagged MonsterParameterLocalData. The result
	/// is cached until the object is destroyed, after which Unity's null check makes the field
	/// compare equal to null and the search runs again.
	/// </summary>
	public static MonsterParameterLocalData Instance
	{
		get {
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("MonsterParameterLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<MonsterParameterLocalData>();
				}
				// Falls back to a search by type when no tagged object exists or it lacks this
				// component. If neither finds one, Instance returns null and the search repeats on
				// the next access.
				if(_myInstance == null)
				{
					_myInstance = GameObject.FindObjectOfType(typeof(MonsterParameterLocalData)) as MonsterParameterLocalData;
				}
			}
			return _myInstance;
		}
	}

	/// <summary>
	/// Maps "MON_PARAM" + "Genus" or "Species" + id to its attribute; for example, genus id "A01"
	/// gives the key "MON_PARAMGenusA01".
	/// </summary>
	private Dictionary<string, MonsterAttribute> _dataSet = new Dictionary<string, MonsterAttribute>();

	public string skinTexturePath;
	public string outlineTexturePath;
	public string particlePath;

    /// <summary>
    /// Maps a positional key to the id key without the MON_PARAM prefix: the genus at array index 0
    /// with id "A01" is stored as "Genus0" -&gt; "GenusA01".
    /// </summary>
    private Dictionary<string, string> _compareDataSet = new Dictionary<string, string>();

	/// <summary>
	/// Keeps an instance already set by the Instance getter or an earlier Awake, but rebuilds the
	/// maps on every Awake.
	/// </summary>
	void Awake () {
		if(_myInstance == null)
		{
			_myInstance = this;
		}
		AssignDataSet();
	}

	public void AssignDataSet()
	{
		// Both maps are cleared so that calling this again rebuilds them instead of adding
		// duplicates, which Dictionary.Add would reject with an ArgumentException.
		_dataSet.Clear();
        _compareDataSet.Clear();
		// GetComponentsInChildren includes this object's own components and, with no
		// includeInactive argument, skips inactive children.
		MonsterParameter [] monParams = this.transform.GetComponentsInChildren<MonsterParameter>();
		foreach(MonsterParameter monParam  in monParams)
		{
			if(monParam != null)
			{
				// The index i restarts at 0 for each MonsterParameter, and entries are added with
				// Add. Keys therefore stay unique only while ids are unique and a single component
				// contributes entries; a repeat throws and stops the rebuild part-way.
				for(int i =0; i < monParam.data.genusData.Length; i++)
				{
                    _dataSet.Add(_keyPrefix + "Genus" + monParam.data.genusData[i].id, monParam.data.genusData[i]);
                    // The positional key uses the loop index rather than the id, which lets the
                    // integer overloads address entries by their order within the array.
                    _compareDataSet.Add("Genus" + i, "Genus" + monParam.data.genusData[i].id);
				}
				for(int i =0; i < monParam.data.speciesData.Length; i++)
				{
                    _dataSet.Add(_keyPrefix + "Species" + monParam.data.speciesData[i].id, monParam.data.speciesData[i]);
                    _compareDataSet.Add("Species" + i, "Species" + monParam.data.speciesData[i].id);
				}
			}
		}
	}
	
	/// <summary>
	/// For every species slot, chooses which asset to name. That is the direct reference if set,
	/// which is also copied into the matching Inspector field; otherwise the Inspector field;
	/// otherwise nothing, which gives an empty path. The path is the folder field plus the asset
	/// name with no separator added, so outlineTexturePath "Textures/Outline/" and an asset named
	/// "wolf" give "Textures/Outline/wolf".
	/// </summary>
	public void AssignResourcePath()
	{
		MonsterParameter [] monParams = this.transform.GetComponentsInChildren<MonsterParameter>();
		foreach(MonsterParameter monParam  in monParams)
		{
			if(monParam != null)
			{
				for(int i =0; i < monParam.data.speciesData.Length; i++)
				{
					//speciesはoutlineTextureとskinTextureを持っている
					if(monParam.data.speciesData[i].outlineTexture != null)
					{
						monParam.data.speciesData[i].outlineTextureInspector = monParam.data.speciesData[i].outlineTexture;
						monParam.data.speciesData[i].outlineTextureResourcePath = this.outlineTexturePath + monParam.data.speciesData[i].outlineTextureInspector.name;
					}
					else
					{
						// Falls back to the Inspector copy kept by an earlier run, so the path is
						// rebuilt even when the direct reference is now empty.
						if(monParam.data.speciesData[i].outlineTextureInspector != null)
						{
							monParam.data.speciesData[i].outlineTextureResourcePath = this.outlineTexturePath + monParam.data.speciesData[i].outlineTextureInspector.name;
						}
						else
						{
							// An empty string, not null, marks a slot that has no asset.
							monParam.data.speciesData[i].outlineTextureResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].skinTexture != null)
					{
						monParam.data.speciesData[i].skinTextureInspector = monParam.data.speciesData[i].skinTexture;
						monParam.data.speciesData[i].skinTextureResourcePath = this.skinTexturePath + monParam.data.speciesData[i].skinTextureInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].skinTextureInspector != null)
						{
							monParam.data.speciesData[i].skinTextureResourcePath = this.skinTexturePath + monParam.data.speciesData[i].skinTextureInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].skinTextureResourcePath = string.Empty;
						}
					}
					// Every particle slot, whatever its size, stage or kind, uses particlePath as
					// its folder.
					if(monParam.data.speciesData[i].particleSmallBaby != null)
					{
						monParam.data.speciesData[i].particleSmallBabyInspector = monParam.data.speciesData[i].particleSmallBaby;
						monParam.data.speciesData[i].particleSmallBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleSmallBabyInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleSmallBabyInspector != null)
						{
							monParam.data.speciesData[i].particleSmallBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleSmallBabyInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleSmallBabyResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleMediumBaby != null)
					{
						monParam.data.speciesData[i].particleMediumBabyInspector = monParam.data.speciesData[i].particleMediumBaby;
						monParam.data.speciesData[i].particleMediumBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleMediumBabyInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleMediumBabyInspector != null)
						{
							monParam.data.speciesData[i].particleMediumBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleMediumBabyInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleMediumBabyResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleLargeBaby != null)
					{
						monParam.data.speciesData[i].particleLargeBabyInspector = monParam.data.speciesData[i].particleLargeBaby;
						monParam.data.speciesData[i].particleLargeBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleLargeBabyInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleLargeBabyInspector != null)
						{
							monParam.data.speciesData[i].particleLargeBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleLargeBabyInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleLargeBabyResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleSmallJuvenile != null)
					{
						monParam.data.speciesData[i].particleSmallJuvenileInspector = monParam.data.speciesData[i].particleSmallJuvenile;
						monParam.data.speciesData[i].particleSmallJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleSmallJuvenileInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleSmallJuvenileInspector != null)
						{
							monParam.data.speciesData[i].particleSmallJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleSmallJuvenileInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleSmallJuvenileResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleMediumJuvenile != null)
					{
						monParam.data.speciesData[i].particleMediumJuvenileInspector = monParam.data.speciesData[i].particleMediumJuvenile;
						monParam.data.speciesData[i].particleMediumJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleMediumJuvenileInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleMediumJuvenileInspector != null)
						{
							monParam.data.speciesData[i].particleMediumJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleMediumJuvenileInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleMediumJuvenileResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleLargeJuvenile != null)
					{
						monParam.data.speciesData[i].particleLargeJuvenileInspector = monParam.data.speciesData[i].particleLargeJuvenile;
						monParam.data.speciesData[i].particleLargeJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleLargeJuvenileInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleLargeJuvenileInspector != null)
						{
							monParam.data.speciesData[i].particleLargeJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleLargeJuvenileInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleLargeJuvenileResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleSmallAdult != null)
					{
						monParam.data.speciesData[i].particleSmallAdultInspector = monParam.data.speciesData[i].particleSmallAdult;
						monParam.data.speciesData[i].particleSmallAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleSmallAdultInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleSmallAdultInspector != null)
						{
							monParam.data.speciesData[i].particleSmallAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleSmallAdultInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleSmallAdultResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleMediumAdult != null)
					{
						monParam.data.speciesData[i].particleMediumAdultInspector = monParam.data.speciesData[i].particleMediumAdult;
						monParam.data.speciesData[i].particleMediumAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleMediumAdultInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleMediumAdultInspector != null)
						{
							monParam.data.speciesData[i].particleMediumAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleMediumAdultInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleMediumAdultResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleLargeAdult != null)
					{
						monParam.data.speciesData[i].particleLargeAdultInspector = monParam.data.speciesData[i].particleLargeAdult;
						monParam.data.speciesData[i].particleLargeAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleLargeAdultInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleLargeAdultInspector != null)
						{
							monParam.data.speciesData[i].particleLargeAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleLargeAdultInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleLargeAdultResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleNyanCatBaby != null)
					{
						monParam.data.speciesData[i].particleNyanCatBabyInspector = monParam.data.speciesData[i].particleNyanCatBaby;
						monParam.data.speciesData[i].particleNyanCatBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleNyanCatBabyInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleNyanCatBabyInspector != null)
						{
							monParam.data.speciesData[i].particleNyanCatBabyResourcePath = this.particlePath + monParam.data.speciesData[i].particleNyanCatBabyInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleNyanCatBabyResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleNyanCatJuvenile != null)
					{
						monParam.data.speciesData[i].particleNyanCatJuvenileInspector = monParam.data.speciesData[i].particleNyanCatJuvenile;
						monParam.data.speciesData[i].particleNyanCatJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleNyanCatJuvenileInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleNyanCatJuvenileInspector != null)
						{
							monParam.data.speciesData[i].particleNyanCatJuvenileResourcePath = this.particlePath + monParam.data.speciesData[i].particleNyanCatJuvenileInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleNyanCatJuvenileResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleNyanCatAdult != null)
					{
						monParam.data.speciesData[i].particleNyanCatAdultInspector = monParam.data.speciesData[i].particleNyanCatAdult;
						monParam.data.speciesData[i].particleNyanCatAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleNyanCatAdultInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleNyanCatAdultInspector != null)
						{
							monParam.data.speciesData[i].particleNyanCatAdultResourcePath = this.particlePath + monParam.data.speciesData[i].particleNyanCatAdultInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleNyanCatAdultResourcePath = string.Empty;
						}
					}
					if(monParam.data.speciesData[i].particleHalo != null)
					{
						monParam.data.speciesData[i].particleHaloInspector = monParam.data.speciesData[i].particleHalo;
						monParam.data.speciesData[i].particleHaloResourcePath = this.particlePath + monParam.data.speciesData[i].particleHaloInspector.name;
					}
					else
					{
						if(monParam.data.speciesData[i].particleHaloInspector != null)
						{
							monParam.data.speciesData[i].particleHaloResourcePath = this.particlePath + monParam.data.speciesData[i].particleHaloInspector.name;
						}
						else
						{
							monParam.data.speciesData[i].particleHaloResourcePath = string.Empty;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears only the Inspector fields; the direct references and the resource paths from
	/// AssignResourcePath are left as they are. A later AssignResourcePath then sets an empty path
	/// for any slot whose direct reference is also null.
	/// </summary>
	public void ResetResource()
	{
		MonsterParameter [] monParams = this.transform.GetComponentsInChildren<MonsterParameter>();
		foreach(MonsterParameter monParam  in monParams)
		{
			if(monParam != null)
			{
				for(int i =0; i < monParam.data.speciesData.Length; i++)
				{
					monParam.data.speciesData[i].outlineTextureInspector = null;
					monParam.data.speciesData[i].skinTextureInspector = null;

					monParam.data.speciesData[i].particleSmallBabyInspector = null;
					monParam.data.speciesData[i].particleMediumBabyInspector = null;
					monParam.data.speciesData[i].particleLargeBabyInspector = null;

					monParam.data.speciesData[i].particleSmallJuvenileInspector = null;
					monParam.data.speciesData[i].particleMediumJuvenileInspector = null;
					monParam.data.speciesData[i].particleLargeJuvenileInspector = null;

					monParam.data.speciesData[i].particleSmallAdultInspector = null;
					monParam.data.speciesData[i].particleMediumAdultInspector = null;
					monParam.data.speciesData[i].particleLargeAdultInspector = null;

					monParam.data.speciesData[i].particleNyanCatBabyInspector = null;
					monParam.data.speciesData[i].particleNyanCatJuvenileInspector = null;
					monParam.data.speciesData[i].particleNyanCatAdultInspector = null;

					monParam.data.speciesData[i].particleHaloInspector = null;
				}
			}
		}
	}

	/// <summary>
	/// Translates a positional index to an id through _compareDataSet, then looks up the attribute.
	/// For isGenus true and idInt 0, it reads "Genus0", gets "GenusA01" and returns
	/// _dataSet["MON_PARAMGenusA01"]. The index lookup uses the indexer, so an index with no entry
	/// throws KeyNotFoundException instead of returning null; only an id missing from _dataSet
	/// yields null.
	/// </summary>
	public MonsterAttribute GetLocalData(bool isGenus, int idInt)
	{
		if(_dataSet == null || _compareDataSet == null)
		{
			return null;
		}
		
		MonsterAttribute data;
		string stringID = string.Empty;
		if(isGenus)
		{
            stringID = _compareDataSet["Genus" + idInt];
			_dataSet.TryGetValue(_keyPrefix + stringID, out data);
		}
		else
		{
            stringID = _compareDataSet["Species" + idInt];
			_dataSet.TryGetValue(_keyPrefix + stringID, out data);
		}
		return data;
	}

	/// <summary>
	/// Takes the raw id rather than an index, so "A01" with isGenus true finds the key
	/// "MON_PARAMGenusA01"; an unknown id returns null.
	/// </summary>
	public MonsterAttribute GetLocalData(bool isGenus, string gName)
	{
		if(_dataSet == null)
		{
			return null;
		}
		
		MonsterAttribute data;
		if(isGenus)
		{
			_dataSet.TryGetValue("MON_PARAMGenus" + gName, out data);
		}
		else
		{
			_dataSet.TryGetValue("MON_PARAMSpecies" + gName, out data);
		}
		return data;
	}

    /// <summary>
    /// Reverse of the index map: returns the positional index whose value equals
    /// "Genus"/"Species" plus the name. The comparison is exact, so "Genus1" does not match
    /// "Genus12". Returns 0, not -1, when
    /// nothing matches.
    /// </summary>
    public int GetIntCompareData(bool isGenus, string gName)
    {
        // This branch is the only one that returns -1.
        if (_compareDataSet == null)
        {
            return -1;
        }

        if (isGenus)
        {
            foreach (KeyValuePair<string, string> key in _compareDataSet)
            {
                // Exact match against the prefixed value. Each id reaches this map only after its
                // _dataSet.Add succeeds, so at most one entry can match per prefix.
                if (key.Value == "Genus" + gName)
                {
                    // The key has the form "Genus" + index, so skipping its five letters leaves
                    // the number; for example, "Genus12" gives 12.
                    return int.Parse(key.Key.Substring(5));
                }
            }
        }
        else
        {
            foreach (KeyValuePair<string, string> key in _compareDataSet)
            {
                if (key.Value == "Species" + gName)
                {
                    // The seven letters of "Species" are skipped in the same way; for example,
                    // "Species3" gives 3.
                    return int.Parse(key.Key.Substring(7));
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Inverse of GetIntCompareData: index 0 with the entry "Genus0" -&gt; "GenusA01" returns "A01"
    /// after dropping the five-letter prefix, or seven letters for "Species". A missing index
    /// throws KeyNotFoundException from the indexer.
    /// </summary>
    public string GetStingIDFromInt(bool isGenus, int intID)
    {
        if (isGenus)
        {
            string stringID = _compareDataSet["Genus" + intID];
            return stringID.Substring(5);
        }
        else
        {
            string stringID = _compareDataSet["Species" + intID];
            return stringID.Substring(7);
        }
    }

    /// <summary>
    /// Lists genus ids from the first MonsterParameter found rather than from the maps, so entries
    /// of any other component are left out, and a hierarchy with none throws
    /// IndexOutOfRangeException. Ordinal sorting compares character codes, so "G10" comes before
    /// "G9" and "Z1" before "a1". The list positions therefore need not match the "Genus" + index
    /// keys, which follow array order.
    /// </summary>
    public List<string> GetGenusDataList()
    {
        if (_dataSet == null || _compareDataSet == null)
        {
            return null;
        }

        List<string> stringKeys = new List<string>();
        MonsterParameter monParam = this.transform.GetComponentsInChildren<MonsterParameter>()[0];
        for (int i = 0; i < monParam.data.genusData.Length; i++)
        {
            stringKeys.Add(monParam.data.genusData[i].id);
        }

        stringKeys.Sort((x, y) => string.Compare(x, y, StringComparison.Ordinal));

        return stringKeys;
    }

    /// <summary>
    /// Same as GetGenusDataList but over speciesData, with the same first-component source and
    /// ordinal order.
    /// </summary>
    public List<string> GetSpeciesDataList()
    {
        if (_dataSet == null || _compareDataSet == null)
        {
            return null;
        }

        List<string> stringKeys = new List<string>();
        MonsterParameter monParam = this.transform.GetComponentsInChildren<MonsterParameter>()[0];
        for (int i = 0; i < monParam.data.speciesData.Length; i++)
        {
            stringKeys.Add(monParam.data.speciesData[i].id);
        }

        stringKeys.Sort((x, y) => string.Compare(x, y, StringComparison.Ordinal));

        return stringKeys;
    }
}
