/*
 * On OnClick, plays audioClip as a one-shot on the current scene's shared SFX source, which it
 * picks by scene name.
 */
using UnityEngine;

public class PlaySFXOnClick : MonoBehaviour {
	public AudioClip audioClip;
	
	private AudioSource audioSource;
	
	void OnClick()
	{
		
		// The checks run in order, so a scene whose name has both Farm and Battle uses the Farm
		// source.
		if(Application.loadedLevelName.Contains("Farm"))
		{
			audioSource = FarmReference.Instance.sfxAudioSource;
			audioSource.PlayOneShot(audioClip,OptionSetting.Instance.SFXVolumn);
		}
		else if(Application.loadedLevelName.Contains("Battle"))
		{
			audioSource = BattleManager.Instance.sfxAudio;
			audioSource.PlayOneShot(audioClip,OptionSetting.Instance.SFXVolumn);
		}
		else if(Application.loadedLevelName.Contains("NewGame"))//in start scene
		{
			audioSource = StartPlayManager.Instance.sfxAudioSource;
			audioSource.PlayOneShot(audioClip,OptionSetting.Instance.SFXVolumn);
		}
		else
		{
			// Other scenes use any AudioSource found, or a new one on this object, and play
			// without the saved SFX volume.
			audioSource = FindObjectOfType<AudioSource>();
			if(audioSource == null)
				audioSource = gameObject.AddComponent<AudioSource>();
			
			audioSource.PlayOneShot(audioClip);
		}
	}
}
