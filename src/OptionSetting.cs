/*
 * Holds game-wide settings through the static Instance, which Awake sets, and loads the BGM and
 * SFX volumes from PlayerPrefs, writing 1 for any missing key.
 */
using UnityEngine;

public class OptionSetting : MonoBehaviour {
	public static OptionSetting Instance;
	public int themeNumber{get;set;}
	public bool isAlreadyLoginGame{get;set;}
	public bool isInitFB{get;set;}

	public bool isLoginWithFB{get;set;}
	public bool isDuplicateLogin{get;set;}

	public float BGMVolumn=1f;
	public float SFXVolumn=1f;
	
	public float multiplyDowniPhoneLowerGen = .5f;
	public float differentShaderValue = 1f;

	public string gameVersion="0.01";
	void Awake()
	{
		// PlaySFXDelay and PlaySFXOnClick read Instance.SFXVolumn, so this Awake must run before
		// them.
		Instance=this;
		themeNumber = -1;
		if(PlayerPrefs.HasKey("BGMVolumn"))
			BGMVolumn = PlayerPrefs.GetFloat("BGMVolumn");
		else
		{
			PlayerPrefs.SetFloat("BGMVolumn",1);
			BGMVolumn = 1f;
		}
		
		if(PlayerPrefs.HasKey("SFXVolumn"))
			SFXVolumn = PlayerPrefs.GetFloat("SFXVolumn");
		else
		{
			PlayerPrefs.SetFloat("SFXVolumn",1);
			SFXVolumn = 1f;
		}
	}
}
