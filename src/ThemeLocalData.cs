/*
 * Holds per-theme data for a single shared instance and indexes it by theme name. Awake builds a
 * name-to-data map from the Theme components under this object; GetLocalData reads from it.
 * AssignResourcePath turns each theme's asset references into string paths made of a configured
 * prefix plus the asset name. ResetResource clears the saved references that act as the fallback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;//required for Coroutines

public class ThemeLocalData : MonoBehaviour {
	/// <summary>
	/// This is cached by Instance and by Awake, and is set only while it is still null, so the
	/// first instance found stays in use.
	/// </summary>
	private static ThemeLocalData _myInstance;
	public string iconAtlasPath;
	public string iconAtlasUnfogPath;
	public string iconShowAtlasPath;
	public string skyboxPath;
	public string floorGlassMaterialPath;
	public string floorDirtMaterialPath;
	public string floorBattleMaterialPath;
	public string particlePath;
	/// <summary>
	/// Theme names are indexed by themeID. They form the dictionary keys, and
	/// OptionSetting.themeNumber cycles through their count.
	/// </summary>
	public string[] theme;
	
	private Dictionary<string, ThemeData> _dataSet = new Dictionary<string, ThemeData>();
	
	/// <summary>
	/// The lookup runs lazily: first by the "ThemeLocalData" tag, then by type. It returns null
	/// when no such object exists.
	/// </summary>
	public static ThemeLocalData Instance {
		get {	
			if(_myInstance == null) {
				GameObject go = GameObject.FindGameObjectWithTag("ThemeLocalData");
				if(go != null) {
					_myInstance = go.GetComponent<ThemeLocalData>();
				}

				if(_myInstance == null) {
					_myInstance = FindObjectOfType(typeof(ThemeLocalData)) as ThemeLocalData;
				}
			}
			return _myInstance;
		}
	}
	
	/// <summary>
	/// The data set is rebuilt on every Awake, even when another instance already holds the shared
	/// reference.
	/// </summary>
	void Awake() {
		if(_myInstance == null) {
			_myInstance = this;	
		}
		AssignDataSet();
	}
	
	
	#region method
	/// <summary>
	/// Clearing the map first lets this run again without duplicate-key errors from the previous
	/// pass.
	/// </summary>
	public void AssignDataSet()
	{
		_dataSet.Clear();
		Theme[] _theme = transform.GetComponentsInChildren<Theme>();
		foreach(Theme _data in _theme)
		{
			if(_data != null)
			{
				// The key is the theme name at index themeID; for example, theme {"A","B"} with
				// themeID 1 gives key "B". An out-of-range themeID throws, and two Themes with the
				// same ID make Add throw.
				_dataSet.Add(theme[_data.data.themeID],_data.data);
			}
		}
	}
	
	//Setting resource path for runtime
	public void AssignResourcePath()
	{
		// Every resource slot follows the same rule. A direct reference is copied into its
		// Inspector field and used; otherwise the existing Inspector value is used; otherwise the
		// path is empty.
		Theme[] _theme = transform.GetComponentsInChildren<Theme>();
		foreach(Theme _data in _theme)
		{
			if(_data != null)
			{
				//icon atlas
				if(_data.data.iconAtlas != null)
				{
					// The path is the prefix plus the object's name. For example, prefix "Atlas/"
					// and a game object named "Icons" give "Atlas/Icons". The atlas slots use
					// gameObject.name, while the other slots use the asset's own name.
					_data.data.iconAtlasInspector = _data.data.iconAtlas;
					_data.data.iconAtlasResourcePath = iconAtlasPath + _data.data.iconAtlasInspector.gameObject.name;
				}
				else
				{
					// This falls back to the reference kept from an earlier pass, so the path
					// still resolves after the direct reference has been cleared.
					if(_data.data.iconAtlasInspector != null)
					{
						_data.data.iconAtlasResourcePath = iconAtlasPath + _data.data.iconAtlasInspector.gameObject.name;
					}
					else
					{
						// With neither reference set, the path is empty.
						_data.data.iconAtlasResourcePath = string.Empty;
					}
				}
				
				//icon atlas unfog
				if(_data.data.iconAtlasUnfog != null)
				{
					_data.data.iconAtlasUnfogInspector = _data.data.iconAtlasUnfog;
					_data.data.iconAtlasUnfogResourcePath = iconAtlasUnfogPath + _data.data.iconAtlasUnfogInspector.gameObject.name;
				}
				else
				{
					if(_data.data.iconAtlasUnfogInspector != null)
					{
						_data.data.iconAtlasUnfogResourcePath = iconAtlasUnfogPath + _data.data.iconAtlasUnfogInspector.gameObject.name;
					}
					else
					{
						_data.data.iconAtlasUnfogResourcePath = string.Empty;
					}
				}
				
				//icon show atlas
				if(_data.data.iconShowAtlas != null)
				{
					_data.data.iconShowAtlasInspector = _data.data.iconShowAtlas;
					_data.data.iconShowAtlasResourcePath = iconShowAtlasPath + _data.data.iconShowAtlasInspector.gameObject.name;
				}
				else
				{
					if(_data.data.iconShowAtlasInspector != null)
					{
						_data.data.iconShowAtlasResourcePath = iconShowAtlasPath + _data.data.iconShowAtlasInspector.gameObject.name;
					}
					else
					{
						_data.data.iconShowAtlasResourcePath = string.Empty;
					}
				}
				
				//skybox
				if(_data.data.skybox != null)
				{
					_data.data.skyboxInspector = _data.data.skybox;
					_data.data.skyboxResourcePath = skyboxPath + _data.data.skyboxInspector.name;
				}
				else
				{
					if(_data.data.skyboxInspector != null)
					{
						_data.data.skyboxResourcePath = skyboxPath + _data.data.skyboxInspector.name;
					}
					else
					{
						_data.data.skyboxResourcePath = string.Empty;
					}
				}
				
				//floor glass material
				if(_data.data.floorGlassMaterial != null)
				{
					_data.data.floorGlassMaterialInspector = _data.data.floorGlassMaterial;
					_data.data.floorGlassMaterialResourcePath = floorGlassMaterialPath + _data.data.floorGlassMaterialInspector.name;
				}
				else
				{
					if(_data.data.floorGlassMaterialInspector != null)
					{
						_data.data.floorGlassMaterialResourcePath = floorGlassMaterialPath + _data.data.floorGlassMaterialInspector.name;
					}
					else
					{
						_data.data.floorGlassMaterialResourcePath = string.Empty;
					}
				}
				
				//floor dirt material
				if(_data.data.floorDirtMaterial != null)
				{
					_data.data.floorDirtMaterialInspector = _data.data.floorDirtMaterial;
					_data.data.floorDirtMaterialResourcePath = floorDirtMaterialPath + _data.data.floorDirtMaterialInspector.name;
				}
				else
				{
					if(_data.data.floorDirtMaterialInspector != null)
					{
						_data.data.floorDirtMaterialResourcePath = floorDirtMaterialPath + _data.data.floorDirtMaterialInspector.name;
					}
					else
					{
						_data.data.floorDirtMaterialResourcePath = string.Empty;
					}
				}
				
				//floor battle material
				if(_data.data.floorBattleMaterial != null)
				{
					_data.data.floorBattleMaterialInspector = _data.data.floorBattleMaterial;
					_data.data.floorBattleMaterialResourcePath = floorBattleMaterialPath + _data.data.floorBattleMaterialInspector.name;
				}
				else
				{
					if(_data.data.floorBattleMaterialInspector != null)
					{
						_data.data.floorBattleMaterialResourcePath = floorBattleMaterialPath + _data.data.floorBattleMaterialInspector.name;
					}
					else
					{
						_data.data.floorBattleMaterialResourcePath = string.Empty;
					}
				}					
				
				//particle
				if(_data.data.particle != null)
				{
					_data.data.particleInspector = _data.data.particle;
					_data.data.particleResourcePath = particlePath + _data.data.particleInspector.name;
				}
				else
				{
					if(_data.data.particleInspector != null)
					{
						_data.data.particleResourcePath = particlePath + _data.data.particleInspector.name;
					}
					else
					{
						_data.data.particleResourcePath = string.Empty;
					}
				}		
				
				//particle start page
				if(_data.data.particleStartPage != null)
				{
					_data.data.particleStartPageInspector = _data.data.particleStartPage;
					// The start-page particle shares particlePath with the regular particle.
					_data.data.particleStartPageResourcePath = particlePath + _data.data.particleStartPageInspector.name;
				}
				else
				{
					if(_data.data.particleStartPageInspector != null)
					{
						_data.data.particleStartPageResourcePath = particlePath + _data.data.particleStartPageInspector.name;
					}
					else
					{
						_data.data.particleStartPageResourcePath = string.Empty;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// After this call, AssignResourcePath produces empty paths for any slot that has no direct
	/// reference.
	/// </summary>
	public void ResetResource()
	{
		Theme[] _theme = transform.GetComponentsInChildren<Theme>();
		foreach(Theme _data in _theme)
		{
			if(_data != null)
			{
				_data.data.iconAtlasInspector = null;
				_data.data.iconAtlasUnfogInspector = null;
				_data.data.iconShowAtlasInspector = null;
				_data.data.skyboxInspector = null;
				_data.data.floorGlassMaterialInspector = null;
				_data.data.floorDirtMaterialInspector = null;
				_data.data.floorBattleMaterialInspector = null;
				_data.data.particleInspector = null;
				_data.data.particleStartPageInspector = null;
			}
		}
	}
		
	/// <summary>
	/// This maps a numeric ID through the theme array to a name and then looks up that name. An ID
	/// outside the array throws rather than returning null.
	/// </summary>
	public ThemeData GetLocalData(int id)
	{
		if(_dataSet == null) return null;
		
		ThemeData data = null;
		// A theme name with no matching Theme child leaves data null, which is what the method
		// returns.
		_dataSet.TryGetValue(theme[id], out data);
		return data;
	}
	
	/// <summary>
	/// This is the name-based lookup. An unknown name returns null.
	/// </summary>
	public ThemeData GetLocalData(string iName)
	{
		if(_dataSet == null) return null;
		
		ThemeData data = null;
		_dataSet.TryGetValue(iName, out data);
		return data;
	}
	#endregion
}
