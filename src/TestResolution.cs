/*
 * Tints testMat white on a roughly 4:3 screen and black otherwise.
 */
using UnityEngine;

public class TestResolution : MonoBehaviour {
	
	public Material testMat;
	
	// Use this for initialization
	void Start () {
		// 4 : 3
		print( Screen.width*3 + " : " + 4*Screen.height + " = " + ((Screen.width*3/100) == (Screen.height*4/100)));
		// Integer division by 100 compares in coarse steps. For 1024x768, both sides give 30.
		if((Screen.width*3/100) == (Screen.height*4/100)) 
		{
			testMat.color = Color.white;
		}
		else
		{
			testMat.color = Color.black;
		}
	}
	
}
