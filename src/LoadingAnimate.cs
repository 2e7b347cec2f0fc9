/*
 * Animates a "Connecting" label by cycling through one, two and three trailing dots, changing
 * every half second, for as long as the object stays enabled.
 */
using UnityEngine;
using System.Collections;

public class LoadingAnimate : MonoBehaviour {
	
	private UILabel label;
	
	/// <summary>
	/// Re-enabling the object resets the text and starts a fresh loop. Unity stops the previous
	/// loop when the object is disabled.
	/// </summary>
	void OnEnable() {
		label = this.GetComponent<UILabel>();
		label.text = "Connecting.";
		
		StartCoroutine(AnimateLabel());
	}
	
	IEnumerator AnimateLabel() {
													
		while(true) {
			yield return new WaitForSeconds(0.5f);
			
			label.text = "Connecting..";
			
			yield return new WaitForSeconds(0.5f);

			label.text = "Connecting...";					
		}				
	}	
}
