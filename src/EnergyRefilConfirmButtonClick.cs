/*
 * Handles the OK and cancel buttons of the egg-tray confirm panels, with Inspector flags choosing
 * which panel the button belongs to. When isOKButton is set, each flagged action is carried out
 * and its panel hidden. Otherwise the panel is dismissed and any pending step is undone. The flags
 * are checked independently, so a button with several flags set runs several branches.
 */
using UnityEngine;

public class EnergyRefilConfirmButtonClick : MonoBehaviour {

	/// <summary>
	/// Chooses between the confirming branch and the cancel branch; false makes this the cancel
	/// button.
	/// </summary>
	public bool isOKButton;
	public bool isEnergyRefilButton;
	public bool isRemoveEggButton;
	public bool isBuyTrayButton;
	public bool isEnergyRefilCantWaitButton;
	void OnClick()
	{
		if(isOKButton)
		{
			if(isEnergyRefilButton)
			{
				PlayerLocalData.Instance.BuyEggEnergy();		
				NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmRechargePanel,false);
			}

			if(isRemoveEggButton)
			{
				NGUITools.SetActiveSelf(FarmReference.Instance.fadeWallSprite,true);
				// Deletes the egg at the index held in trashEggIndex, then plays the bin's
				// pop-down animation and closes the confirm panel.
				PlayerLocalData.Instance.removeEgg(EggTrayManager.Instance.trashEggIndex);
				EggTrayManager.Instance.trashObj.GetComponent<Animation>().Play("Bin_Pop_Down");
				NGUITools.SetActiveSelf(EggTrayManager.Instance.removeEggConfirmPanel,false);
			}

			if(isBuyTrayButton)
			{
				// Owned trays are capped at 10. At the cap nothing is bought, but the panel still
				// closes.
				if(PlayerLocalData.Instance.data.maximumEggTrays<10)
				{
					PlayerLocalData.Instance.BuyEggTray();
				}
				NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmBuyTrayPanel,false);
			}
			
			if(isEnergyRefilCantWaitButton)
			{
				NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmRechargeCantWaitPanel,false);
			}
		}
		else
		{
			if(isEnergyRefilButton)
			{
				NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmRechargePanel,false);
			}
			
			if(isRemoveEggButton)
			{
				NGUITools.SetActiveSelf(FarmReference.Instance.fadeWallSprite,true);
				// Cancelling a removal calls removeEggAnimation(false) instead of removeEgg, so
				// the egg stays in the tray.
				EggTrayManager.Instance.removeEggAnimation(false);
				EggTrayManager.Instance.trashObj.GetComponent<Animation>().Play("Bin_Pop_Down");
				NGUITools.SetActiveSelf(EggTrayManager.Instance.removeEggConfirmPanel,false);
			}
			
			if(isBuyTrayButton)
			{
				NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmBuyTrayPanel,false);
			}
			
			if(isEnergyRefilCantWaitButton)
			{
				// Cancelling the can't-wait prompt opens the normal recharge confirm panel before
				// this prompt closes itself.
				EggTrayManager.Instance.showConfirmRechargePanel();
				NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmRechargeCantWaitPanel,false);
			}
		}
				
	}
	
	
}
