/*
 * Claims the gift mail that the parent row points to, after checking a cap for its type. It first
 * stores the mail index and text flag on AnimateMailPanel so the over-cap dialog can claim the
 * same mail. Food and potions must exist in ItemLocalData and are capped at 99 per stack, eggs
 * need a free tray slot, and silver and gold are capped at 999,999,999 and 99,999. Over a cap it
 * asks for confirmation instead of claiming; a mail type not listed in the switch does nothing.
 */
using UnityEngine;

public class RecieveMailButtonClick : MonoBehaviour {

	void OnClick () {
		MailButtonReference mailRef = transform.parent.GetComponent<MailButtonReference>();
		AnimateMailPanel.Instance.deleteIndex = mailRef.MailIndex;
		AnimateMailPanel.Instance.isDeleteText = mailRef.isTextMail;
		MailData gotMail = PlayerLocalData.Instance.data.mailBoxData.giftMail[mailRef.MailIndex];
		switch(gotMail.targetType){
			case MailType.Food :
				ItemData _dataItemMail = ItemLocalData.Instance.GetLocalData(gotMail.targetID);
				if(_dataItemMail == null){
					FarmManager.Instance.showWarningUI("Error : Item data not found.");
				}else{
					// Looks for a stack whose targetID contains the mail's ID. Without one, the
					// mailed amount alone is tested against 99; otherwise stack plus mail is
					// tested, so 95 held plus 10 mailed gives 105 and asks first.
					int foodIndex = PlayerLocalData.Instance.data.inventoryData.food.FindIndex(x => x.targetID.Contains(gotMail.targetID));
					if(foodIndex == -1){
						if(gotMail.amount > 99){
							AnimateMailPanel.Instance.ShowReachMaximumConfirm("Maximum Number item is 99. Do you want to accept anyway?");
						}else{
							PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);	
						}
					}else{
						if(PlayerLocalData.Instance.data.inventoryData.food[foodIndex].amount+gotMail.amount > 99){
							AnimateMailPanel.Instance.ShowReachMaximumConfirm("Maximum Number item is 99. Do you want to accept anyway?");
						}else{
							PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);
						}
					}
				}
				break;
			case MailType.Potion :
				_dataItemMail = ItemLocalData.Instance.GetLocalData(gotMail.targetID);
				if(_dataItemMail == null){
					FarmManager.Instance.showWarningUI("Error : Item data not found.");
				}else{
					// Potions stack in inventoryData.item and use the same 99 check as food.
					int potionIndex = PlayerLocalData.Instance.data.inventoryData.item.FindIndex(x => x.targetID.Contains(gotMail.targetID));
					if(potionIndex == -1){
						if(gotMail.amount > 99){
							AnimateMailPanel.Instance.ShowReachMaximumConfirm("Maximum Number item is 99. Do you want to accept anyway?");
						}else{
							PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);	
						}
					}else{
						if(PlayerLocalData.Instance.data.inventoryData.item[potionIndex].amount+gotMail.amount > 99){
							AnimateMailPanel.Instance.ShowReachMaximumConfirm("Maximum Number item is 99. Do you want to accept anyway?");
						}else{
							PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);
						}
					}
				}
				break;
			case MailType.Egg :
				// Egg slots are 12 per tray; a full tray only warns and has no accept-anyway
				// option.
				if(PlayerLocalData.Instance.data.monsterEggs.Count < (12*PlayerLocalData.Instance.data.maximumEggTrays)){
					PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);
				}else{
					FarmManager.Instance.showWarningUI("Egg tray is full.");
				}
				break;
			case MailType.Silver :
				if(PlayerLocalData.Instance.data.silver+gotMail.amount > 999999999){
					AnimateMailPanel.Instance.ShowReachMaximumConfirm("Maximum Silver is 999,999,999. Do you want to accept anyway?");
				}else{
					PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);
				}
				break;
			case MailType.Gold :
				if(PlayerLocalData.Instance.data.gold + gotMail.amount > 99999){
					AnimateMailPanel.Instance.ShowReachMaximumConfirm("Maximum Gold is 99,999. Do you want to accept anyway?");
				}else{
					PlayerLocalData.Instance.RecieveItemMail(mailRef.MailIndex);
				}
				break;
		}
		
	}
}
