/*
 * Builds a display copy of each listed monster under its parent transform. For each index it loads
 * the genus and species attributes and instantiates the genus prefab at slot 2. It then reskins
 * the renderers with the species textures and colours and removes the Monster and NavMeshAgent
 * components. Finally it scales, rotates and places the copy from genus data and attaches species
 * particles. The three lists are read in parallel, so genusList and speciesList need at least as
 * many entries as parentTransform.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialFixMonster : MonoBehaviour {
	public List<Transform> parentTransform;
	public List<MonsterGenus> genusList;
	public List<MonsterSpecies> speciesList;
	public float multiplyDowniPhoneLowerGen = .625f;

	// Use this for initialization
	void Start () {
		for(int i = 0; i < parentTransform.Count; i++)
		{
			MonsterAttribute genusData = MonsterParameterLocalData.Instance.GetLocalData(true, (int)genusList[i]);
			GameObject monster = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(genusList[i].ToString()).prefab[2]);
			MonsterAttribute speciesData = MonsterParameterLocalData.Instance.GetLocalData(false, (int)speciesList[i]);

			// Renderer.material gives each renderer its own material instance, so the texture and
			// colour changes below stay on this copy and leave the shared material untouched.
			foreach(Renderer rend in monster.transform.GetComponentsInChildren<Renderer>())
			{
				if(rend.name.Contains("shadow_prefab"))
				{
					// Shadow renderers are not reskinned; instead the GameObject holding
					// ShadowUpdate on their parent is destroyed.
					Destroy(rend.transform.parent.GetComponent<ShadowUpdate>().gameObject);
				}
				else
				{
					rend.material.SetTexture("_ToonShade", speciesData.outlineTexture);
					rend.material.SetTexture("_MainTex", speciesData.skinTexture);

					Color color;
					if(rend.material.HasProperty("_Color"))
					{
						color = rend.material.GetColor("_Color");
						color = HelperClass.AdjustColorBrightness(color);
						// These species get half the material alpha, so 1 becomes 0.5. Literati
						// instead gets a fixed alpha of 0.3.
						if(speciesList[i] == MonsterSpecies.Gelata || speciesList[i] == MonsterSpecies.Fervidus
						   || speciesList[i] == MonsterSpecies.Fumus || speciesList[i] == MonsterSpecies.Spiritus
						   || speciesList[i] == MonsterSpecies.Electrica || speciesList[i] == MonsterSpecies.Ion
						   || speciesList[i] == MonsterSpecies.Neon || speciesList[i] == MonsterSpecies.Plasma)
						{
							color.a = color.a / 2f;
						}
						if(speciesList[i] == MonsterSpecies.Literati)
						{
							color.a = 0.3f;
						}
						rend.material.SetColor("_Color", color);
					}

					if(rend.material.HasProperty("_OutlineColor"))
					{
						color = speciesData.outlineColor;
						color = HelperClass.AdjustColorBrightness(color);
						// Only the last four of the species above also halve the outline alpha.
						if(speciesList[i] == MonsterSpecies.Electrica || speciesList[i] == MonsterSpecies.Ion
						   || speciesList[i] == MonsterSpecies.Neon || speciesList[i] == MonsterSpecies.Plasma)
						{
							color.a = color.a / 2f;
						}
						rend.material.SetColor("_OutlineColor", color);

						// Literati also gets twice the material's outline width, and only when the
						// material has that property.
						if(speciesList[i] == MonsterSpecies.Literati && rend.material.HasProperty("_Outline"))
						{
							rend.material.SetFloat("_Outline", rend.material.GetFloat("_Outline") * 2f);
						}
					}
				}
			}

			Destroy(monster.GetComponent<Monster>());
			Destroy(monster.GetComponent<NavMeshAgent>());

			monster.transform.parent = parentTransform[i];
			monster.transform.localScale = Vector3.one * genusData.monsterRatio;
			monster.transform.localEulerAngles = genusData.eulerAngleShow;

			Vector3 aimOffset = Vector3.zero;
			// Only direct children are searched, and the first whose name contains CamAim is used;
			// with none the model stays at the parent's origin. For example, CamAim at (0, 1, 0)
			// with monsterRatio 2 gives localPosition (0, -2, 0). The offset is not rotated by
			// eulerAngleShow, so it lands that point on the origin only when the rotation leaves
			// it in place.
			for(int j = 0; j < monster.transform.childCount; j++)
			{
				if(monster.transform.GetChild(j).name.Contains("CamAim"))
				{
					aimOffset = -monster.transform.GetChild(j).localPosition * genusData.monsterRatio;
					break;
				}
			}
			monster.transform.localPosition = aimOffset;

			HelperClass.AssignMonsterParticle(monster.gameObject, speciesList[i]);
		}
	}
}
