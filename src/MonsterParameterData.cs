/*
 * Describes per-genus and per-species monster settings: stat values, a display scale and angle, an
 * outline color, and resource paths for textures and particle prefabs. MonsterParameter exposes
 * one MonsterParameterData on a scene object, whose two arrays hold one MonsterAttribute per genus
 * and per species. Each asset has two fields, an Inspector reference and a resource path. The
 * matching read-only property loads the asset through Resources.Load from the path alone.
 */
using UnityEngine;
using System;

public class MonsterParameter : MonoBehaviour
{
	public MonsterParameterData data;
}

[Serializable]
public class MonsterParameterData
{
	/// <summary>
	/// The arrays have fixed lengths of 40 and 120. When built in code their elements start null,
	/// and an index of 40 or more on genusData throws IndexOutOfRangeException.
	/// </summary>
	public MonsterAttribute[] genusData = new MonsterAttribute[40];
	public MonsterAttribute[] speciesData = new MonsterAttribute[120];
}

[Serializable]
public class MonsterAttribute
{
	public string id;
	public float monsterRatio = 1f;
	public Vector3 eulerAngleShow = Vector3.zero;
	// [Attributes]
	public float strenght;
	public float magic;
	public float defense;
	public float immunity;
	public float speed;
	public float accuracy;
	public float evasion;
	public float skill;	// [Texture]
	/// <summary>
	/// No getter in this class reads the Inspector reference fields. Every getter uses only the
	/// paired path string.
	/// </summary>
	public Texture outlineTextureInspector;
	public string outlineTextureResourcePath;
	public Color outlineColor;
	public Texture skinTextureInspector;
	public string skinTextureResourcePath;	// [Small Skeleton]
	public GameObject particleSmallBabyInspector;
	public string particleSmallBabyResourcePath;
	public GameObject particleSmallJuvenileInspector;
	public string particleSmallJuvenileResourcePath;
	public GameObject particleSmallAdultInspector;
	public string particleSmallAdultResourcePath;	// [Medium Skeleton]
	public GameObject particleMediumBabyInspector;
	public string particleMediumBabyResourcePath;
	public GameObject particleMediumJuvenileInspector;
	public string particleMediumJuvenileResourcePath;
	public GameObject particleMediumAdultInspector;
	public string particleMediumAdultResourcePath;	// [Large Skeleton]
	public GameObject particleLargeBabyInspector;
	public string particleLargeBabyResourcePath;
	public GameObject particleLargeJuvenileInspector;
	public string particleLargeJuvenileResourcePath;
	public GameObject particleLargeAdultInspector;
	public string particleLargeAdultResourcePath;	// [NyanCat Skeleton]
	public GameObject particleNyanCatBabyInspector;
	public string particleNyanCatBabyResourcePath;
	public GameObject particleNyanCatJuvenileInspector;
	public string particleNyanCatJuvenileResourcePath;
	public GameObject particleNyanCatAdultInspector;
	public string particleNyanCatAdultResourcePath;	// [Halo]
	public GameObject particleHaloInspector;
	public string particleHaloResourcePath;

	public Texture outlineTexture
	{
		get
		{
			if(string.IsNullOrEmpty(outlineTextureResourcePath))
				return null;

            // Resources.Load looks the path up relative to a Resources folder, without the file
            // extension, and returns null when no asset of that type is there.
            return Resources.Load<Texture>(outlineTextureResourcePath);
		}
	}

	public Texture skinTexture
	{
		get
		{
			if(string.IsNullOrEmpty(skinTextureResourcePath))
                return null;

			return Resources.Load<Texture>(skinTextureResourcePath);
		}
	}

	/// <summary>
	/// Every particle getter follows the same rule. A null or empty path gives null without any
	/// load. Otherwise each access makes a new Resources.Load call, so callers that use a prefab
	/// often can keep the result.
	/// </summary>
	public GameObject particleSmallBaby
	{
		get
		{
			if(string.IsNullOrEmpty(particleSmallBabyResourcePath))
                return null;

			return Resources.Load<GameObject>(particleSmallBabyResourcePath);
		}
	}

	public GameObject particleSmallJuvenile
	{
		get
		{
			if(string.IsNullOrEmpty(particleSmallJuvenileResourcePath))
                return null;

			return Resources.Load<GameObject>(particleSmallJuvenileResourcePath);
		}
	}

	public GameObject particleSmallAdult
	{
		get
		{
			if(string.IsNullOrEmpty(particleSmallAdultResourcePath))
                return null;

			return Resources.Load<GameObject>(particleSmallAdultResourcePath);
		}
	}

	public GameObject particleMediumBaby
	{
		get
		{
			if(string.IsNullOrEmpty(particleMediumBabyResourcePath))
                return null;

			return Resources.Load<GameObject>(particleMediumBabyResourcePath);
		}
	}

	public GameObject particleMediumJuvenile
	{
		get
		{
			if(string.IsNullOrEmpty(particleMediumJuvenileResourcePath))
                return null;

			return Resources.Load<GameObject>(particleMediumJuvenileResourcePath);
		}
	}

	public GameObject particleMediumAdult
	{
		get
		{
			if(string.IsNullOrEmpty(particleMediumAdultResourcePath))
                return null;

			return Resources.Load<GameObject>(particleMediumAdultResourcePath);
		}
	}

	public GameObject particleLargeBaby
	{
		get
		{
			if(string.IsNullOrEmpty(particleLargeBabyResourcePath))
                return null;

			return Resources.Load<GameObject>(particleLargeBabyResourcePath);
		}
	}

	public GameObject particleLargeJuvenile
	{
		get
		{
			if(string.IsNullOrEmpty(particleLargeJuvenileResourcePath))
                return null;

			return Resources.Load<GameObject>(particleLargeJuvenileResourcePath);
		}
	}

	public GameObject particleLargeAdult
	{
		get
		{
			if(string.IsNullOrEmpty(particleLargeAdultResourcePath))
                return null;

			return Resources.Load<GameObject>(particleLargeAdultResourcePath);
		}
	}

	public GameObject particleNyanCatBaby
	{
		get
		{
			if(string.IsNullOrEmpty(particleNyanCatBabyResourcePath))
                return null;

			return Resources.Load<GameObject>(particleNyanCatBabyResourcePath);
		}
	}

	public GameObject particleNyanCatJuvenile
	{
		get
		{
			if(string.IsNullOrEmpty(particleNyanCatJuvenileResourcePath))
                return null;

			return Resources.Load<GameObject>(particleNyanCatJuvenileResourcePath);
		}
	}

	public GameObject particleNyanCatAdult
	{
		get
		{
			if(string.IsNullOrEmpty(particleNyanCatAdultResourcePath))
                return null;

			return Resources.Load<GameObject>(particleNyanCatAdultResourcePath);
		}
	}

	/// <summary>
	/// The halo has a single prefab, not one per skeleton size and age like the particles above.
	/// </summary>
	public GameObject particleHalo
	{
		get
		{
			if(string.IsNullOrEmpty(particleHaloResourcePath))
                return null;

			return Resources.Load<GameObject>(particleHaloResourcePath);
		}
	}
}
