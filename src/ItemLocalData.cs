/*
 * Holds item definitions as Item components placed under an ItemLocalData object, and looks them
 * up by name or by type and numeric ID. ItemLocalData finds itself through a tag or type search.
 * On Awake it indexes each child Item's data under the name found in the food or potion array at
 * that item's ID. ItemSet stores only the type and ID and fetches the matching ItemData lazily
 * through that index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Item : MonoBehaviour
{
	public ItemData data;
}

[Serializable]
public class ItemData
{
	public UIAtlas iconAtlas;
	public string spriteName;
	public ItemType itemType;
	[HideInInspector] public string itemTypeEnumName;
	public int itemID;
	[HideInInspector] public string itemLocalDataName;

	public string showName;
	public int buyPriceSilver;
	public int buyPriceGold;
	public int sellPrice;
	public FoodType foodType;
	public int staminaUpWhenOK;
	public int staminaUpWhenLike;
	public int health;
	public int satiety;
	public bool isPartTimeAndExtraUp;
	public ItemSize trainingSize;
	public int itemDurationHour;
	public bool isRandomLearnNewMove;
	public bool isRename;
	public bool isChangeGender;
	public bool isChangeAge;
	public int changeAgeNumber;
	public bool isRestoreStamina;
	public string description;
	public List<GameObject> effectWhenUse;
}

[Serializable]
public class ItemSet
{
	public ItemType itemType;
	[HideInInspector] public string itemTypeEnumName;
	public int itemID;
	[HideInInspector] public string itemLocalDataName;

	private ItemData _data;
	public ItemData data
	{
		get
		{
			// A null lookup result is not cached, so the lookup repeats on every access until the
			// index returns data.
			if(_data == null)
			{
				if(ItemLocalData.Instance == null) 
				{
					return null;
				}
				else
				{
					// Load Data
					_data = ItemLocalData.Instance.GetLocalData(itemType, itemID);
				}
			}
			
			return _data;
		}
	}

	/// <summary>
	/// Copies only the identifying fields. The target keeps whatever data it had already cached.
	/// </summary>
	public void CopyTo(ItemSet set)
	{
		set.itemType 			= itemType;
		set.itemTypeEnumName 	= itemTypeEnumName;
		set.itemID 				= itemID;
		set.itemLocalDataName 	= itemLocalDataName;
	}
}

public class ItemLocalData : MonoBehaviour 
{
	private static ItemLocalData _myInstance;
	public static ItemLocalData Instance
	{
		get
		{
			// Tries the object tagged ItemLocalData first, then any ItemLocalData in the scene.
			// The result stays null if neither exists.
			if(_myInstance == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag("ItemLocalData");
				if(obj != null)
				{
					_myInstance = obj.GetComponent<ItemLocalData>();

				}

				if(_myInstance == null)
				{
					_myInstance = FindObjectOfType(typeof(ItemLocalData)) as ItemLocalData;
				}
			}

			return _myInstance;	
		}
	}
	
	private Dictionary<string, ItemData> _dataSet = new Dictionary<string, ItemData>();
	
	public string[] food;
	public string[] potion;
	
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
		
		// GetComponentsInChildren includes this object and skips inactive children, so an item on
		// a disabled child is not indexed.
		foreach(Item itemData in this.transform.GetComponentsInChildren<Item>())
		{
			if(itemData != null)
			{
				// The key is the name at the item's ID in food or potion. An ID past the array's
				// end throws IndexOutOfRangeException, and two items with the same name make
				// Dictionary.Add throw ArgumentException.
				switch(itemData.data.itemType)
				{
				case ItemType.Food:
					_dataSet.Add(food[itemData.data.itemID], itemData.data);
					break;
				case ItemType.Potion:
					_dataSet.Add(potion[itemData.data.itemID], itemData.data);
					break;
				default:
					_dataSet.Add(food[itemData.data.itemID], itemData.data);
					break;
				}
			}
		}
	}
	
	public ItemData GetLocalData(ItemType itemType, int id)
	{
		if(_dataSet == null) return null;
		
		ItemData itemData = null;
		
		// Every type other than Potion resolves through the food array, matching how AssignDataSet
		// keyed it.
		string[] currentArray = food;
		switch(itemType)
		{
		case ItemType.Food:
			currentArray = food;
			break;
		case ItemType.Potion:
			currentArray = potion;
			break;
		}
		
		_dataSet.TryGetValue(currentArray[id], out itemData);
		
		return itemData;
	}
	
	public ItemData GetLocalData(string iName)
	{
		if(_dataSet == null) return null;
		
		ItemData itemData = null;
		
		_dataSet.TryGetValue(iName, out itemData);
		
		return itemData;
	}
}
