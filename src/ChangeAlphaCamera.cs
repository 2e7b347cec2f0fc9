/*
 * Fades the UISprites under any collider whose tag contains ObjectInFarm to 30% opacity while
 * inside this trigger, restoring them on exit.
 */
using UnityEngine;

public class ChangeAlphaCamera : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if (other.tag.Contains("ObjectInFarm"))
		{
			UISprite[] uiSprites = other.GetComponentsInChildren<UISprite>();
			foreach(UISprite tempSprite in uiSprites)
			{
				tempSprite.color = new Color(1f,1f,1f,0.3f);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag.Contains("ObjectInFarm"))
		{
			UISprite[] uiSprites = other.GetComponentsInChildren<UISprite>();
			foreach(UISprite tempSprite in uiSprites)
			{
				// Sets pure white, replacing any earlier tint.
				tempSprite.color = new Color(1f,1f,1f,1f);
			}
		}
	}
}
