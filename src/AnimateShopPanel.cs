/*
 * Runs a shop panel built on NGUI with four scrollable grids: foods for sale, potions for sale,
 * the player's food and the player's items. Start fills the grids from the player's inventory and
 * from the ItemLocalData catalogue lists, then deactivates the panel so each later activation goes
 * through OnEnable. Each grid's UICenterOnChild calls a handler when a button settles in the
 * middle, and that handler stores the button and its ItemData in shared fields. showConfirmPanel
 * and OnSliderChange read those fields, with isBuying and isFood, to work out quantity and price.
 * updateInventSlot keeps the player grids in step with inventory changes by finding buttons
 * through the same names Start gives them.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The single scene instance is published through the static Instance field so other scripts can
/// reach this panel.
/// </summary>
public class AnimateShopPanel : MonoBehaviour {

	/// <summary>
	/// Each of these four transforms carries a UIGrid and a UICenterOnChild. Its parent GameObject
	/// is the page that is switched active to show that grid, and the code tests that parent's
	/// activeSelf to find out which grid is on screen.
	/// </summary>
	public Transform shopFoodGirdParent;
	public Transform shopItemGirdParent;
	public Transform shopFoodPlayerGridParent;
	public Transform shopItemPlayerGridParent;
	
	public GameObject shopFoodButton;
	public GameObject shopItemButton;
    public GameObject shopBuyButton;
    public GameObject shopSellButton;
	public GameObject confirmPanel;
	public UILabel confirmMsgLabel;
	public UILabel confirmButtonLabel;
	
	public UILabel shopAmountLabel;
	public UILabel shopPriceLabel;
	public UISprite shopPriceSprite;
	
	public UISlider shopAmountSlider;
	
	public GameObject showInfoBalloonPanel;
	public UILabel showInfoBalloonLabel;
	
	/// <summary>
	/// These are fetched in Start from the four grid parents. Their onFinished callbacks are the
	/// only code here that sets itemButtonReference and currentItemData.
	/// </summary>
	public UICenterOnChild centerOnChildFood { get; set; }
	public UICenterOnChild centerOnChildItem { get; set; }
	public UICenterOnChild centerOnChildPlayerFood { get; set; }
	public UICenterOnChild centerOnChildPlayerItem { get; set; }

	public GameObject itemButtonPrefab;
	
	/// <summary>
	/// isBuying true means the shop grids and buy prices apply, and false means the player grids
	/// and sellPrice. isFood chooses between the food and item inventory lists. OnEnable resets
	/// both to true.
	/// </summary>
	public bool isBuying { get; set; }
	public bool isFood { get; set; }
	public ItemButtonReference itemButtonReference { get; set; }
	/// <summary>
	/// This is the quantity OnSliderChange settles on after clamping to the 99 stack limit or to
	/// the owned count. The shopAmountLabel shows it.
	/// </summary>
	public int itemAmount { get; set; }
	/// <summary>
	/// OnSliderChange dereferences this, so a grid must have finished centering at least once
	/// before the slider or the confirm panel is used.
	/// </summary>
	public ItemData currentItemData;
	
	private PlayerData playerData;
	
	/// <summary>
	/// Awake assigns this, so it is already set before any Start in the scene runs.
	/// </summary>
	public static AnimateShopPanel Instance;
	
	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// On first activation Unity runs OnEnable before Start, so that first OnEnable pass sees empty
	/// grids. The deactivation at the end of Start means the next activation runs OnEnable again,
	/// this time with populated grids.
	/// </summary>
	void Start () {
		isBuying = true;
		isFood = true;

		centerOnChildFood = shopFoodGirdParent.GetComponent<UICenterOnChild>();
		centerOnChildPlayerFood = shopFoodPlayerGridParent.GetComponent<UICenterOnChild>();
		centerOnChildItem = shopItemGirdParent.GetComponent<UICenterOnChild>();
		centerOnChildPlayerItem = shopItemPlayerGridParent.GetComponent<UICenterOnChild>();
		
		centerOnChildFood.onFinished = this.FinishCenterFood;
		centerOnChildItem.onFinished = this.FinishCenterItem;
		centerOnChildPlayerFood.onFinished = this.FinishCenterPlayerFood;
		centerOnChildPlayerItem.onFinished = this.FinishCenterPlayerItem;

		// This caches the reference once. If PlayerLocalData later swaps in a different data
		// object, this panel keeps reading the old one.
		playerData = PlayerLocalData.Instance.data;

		//init shop
		for(int i = 0; i < playerData.inventoryData.item.Count; i++){
				// Each entry in the player's item inventory becomes one button showing its owned
				// amount, with no price.
				ItemData itemData = ItemLocalData.Instance.GetLocalData(playerData.inventoryData.item[i].targetID);

				GameObject itemButton = (GameObject) Instantiate(itemButtonPrefab);
				string objectName = itemData.itemLocalDataName;
				// The prefix is chosen from the lowercased showName, and the tests run in order. A
				// name with "energy" gets A_ even if it also contains "medicine". Names with
				// "starry" or "galactic" get C_, those with "medicine" get D_, and anything else
				// gets B_. Example: an item whose showName contains "Energy" and whose local name
				// is X becomes "A_X".
				if(itemData.showName.ToLower().Contains("energy")){
					objectName = "A_" + objectName;
				}
				else if(itemData.showName.ToLower().Contains("starry") || itemData.showName.ToLower().Contains("galactic")){
					objectName = "C_" + objectName;
				}
				else if(itemData.showName.ToLower().Contains("medicine")){
					objectName = "D_" + objectName;
				}
				else{
					objectName = "B_" + objectName;
				}
				// The local name stays inside the button name, and updateInventSlot relies on that
				// to find the button by substring.
				itemButton.name = objectName;
				itemButton.transform.parent = shopItemPlayerGridParent;
				itemButton.transform.localScale = Vector3.one;
				itemButton.transform.localPosition = Vector3.zero;

				ItemButtonReference itemButtonRef = itemButton.GetComponent<ItemButtonReference>();
				itemButtonRef.itemID = playerData.inventoryData.item[i].targetID;
				itemButtonRef.itemAmount = playerData.inventoryData.item[i].amount;
				itemButtonRef.itemIconSprite.atlas = itemData.iconAtlas;
				itemButtonRef.itemIconSprite.spriteName = itemData.spriteName;
				itemButtonRef.itemIconSprite.MakePixelPerfect();
				itemButtonRef.itemAmountLabel.text = itemButtonRef.itemAmount.ToString();
				itemButtonRef.itemNameLabel.text = itemData.showName;
				// Owned goods show their amount instead of a price, so the price panel is hidden.
				NGUITools.SetActiveSelf(itemButtonRef.pricePanel, false);
		}
		
		// The grid is repositioned once, after every child has been parented.
		shopItemPlayerGridParent.GetComponent<UIGrid>().Reposition();


		//alright, this is for food	
		for(int i = 0; i < playerData.inventoryData.food.Count; i++){
				ItemData itemData = ItemLocalData.Instance.GetLocalData(playerData.inventoryData.food[i].targetID);
				GameObject foodButton = (GameObject) Instantiate(itemButtonPrefab);
					// Food buttons are named after showName, not the local name. The entries whose
					// local name contains FD0001 or FD0056 get a "00" or "01" prefix.
					if(itemData.itemLocalDataName.Contains("FD0001")){
						foodButton.name = "00" + itemData.showName;
					}
					else if(itemData.itemLocalDataName.Contains("FD0056")){
						foodButton.name = "01" + itemData.showName;
					}
					else{
						foodButton.name = itemData.showName;
					}
					
					// Every " S", " M" or " L" in the name is replaced by " 00", " 01" or " 02".
					// Example: "Apple M" becomes "Apple 01". updateInventSlot repeats these same
					// rewrites to rebuild the name it searches for.
					if(foodButton.name.Contains(" S")){
						foodButton.name = foodButton.name.Replace(" S", " 00");
					}
					if(foodButton.name.Contains(" M")){
						foodButton.name = foodButton.name.Replace(" M", " 01");
					}
					if(foodButton.name.Contains(" L")){
						foodButton.name = foodButton.name.Replace(" L", " 02");
					}
					
				foodButton.transform.parent = shopFoodPlayerGridParent;
				foodButton.transform.localScale = Vector3.one;
				foodButton.transform.localPosition = Vector3.zero;

				ItemButtonReference itemButtonRef = foodButton.GetComponent<ItemButtonReference>();
				itemButtonRef.itemID = playerData.inventoryData.food[i].targetID;
				itemButtonRef.itemAmount = playerData.inventoryData.food[i].amount;
				itemButtonRef.itemIconSprite.atlas = itemData.iconAtlas;
				itemButtonRef.itemIconSprite.spriteName = itemData.spriteName;
				itemButtonRef.itemIconSprite.MakePixelPerfect();
				itemButtonRef.itemAmountLabel.text = itemButtonRef.itemAmount.ToString();
				itemButtonRef.itemNameLabel.text = itemData.showName;
				NGUITools.SetActiveSelf(itemButtonRef.pricePanel, false);
		}
			
		shopFoodPlayerGridParent.GetComponent<UIGrid>().Reposition();
		
		
		//EnergyPotion, MedicinePotion, StarryCrystalPotion
		for(int i = 0; i < ItemLocalData.Instance.potion.Length; i++){
			ItemData itemData = ItemLocalData.Instance.GetLocalData(ItemLocalData.Instance.potion[i]);
			
			GameObject itemButton = (GameObject) Instantiate(itemButtonPrefab);
			string objectName = itemData.itemLocalDataName;
			
			if(itemData.showName.ToLower().Contains("energy")){
				objectName = "A_" + objectName;
			}
			else if(itemData.showName.ToLower().Contains("starry") || itemData.showName.ToLower().Contains("galactic")){
				objectName = "C_" + objectName;
			}
			else if(itemData.showName.ToLower().Contains("medicine")){
				objectName = "D_" + objectName;
			}
			else{
				objectName = "B_" + objectName;
			}
			itemButton.name = objectName;
			
			itemButton.transform.parent = shopItemGirdParent;
			itemButton.transform.localScale = Vector3.one;
			itemButton.transform.localPosition = Vector3.zero;
			
			ItemButtonReference itemButtonRef = itemButton.GetComponent<ItemButtonReference>();
			itemButtonRef.itemID = itemData.itemLocalDataName;
			itemButtonRef.itemMultiplySignal.text = string.Empty;
			itemButtonRef.itemAmount = 1;
			itemButtonRef.itemIconSprite.atlas = itemData.iconAtlas;
			itemButtonRef.itemIconSprite.spriteName = itemData.spriteName;
			itemButtonRef.itemIconSprite.MakePixelPerfect();
			itemButtonRef.itemAmountLabel.text = string.Empty;
			itemButtonRef.itemNameLabel.text = itemData.showName;
				NGUITools.SetActiveSelf(itemButtonRef.pricePanel, true);
				// Gold is written first and silver second. An item with both prices above zero
				// therefore ends up showing the silver price and coin.
				if(itemData.buyPriceGold > 0){
					itemButtonRef.itemPriceTypeSprite.spriteName = "G Coin";
					itemButtonRef.itemPriceLabel.text = string.Format("{0:n0}", itemData.buyPriceGold);
				}
				if(itemData.buyPriceSilver > 0){
					itemButtonRef.itemPriceTypeSprite.spriteName = "S Coin";
					itemButtonRef.itemPriceLabel.text = string.Format("{0:n0}", itemData.buyPriceSilver);
				}
		}
		shopItemGirdParent.GetComponent<UIGrid>().Reposition();


		// The shop's food catalogue, named the same way as the player's food so the same entry
		// yields the same button name in both grids.
		for(int i = 0; i < ItemLocalData.Instance.food.Length; i++){
			ItemData itemData = ItemLocalData.Instance.GetLocalData(ItemLocalData.Instance.food[i]);
				
			GameObject foodButton = (GameObject) Instantiate(itemButtonPrefab);

					if(itemData.itemLocalDataName.Contains("FD0001")){
						foodButton.name = "00" + itemData.showName;
					}
					else if(itemData.itemLocalDataName.Contains("FD0056")){
						foodButton.name = "01" + itemData.showName;
					}
					else{
						foodButton.name = itemData.showName;
					}
					
					if(foodButton.name.Contains(" S")){
						foodButton.name = foodButton.name.Replace(" S", " 00");
					}
					if(foodButton.name.Contains(" M")){
						foodButton.name = foodButton.name.Replace(" M", " 01");
					}
					if(foodButton.name.Contains(" L")){
						foodButton.name = foodButton.name.Replace(" L", " 02");
					}

			foodButton.transform.parent = shopFoodGirdParent;
			foodButton.transform.localScale = Vector3.one;
			foodButton.transform.localPosition = Vector3.zero;

			ItemButtonReference itemButtonRef = foodButton.GetComponent<ItemButtonReference>();
			itemButtonRef.itemID = itemData.itemLocalDataName;
			itemButtonRef.itemMultiplySignal.text = string.Empty;
			itemButtonRef.itemAmount = 1;
			itemButtonRef.itemIconSprite.atlas = itemData.iconAtlas;
			itemButtonRef.itemIconSprite.spriteName = itemData.spriteName;
			itemButtonRef.itemIconSprite.MakePixelPerfect();
			itemButtonRef.itemAmountLabel.text = string.Empty;
			itemButtonRef.itemNameLabel.text = itemData.showName;
				NGUITools.SetActiveSelf(itemButtonRef.pricePanel, true);
				if(itemData.buyPriceGold > 0){
					itemButtonRef.itemPriceTypeSprite.spriteName = "G Coin";
					itemButtonRef.itemPriceLabel.text = string.Format("{0:n0}", itemData.buyPriceGold);
				}
				if(itemData.buyPriceSilver > 0){
					itemButtonRef.itemPriceTypeSprite.spriteName = "S Coin";
					itemButtonRef.itemPriceLabel.text = string.Format("{0:n0}", itemData.buyPriceSilver);
				}
		}
		shopFoodGirdParent.GetComponent<UIGrid>().Reposition();
		
		// Only the shop-food page stays active, so the panel opens on buying food.
		NGUITools.SetActiveSelf(shopItemGirdParent.parent.gameObject, false);
		NGUITools.SetActiveSelf(shopItemPlayerGridParent.parent.gameObject, false);
		NGUITools.SetActiveSelf(shopFoodPlayerGridParent.parent.gameObject, false);
		
		centerOnChildFood.Recenter();
		
		// The panel starts hidden. Showing it later triggers OnEnable, which repositions the grids
		// that are filled by then.
		NGUITools.SetActiveSelf(this.gameObject, false);
	}
	
	void OnEnable(){
		// All four pages are switched on while every grid is repositioned. Three are switched off
		// again afterwards, leaving the shop-food page as the view shown on each opening.
		NGUITools.SetActiveSelf(shopFoodGirdParent.parent.gameObject, true);
		NGUITools.SetActiveSelf(shopFoodPlayerGridParent.parent.gameObject, true);
		NGUITools.SetActiveSelf(shopItemGirdParent.parent.gameObject, true);
		NGUITools.SetActiveSelf(shopItemPlayerGridParent.parent.gameObject, true);
		
		
		shopFoodPlayerGridParent.GetComponent<UIGrid>().Reposition();
		shopFoodGirdParent.GetComponent<UIGrid>().Reposition();
		shopItemPlayerGridParent.GetComponent<UIGrid>().Reposition();
		shopItemGirdParent.GetComponent<UIGrid>().Reposition();
		
		NGUITools.SetActiveSelf(shopItemGirdParent.parent.gameObject, false);
		NGUITools.SetActiveSelf(shopItemPlayerGridParent.parent.gameObject, false);
		NGUITools.SetActiveSelf(shopFoodPlayerGridParent.parent.gameObject, false);
		
		// The tab and mode buttons are recoloured to match the isBuying = true and isFood = true
		// state set below. The food tab is highlighted (background alpha 160/255, opaque label)
		// and the item tab is dimmed (alpha 89/255, label alpha 92/255).
		foreach(UIWidget uiWidget in shopFoodButton.GetComponentsInChildren<UIWidget>()){
			if(uiWidget.name.Contains("Background")){
				uiWidget.color = new Color(109/255f, 125/255f, 143/255f, 160/255f);
			}
			if(uiWidget.name.Contains("Label")){
				uiWidget.color = new Color(1, 1, 1, 1);
			}
		}
		foreach(UIWidget uiWidget in shopItemButton.GetComponentsInChildren<UIWidget>()){
			if(uiWidget.name.Contains("Background")){
				uiWidget.color = new Color(109/255f, 125/255f, 143/255f, 89/255f);
			}
			if(uiWidget.name.Contains("Label")){
				uiWidget.color = new Color(1, 1, 1, 92/255f);
			}
		}
        // Buy is shown active with an opaque blue background and a visible stroke. Sell is shown
        // grey with its stroke fully transparent.
        foreach(UISprite uiWidget in shopBuyButton.GetComponentsInChildren<UISprite>()){
			if(uiWidget.name.Contains("Background")){
				uiWidget.color = new Color(0/255f, 150/255f, 180/255f, 255/255f);
			}
			if(uiWidget.name.Contains("stroke")){
				uiWidget.color = new Color(1, 1, 1, 255/255f);
			}
		}
		foreach(UISprite uiWidget in shopSellButton.GetComponentsInChildren<UISprite>()){
			if(uiWidget.name.Contains("Background")){
				uiWidget.color = new Color(0.5f, 0.5f, 0.5f, 255/255f);
			}
			if(uiWidget.name.Contains("stroke")){
				uiWidget.color = new Color(1, 1, 1, 0);
			}
		}
		
		
		shopFoodGirdParent.GetComponent<UICenterOnChild>().Recenter();
		
		isBuying = true;
		isFood = true;
	}


	/// <summary>
	/// This is a coroutine, so callers must start it with StartCoroutine. amount is the new total
	/// the player holds: above zero it overwrites the button's label, and zero or less removes the
	/// button. If no button matches and amount is positive, a new button is created.
	/// </summary>
	public IEnumerator updateInventSlot(bool isCurrentFood, ItemData itemData, int amount) {
		if(isCurrentFood == true){
			string buttonName = itemData.showName;
				bool isFound = false;
				
				// This rebuilds the button name Start gives food so the search below can match it
				// by substring.
				if(itemData.itemLocalDataName.Contains("FD0001")){
					buttonName = "00" + itemData.showName;
				}
				if(itemData.itemLocalDataName.Contains("FD0056")){
					buttonName = "01" + itemData.showName;
				}

				if(buttonName.Contains(" S")){
					buttonName = buttonName.Replace(" S", " 00");
				}
				if(buttonName.Contains(" M")){
					buttonName = buttonName.Replace(" M", " 01");
				}
				if(buttonName.Contains(" L")){
					buttonName = buttonName.Replace(" L", " 02");
				}
				
				// The first player-food button whose name contains the rebuilt name is taken, and
				// the loop stops there.
				foreach(ItemButtonReference itemButtonRef in shopFoodPlayerGridParent.GetComponentsInChildren<ItemButtonReference>()){
					if(itemButtonRef.name.Contains(buttonName)){
						if(amount > 0){
							itemButtonRef.itemAmountLabel.text = amount.ToString();
						}else{
							Destroy(itemButtonRef.gameObject);
						}
						isFound = true;
						break;
					}
				}
				
				// Destroy only takes effect at the end of the frame. Waiting one frame lets
				// Reposition close the gap left by a removed button.
				yield return null;
				
				shopFoodPlayerGridParent.GetComponent<UIGrid>().Reposition();
				// A food the player did not own before gets a fresh button built exactly like
				// Start's. The grid is then repositioned a second time to place it.
				if(!isFound && amount > 0){
					GameObject foodButton = (GameObject) Instantiate(itemButtonPrefab);
					if(itemData.itemLocalDataName.Contains("FD0001")){
						foodButton.name = "00" + itemData.showName;
					}
					else if(itemData.itemLocalDataName.Contains("FD0056")){
						foodButton.name = "01" + itemData.showName;
					}
					else{
						foodButton.name = itemData.showName;
					}
					
					if(foodButton.name.Contains(" S")){
						foodButton.name = foodButton.name.Replace(" S", " 00");
					}
					if(foodButton.name.Contains(" M")){
						foodButton.name = foodButton.name.Replace(" M", " 01");
					}
					if(foodButton.name.Contains(" L")){
						foodButton.name = foodButton.name.Replace(" L", " 02");
					}
					
					foodButton.transform.parent = shopFoodPlayerGridParent;
					foodButton.transform.localScale = Vector3.one;
					foodButton.transform.localPosition = Vector3.zero;

					ItemButtonReference itemButtonRef = foodButton.GetComponent<ItemButtonReference>();
					itemButtonRef.itemID = itemData.itemLocalDataName;
					itemButtonRef.itemAmount = amount;
					itemButtonRef.itemIconSprite.atlas = itemData.iconAtlas;
					itemButtonRef.itemIconSprite.spriteName = itemData.spriteName;
					itemButtonRef.itemIconSprite.MakePixelPerfect();
					itemButtonRef.itemAmountLabel.text = itemButtonRef.itemAmount.ToString();
					itemButtonRef.itemNameLabel.text = itemData.showName;
					NGUITools.SetActiveSelf(itemButtonRef.pricePanel, false);
					
					shopFoodPlayerGridParent.GetComponent<UIGrid>().Reposition();
				}
		}
		else{
			// Item buttons are matched on the local name alone, which is contained in names like
			// "A_" plus the local name whatever prefix was added.
			string buttonName = itemData.itemLocalDataName;
				bool isFound = false;
				
				foreach(ItemButtonReference itemButtonRef in shopItemPlayerGridParent.GetComponentsInChildren<ItemButtonReference>()){
					if(itemButtonRef.name.Contains(buttonName)){
						if(amount > 0){
							itemButtonRef.itemAmountLabel.text = amount.ToString();
						}else{
							Destroy(itemButtonRef.gameObject);
						}
						isFound = true;
						break;
					}
				}
				
				yield return null;
				
				shopItemPlayerGridParent.GetComponent<UIGrid>().Reposition();
				// New item buttons get the same prefix rules as in Start, so later lookups still
				// find them.
				if(!isFound && amount > 0){
					GameObject itemButton = (GameObject) Instantiate(itemButtonPrefab);
					string objectName = itemData.itemLocalDataName;
					if(itemData.showName.ToLower().Contains("energy")){
						objectName = "A_" + objectName;
					}
					else if(itemData.showName.ToLower().Contains("starry") || itemData.showName.ToLower().Contains("galactic")){
						objectName = "C_" + objectName;
					}
					else if(itemData.showName.ToLower().Contains("medicine")){
						objectName = "D_" + objectName;
					}
					else{
						objectName = "B_" + objectName;
					}
					itemButton.name = objectName;
					
					itemButton.transform.parent = shopItemPlayerGridParent;
					itemButton.transform.localScale = Vector3.one;
					itemButton.transform.localPosition = Vector3.zero;

					ItemButtonReference itemButtonRef = itemButton.GetComponent<ItemButtonReference>();
					itemButtonRef.itemID = itemData.itemLocalDataName;
					itemButtonRef.itemAmount = amount;
					itemButtonRef.itemIconSprite.atlas = itemData.iconAtlas;
					itemButtonRef.itemIconSprite.spriteName = itemData.spriteName;
					itemButtonRef.itemIconSprite.MakePixelPerfect();
					itemButtonRef.itemAmountLabel.text = itemButtonRef.itemAmount.ToString();
					itemButtonRef.itemNameLabel.text = itemData.showName;
					NGUITools.SetActiveSelf(itemButtonRef.pricePanel, false);
						
					shopItemPlayerGridParent.GetComponent<UIGrid>().Reposition();
				}		
		}
	}


	/// <summary>
	/// If centering ends with nothing in the middle, the shared fields keep their previous values.
	/// In every case FarmReference's allScreenWall is deactivated once centering finishes.
	/// </summary>
	private void FinishCenterFood(){
		if(centerOnChildFood.centeredObject != null){
			itemButtonReference = centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>();
			currentItemData = ItemLocalData.Instance.GetLocalData(itemButtonReference.itemID);
			this.StartCoroutine(showInfoBalloon());			
		}
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	/// <summary>
	/// Same as the food handler, but it reads the shop item grid.
	/// </summary>
	private void FinishCenterItem(){
		if(centerOnChildItem.centeredObject != null){
			itemButtonReference = centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>();
			currentItemData = ItemLocalData.Instance.GetLocalData(itemButtonReference.itemID);
			this.StartCoroutine(showInfoBalloon());			
		}
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	/// <summary>
	/// Same pattern for the player's food grid. The stored itemID here is the inventory targetID.
	/// </summary>
	private void FinishCenterPlayerFood(){
		if(centerOnChildPlayerFood.centeredObject != null){
			itemButtonReference = centerOnChildPlayerFood.centeredObject.GetComponent<ItemButtonReference>();
			currentItemData = ItemLocalData.Instance.GetLocalData(itemButtonReference.itemID);
			this.StartCoroutine(showInfoBalloon());			
		}
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}

	/// <summary>
	/// Same pattern for the player's item grid.
	/// </summary>
	private void FinishCenterPlayerItem(){
		if(centerOnChildPlayerItem.centeredObject != null){
			itemButtonReference = centerOnChildPlayerItem.centeredObject.GetComponent<ItemButtonReference>();
			currentItemData = ItemLocalData.Instance.GetLocalData(itemButtonReference.itemID);
			this.StartCoroutine(showInfoBalloon());			
		}
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}

	/// <summary>
	/// The slider position maps to a step quantity. Zero or below gives 1, and positions within 0.1
	/// of 0.2, 0.4, 0.6 and 0.8 give 5, 10, 15 and 20, tested in that order. Anything left over
	/// gives 25 when buying or 99 when selling.
	/// </summary>
	public void OnSliderChange(){
		int amount = 0;
		float val = shopAmountSlider.value;
		
		if(val <= 0){
			amount = 1;
		}else if(Mathf.Abs(val - 0.2f) <= 0.1f){
			amount = 5;
		}else if(Mathf.Abs(val - 0.4f) <= 0.1f){
			amount = 10;
		}else if(Mathf.Abs(val - 0.6f) <= 0.1f){
			amount = 15;
		}else if(Mathf.Abs(val - 0.8f) <= 0.1f){
			amount = 20;
		}else{
			if(isBuying){
				amount = 25;
			}else{
				amount = 99;
			}
		}
		
		if(isBuying){
			int inventIndex = 0;
			
			if(isFood){
					// The owned stack is found by substring match on targetID. FindIndex returns
					// -1 when the player has none.
					inventIndex = playerData.inventoryData.food.FindIndex(x => x.targetID.Contains(currentItemData.itemLocalDataName) == true);
			}else{
					inventIndex = playerData.inventoryData.item.FindIndex(x => x.targetID.Contains(currentItemData.itemLocalDataName) == true);
			}
			
			// When the player owns none, the whole step is used. The price is step × unit price,
			// taking silver ahead of gold.
			if(inventIndex == -1){
				itemAmount = amount;
				if(currentItemData.buyPriceSilver > 0){
					shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.buyPriceSilver);
				}
				else if(currentItemData.buyPriceGold > 0){
					shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.buyPriceGold);
				}
			}else{
					if(isFood){
						// Buying is capped so the stack never goes above 99. Example: the player
						// owns 90 and the step is 25, so 99 - 90 = 9 < 25, itemAmount becomes 9
						// and the price is 9 × unit price.
						if(99 - playerData.inventoryData.food[inventIndex].amount < amount){
							itemAmount = 99 - playerData.inventoryData.food[inventIndex].amount;
							if(currentItemData.buyPriceSilver > 0){
								shopPriceLabel.text = string.Format("{0:n0}", (99 - playerData.inventoryData.food[inventIndex].amount) * currentItemData.buyPriceSilver);
							}
							else if(currentItemData.buyPriceGold > 0){
								shopPriceLabel.text = string.Format("{0:n0}", (99 - playerData.inventoryData.food[inventIndex].amount) * currentItemData.buyPriceGold);
							}
						}else{
							itemAmount = amount;
							if(currentItemData.buyPriceSilver > 0){
								shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.buyPriceSilver);
							}
							else if(currentItemData.buyPriceGold > 0){
								shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.buyPriceGold);
							}
						}
					}else{
						// The same 99 cap applies to the item inventory.
						if(99 - playerData.inventoryData.item[inventIndex].amount < amount){
							itemAmount = 99 - playerData.inventoryData.item[inventIndex].amount;
							if(currentItemData.buyPriceSilver > 0){
								shopPriceLabel.text = string.Format("{0:n0}", (99 - playerData.inventoryData.item[inventIndex].amount) * currentItemData.buyPriceSilver);
							}
							else if(currentItemData.buyPriceGold > 0){
								shopPriceLabel.text = string.Format("{0:n0}", (99 - playerData.inventoryData.item[inventIndex].amount) * currentItemData.buyPriceGold);
							}
						}else{
							itemAmount = amount;
							if(currentItemData.buyPriceSilver > 0){
								shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.buyPriceSilver);
							}
							else if(currentItemData.buyPriceGold > 0){
								shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.buyPriceGold);
							}
						}
					}
			}
		}else{
			
			// Selling is capped at what the player owns. Example: the player owns 7 and the step
			// is 10, so itemAmount becomes 7 and the price is 7 × sellPrice.
			int inventIndex = 0;
			
			if(isFood){
					inventIndex = playerData.inventoryData.food.FindIndex(x => x.targetID.Contains(currentItemData.itemLocalDataName) == true);
			}else{
					inventIndex = playerData.inventoryData.item.FindIndex(x => x.targetID.Contains(currentItemData.itemLocalDataName) == true);
			}
		
			// If the item is not in the inventory, itemAmount and the price label keep their
			// previous values.
			if(inventIndex != -1){
				if(isFood){
					if(playerData.inventoryData.food[inventIndex].amount < amount){
						itemAmount = playerData.inventoryData.food[inventIndex].amount;
						shopPriceLabel.text = string.Format("{0:n0}", playerData.inventoryData.food[inventIndex].amount * currentItemData.sellPrice);
					}else{
						itemAmount = amount;
						shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.sellPrice);
					}
				}else{
					if(playerData.inventoryData.item[inventIndex].amount < amount){
						itemAmount = playerData.inventoryData.item[inventIndex].amount;
						shopPriceLabel.text = string.Format("{0:n0}", playerData.inventoryData.item[inventIndex].amount * currentItemData.sellPrice);
					}else{
						itemAmount = amount;
						shopPriceLabel.text = string.Format("{0:n0}", amount * currentItemData.sellPrice);
					}
				}
			}
		}
		
		// The test uses the step, not itemAmount, so "x Max" appears only for the selling top step
		// of 99. Even then the clamped itemAmount may be smaller.
		if(amount < 99){
			shopAmountLabel.text = "x " + itemAmount;
		}else{
			shopAmountLabel.text = "x Max";
		}
		
		// Buy prices show the silver coin when there is a silver price, and the gold coin
		// otherwise. Sales always show the silver coin.
		if(isBuying){
			if(currentItemData.buyPriceSilver > 0){
				shopPriceSprite.spriteName = "S Coin";
			}else if(currentItemData.buyPriceGold > 0){
				shopPriceSprite.spriteName = "G Coin";
			}
		}else{
			shopPriceSprite.spriteName = "S Coin";
		}
	}
	
	/// <summary>
	/// This resets the quantity to 1 and fills the message from whichever grid's page is active. It
	/// expects that grid to have a centered object when called.
	/// </summary>
	public void showConfirmPanel(){
		NGUITools.SetActiveSelf(confirmPanel, true);
		//confirm message
		itemAmount = 1;
		shopAmountSlider.value = 0;
		shopAmountLabel.text = "x 1";
		
		ItemData currentObjectData = null;
		
		if(isBuying){
			if(shopFoodGirdParent.parent.gameObject.activeSelf){
				currentObjectData = ItemLocalData.Instance.GetLocalData(centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>().itemID);
				confirmMsgLabel.text = "How many " + currentObjectData.showName + " do you want to buy?";
				confirmButtonLabel.text = "Buy";
			}
			else{
				currentObjectData = ItemLocalData.Instance.GetLocalData(centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>().itemID);
				confirmMsgLabel.text = "How many " + currentObjectData.showName + " do you want to buy?";
				confirmButtonLabel.text = "Buy";
			}
		}else{
			if(shopFoodPlayerGridParent.parent.gameObject.activeSelf){
				currentObjectData = ItemLocalData.Instance.GetLocalData(centerOnChildPlayerFood.centeredObject.GetComponent<ItemButtonReference>().itemID);
				confirmMsgLabel.text = "How many " + currentObjectData.showName + " do you want to sell?";
				confirmButtonLabel.text = "Buy";
			}
			else{
				currentObjectData = ItemLocalData.Instance.GetLocalData(centerOnChildPlayerItem.centeredObject.GetComponent<ItemButtonReference>().itemID);
				confirmMsgLabel.text = "How many " + currentObjectData.showName + " do you want to sell?";
				confirmButtonLabel.text = "Buy";		
			}
		}
		
		// This sets a first guess from the unit buy price. OnSliderChange then overwrites it with
		// the computed total.
		if(currentObjectData.buyPriceSilver > 0){
			shopPriceLabel.text = currentObjectData.buyPriceSilver.ToString();
			shopPriceSprite.spriteName = "S Coin";
		}else if(currentObjectData.buyPriceGold > 0){
			shopPriceLabel.text = currentObjectData.buyPriceGold.ToString();
			shopPriceSprite.spriteName = "G Coin";
		}
		
		// With the slider at 0 this works out a quantity of 1 from currentItemData, which the
		// centering handlers set, not from currentObjectData.
		OnSliderChange();
		
		
		this.StartCoroutine(showInfoBalloon());
	}

	/// <summary>
	/// The label takes the description of each active page's centered button in turn. If several
	/// pages are active, the later checks overwrite the earlier ones. The balloon appears half a
	/// second later, and nothing here hides it again.
	/// </summary>
	public IEnumerator showInfoBalloon(){
		if(shopFoodGirdParent.parent.gameObject.activeSelf){
			if(centerOnChildFood.centeredObject != null){
				showInfoBalloonLabel.text = ItemLocalData.Instance.GetLocalData(centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>().itemID).description;
			}
		}
		
		if(shopItemGirdParent.parent.gameObject.activeSelf){
			if(centerOnChildItem.centeredObject != null){
				showInfoBalloonLabel.text = ItemLocalData.Instance.GetLocalData(centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>().itemID).description;
			}
		}
		
		if(shopFoodPlayerGridParent.parent.gameObject.activeSelf){
			if(centerOnChildPlayerFood.centeredObject != null){
				showInfoBalloonLabel.text = ItemLocalData.Instance.GetLocalData(centerOnChildPlayerFood.centeredObject.GetComponent<ItemButtonReference>().itemID).description;
			}
		}
		
		if(shopItemPlayerGridParent.parent.gameObject.activeSelf){
			if(centerOnChildPlayerItem.centeredObject != null){
				showInfoBalloonLabel.text = ItemLocalData.Instance.GetLocalData(centerOnChildPlayerItem.centeredObject.GetComponent<ItemButtonReference>().itemID).description;
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		NGUITools.SetActiveSelf(showInfoBalloonPanel, true);
	}
}
