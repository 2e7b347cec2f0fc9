using UnityEngine;
using System;

[Serializable]
public class CashItemData
{
	public UIAtlas iconAtlas;
	public string spriteName;
	/// <summary>
	/// GetGold packs are bought with real money through the store; GetSilver packs exchange
	/// buyPriceGold gold for getPriceSilver silver.
	/// </summary>
	public CashItemType itemType;
	public int itemID;
	/// <summary>
	/// Set from CashItemLocalData's getGold or getSilver name at itemID; the shop buttons and the
	/// server requests name a pack by it.
	/// </summary>
	[HideInInspector] public string itemLocalDataName;

	public string showName;
	/// <summary>
	/// The store's product id (GetGold packs only). Google Play is asked for it in lower case.
	/// </summary>
	public string productID;
	public float buyPriceUSD;
	public int buyPriceGold;
	public int getPriceGold;
	public int getPriceSilver;
}
