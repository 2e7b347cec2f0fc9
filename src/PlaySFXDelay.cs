/*
 * Plays audioClip once, delayTime seconds after Start, on this object's AudioSource, adding one if
 * there is none.
 */
using UnityEngine;

public class PlaySFXDelay : MonoBehaviour {
	public AudioClip audioClip;
	public float delayTime;

	private AudioSource audioSource;
	
	// Use this for initialization
	void Start () 
	{
		audioSource = GetComponent<AudioSource>();
		if(audioSource == null)
			audioSource = gameObject.AddComponent<AudioSource>();
		
		// Only Battle and Farm scenes apply the saved SFX volume; elsewhere the source keeps its
		// own volume.
		if(Application.loadedLevelName.Contains("Battle") || Application.loadedLevelName.Contains("Farm") )
		{
			audioSource.volume = OptionSetting.Instance.SFXVolumn;
		}
		audioSource.clip = audioClip;
		audioSource.PlayDelayed(delayTime);
	}
	

}
