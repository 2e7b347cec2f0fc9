/*
 * Holds theme settings edited in the inspector and turns their resource paths into assets on
 * demand. Theme puts one ThemeData on a GameObject. ThemeData pairs each asset with an inspector
 * field and a Resources path; the asset properties read only the path, return null when it is
 * empty, and call Resources.Load again on every access. ThemeSet stores a theme ID and fetches the
 * matching ThemeData from ThemeLocalData.Instance the first time its data is read.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Theme : MonoBehaviour
{
    public ThemeData data;
}

[Serializable]
public class ThemeData
{
    public string spritePrefix;
    /// <summary>
    /// The properties below do not read the *Inspector fields; only the *ResourcePath strings
    /// decide what gets loaded.
    /// </summary>
    public UIAtlas iconAtlasInspector;
    public string iconAtlasResourcePath;
    public UIAtlas iconAtlasUnfogInspector;
    public string iconAtlasUnfogResourcePath;
    public UIAtlas iconShowAtlasInspector;
    public string iconShowAtlasResourcePath;
    public string iconShowSpriteName;


    /// <summary>
    /// Resources.Load returns null when nothing of that type exists at the path, so callers get
    /// null both for an empty path and for a missing asset.
    /// </summary>
    public UIAtlas iconAtlas
    {
        get
        {
            if (string.IsNullOrEmpty(iconAtlasResourcePath))
            {
                return null;
            }
            return Resources.Load<UIAtlas>(iconAtlasResourcePath );
        }
    }

    public UIAtlas iconAtlasUnfog
    {
        get
        {
            if (string.IsNullOrEmpty(iconAtlasUnfogResourcePath))
            {
                return null;
            }
            return Resources.Load<UIAtlas>(iconAtlasUnfogResourcePath );
        }
    }

	public UIAtlas iconShowAtlas
    {
        get
        {
            if (string.IsNullOrEmpty(iconShowAtlasResourcePath))
            {
                return null;
            }
            return Resources.Load<UIAtlas>(iconShowAtlasResourcePath);
        }
    }



    public int themeID;
    [HideInInspector]
    public string themeDataName;

    public string showName;
    public string description;

    public Material skyboxInspector;
    public string skyboxResourcePath;
    public float fogDensity;
    public float fogStart;
    public float fogEnd;
    public Color fogColor;

    public Material floorGlassMaterialInspector;
    public string floorGlassMaterialResourcePath;
    public Material floorDirtMaterialInspector;
    public string floorDirtMaterialResourcePath;
    public Material floorBattleMaterialInspector;
    public string floorBattleMaterialResourcePath;

    public int buyPriceSilver;
    public int buyPriceGold;
    public bool hasUnlockCondition;

    public Material skybox
    {
        get
        {
            if (string.IsNullOrEmpty(skyboxResourcePath))
            {
                return null;
            }
            return Resources.Load<Material>(skyboxResourcePath );
        }
    }

    public Material floorGlassMaterial
    {
        get
        {
            if (string.IsNullOrEmpty(floorGlassMaterialResourcePath))
            {
                return null;
            }
            return Resources.Load<Material>(floorGlassMaterialResourcePath );
        }
    }

    public Material floorDirtMaterial
    {
        get
        {
            if (string.IsNullOrEmpty(floorDirtMaterialResourcePath))
            {
                return null;
            }
            return Resources.Load<Material>(floorDirtMaterialResourcePath );
        }
    }

    public Material floorBattleMaterial
    {
        get
        {
            if (string.IsNullOrEmpty(floorBattleMaterialResourcePath))
            {
                return null;
            }
            return Resources.Load<Material>(floorBattleMaterialResourcePath );
        }
    }
    
    public GameObject particleInspector;
    public string particleResourcePath;

    public GameObject particleStartPageInspector;
    public string particleStartPageResourcePath;

    public GameObject particle
    {
        get
        {
            if (string.IsNullOrEmpty(particleResourcePath))
            {
                return null;
            }
            return Resources.Load<GameObject>(particleResourcePath );
        }
    }

    public GameObject particleStartPage
    {
        get
        {
            if (string.IsNullOrEmpty(particleStartPageResourcePath))
            {
                return null;
            }
            return Resources.Load<GameObject>(particleStartPageResourcePath );
        }
    }

    public Color fogColorStartPage;
}

[System.Serializable]
public class ThemeSet
{
    public int themeID;

    public string themeLocalDataName;

    /// <summary>
    /// Cache for data; it stays null until the first successful lookup.
    /// </summary>
    private ThemeData _data;
    public ThemeData data
    {
        get
        {
            if (_data == null)
            {
                // With no ThemeLocalData instance yet, null is returned without caching, so a
                // later read tries again. Once cached, the value is not refreshed if themeID
                // changes.
                if (ThemeLocalData.Instance == null)
                {
                    return null;
                }
                _data = ThemeLocalData.Instance.GetLocalData(themeID);
            }
            return _data;
        }
    }

    /// <summary>
    /// Copies only the ID and name, not the cached data; a target that has not read its data yet
    /// looks it up by the copied ID.
    /// </summary>
    public void CopyTo(ThemeSet set)
    {
        set.themeID = themeID;
        set.themeLocalDataName = themeLocalDataName;
    }
}
