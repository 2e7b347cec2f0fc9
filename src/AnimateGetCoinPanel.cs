/*
 * Builds and runs the gold and silver purchase screen. Start makes one button per getGold and
 * getSilver entry in two grids, marks sale multipliers, hooks the center-on-child callbacks that
 * record the centred button, then deactivates the panel and starts Google billing once. OnEnable
 * lays out the grids again, removes sale badges if the event has ended, restyles the two tab
 * buttons and recentres the gold grid. showConfirmPanel writes the price prompt. BuyCash sends the
 * purchase request through GoogleIAB with an encoded payload. UpdateEventLabel refreshes the
 * countdown text every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnimateGetCoinPanel : MonoBehaviour {
	
	public static AnimateGetCoinPanel Instance;

	/// <summary>
	/// Set by both finish callbacks, so it holds the button last centred in either grid.
	/// </summary>
	public ItemButtonReference itemButtonReference { get; set;}
	public UICenterOnChild centerOnChildGetGold { get; set; }
	public UICenterOnChild centerOnChildGetSilver { get; set; }
	
	public Transform getGoldGridParent;
	public Transform getSilverGridParent;

	public GameObject getGoldButton;
	public GameObject getSilverButton;
	
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	
	public GameObject buttonPrefab;

	public GameObject EventInfoObj;
	public UILabel EventNameLabel;
	public UILabel EventRemainingTimeLabel;
	public UILabel EventDescriptionLabel;

	/// <summary>
	/// Read in Start and cleared at most once in OnEnable. Nothing sets it back to true.
	/// </summary>
	private bool _isSaleEventActive;

	void Awake(){
		Instance = this;
	}
		
	void Start()
	{
		_isSaleEventActive = PlayerLocalData.Instance.data.CheckEventStillActive(0);

		float multiplyFactorGold = PlayerLocalData.Instance.data.saleEventData.multiplyFactorGetGold;
		float multiplyFactorSilver = PlayerLocalData.Instance.data.saleEventData.multiplyFactorGetSilver;

		centerOnChildGetGold = getGoldGridParent.GetComponent<UICenterOnChild>();
		centerOnChildGetSilver = getSilverGridParent.GetComponent<UICenterOnChild>();
		// The callbacks are hooked before the buttons exist. The first recentre happens only after
		// both grids are filled.
		centerOnChildGetGold.onFinished = FinishCenterGetGold;
		centerOnChildGetSilver.onFinished = FinishCenterGetSilver;

		if(PlayerLocalData.Instance.data.isNowSaleEvent)
		{
			NGUITools.SetActiveSelf(EventInfoObj, true);

			StartCoroutine(UpdateEventLabel());
		}
		else
		{
			NGUITools.SetActiveSelf(EventInfoObj, false);
		}

		// Each entry gets a button named by itemLocalDataName, which also becomes itemID.
		// itemAmount is always 1.
		for(int i =0; i<CashItemLocalData.Instance.getGold.Length;i++)
		{
			CashItemData tempData = CashItemLocalData.Instance.GetLocalData(CashItemType.GetGold, i);
			
			GameObject prefabButton = ((GameObject)GameObject.Instantiate(buttonPrefab));
			prefabButton.name = tempData.itemLocalDataName; 
			// The scale and position are reset after reparenting because reparenting keeps the
			// world transform.
			prefabButton.transform.parent = getGoldGridParent.transform;
			prefabButton.transform.localScale = Vector3.one;
			prefabButton.transform.localPosition = Vector3.zero;
			
			ItemButtonReference reference = prefabButton.GetComponent<ItemButtonReference>();
			reference.itemID = tempData.itemLocalDataName;
			reference.itemAmount = 1;

			reference.itemIconSprite.atlas = tempData.iconAtlas;
			reference.itemIconSprite.spriteName = tempData.spriteName;
			reference.itemIconSprite.MakePixelPerfect();

			//setting for sale event
			if(_isSaleEventActive)
			{
				if(multiplyFactorGold > 1)
				{
					NGUITools.SetActiveSelf(reference.saleEventParent, true);
					
					reference.saleEventIncreaseAmountLabel.text = multiplyFactorGold.ToString();
				}
				else
				{
					NGUITools.SetActiveSelf(reference.saleEventParent, false);
				}
			}
		}

		// Reposition runs once after all children are added, so the grid lays them out together.
		getGoldGridParent.GetComponent<UIGrid>().Reposition();
		
		for(int i =0; i<CashItemLocalData.Instance.getSilver.Length;i++)
		{
			CashItemData tempData = CashItemLocalData.Instance.GetLocalData(CashItemType.GetSilver, i);
			
			GameObject prefabButton = ((GameObject)GameObject.Instantiate(buttonPrefab));
			prefabButton.name = tempData.itemLocalDataName; 
			prefabButton.transform.parent = getSilverGridParent.transform;
			prefabButton.transform.localScale = Vector3.one;
			prefabButton.transform.localPosition = Vector3.zero;
			
			ItemButtonReference reference = prefabButton.GetComponent<ItemButtonReference>();
			reference.itemID = tempData.itemLocalDataName;
			reference.itemAmount = 1;

			reference.itemIconSprite.atlas = tempData.iconAtlas;
			reference.itemIconSprite.spriteName = tempData.spriteName;
			reference.itemIconSprite.MakePixelPerfect();

			//setting for sale event
			if(_isSaleEventActive)
			{
				if(multiplyFactorSilver > 1)
				{
					NGUITools.SetActiveSelf(reference.saleEventParent, true);
					
					reference.saleEventIncreaseAmountLabel.text = multiplyFactorSilver.ToString();
				}
				else
				{
					NGUITools.SetActiveSelf(reference.saleEventParent, false);
				}
			}
		}
		getSilverGridParent.GetComponent<UIGrid>().Reposition();

		// The silver list is hidden so the gold list is the one shown first.
		NGUITools.SetActiveSelf(getSilverGridParent.parent.gameObject, false);
		
		centerOnChildGetGold.Recenter();

		// On first activation Unity calls OnEnable before Start. That OnEnable sees empty grids
		// and _isSaleEventActive false. Start then hides the panel until it is opened again.
		NGUITools.SetActiveSelf(this.gameObject, false);

		// The product list acts as a guard: billing init and the inventory query run only while it
		// is null or empty.
		if(InAppBillingEventListener.Instance.productID == null || InAppBillingEventListener.Instance.productID.Length == 0)
		{
			GoogleIAB.init(InAppBillingEventListener.publicKey);

			// Create array of all product IDs for use later, the same ones that you entered into the Google Play console
			string[] productIdList = CashItemLocalData.Instance.GetAllInAppCodeAndroid();
			InAppBillingEventListener.Instance.productID = productIdList;
			
			GoogleIAB.queryInventory(productIdList);
		}
	}

	void OnEnable()
	{
		// Both grid parents are activated first so that GetComponentsInChildren and Reposition
		// below see the buttons. Without includeInactive, inactive children are skipped.
		NGUITools.SetActiveSelf(getGoldGridParent.parent.gameObject, true);
		NGUITools.SetActiveSelf(getSilverGridParent.parent.gameObject, true);

		if(_isSaleEventActive)
		{
			// If the sale ended since Start, the info block and every badge in both grids are
			// hidden, and the flag is dropped for later enables.
			if(!PlayerLocalData.Instance.data.CheckEventStillActive(0))
			{
				NGUITools.SetActiveSelf(EventInfoObj, false);

				ItemButtonReference[] references = getGoldGridParent.GetComponentsInChildren<ItemButtonReference>();
				foreach(ItemButtonReference reference in references)
				{
					NGUITools.SetActiveSelf(reference.saleEventParent, false);
				}

				references = getSilverGridParent.GetComponentsInChildren<ItemButtonReference>();
				foreach(ItemButtonReference reference in references)
				{
					NGUITools.SetActiveSelf(reference.saleEventParent, false);
				}

				_isSaleEventActive = false;
			}
		}

		if(PlayerLocalData.Instance.data.isNowSaleEvent && EventInfoObj.activeSelf)
		{
			StartCoroutine(UpdateEventLabel());
		}

		getGoldGridParent.GetComponent<UIGrid>().Reposition();
		getSilverGridParent.GetComponent<UIGrid>().Reposition();

		// The silver list is hidden again after layout, leaving gold visible.
		NGUITools.SetActiveSelf(getSilverGridParent.parent.gameObject, false);

		// Widgets are matched by name substring. Gold background and label get higher alpha than
		// their silver counterparts, whose label is set near a third opaque.
		foreach(UIWidget buttonWidget in getGoldButton.GetComponentsInChildren<UIWidget>())
		{
			if(buttonWidget.name.Contains("Background"))
			{
				buttonWidget.color = new Color(0.427450980392158f,0.490196078431373f,0.560784313725491f,0.627450990676880f);
			}
			
			if(buttonWidget.name.Contains("Label"))
			{
				buttonWidget.color = new Color(1f,1f,1f,1f);
			}	
		}

		foreach(UIWidget buttonWidget in getSilverButton.GetComponentsInChildren<UIWidget>())
		{
			if(buttonWidget.name.Contains("Background"))
			{
				buttonWidget.color = new Color(0.427450980392158f,0.490196078431373f,0.560784313725491f,0.349019616842270f);
			}
			
			if(buttonWidget.name.Contains("Label"))
			{
				buttonWidget.color = new Color(1f,1f,1f,0.360784322023392f);
			}	
		}

		// Recentring fires onFinished, which runs FinishCenterGetGold and sets itemButtonReference
		// to the centred gold button.
		getGoldGridParent.GetComponent<UICenterOnChild>().Recenter();
	}

	private void FinishCenterGetGold()
	{
		itemButtonReference = centerOnChildGetGold.centeredObject.GetComponent<ItemButtonReference>();

		
		// The full-screen wall is hidden once centring finishes.
		FarmReference.Instance.allScreenWall.SetActive(false);
	}

	private void FinishCenterGetSilver()
	{
		itemButtonReference = centerOnChildGetSilver.centeredObject.GetComponent<ItemButtonReference>();

		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}

	public void showConfirmPanel(string itemId)
	{
		NGUITools.SetActiveSelf(confirmPanel, true);
		
		CashItemData tempData = CashItemLocalData.Instance.GetLocalData(itemId);

		// Gold items quote a USD price for gold; anything else quotes gold for silver. "{0:n0}"
		// drops decimals and adds group separators for the current culture, so 1200 shows as
		// "1,200" under English.
		if(tempData.itemType == CashItemType.GetGold)
		{
			confirmTextLabel.text = "Do you want to exchange $"+ string.Format("{0:n0}",tempData.buyPriceUSD) + " for " + string.Format("{0:n0}",tempData.getPriceGold) +" gold?";
		}
		else
		{
			confirmTextLabel.text = "Do you want to exchange "+ string.Format("{0:n0}",tempData.buyPriceGold) + " gold for " + string.Format("{0:n0}",tempData.getPriceSilver)+" silver?";
		}
	}

	public void BuyCash(CashItemData data)
	{
		StartCoroutine(BuyCashFromStore(data));
	}
	
	public IEnumerator BuyCashFromStore(CashItemData data)
	{
		// An empty product ID ends the coroutine without a purchase.
		if(string.IsNullOrEmpty(data.productID.ToLower()))
		{
			yield break;
		}
		
		// It also stops when Start never stored a product list.
		if(InAppBillingEventListener.Instance.productID == null || InAppBillingEventListener.Instance.productID.Length == 0)
		{
			yield break;
		}
		
		// The counter is raised before the request is sent.
		InAppBillingEventListener.Instance.processingIABPurchaseEventCount++;
		
		// The payload joins productID, showName and itemLocalDataName, then passes them through
		// HelperClass.EncodeTo64.
		string developerPayload = HelperClass.EncodeTo64(data.productID + data.showName + data.itemLocalDataName); // ***** this is the developerPayload that will be returned from ConsumePurchaseSucceededEvent
		
		GoogleIAB.purchaseProduct(data.productID.ToLower(), developerPayload);
	}

	private  IEnumerator UpdateEventLabel()
	{
		SaleEventData eventData = PlayerLocalData.Instance.data.saleEventData;
		
		EventNameLabel.text = eventData.eventName;
		EventDescriptionLabel.text = eventData.description;
		
		while(true)
		{
			if(!PlayerLocalData.Instance.data.isNowSaleEvent)
			{
				NGUITools.SetActiveSelf(EventInfoObj, false);
			
				break;
			}

			// The remaining time is endDate minus (UTC now shifted by serverDateTimeDiff seconds).
			TimeSpan remainingTime = eventData.endDate - DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff);
			
			// Whole units are truncated. 1 day 5 h shows "1 day left", 23 h shows "23 hours left",
			// 45 min shows "45 minutes left". 1.5 min gives TotalMinutes 1, which is not above 1,
			// so it shows "1 minute left". At or past the end the last branch shows 0 or a
			// negative count.
			if((int)remainingTime.TotalDays > 0)
			{
				if(((int)remainingTime.TotalDays) > 1)
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalDays) + " days left";
				else
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalDays) + " day left";
			}
			else if((int)remainingTime.TotalHours > 0)
			{
				if(((int)remainingTime.TotalHours) > 1)
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalHours) + " hours left";
				else
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalHours) + " hour left";
			}
			else if((int)remainingTime.TotalMinutes > 1)
			{
				EventRemainingTimeLabel.text = ((int)remainingTime.TotalMinutes) + " minutes left";	
			}
			else 
			{
				EventRemainingTimeLabel.text = ((int)remainingTime.TotalMinutes) + " minute left";
			}
			
			// Refreshes once per frame until the sale flag turns off.
			yield return null;		
		}
	}
}
