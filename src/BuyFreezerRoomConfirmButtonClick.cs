/*
 * The OK button buys a freezer room if gold covers 5 × 2^(maximumFreezerPage + 2); page count 1
 * costs 40, 3 costs 160. Either button then hides its parent panel, even when the purchase fails.
 */
using UnityEngine;

public class BuyFreezerRoomConfirmButtonClick : MonoBehaviour {
	public bool isOKButton;
	
	void OnClick(){
		
		if(isOKButton){
			int priceToBuyFreezer = (int) (5 * Mathf.Pow(2,PlayerLocalData.Instance.data.maximumFreezerPage + 2));

			print(priceToBuyFreezer);

			if(PlayerLocalData.Instance.data.gold >= priceToBuyFreezer){
				PlayerLocalData.Instance.BuyFreezerRoom();
			}
			else{
				FarmManager.Instance.showWarningUI("Not enought Gold Coin.");
			}
		}

		NGUITools.SetActiveSelf(gameObject.transform.parent.gameObject , false);
	}
}
