/*
 * Each frame, cross-fades this object's CustomAnimation to Idle whenever no clip is playing.
 */
using UnityEngine;

public class PlayIdleAnimWhenIdle : MonoBehaviour {

	CustomAnimation cAnim;
	
	void Start () {
		cAnim = (CustomAnimation)GetComponent(typeof(CustomAnimation));
	}
	
	void Update () {
		if(cAnim.currentPlayingAnimationName == ClipName.None){
			cAnim.CrossFade(ClipName.Idle);
		}
	}
}
