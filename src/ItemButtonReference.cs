/*
 * Holds one item button's ID, amount and the NGUI labels and sprites that show its name, price and
 * sale details.
 */
using UnityEngine;

public class ItemButtonReference : MonoBehaviour {
	public string itemID;
	public int itemAmount;
	public UISprite itemIconSprite;
	public UILabel itemNameLabel;
	public UILabel itemAmountLabel;
	public UILabel itemMultiplySignal;
	public GameObject pricePanel;
	public UILabel itemPriceLabel;
	public UISprite itemPriceTypeSprite;
	public GameObject saleEventParent;
	public UILabel saleEventIncreaseAmountLabel;
}
