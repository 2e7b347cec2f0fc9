/*
 * Feeding, item use, shop trades, theme changes, monster status cycling and skill equipping, each
 * as a request/response pair over uLink RPCs. Client methods clear isFinishRPC, usually raise the
 * full-screen wall and loading panel, and send a request to the server. Server handlers change
 * data through its own methods and reply with a success flag plus the resulting monster, stack
 * amount or balances. Client handlers hide the loading panel and, where animation is needed, start
 * a coroutine that refreshes UI panels. They then write the server's numbers into the local
 * inventory (removing a stack once its amount is zero) and set isFinishRPC last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class PlayerLocalData : uLink.MonoBehaviour {
	/// <summary>
	/// Plays a successful feed on the farm: item animation, satiety popup, inventory refresh in
	/// both the item panel and the shop panel, then an eating effect chosen by the monster's food
	/// preferences. It ends by applying the server's remaining amount. isFinishRPC is set on both
	/// success and failure.
	/// </summary>
	private IEnumerator FeedMonsterResponseRoutine(bool isFeedComplete, int monsterIndex, MonsterData monsters, string itemID, int itemAmount){
		if(isFeedComplete){
			StartCoroutine(AnimateItemPanel.Instance.UseItemAnimation(monsters, monsterIndex));
			// The index is found before the yields and used after them to update or remove the
			// stack, so the food list is expected to keep its order while the animations run.
			int itemIndex = data.inventoryData.food.FindIndex(x => x.targetID == itemID);
			if(itemIndex != -1){
				ItemData itemData = ItemLocalData.Instance.GetLocalData(itemID);
				
				// The satiety popup appears only in scenes whose name contains "Farm" but not
				// "Start", and only for food that restores satiety.
				if(Application.loadedLevelName.Contains("Farm") && !Application.loadedLevelName.Contains("Start") && itemData.satiety > 0){
					GameObject TempObjNumber = NGUITools.AddChild(FarmReference.Instance.satietyLabel.gameObject, FarmReference.Instance.addValueLabel);
					TempObjNumber.transform.localPosition = new Vector3(0, 0, 0);
					ItemButtonReference buttonReference = TempObjNumber.GetComponent<ItemButtonReference>();
					buttonReference.itemAmountLabel.text = string.Format("{0:n0}",itemData.satiety);
				}
				
				yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(true, itemData, itemAmount));
				
				// The shop UI and its food grid are turned on just long enough for their slots to
				// update, then turned off again, so the shop matches the new count the next time
				// it opens.
				NGUITools.SetActiveSelf(FarmReference.Instance.shopUI, true);
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject, true);
				yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(true, itemData, itemAmount));
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject, false);
				NGUITools.SetActiveSelf(FarmReference.Instance.shopUI, false);
				
				// Liked food is checked before disliked food. Feeding a liked food for the first
				// time also grants the PrefersFood achievement and 10 gold.
				if(monsters.likeFood == itemData.foodType){
					StartCoroutine(FarmManager.Instance.showEatingEffect(itemData, monsterIndex, FarmManager.AddFeelEffectType.Delightfully));
					if(Random.value < 0.5f){
						StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " ate very happily."));
					}else{
						StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " ate very delightfully."));
					}
					
					//Show Achievement
					if(!data.achievementData.Contains(ItemAchievement.PrefersFood)){
						data.achievementData.Add(ItemAchievement.PrefersFood);
						data.UpdateGold(10);
						StartCoroutine(FarmManager.Instance.PopupAchievement(ItemAchievement.PrefersFood));
						AnimateAchievementPanel.Instance.isGotNewAchievement = true;
					}
				}else if(monsters.dislikeFood == itemData.foodType){
					StartCoroutine(FarmManager.Instance.showEatingEffect(itemData, monsterIndex, FarmManager.AddFeelEffectType.Sad));
					StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + "  ate unwillingly."));
				}else{
					StartCoroutine(FarmManager.Instance.showEatingEffect(itemData, monsterIndex, FarmManager.AddFeelEffectType.Normal));
					if(Random.value < 0.5f){
						StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " ate a lot."));
					}else{
						StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " was enjoyed eating."));
					}
				}
				// The server's amount wins over any local count; zero or less removes the stack
				// instead of leaving an empty entry.
				if(itemAmount > 0){
					data.inventoryData.food[itemIndex].amount = itemAmount;
				}else{
					data.inventoryData.food.RemoveAt(itemIndex);
				}
			}
		}else{
			// The failure path lowers the wall here; on success this routine leaves the wall
			// alone.
			FarmManager.Instance.showWarningUI("Feed monster error occur...");
			FarmReference.Instance.allScreenWall.SetActive(false);
		}
		isFinishRPC = true;
	}
	
	public void FeedMonsterTutorial(string itemID, int monsterIndex){
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
		networkView.RPC("FeedMonsterTutorialRequest", uLink.RPCMode.Server, itemID, monsterIndex);
	}
	
	[RPC]
	private void FeedMonsterTutorialRequest(string itemID, int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Feed Monster Tutorial Request. MonsterIndex : " + monsterIndex + " Food ID : " + itemID, data); //Update log
		// The server applies the tutorial feed, then reads the remaining stack amount; if the
		// stack is gone it reports 0.
		bool isFeedComplete = data.feedMonsterTutorial(itemID, monsterIndex);
		int itemIndex = data.inventoryData.food.FindIndex(x => x.targetID == itemID);
		int itemAmount = 0;
		if(itemIndex != -1){
			itemAmount = data.inventoryData.food[itemIndex].amount;
		}
		// Sends the monster as the server holds it after feeding, so the client animates from the
		// changed stats.
		networkView.RPC("FeedMonsterTutorialResponse", info.sender, isFeedComplete, monsterIndex, data.monster[monsterIndex], itemID, itemAmount);	
		HelperClass.WritePlayerLog("Send Feed Monster Tutorial Response. MonsterIndex : " + monsterIndex + " Food ID : " + itemID + " isComplete : " + isFeedComplete, data); //Update log
	}
	
	[RPC]
	private void FeedMonsterTutorialResponse(bool isFeedComplete, int monsterIndex, MonsterData monsters, string itemID, int itemAmount){
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		StartCoroutine(FeedMonsterTutorialResponseRoutine(isFeedComplete, monsterIndex, monsters, itemID, itemAmount));
	}
	
	/// <summary>
	/// Tutorial version of the feed playback. It drives FarmStartManager, always uses the Normal
	/// effect, skips the shop refresh, and lowers the wall on both success and failure.
	/// </summary>
	private IEnumerator FeedMonsterTutorialResponseRoutine(bool isFeedComplete, int monsterIndex, MonsterData monsters, string itemID, int itemAmount){
		if(isFeedComplete){
			StartCoroutine(AnimateItemPanel.Instance.UseItemAnimation(monsters, monsterIndex));
			int itemIndex = data.inventoryData.food.FindIndex(x => x.targetID == itemID);
			if(itemIndex != -1){
				ItemData itemData = ItemLocalData.Instance.GetLocalData(itemID);
				
				yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(true, itemData, itemAmount));
				
				StartCoroutine(FarmStartManager.Instance.showEatingEffect(itemData, monsterIndex, FarmManager.AddFeelEffectType.Normal));
				if(Random.value < 0.5f){
					StartCoroutine(FarmStartManager.Instance.showFeelingBar(monsters.monsterName + "  ate a lot."));
				}else{
					StartCoroutine(FarmStartManager.Instance.showFeelingBar(monsters.monsterName + "  was enjoyed eating."));
				}
				if(itemAmount > 0){
					data.inventoryData.food[itemIndex].amount = itemAmount;
				}else{
					data.inventoryData.food.RemoveAt(itemIndex);
				}
			}
		}else{
			FarmStartManager.Instance.showWarningUI("Feed monster error occur...");
		}
		FarmReference.Instance.allScreenWall.SetActive(false);
		isFinishRPC = true;
	}
	
	public void UseItem(string itemID, int monsterIndex){
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
		networkView.RPC("UseItemRequest", uLink.RPCMode.Server, itemID, monsterIndex);
	}
	
	[RPC]
	private void UseItemRequest(string itemID, int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Use Item Monster Request. MonsterIndex : " + monsterIndex + " Item ID : " + itemID, data); //Update log
		// The server applies the item, then reports the remaining stack amount, or 0 if the stack
		// was used up.
		bool isUseComplete = data.UseItemToMonster(itemID, monsterIndex);
		
		int itemIndex = data.inventoryData.item.FindIndex(x => x.targetID == itemID);
		int itemAmount = 0;
		if(itemIndex != -1){
			itemAmount = data.inventoryData.item[itemIndex].amount;
		}
		networkView.RPC("UseItemResponse", info.sender, isUseComplete, monsterIndex, data.monster[monsterIndex], itemID, itemAmount);	
		HelperClass.WritePlayerLog("Send Use Item Monster Response. MonsterIndex : " + monsterIndex + " Item ID : " + itemID + " isComplete : " + isUseComplete, data); //Update log
	}
	
	[RPC]
	private void UseItemResponse(bool isUseComplete, int monsterIndex, MonsterData monsters, string itemID, int itemAmount){
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		StartCoroutine(UseItemResponseRoutine(isUseComplete, monsterIndex, monsters, itemID, itemAmount));
	}
	
	/// <summary>
	/// Plays a successful item use on the farm. Each item flag adds its own message and effect. For
	/// move-learning items, skills active before the use (read from the local target monster) are
	/// compared with the server's returned skillActive to find the new skill.
	/// </summary>
	private IEnumerator UseItemResponseRoutine(bool isUseComplete, int monsterIndex, MonsterData monsters, string itemID, int itemAmount){
		if(isUseComplete){
			ItemData itemData = ItemLocalData.Instance.GetLocalData(itemID);
			
			// Example: local active skills {0, 1, 4} and server skills {0, 1, 4, 9}; the loop
			// further down picks 9 as the new skill, because it is the first index active on the
			// server but not in this snapshot.
			List<int> tempAlreadyLernMoveIndex = new List<int>();
			if(itemData.isRandomLearnNewMove){
				Monster currentMonster = FarmManager.Instance.targetMonster;
				for(int i = 0; i < currentMonster.skillActive.Length; i++){
					if(currentMonster.skillActive[i]){
						tempAlreadyLernMoveIndex.Add(i);
					}
				}
				// The FullHouse achievement and its 200 gold are granted once, when
				// checkIsMonsterLearnAllSkill reports that all skills are learned.
				if(!data.achievementData.Contains(ItemAchievement.FullHouse) && checkIsMonsterLearnAllSkill(monsterIndex)){
					data.achievementData.Add(ItemAchievement.FullHouse);
					data.UpdateGold(200);
					StartCoroutine(FarmManager.Instance.PopupAchievement(ItemAchievement.FullHouse));
					AnimateAchievementPanel.Instance.isGotNewAchievement = true;
				}
			}
			
			// The animation goes to the training panel if it is showing, otherwise to the item
			// panel. The inventory refresh below follows the same choice.
			if(FarmReference.Instance.trainingUI.activeSelf){
				AnimateTrainingPanel.Instance.UseItemAnimation(monsters, monsterIndex);
			}else{
				StartCoroutine(AnimateItemPanel.Instance.UseItemAnimation(monsters, monsterIndex));
			}
			int itemIndex = data.inventoryData.item.FindIndex(x => x.targetID == itemID);
			if(itemIndex != -1){
				
				if(FarmReference.Instance.trainingUI.activeSelf){
					yield return StartCoroutine(AnimateTrainingPanel.Instance.UpdateInventSlot(false, itemData, itemAmount));
				}else{
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(false, itemData, itemAmount));
				}
				
				// The shop's item grid is refreshed while hidden, as in the feed routine, so its
				// counts stay in step.
				NGUITools.SetActiveSelf(FarmReference.Instance.shopUI, true);
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject, true);
				yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(false, itemData, itemAmount));
				NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject, false);
				NGUITools.SetActiveSelf(FarmReference.Instance.shopUI, false);
				
				StartCoroutine(FarmManager.Instance.showPotionEffect(itemData, monsterIndex));
				
				if(itemData.isChangeGender){
					if(monsters.sex){
						StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + "  becomes male."));
					}else{
						StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + "  becomes female."));
					}
				}
				if(itemData.isPartTimeAndExtraUp){
					StartCoroutine(FarmManager.Instance.showFeelingBar("Obtaining the cosmic power, " + monsters.monsterName + " is temporary skillful."));
					StartCoroutine(FarmManager.Instance.SetEffectTrainPotion(monsterIndex, itemData));
				}
				if(itemData.health > 0){
					StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " is feeling better."));
					
					// The health popup is added only in farm scenes whose name does not contain
					// "Start".
					if(Application.loadedLevelName.Contains("Farm") && !Application.loadedLevelName.Contains("Start") && itemData.health > 0){
						GameObject TempObjNumber = NGUITools.AddChild(FarmReference.Instance.healthLabel.gameObject, FarmReference.Instance.addValueLabel);
						TempObjNumber.transform.localPosition = new Vector3(0, 0, 0);
						ItemButtonReference buttonReference = TempObjNumber.GetComponent<ItemButtonReference>();
						buttonReference.itemAmountLabel.text = string.Format("{0:n0}",itemData.health);
					}
				}
				// The adult-growth message and prefab swap happen only when changeAgeNumber is 2.
				if(itemData.isChangeAge && itemData.changeAgeNumber == 2){
					StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " is growing into adult."));
					StartCoroutine(FarmManager.Instance.changeAgeMonsterPrefab(monsterIndex, monsters));
				}
				if(itemData.isRename){
					StartCoroutine(FarmManager.Instance.showFeelingBar("Your " + monsters.genus + " " + monsters.species + " forgot its old name."));
					AnimateItemPanel.Instance.AnimateNamingMonster();
				}
				if(itemData.isRestoreStamina){
					StartCoroutine(FarmManager.Instance.showFeelingBar(monsters.monsterName + " is getting pumped."));
					if(Application.loadedLevelName.Contains("Farm") && !Application.loadedLevelName.Contains("Start")){
						GameObject TempObjNumber = NGUITools.AddChild(FarmReference.Instance.staminaLabel.gameObject, FarmReference.Instance.addValueLabel);
						TempObjNumber.transform.localPosition = new Vector3(0, 0, 0);
						ItemButtonReference buttonReference = TempObjNumber.GetComponent<ItemButtonReference>();
						// The stamina popup always shows 1000, whatever the item's values.
						buttonReference.itemAmountLabel.text = string.Format("{0:n0}", 1000);
					}
				}
				if(itemData.isRandomLearnNewMove){
					int newSkillIndex = -1;
					for(int i = 0; i < monsters.skillActive.Length; i++){
						if(monsters.skillActive[i] && !tempAlreadyLernMoveIndex.Contains(i)){
							newSkillIndex = i;
							break;
						}
					}
					
					// If no index differs from the snapshot, a warning is shown instead of the
					// new-skill panel.
					if(newSkillIndex >= 0){
						FarmManager.Instance.showNewSkillUI((MonsterSkill)newSkillIndex);
					}else{
						FarmManager.Instance.showWarningUI("Error Lerning skill occur...");
					}
				}
				// The server's remaining amount is applied last, after all effects that read the
				// stack.
				if(itemAmount > 0){
					data.inventoryData.item[itemIndex].amount = itemAmount;
				}else{
					data.inventoryData.item.RemoveAt(itemIndex);
				}
			}
		}else{
			FarmManager.Instance.showWarningUI("Use item error occur...");
			FarmReference.Instance.allScreenWall.SetActive(false);
		}
		isFinishRPC = true;
	}
	
	/// <summary>
	/// Checks funds or stock on the client before contacting the server. It returns early with a
	/// warning when the player cannot pay or lacks items to sell. Only a request that passes sends
	/// ShopItemRequest and clears isFinishRPC.
	/// </summary>
	public void ShopItem(bool isBuying, ItemData currentItemData, int amount){
		FarmReference.Instance.allScreenWall.SetActive(true);
		
		//Check Sale Price Is Active
		if(isBuying){
			// While the sale event is active, prices are scaled: food by multiplyFactorFoodPrize,
			// everything else by multiplyFactorPotionPrice. Example: silver price 100, factor 0.8,
			// amount 3 needs at least 240 silver.
			if(data.CheckEventStillActive(0)){
				if(currentItemData.itemType == ItemType.Food){
					if(currentItemData.buyPriceSilver > 0 && data.silver < (currentItemData.buyPriceSilver * data.saleEventData.multiplyFactorFoodPrize) * amount){
						FarmManager.Instance.showWarningUI("Not enought Silver Coin.");
						return;
					}else if(currentItemData.buyPriceGold > 0 && data.gold < (currentItemData.buyPriceGold * data.saleEventData.multiplyFactorFoodPrize) * amount){
						FarmManager.Instance.showWarningUI("Not enought Gold Coin.");
						return;
					}
				}else{
					if(currentItemData.buyPriceSilver > 0 && data.silver < (currentItemData.buyPriceSilver * data.saleEventData.multiplyFactorPotionPrice) * amount){
						FarmManager.Instance.showWarningUI("Not enought Silver Coin.");
						return;
					}else if(currentItemData.buyPriceGold > 0 && data.gold < (currentItemData.buyPriceGold * data.saleEventData.multiplyFactorPotionPrice) * amount){
						FarmManager.Instance.showWarningUI("Not enought Gold Coin.");
						return;
					}
				}
			}else{
				if(currentItemData.buyPriceSilver > 0 && data.silver < currentItemData.buyPriceSilver * amount){
					FarmManager.Instance.showWarningUI("Not enought Silver Coin.");
					return;
				}else if(currentItemData.buyPriceGold > 0 && data.gold < currentItemData.buyPriceGold * amount){
					FarmManager.Instance.showWarningUI("Not enought Gold Coin.");
					return;
				}
			}
		}else{
			// Selling needs an existing stack in the matching list (food or item) holding at least
			// the requested amount.
			int itemIndex;
			if(currentItemData.itemType == ItemType.Food){
				itemIndex = data.inventoryData.food.FindIndex(x => x.targetID == currentItemData.itemLocalDataName);
			}else{
				itemIndex = data.inventoryData.item.FindIndex(x => x.targetID == currentItemData.itemLocalDataName);
			}
			
			if(itemIndex != -1){
				if((currentItemData.itemType == ItemType.Food && data.inventoryData.food[itemIndex].amount < amount) 
						|| (currentItemData.itemType != ItemType.Food && data.inventoryData.item[itemIndex].amount < amount)){
					FarmManager.Instance.showWarningUI("Not enought item to sell.");
					return;
				}
			}else{
				FarmManager.Instance.showWarningUI("No item to sell.");
				return;
			}
		}
		
		bool isFood;
		if(currentItemData.itemType == ItemType.Food){
			isFood = true;
		}else{
			isFood = false;
		}
		
		isFinishRPC = false;
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
		networkView.RPC("ShopItemRequest", uLink.RPCMode.Server, isBuying, isFood, currentItemData.itemLocalDataName, amount);
	}
	
	[RPC]
	private void ShopItemRequest(bool isBuying, bool isFood, string currentItemDataID, int amount, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Shop Item Request. isBuying : " + isBuying + " Item ID : " + currentItemDataID + " Amount : " + amount, data); //Update log
		// The server performs the trade itself; the client check is repeated there by
		// data.ShopItem. The reply then carries the resulting stack amount, which is 0 if the item
		// id is unknown or the stack no longer exists.
		bool isShopComplete = data.ShopItem(isBuying, currentItemDataID, amount);
		
		ItemData itemData = ItemLocalData.Instance.GetLocalData(currentItemDataID);
		int tmpAmount = 0;
		if(itemData != null){
			int itemIndex;
			if(itemData.itemType == ItemType.Food){
				itemIndex = data.inventoryData.food.FindIndex(x => x.targetID == currentItemDataID);
			}else{
				itemIndex = data.inventoryData.item.FindIndex(x => x.targetID == currentItemDataID);
			}
			if(itemIndex != -1){
				if(itemData.itemType == ItemType.Food){
					tmpAmount = data.inventoryData.food[itemIndex].amount;
				}else{
					tmpAmount = data.inventoryData.item[itemIndex].amount;
				}
			}
		}
		// Balances go out as data.silver then data.gold. On the client these arrive as currentGold
		// and currentCash and are written back to silver and gold in that order.
		networkView.RPC("ShopItemResponse", info.sender, isShopComplete, isBuying, isFood, currentItemDataID, tmpAmount, data.silver, data.gold);	
		HelperClass.WritePlayerLog("Recieve Shop Item Request. isBuying : " + isBuying + " Item ID : " + currentItemDataID + " Amount : " + amount
			+ " isComplete : " + isShopComplete + " Silver : " + data.silver + " Gold : " + data.gold, data); //Update log
	}
	
	[RPC]
	private void ShopItemResponse(bool isShopComplete, bool isBuying, bool isFood, string currentItemDataID, int itemAmount, int currentGold, int currentCash){
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		StartCoroutine(ShopItemResponseRoutine(isShopComplete, isBuying, currentItemDataID, itemAmount, currentGold, currentCash));
	}
	
	/// <summary>
	/// Applies a shop result: updates the local stack, refreshes the shop and item panels, plays
	/// the currency sound, then takes the server balances. The balance overwrite and the
	/// isFinishRPC reset also run when the trade failed.
	/// </summary>
	private IEnumerator ShopItemResponseRoutine(bool isShopComplete, bool isBuying, string currentItemDataID, int itemAmount, int currentGold, int currentCash){
		if(isShopComplete){
			NGUITools.SetActiveSelf(AnimateShopPanel.Instance.showInfoBalloonPanel, false);
			
			ItemData itemData = ItemLocalData.Instance.GetLocalData(currentItemDataID);
			if(itemData == null){
				FarmManager.Instance.showWarningUI("Invalid Item Data");
				yield break;
			}
			
			bool isFood;
			if(itemData.itemType == ItemType.Food){
				isFood = true;
			}else{
				isFood = false;
			}
			
			int itemIndex;
			if(isFood){
				// The lookup matches by substring, so it finds the first stack whose id contains
				// currentItemDataID. The server side matched by exact id.
				itemIndex = data.inventoryData.food.FindIndex(x => x.targetID.Contains(currentItemDataID));
			}else{
				itemIndex = data.inventoryData.item.FindIndex(x => x.targetID.Contains(currentItemDataID));
			}
			
			// A missing stack is created only when the server reports a positive amount; a zero
			// amount with no stack shows a warning.
			if(itemIndex == -1){
				if(itemAmount > 0){
					if(isFood){
						data.inventoryData.food.Add(new StackStorage(currentItemDataID, itemAmount));
					}else{
						data.inventoryData.item.Add(new StackStorage(currentItemDataID, itemAmount));
					}
				}else{
					FarmManager.Instance.showWarningUI("Invalid Data...");
				}
			}else{
				if(isFood){
					if(itemAmount <= 0){
						data.inventoryData.food.RemoveAt(itemIndex);
					}else{
						data.inventoryData.food[itemIndex].amount = itemAmount;
					}
				}else{
					if(itemAmount <= 0){
						data.inventoryData.item.RemoveAt(itemIndex);
					}else{
						data.inventoryData.item[itemIndex].amount = itemAmount;
					}
				}
			}
			
			if(isFood){
				if(isBuying){
					// When buying, the shop's player grid is moved 800 units down while it is
					// turned on and refreshed, then returned to its saved position. This updates
					// it without showing it in place.
					Vector3 tempVec = AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.localPosition;
					AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.localPosition += new Vector3(0, -800f, 0);
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject, true);
					yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject, false);
					AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.localPosition = tempVec;
					
					// The item panel's grid is refreshed the same way, so both panels show the new
					// count.
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, true);
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject, true);
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject, false);
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, false);
				}else{
					yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, true);
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject, true);
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.foodGridParent.parent.gameObject, false);
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, false);
				}
			}else{
				if(isBuying){
					Vector3 tempVec = AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.localPosition;
					AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.localPosition += new Vector3(0, -800f, 0);
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject, true);
					yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.gameObject, false);
					AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.localPosition = tempVec;
					
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, true);
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject, true);
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject, false);
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, false);
				}else{
					yield return StartCoroutine(AnimateShopPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, true);
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject, true);
					yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(isFood, itemData, itemAmount));
					NGUITools.SetActiveSelf(AnimateItemPanel.Instance.itemGridParent.parent.gameObject, false);
					NGUITools.SetActiveSelf(FarmReference.Instance.itemUI, false);
				}
			}
			
			//Play Sound
			if(isBuying){
				// Gold price is checked first, so an item priced in both currencies plays the gold
				// sound.
				if(itemData.buyPriceGold > 0){
					FarmManager.Instance.payMoneyPlaySound(true);
				}else if(itemData.buyPriceSilver > 0){
					FarmManager.Instance.payMoneyPlaySound(false);
				}
			}else{
				if(itemData.sellPrice > 0){
					FarmManager.Instance.gotMoneyPlaySound();
				}
			}
			
			// Waits one frame before recentering, so the recenter happens after this frame's grid
			// changes.
			yield return null;
			if(isBuying){
				if(isFood){
					AnimateShopPanel.Instance.shopFoodGirdParent.GetComponent<UICenterOnChild>().Recenter();
				}else{
					AnimateShopPanel.Instance.shopItemGirdParent.GetComponent<UICenterOnChild>().Recenter();
				}
			}
		}
		
		// Server balances replace the local ones on success and on failure, keeping the client in
		// step even after a rejected trade.
		data.silver = currentGold;
		data.gold = currentCash;
		
		isFinishRPC = true;
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	public void SetCurrentTheme(string themeID, bool isBuy){
		isFinishRPC = false;
		FarmReference.Instance.allScreenWall.SetActive(true);
		networkView.RPC("SetCurrentThemeRequest", uLink.RPCMode.Server, themeID, isBuy);
	}
	
	[RPC]
	private void SetCurrentThemeRequest(string themeID, bool isBuy, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Set theme Request. Theme ID : " + themeID, data); //Update log
		bool isSetThemeComplete = data.SetCurrentTheme(themeID, isBuy);
		networkView.RPC("SetCurrentThemeResponse", info.sender, isSetThemeComplete, themeID, isBuy);	
		HelperClass.WritePlayerLog("Send Set theme Response. Theme ID : " + themeID, data); //Update log
	}
	
	[RPC]
	private void SetCurrentThemeResponse(bool isSetThemeComplete, string themeID, bool isBuy){
		// On success with isBuy, the client adds the theme and deducts its price locally. A theme
		// with both prices set charges both currencies.
		if(isSetThemeComplete){
			ThemeData themeData = ThemeLocalData.Instance.GetLocalData(themeID);
			if(isBuy){
				data.themeInvent.Add(themeData.themeID);
				if(themeData.buyPriceGold > 0){
					FarmManager.Instance.payMoneyPlaySound(true);
					data.UpdateGold(-themeData.buyPriceGold);
				}
				if(themeData.buyPriceSilver > 0){
					FarmManager.Instance.payMoneyPlaySound(false);
					data.UpdateSilver(-themeData.buyPriceSilver);
				}
			}
			data.currentThemeID = themeData.themeID;
			StartCoroutine(AnimateThemePanel.Instance.AnimateSetThemeAnimation(themeID));
		}else{
			FarmManager.Instance.showWarningUI("Set theme error.");
		}
		
		isFinishRPC = true;
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	public void SetStatusMonster(int monsterIndex){
		isFinishRPC = false;
		networkView.RPC("SetStatusMonsterRequest", uLink.RPCMode.Server, monsterIndex);
	}
	
	[RPC]
	private void SetStatusMonsterRequest(int monsterIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Set Change Active Status Monster Request. MonsterIndex : " + monsterIndex, data); //Update log
		// An out-of-range index returns before any reply, so the client's isFinishRPC stays false.
		if(!IsMonsterIndexInRange(monsterIndex)){
			return;
		}
		// Cycles Active to Inactive, Inactive to Hidden, and any other non-Exhausted status to
		// Active; Exhausted monsters are left unchanged. The monster is written and sent back
		// either way.
		if(data.monster[monsterIndex].status != MonsterStatus.Exhausted){
			if(data.monster[monsterIndex].status == MonsterStatus.Active){
				data.monster[monsterIndex].status = MonsterStatus.Inactive;
			}else if(data.monster[monsterIndex].status == MonsterStatus.Inactive){
				data.monster[monsterIndex].status = MonsterStatus.Hidden;
			}else{
				data.monster[monsterIndex].status = MonsterStatus.Active;
			}
		}
		StartCoroutine(data.WriteMonsterToGameDB());
		networkView.RPC("SetStatusMonsterResponse", info.sender, monsterIndex, data.monster[monsterIndex]);	
		HelperClass.WritePlayerLog("Send Set Change Active Status Monster Response. MonsterIndex : " + monsterIndex, data); //Update log
	}
	
	[RPC]
	public void SetStatusMonsterResponse(int monsterIndex, MonsterData monData){
		data.monster[monsterIndex] = monData;
		// Also updates the monster object on the farm so the scene shows the new status without a
		// reload.
		FarmManager.Instance.targetMonster.status = monData.status;
		
		isFinishRPC = true;
	}
	
	public void SetSkillMonster(int monsterIndex, int skillIndex){
		isFinishRPC = false;
		networkView.RPC("SetSkillMonsterRequest", uLink.RPCMode.Server, monsterIndex, skillIndex);
	}
	
	[RPC]
	private void SetSkillMonsterRequest(int monsterIndex, int skillIndex, uLink.NetworkMessageInfo info){
		HelperClass.WritePlayerLog("Recieve Set skill monster Request. MonsterIndex : " + monsterIndex + " Skill Index : " + skillIndex, data); //Update log
		if(!IsMonsterIndexInRange(monsterIndex)){
			return;
		}
		// A skill is equipped only if its index is in range and already learned. Its slot is
		// skillIndex % 4, so skill 13 goes into slot 1, replacing whatever was there. The reply is
		// sent even when nothing changed.
		bool[] learnedSkills = data.monster[monsterIndex].skillActive;
		if(skillIndex >= 0 && skillIndex < learnedSkills.Length && learnedSkills[skillIndex]){
			data.monster[monsterIndex].skillSet[skillIndex % 4] = skillIndex;
			StartCoroutine(data.WriteMonsterToGameDB());
		}
		networkView.RPC("SetSkillMonsterResponse", info.sender, monsterIndex, data.monster[monsterIndex]);	
		HelperClass.WritePlayerLog("Send Set skill monster Response. MonsterIndex : " + monsterIndex + " Skill Index : " + skillIndex, data); //Update log
	}
	
	private bool IsMonsterIndexInRange(int monsterIndex){
		// A null monster collection counts as out of range, so callers can index data.monster
		// after a true result.
		return data.monster != null && monsterIndex >= 0 && monsterIndex < data.monster.Count();
	}
}
