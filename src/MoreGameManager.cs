/*
 * Each time this object is enabled, it shows the SD object and hides the HD object.
 */
using UnityEngine;

public class MoreGameManager : MonoBehaviour {

	public GameObject alpacaSDObj;
	public GameObject alpacaHDObj;
	
	void OnEnable(){
		NGUITools.SetActiveSelf(alpacaSDObj,true);
		NGUITools.SetActiveSelf(alpacaHDObj,false);
}
}
