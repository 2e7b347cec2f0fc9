using UnityEngine;
using System.Collections;
using com.ootii.Messages;
using System.Collections.Generic;

public class AnimateItemPanel : MonoBehaviour 
{
	public UISprite buttonChangeColor;
	
	public Transform foodGridParent;
	public Transform itemGridParent;
	
	public GameObject itemButtonPrefab;
	
	//Need to reset color each init
	public GameObject foodButton;
	
	//Need to reset color each init
	public GameObject itemButton;
	
	//Use for show non-using-decision item and food
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	
	//Use for show using-decision about replace potion
	public GameObject confirmTrainingEffectPanel;
	public UILabel confirmTrainingEffectTextLabel;
	
	public GameObject showInfoBalloonPanel;
	public UILabel showInfoBalloonLabel;
	
	public float delayTimeBeforePopup;
	public float delayTimeBeforePopupChangeAge;
	
	public GameObject namingMonsterParent;
	public UIInput namingMonsterInput;
	
	public GameObject confirmNamePanel;
	public UILabel confirmNameTextLabel;
	
	public UILabel satitiesItemLabel;
	public UISlider satitiesItemSlider;
	
	private PlayerData playerData;
	
	public UICenterOnChild centerOnChildFood { get; set; }
	public UICenterOnChild centerOnChildItem { get; set; }
		
	public ItemButtonReference itemButtonReference { get; set; }
	
	public static AnimateItemPanel Instance;
	
	#region UnityFunction
	private void Awake()
	{
		Instance = this;
	}
	
