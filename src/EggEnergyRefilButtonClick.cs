/*
 * Opens the energy recharge confirmation only with at least 5 gold and hatch energy below 10;
 * otherwise it warns, checking gold first.
 */
using UnityEngine;

public class EggEnergyRefilButtonClick : MonoBehaviour {

	void OnClick()
	{
		if(PlayerLocalData.Instance.data.gold >= 5 &&  PlayerLocalData.Instance.data.eggHatchEnergy < 10)
		{
			EggTrayManager.Instance.showConfirmRechargePanel();
		}
		else if (PlayerLocalData.Instance.data.gold < 5)
		{
			FarmManager.Instance.showWarningUI("Not enought Gold.");
		}
		else
		{
			FarmManager.Instance.showWarningUI("Energy full");
		}
	}
}
