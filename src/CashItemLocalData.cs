using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Maps gold and silver pack names to CashItemData, built from the CashItem components under this
/// object; getGold[] and getSilver[] hold the names indexed by itemID.
/// </summary>
public class CashItemLocalData : MonoBehaviour
{
	private static CashItemLocalData _myInstance;
	public static CashItemLocalData Instance
	{
		get
		{
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("CashItemLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<CashItemLocalData>();
				}

				if(_myInstance == null)
				{
					_myInstance = FindObjectOfType(typeof(CashItemLocalData)) as CashItemLocalData;
				}
			}

			return _myInstance;
		}
	}

	private Dictionary<string, CashItemData> _dataSet = new Dictionary<string, CashItemData>();

	public string[] getGold;
	public string[] getSilver;

	private void Awake()
	{
		if(_myInstance == null)
		{
			_myInstance = this;
		}

		AssignDataSet();
	}

	/// <summary>
	/// Each pack is keyed, and named, by the getGold or getSilver name at its itemID. The id must lie
	/// inside that array and each name must be unique, or Add throws.
	/// </summary>
	public void AssignDataSet()
	{
		_dataSet.Clear();

		foreach(CashItem cashItem in this.transform.GetComponentsInChildren<CashItem>())
		{
			if(cashItem != null)
			{
				cashItem.data.itemLocalDataName = GetNames(cashItem.data.itemType)[cashItem.data.itemID];
				_dataSet.Add(cashItem.data.itemLocalDataName, cashItem.data);
			}
		}
	}

	private string[] GetNames(CashItemType itemType)
	{
		return itemType == CashItemType.GetSilver ? getSilver : getGold;
	}

	/// <summary>
	/// An id outside the type's name array throws rather than returning null.
	/// </summary>
	public CashItemData GetLocalData(CashItemType itemType, int id)
	{
		if(_dataSet == null) return null;

		CashItemData data = null;
		_dataSet.TryGetValue(GetNames(itemType)[id], out data);
		return data;
	}

	public CashItemData GetLocalData(string iName)
	{
		if(_dataSet == null) return null;

		CashItemData data = null;
		_dataSet.TryGetValue(iName, out data);
		return data;
	}

	/// <summary>
	/// The pack sold under an App Store product id, or null.
	/// </summary>
	public CashItemData GetItemFromProductID(string productID)
	{
		return FindProduct(productID, StringComparison.Ordinal);
	}

	/// <summary>
	/// The pack sold under a Google Play product id, or null. Case is ignored, since Google Play is
	/// asked for the lower-case id.
	/// </summary>
	public CashItemData GetItemFromProductIDAndroid(string productID)
	{
		return FindProduct(productID, StringComparison.OrdinalIgnoreCase);
	}

	private CashItemData FindProduct(string productID, StringComparison comparison)
	{
		if(string.IsNullOrEmpty(productID)) return null;

		foreach(CashItemData data in _dataSet.Values)
		{
			if(string.Equals(data.productID, productID, comparison)) return data;
		}
		return null;
	}

	/// <summary>
	/// The lower-case product ids of the gold packs, in getGold order, for GoogleIAB.queryInventory.
	/// </summary>
	public string[] GetAllInAppCodeAndroid()
	{
		List<string> productIDs = new List<string>();
		for(int i = 0; i < getGold.Length; i++)
		{
			CashItemData data = GetLocalData(CashItemType.GetGold, i);
			if(data != null && !string.IsNullOrEmpty(data.productID))
			{
				productIDs.Add(data.productID.ToLower());
			}
		}
		return productIDs.ToArray();
	}
}