	void Start () 
	{
		centerOnChildFood = foodGridParent.GetComponent<UICenterOnChild>();
		centerOnChildItem = itemGridParent.GetComponent<UICenterOnChild>();
		
		centerOnChildFood.onFinished = this.FinishCenterFood;
        centerOnChildItem.onFinished = this.FinishCenterItem;
		
		playerData = PlayerLocalData.Instance.data;
		
		for(int i = 0; i < playerData.inventoryData.item.Count; i++)
		{
			ItemData itemData = ItemLocalData.Instance.GetLocalData(playerData.inventoryData.item[i].targetID);
			GameObject itemButton = (GameObject)Instantiate(itemButtonPrefab);
			
			//Add Obj name in list for rearange order
			string objectName = itemData.itemLocalDataName;
			
			if(itemData.showName.ToLower().Contains("energy"))
				objectName = "A_" + objectName;
			else if(itemData.showName.ToLower().Contains("starry") || itemData.showName.ToLower().Contains("galactic"))
				objectName = "C_" + objectName;
			else if(itemData.showName.ToLower().Contains("medicine"))
				objectName = "D_" + objectName;
			else
				objectName = "B_" + objectName;
				
			
			itemButton.name = objectName;
			
			itemButton.transform.parent = itemGridParent;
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
			
			NGUITools.SetActiveSelf(itemButtonRef.pricePanel, false);
		}
		
		itemGridParent.GetComponent<UIGrid>().Reposition();
		
		for(int i = 0; i < playerData.inventoryData.food.Count; i++)
		{
			ItemData itemData = ItemLocalData.Instance.GetLocalData(playerData.inventoryData.food[i].targetID);
			GameObject foodButton = (GameObject)Instantiate(itemButtonPrefab);
			
			if(itemData.itemLocalDataName.Contains("FD0001"))
				foodButton.name = 	"00" + itemData.showName;
			else if(itemData.itemLocalDataName.Contains("FD0056"))
				foodButton.name = 	"01" + itemData.showName;
			else
				foodButton.name = 	itemData.showName;
				
			if(foodButton.name.Contains(" S"))
				foodButton.name = foodButton.name.Replace(" S", " 00");
				
			if(foodButton.name.Contains(" M"))
				foodButton.name = foodButton.name.Replace(" M", " 01");
				
			if(foodButton.name.Contains(" L"))
				foodButton.name = foodButton.name.Replace(" L", " 02");
			
			foodButton.transform.parent = foodGridParent;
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
		
		foodGridParent.GetComponent<UIGrid>().Reposition();
		
		NGUITools.SetActive(itemGridParent.parent.gameObject, false);
		
		centerOnChildFood.Recenter();
		
		NGUITools.SetActiveSelf (this.gameObject, false);	
	}
	
	void OnEnable()
	{
		NGUITools.SetActiveSelf (foodGridParent.parent.gameObject, true);
		NGUITools.SetActiveSelf (itemGridParent.parent.gameObject, true);
		
		foodGridParent.GetComponent<UIGrid>().Reposition();
		itemGridParent.GetComponent<UIGrid>().Reposition();
		
		NGUITools.SetActiveSelf(itemGridParent.parent.gameObject, false);
		
		foreach(UISprite sprite in foodButton.GetComponentsInChildren<UISprite>())
		{
			if(sprite.name.Contains("Background"))
				sprite.color = new Color(109f/255f, 125f/255f, 143f/255f, 160f/255f);
		}
		
		foreach(UILabel label in foodButton.GetComponentsInChildren<UILabel>())
		{
			if(label.name.Contains("Label"))
				label.color = new Color(1f, 1f, 1f, 255f/255f);
		}
		
		foreach(UISprite sprite in itemButton.GetComponentsInChildren<UISprite>())
		{
			if(sprite.name.Contains("Background"))
				sprite.color = new Color(109f/255f, 125f/255f, 143f/255f, 89f/255f);
		}
		
		foreach(UILabel label in itemButton.GetComponentsInChildren<UILabel>())
		{
			if(label.name.Contains("Label"))
				label.color = new Color(1f, 1f, 1f, 92f/255f);
		}
		
		foodGridParent.GetComponent<UICenterOnChild>().Recenter();
	}
	
	void Update()
	{
		if(Application.loadedLevelName.Contains("Start"))
		{
			satitiesItemLabel.text = "Satiety " + FarmStartManager.Instance.targetMonster.satieties;
			satitiesItemSlider.value = (float) ((float)FarmStartManager.Instance.targetMonster.satieties/1000f);
		}
		else
		{
			satitiesItemLabel.text = "Satiety " + FarmManager.Instance.targetMonster.satieties;
			satitiesItemSlider.value = (float) ((float)FarmManager.Instance.targetMonster.satieties/1000f);
		}
	}
    #endregion
	
	#region Item Function
	public IEnumerator UseItemAnimation(MonsterData monsterData, int targetMonsterIndex)
	{
		
		if(Application.loadedLevelName.Contains("Start"))
			yield return new WaitForSeconds(FarmStartManager.Instance.hideUIDurationSpeed);
		else
			yield return new WaitForSeconds(FarmManager.Instance.hideUIDurationSpeed);
		
		playerData.monster[targetMonsterIndex] = monsterData;
		
		if(Application.loadedLevelName.Contains("Start"))
		{
			FarmStartManager.Instance.reCalculateMonsterStatus(targetMonsterIndex);
			FarmStartManager.Instance.hideUITutorial(this.gameObject);
			FarmStartManager.Instance.isFeedStep = false;
		}	
		else
			FarmManager.Instance.reCalculateMonsterStatus(targetMonsterIndex);
	}
	
	public IEnumerator updateInventSlot(bool isFood, ItemData itemData, int amount)
	{
		if(isFood)
		{
			string buttonName = itemData.showName;
			
			if(itemData.itemLocalDataName.Contains("FD0001"))
				buttonName = "00" + itemData.showName;
			
			if(itemData.itemLocalDataName.Contains("FD0056"))
				buttonName = "01" + itemData.showName;
				
			if(buttonName.Contains(" S"))
				buttonName = buttonName.Replace(" S", " 00");
				
			if(buttonName.Contains(" M"))
				buttonName = buttonName.Replace(" M", " 01");
				
			if(buttonName.Contains(" L"))
				buttonName = buttonName.Replace(" L", " 02");
				
				
			bool isFound = false;
			foreach(ItemButtonReference itemButtonRef in foodGridParent.GetComponentsInChildren<ItemButtonReference>())
			{
				if(itemButtonRef.name.Contains(buttonName))
				{
					if(amount > 0)
						itemButtonRef.itemAmountLabel.text = amount.ToString();
					else
						Destroy(itemButtonRef.gameObject);
					isFound = true;
					break;
				}
			}
			
			yield return null;
			foodGridParent.GetComponent<UIGrid>().Reposition();
			foodGridParent.GetComponent<UICenterOnChild>().Recenter();
			
			if(!isFound)
			{
				GameObject foodButton = (GameObject)Instantiate(itemButtonPrefab);
				
				if(itemData.itemLocalDataName.Contains("FD0001"))
					foodButton.name = 	"00" + itemData.showName;
				else if(itemData.itemLocalDataName.Contains("FD0056"))
					foodButton.name = 	"01" + itemData.showName;
				else
					foodButton.name = 	itemData.showName;
				
				if(foodButton.name.Contains(" S"))
					foodButton.name = foodButton.name.Replace(" S", " 00");			
					
				if(foodButton.name.Contains(" M"))
					foodButton.name = foodButton.name.Replace(" M", " 01");			
				
				if(foodButton.name.Contains(" L"))
					foodButton.name = foodButton.name.Replace(" L", " 02");			
				
				foodButton.transform.parent = foodGridParent;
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
				NGUITools.SetActiveSelf(itemButtonRef.pricePanel, 	false);
				
				foodGridParent.GetComponent<UIGrid>().Reposition();
                foodGridParent.GetComponent<UICenterOnChild>().Recenter();
			}
		}
		else
		{
			string buttonName = itemData.itemLocalDataName;
			
			bool isFound = false;
			foreach(ItemButtonReference itemButtonRef in itemGridParent.GetComponentsInChildren<ItemButtonReference>())
			{
				if(itemButtonRef.name.Contains(buttonName))
				{
					if(amount > 0)
						itemButtonRef.itemAmountLabel.text = amount.ToString();
					else
						Destroy(itemButtonRef.gameObject);
					isFound = true;
					break;
				}
			}
			
			yield return null;
			itemGridParent.GetComponent<UIGrid>().Reposition();
			itemGridParent.GetComponent<UICenterOnChild>().Recenter();
			
			if(!isFound)
			{
				GameObject itemButton = (GameObject)Instantiate(itemButtonPrefab);
				
				//Add Obj name in list for rearange order
				string objectName = itemData.itemLocalDataName;
				
				if(itemData.showName.ToLower().Contains("energy"))
					objectName = "A_" + objectName;
				else if(itemData.showName.ToLower().Contains("starry") || itemData.showName.ToLower().Contains("galactic"))
					objectName = "C_" + objectName;
				else if(itemData.showName.ToLower().Contains("medicine"))
					objectName = "D_" + objectName;
				else
					objectName = "B_" + objectName;
					
				itemButton.name = objectName;
				
				itemButton.transform.parent = itemGridParent;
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
				
				itemGridParent.GetComponent<UIGrid>().Reposition();
				itemGridParent.GetComponent<UICenterOnChild>().Recenter();
			}
		}
	}
	
	#endregion

	private void FinishCenterFood()
	{
		if (centerOnChildFood.centeredObject != null)
        {
			itemButtonReference = centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>();
			showInfoBalloon();
        }
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	private void FinishCenterItem()
	{
		if (centerOnChildItem.centeredObject != null)
        {
			itemButtonReference = centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>();
			showInfoBalloon();
        }
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	#region Button Function
	public void showConfirmPanel(string itemId)
	{
		NGUITools.SetActiveSelf(confirmPanel, true);
		ItemData itemData = ItemLocalData.Instance.GetLocalData(itemId);
		
		if(itemData.itemType == ItemType.Food)
		{
			string monsterName = string.Empty;
			if(Application.loadedLevelName.Contains("Start"))
				monsterName = FarmStartManager.Instance.targetMonster.monsterName;
			else
				monsterName = FarmManager.Instance.targetMonster.monsterName;
			confirmTextLabel.text = "Do you want to feed " + itemData.showName + " to " + monsterName + "?";
		}
		else
		{			
			confirmTextLabel.text = "Do you want to use " + itemData.showName + " to " + FarmManager.Instance.targetMonster.monsterName + "?";
		}
		
		showInfoBalloon();
	}
	
	public void showInfoBalloon()
	{
		ItemData itemData = ItemLocalData.Instance.GetLocalData(itemButtonReference.itemID);
		if(itemData != null)
		{
			showInfoBalloonLabel.text = ItemLocalData.Instance.GetLocalData(itemButtonReference.itemID).description;
			NGUITools.SetActiveSelf(showInfoBalloonPanel, true);
		}
		else
		{
			showInfoBalloonLabel.text = "Buy more from shop.";
			NGUITools.SetActiveSelf(showInfoBalloonPanel, true);
		}
	}
	
	
	public void showTrainingEffectComfirmPanel()
	{
		NGUITools.SetActiveSelf(confirmPanel, false);
		
		ItemData newPotionItemData = null;
		
		if(foodGridParent.transform.parent.gameObject.activeSelf)
			newPotionItemData = ItemLocalData.Instance.GetLocalData(centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>().itemID);
		else
			newPotionItemData = ItemLocalData.Instance.GetLocalData(centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>().itemID);
		
		MonsterData currentMonster = PlayerLocalData.Instance.data.monster[FarmManager.Instance.targetCameraMonster];
		
		if(newPotionItemData.trainingSize > currentMonster.trainEffectSize)
		{
			NGUITools.SetActiveSelf(confirmTrainingEffectPanel, true);
			confirmTrainingEffectTextLabel.text = currentMonster.monsterName + " is already under the effect of another potion. Do you wish to replace that effect with " + newPotionItemData.showName;
		}
		else if(newPotionItemData.trainingSize == currentMonster.trainEffectSize)
		{
			if(newPotionItemData.itemDurationHour >= currentMonster.trainHourEffectValue)
			{
				NGUITools.SetActiveSelf(confirmTrainingEffectPanel, true);
				confirmTrainingEffectTextLabel.text = currentMonster.monsterName + " is already under the effect of another potion. Do you wish to replace that effect with " + newPotionItemData.showName;
			}
			else
			{
				FarmManager.Instance.showWarningUI(currentMonster.monsterName + " is already under the effect of another potion. There is no need to use " + newPotionItemData.showName);
			}
		}
		else
		{
			FarmManager.Instance.showWarningUI(currentMonster.monsterName + " is already under the effect of another potion. There is no need to use " + newPotionItemData.showName);
		}
	}
	
	public void OnTrainingConfirmPotionButtonClick()
	{
		NGUITools.SetActiveSelf(confirmTrainingEffectPanel, false);
		
		if(foodGridParent.transform.parent.gameObject.activeSelf)
			PlayerLocalData.Instance.UseItem(centerOnChildFood.centeredObject.GetComponent<ItemButtonReference>().itemID, FarmManager.Instance.targetCameraMonster);
		else
			PlayerLocalData.Instance.UseItem(centerOnChildItem.centeredObject.GetComponent<ItemButtonReference>().itemID, FarmManager.Instance.targetCameraMonster);
	}
	
	public void AnimateNamingMonster()
	{
		NGUITools.SetActiveSelf(namingMonsterParent, true);
		namingMonsterInput.value = FarmManager.Instance.targetMonster.monsterName;
		namingMonsterInput.isSelected = true;
	}
	
	public void OnNamingComplete()
	{
		NGUITools.SetActiveSelf(confirmNamePanel, true);
		confirmNameTextLabel.text = "Do you want to rename it " + '\"' + namingMonsterInput.value + '\"' + "?";
	}
	
	public void finishNamingMonster()
	{
		NGUITools.SetActiveSelf(namingMonsterParent, false);
	}
	#endregion
}
