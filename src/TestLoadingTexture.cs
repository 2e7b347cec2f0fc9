/*
 * Downloads a Facebook profile picture for a fixed ID in a coroutine and puts it on
 * spriteTexture's material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestLoadingTexture : MonoBehaviour {
	public UITexture spriteTexture;
	// Use this for initialization
	void Start () {
		StartCoroutine(SetPictureToButton(spriteTexture,"4"));
	}
	IEnumerator SetPictureToButton(UITexture sprite, string friendID)
	{
		WWW loader = new WWW("http://graph.facebook.com/"+friendID+"/picture");
		// The coroutine resumes only after the download finishes, so loader.texture is read once
		// it is complete.
		yield return loader;
		Texture2D texture = loader.texture;
		sprite.material.mainTexture = texture;
		sprite.panel.Refresh();
	}
}
