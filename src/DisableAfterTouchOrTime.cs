/*
 * Hides its own object after timeDelayDisable seconds or on a screen touch, whichever comes first;
 * the countdown restarts on every enable.
 */
using UnityEngine;
using System.Collections;

public class DisableAfterTouchOrTime : MonoBehaviour {
	
	public float timeDelayDisable;
	
	void OnEnable()
	{
		StartCoroutine(CountdownDisable());
	}
	
	void Update()
	{
		if (CustomTouchHandle.IsTouchScreen)
		{
			NGUITools.SetActiveSelf(gameObject, false);
		}
	}
	
	IEnumerator CountdownDisable()
	{
		float countdownTime = timeDelayDisable;
		
		while (true)
		{
			countdownTime -= Time.deltaTime;
			
			// A zero or negative delay hides the object on the first frame.
			if (countdownTime <= 0)
			{
				NGUITools.SetActiveSelf(gameObject, false);
				break;
			}
			
			yield return null;
		}
	}
}
