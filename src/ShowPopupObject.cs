/*
 * When NGUI delivers a click, activates the GameObject assigned to showObj.
 */
using UnityEngine;

public class ShowPopupObject : MonoBehaviour {

	public GameObject showObj;

	void OnClick ()
	{
		NGUITools.SetActiveSelf(showObj,true);
	}
}
