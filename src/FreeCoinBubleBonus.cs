/*
 * Each time this is enabled, shows the fan-page bonus bubble only while achievement 20 is absent
 * from the player's achievement data.
 */
using UnityEngine;

public class FreeCoinBubleBonus : MonoBehaviour {

	void OnEnable()
	{
		if(!PlayerLocalData.Instance.data.achievementData.Contains(20))
		{
			NGUITools.SetActiveSelf(FarmReference.Instance.bubleFanPageBonus,true);
		}
		else
		{
			NGUITools.SetActiveSelf(FarmReference.Instance.bubleFanPageBonus,false);
		}
	}
	
}
