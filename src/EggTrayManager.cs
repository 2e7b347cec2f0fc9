/*
 * Runs the egg tray screen. It lays the player's monster eggs out twelve per page into fixed slot
 * objects under eggParent, plays the hatch reveal, handles naming and Facebook sharing, and keeps
 * the hatch energy meter running. OnEnable, ChangePage and the successful branch of
 * removeEggAnimation follow nearly the same steps: empty every slot, create one egg per
 * monsterEggs entry on the current page with a rarity material and banner, put a plus egg after
 * the last egg, clear the lamp's references and reposition the grid. Slots carry page-relative
 * indices, which showInfo, setDefaultMonsterName and the trash path turn back into list indices
 * with 12*(currentPage-1). Each frame, Update calls updateEnergy, which adds one energy point per
 * 30 minutes up to 10, then redraws the lights, countdown and hatch button from that value.
 */
using System;
using System.Collections;
using Facebook;
using UnityEngine;

public class EggTrayManager : MonoBehaviour
{
	/// <summary>
	/// Shown by shareButtonClick and hidden again in PostCallback, so it stays up for the whole
	/// Facebook feed request.
	/// </summary>
	public GameObject InputWall;
	
	/// <summary>
	/// Counts from 1. A slot's index in the whole egg list is 12*(currentPage-1) plus its slot
	/// index, so page 2 slot 3 is egg 15.
	/// </summary>
	public int currentPage;
	public int maxPage;
	
	public GameObject eggObjPrefab;
	public GameObject plusEggPrefab;
	public Transform eggParent;
	
	/// <summary>
	/// One sprite per energy point. updateEnergy clamps eggHatchEnergy to 0..10, and Update indexes
	/// this array with it, so it needs ten entries.
	/// </summary>
	public UISprite[] lightCharge = new UISprite[10];
	public GameObject lampObj;
	public GameObject eggInLamp;
	public HatchButtonClick hatchButtonClick;
	public UISprite hatchEggButtonBG;
	
	public GameObject eggHatchParent;
	public Renderer eggInHatch; //set in inspector
	
	public Transform monsterShowParent;
	public UILabel genusHatchLabel;
	public UILabel speciesHatchLabel;
	public UISprite sexHatchSprite;
	
	public UILabel reChargeTimeLabel;
	
	public GameObject infoBalloon;
	public GameObject inputNameUIPanel;
	public GameObject wallWhiteHatching;
	public GameObject trashObj;
	
	/// <summary>
	/// Assigned in Awake, so other scripts can reach this tray once it has woken.
	/// </summary>
	public static EggTrayManager Instance;
	
	public UILabel trayNumberLabel;
	public GameObject confirmBuyTrayPanel;
	public UILabel confirmBuyTrayLabel;
	public GameObject confirmNamePanel;
	public UILabel confirmNameLabel;
	public GameObject errorNamePanel;
	public GameObject confirmRechargePanel;
	public GameObject bubbleInfomationPanel;
	public GameObject bubbleInfomationHidePanel;
	public GameObject confirmRechargeCantWaitPanel;
	
	public GameObject removeEggConfirmPanel;
	/// <summary>
	/// Reset to -1 on every relayout. The failed-removal branch of removeEggAnimation reads it as
	/// an index into the whole egg list, not as a slot index.
	/// </summary>
	public int trashEggIndex;
	
	public GameObject shareButton;
	
	/////////////////////////////////
	public System.Collections.Generic.List<Material> eggMat;
	
	/// <summary>
	/// Cached in OnEnable. Update and the other methods read it, so it is only set once the
	/// component has been enabled.
	/// </summary>
	private PlayerData playerData;
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void OnEnable()
	{
		playerData = PlayerLocalData.Instance.data;
		
		if (eggParent.childCount > 0)
		{
			// Walks the slots backwards and destroys each child whose name contains neither
			// "sprite" nor "banner". Unity defers Destroy to the end of the frame, so childCount
			// and the GetChild indices stay stable inside the inner loop.
			for (int i = eggParent.childCount-1; i >= 0; i--)
			{
				for (int k = 0; k < eggParent.GetChild(i).childCount; k++)
				{
					if (!eggParent.GetChild(i).GetChild(k).name.Contains("sprite") && !eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
					{
						Destroy(eggParent.GetChild(i).GetChild(k).gameObject);
						// A slot emptied this way is renamed "box". Only slots refilled below get
						// the zero-padded names that removeEggAnimation searches for.
						eggParent.GetChild(i).name = "box";
					}
					if (eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
					{
						eggParent.GetChild(i).GetChild(k).GetComponent<UISprite>().spriteName = string.Empty;
					}
				}
			}
		}
		
		trashEggIndex = -1;
		
		currentPage = 1;
		maxPage = PlayerLocalData.Instance.data.maximumEggTrays;
		
		int j = 0;
		
		for (int i = 0; i < PlayerLocalData.Instance.data.monsterEggs.Count; i++)
		{
			// Page 1 shows at most the first twelve eggs, because the loop stops once i passes 11.
			if (i > 11)
				break;
			
			GameObject egg;
			egg = (GameObject)Instantiate(eggObjPrefab);
			egg.transform.parent = eggParent.GetChild(i);
			// Two-digit names, e.g. slot 7 becomes "07" and slot 11 becomes "11". They match the
			// names removeEggAnimation builds when it looks up a slot.
			if (i < 10)
				eggParent.GetChild(i).name = "0" + i;
			else
				eggParent.GetChild(i).name = i.ToString();
			
			// Rarity picks both the egg material (eggMat is indexed by the enum's integer value)
			// and the banner sprite, "Tag_" plus the enum name.
			Rarity r = HelperClass.GetMonsterRarity(PlayerLocalData.Instance.data.monsterEggs[i].genus, PlayerLocalData.Instance.data.monsterEggs[i].species);
			foreach (var item in egg.transform.GetComponentsInChildren<Renderer>())
            {
				item.material = eggMat[(int)r];
				
				// Each renderer gets plain white passed through AdjustColorBrightness, set only
				// when the shader exposes _Color.
				Color tempColor = new Color(1, 1, 1, 1);
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				if (item.material.HasProperty("_Color"))
					item.material.SetColor("_Color", tempColor);
			}

			
			EggInTrayButtonClick tempEggInTrayButtonClick = eggParent.GetChild(i).GetComponent<EggInTrayButtonClick>();
			tempEggInTrayButtonClick.eggObj = egg;
			// Slot-relative index from 0 to 11. On page 1 it equals the list index; on later pages
			// the callers add 12*(currentPage-1).
			tempEggInTrayButtonClick.eggIndex = i;
			tempEggInTrayButtonClick.idleRotateAnimation = egg.transform.GetChild(0).GetComponent<Animation>();
			tempEggInTrayButtonClick.catchAnimation = egg.GetComponent<Animation>();
			// A z of -50 is the egg's resting spot, and removeEggAnimation tweens a returned egg
			// back to this same position.
			egg.transform.localPosition = new Vector3(0, 0, -50);
			
			//banner
			for (int k = 0; k < eggParent.GetChild(i).childCount; k++)
			{
				if (eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
				{
					UISprite tempSprite = eggParent.GetChild(i).GetChild(k).GetComponent<UISprite>();
					tempSprite.spriteName = "Tag_" + r;
					tempSprite.MakePixelPerfect();
					break;
				}
			}
			
			// j ends as the last filled slot, which decides where the plus egg goes.
			j = i;
		}
		
		//for plus egg
		if (j < 11)
		{
			// The plus egg goes into the slot right after the last egg. Five eggs leave j at 4 and
			// put the plus egg in slot 5; a full page of twelve leaves j at 11, so no plus egg is
			// added.
			j = j + 1;
			
			GameObject tempEggObj;
			tempEggObj = NGUITools.AddChild(eggParent.GetChild(j).gameObject, plusEggPrefab);
			
			// Its click goes to OnClickPlusEgg.
			UIEventListener.Get(tempEggObj).onClick += OnClickPlusEgg;
			
			tempEggObj.GetComponent<UISprite>().depth = 2;
			
			if (j < 10)
				eggParent.GetChild(j).name = "0" + j;
			else
				eggParent.GetChild(j).name = j.ToString();
		}
		
		// The eggs the lamp pointed at were just destroyed, so the hatch index, every
		// LampButtonClick reference and the lamp egg itself are cleared, leaving nothing selected.
		hatchButtonClick.eggIndex = -1;
		
		LampButtonClick.Instance.eggObjInLamp           = null;
		LampButtonClick.Instance.eggInTrayButtonClick   = null;
		LampButtonClick.Instance.catchAnimation         = null;
		LampButtonClick.Instance.idleRotateAnimation    = null;
		
		eggParent.GetComponent<UIGrid>().Reposition();
		
		eggInLamp.SetActive(false);
		
		// Shows page 1 out of maximumEggTrays, which this tray treats as the number of pages.
		trayNumberLabel.text = "1/" + playerData.maximumEggTrays;
	}

	#region Page
	/// <summary>
	/// Moves currentPage by one in either direction and rebuilds the slots like OnEnable, but from
	/// the twelve eggs starting at 12*(currentPage-1). Moving to page 3, for example, shows list
	/// entries 24 to 35, stopping early where the list ends.
	/// </summary>
	public void ChangePage(bool isNextPage)
	{
		if (eggParent.childCount > 0)
		{
			for (int i = eggParent.childCount-1; i >= 0; i--)
			{
				for (int k = 0; k < eggParent.GetChild(i).childCount; k++)
				{
					if (!eggParent.GetChild(i).GetChild(k).name.Contains("sprite") && !eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
					{
						Destroy(eggParent.GetChild(i).GetChild(k).gameObject);
						eggParent.GetChild(i).name = "box";
					}
					if (eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
					{
						eggParent.GetChild(i).GetChild(k).GetComponent<UISprite>().spriteName = string.Empty;
					}
				}
			}
		}
		
		trashEggIndex = -1;
		
		if (isNextPage)
			currentPage = currentPage + 1;
		else
			currentPage = currentPage - 1;
		
		int j = 0;
		
		for (int i = 0; i < 12; i++)
		{
			// Stops at the end of the egg list, so a partly filled page leaves its later slots
			// empty.
			if (12*(currentPage-1)+i >= playerData.monsterEggs.Count)
				break;
			
			GameObject egg;
			egg = (GameObject)Instantiate(eggObjPrefab);
			egg.transform.parent = eggParent.GetChild(i);
			if (i < 10)
				eggParent.GetChild(i).name = "0" + i;
			else
				eggParent.GetChild(i).name = i.ToString();
			
			int tempIndex = 12*(currentPage-1)+i;
			
			Rarity r = HelperClass.GetMonsterRarity(PlayerLocalData.Instance.data.monsterEggs[tempIndex].genus, PlayerLocalData.Instance.data.monsterEggs[tempIndex].species);
			foreach (var item in egg.transform.GetComponentsInChildren<Renderer>())
            {
				item.material = eggMat[(int)r];
				
				Color tempColor = new Color(1, 1, 1, 1);
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				if (item.material.HasProperty("_Color"))
					item.material.SetColor("_Color", tempColor);
			}

			
			EggInTrayButtonClick tempEggInTrayButtonClick = eggParent.GetChild(i).GetComponent<EggInTrayButtonClick>();
			tempEggInTrayButtonClick.eggObj = egg;
			// Still the slot index, not tempIndex; showInfo and setDefaultMonsterName add the page
			// offset back.
			tempEggInTrayButtonClick.eggIndex = i;
			tempEggInTrayButtonClick.idleRotateAnimation = egg.transform.GetChild(0).GetComponent<Animation>();
			tempEggInTrayButtonClick.catchAnimation = egg.GetComponent<Animation>();
			egg.transform.localPosition = new Vector3(0, 0, -50);
			
			//banner
			for (int k = 0; k < eggParent.GetChild(i).childCount; k++)
			{
				if (eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
				{
					UISprite tempSprite = eggParent.GetChild(i).GetChild(k).GetComponent<UISprite>();
					tempSprite.spriteName = "Tag_" + r;
					tempSprite.MakePixelPerfect();
					break;
				}
			}
			
			j = i;
		}
		
		//for plus egg
		if (j < 11)
		{
			j = j + 1;
			
			GameObject tempEggObj;
			tempEggObj = NGUITools.AddChild(eggParent.GetChild(j).gameObject, plusEggPrefab);
			
			UIEventListener.Get(tempEggObj).onClick += OnClickPlusEgg;
			
			tempEggObj.GetComponent<UISprite>().depth = 2;
			
			if (j < 10)
				eggParent.GetChild(j).name = "0" + j;
			else
				eggParent.GetChild(j).name = j.ToString();
		}
		
		hatchButtonClick.eggIndex = -1;
		
		LampButtonClick.Instance.eggObjInLamp           = null;
		LampButtonClick.Instance.eggInTrayButtonClick   = null;
		LampButtonClick.Instance.catchAnimation         = null;
		LampButtonClick.Instance.idleRotateAnimation    = null;
		
		eggParent.GetComponent<UIGrid>().Reposition();
		
		eggInLamp.SetActive(false);
		
		trayNumberLabel.text = currentPage + "/" + playerData.maximumEggTrays;
	}
	#endregion
	
	#region Egg Hatching
	/// <summary>
	/// Runs the reveal as a coroutine on this component, so it stops if this GameObject is
	/// deactivated partway through.
	/// </summary>
	public void hatchEgg(MonsterData monData)
	{
		StartCoroutine(HatchEggControl(monData));
	}
	
	private IEnumerator HatchEggControl(MonsterData monData)
	{
		NGUITools.SetActiveSelf(eggHatchParent, true);
		
		if (OptionSetting.Instance.isLoginWithFB)
			NGUITools.SetActiveSelf(shareButton, true);
		else
			NGUITools.SetActiveSelf(shareButton, false);
		
		// Placeholder text until the reveal. shareButtonClick parses these labels back into enums,
		// so sharing only works once the real names are written further down.
		genusHatchLabel.text = "Genus";
		speciesHatchLabel.text = "Species";
		sexHatchSprite.spriteName = string.Empty;
		
		NGUITools.SetActiveSelf(wallWhiteHatching, true);
		
		//destroy if there is monster in monster container
		if (monsterShowParent.childCount > 0)
		{
			// Removes any monster left from an earlier hatch.
			for (int i = monsterShowParent.childCount-1; i >= 0; i--)
			{
				Destroy(monsterShowParent.GetChild(i).gameObject);
			}
		}
		
		// Five seconds with the white wall up before the monster is built.
		yield return new WaitForSeconds(5f);
		
		#region
		// The genus record (flag true) supplies monsterRatio and the display angle. The species
		// records (flag false) below supply the textures and outline colour.
		MonsterAttribute monsterAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, (int)monData.genus);
		// Always uses the first prefab registered for the genus.
		GameObject monsterShow = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[0]); //get monster
		
		foreach (var childRenderer in monsterShow.transform.GetComponentsInChildren<Renderer>())
		{
			if (childRenderer.name.Contains("shadow_prefab"))
				continue;
			
			// Renderer.material returns a per-renderer material instance, so these texture and
			// colour edits leave the prefab's shared material untouched.
			childRenderer.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			childRenderer.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			if (childRenderer.material.HasProperty("_Color"))
			{
				Color tempColor = childRenderer.material.GetColor("_Color");
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				// Alpha changes by species. For an alpha of 1, the eight species listed here end
				// at 0.5, Literati always ends at 0.3, and Nova ends at about 0.67.
				if (
					monData.species == MonsterSpecies.Gelata ||
					monData.species == MonsterSpecies.Fervidus ||
					monData.species == MonsterSpecies.Fumus ||
					monData.species == MonsterSpecies.Spiritus ||
					monData.species == MonsterSpecies.Electrica ||
					monData.species == MonsterSpecies.Ion ||
					monData.species == MonsterSpecies.Neon ||
					monData.species == MonsterSpecies.Plasma
				)
				{
					tempColor.a = tempColor.a/2;
				}
				if (monData.species == MonsterSpecies.Literati)
				{
					tempColor.a = 0.3f;
				}
				if (monData.species == MonsterSpecies.Nova)
				{
					tempColor.a = tempColor.a/1.5f;
				}
				
				childRenderer.material.SetColor("_Color", tempColor);
			}
			if (childRenderer.material.HasProperty("_OutlineColor"))
			{
				// The outline colour comes from the species data, not from the material. Only the
				// four species listed below and Nova get a lower alpha here.
				Color tempColor = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				if (
					monData.species == MonsterSpecies.Electrica ||
					monData.species == MonsterSpecies.Ion ||
					monData.species == MonsterSpecies.Neon ||
					monData.species == MonsterSpecies.Plasma
				)
				{
					tempColor.a = tempColor.a/2;
				}
				
				if (monData.species == MonsterSpecies.Nova)
				{
					tempColor.a = tempColor.a/1.5f;
				}
				
				childRenderer.material.SetColor("_OutlineColor", tempColor);
			}
			
			// Outline width is forced to 0.02 on every renderer, and Literati then gets double,
			// 0.04.
			childRenderer.material.SetFloat("_Outline", 0.02f);
			
			if (monData.species == MonsterSpecies.Literati && childRenderer.material.HasProperty("_Outline"))
			{
				childRenderer.material.SetFloat("_Outline", childRenderer.material.GetFloat("_Outline")*2);
			}
		}
		
		// Removes the navigation agent, the Monster behaviour and the collider, so the copy is
		// only a display model. These removals take effect at the end of the frame.
		Destroy(monsterShow.GetComponent<NavMeshAgent>());
		Destroy(monsterShow.GetComponent<Monster>());
		Destroy(monsterShow.collider);
		
		monsterShow.transform.parent = monsterShowParent; //set parent
		
		Vector3 tempVec3 = Vector3.zero;
		for (int i = 0; i < monsterShow.transform.childCount; i++)
		{
			if (monsterShow.transform.GetChild(i).name.Contains("CamAim"))
			{
				// Offsets the monster by the CamAim child's position times monsterRatio (the same
				// factor used for localScale), negated. CamAim at (0, 2, 0) with a ratio of 40
				// gives (0, -80, 0). Without a CamAim child the offset stays zero.
				tempVec3 = -(monsterShow.transform.GetChild(i).localPosition * monsterAttribute.monsterRatio);
				break;
			}
		}
		
		monsterShow.transform.localPosition = tempVec3; //center monster
		monsterShow.transform.localEulerAngles = monsterAttribute.eulerAngleShow;
		monsterShow.transform.localScale = Vector3.one * monsterAttribute.monsterRatio;
		
		HelperClass.AssignMonsterParticle(monsterShow, monData.species);
		#endregion
		
		// A one-frame wait lets the deferred Destroy calls finish before the idle clip starts.
		yield return null;
		
		monsterShow.GetComponent<CustomAnimation>().Play(ClipName.Idle);
		
		// Layer 10 for the hatch view; the share interface copy uses layer 11.
		NGUITools.SetLayer(monsterShow, 10); //set layer
		
		genusHatchLabel.text = monData.genus.ToString();
		speciesHatchLabel.text = monData.species.ToString();
		// sex true shows the male sprite tilted -45 degrees; false shows the female sprite turned
		// 180 degrees.
		if (monData.sex) //true = male
		{
			sexHatchSprite.spriteName = "male";
			sexHatchSprite.transform.eulerAngles = new Vector3(0, 0, -45f);
		}
		else
		{
			sexHatchSprite.spriteName = "female";
			sexHatchSprite.transform.eulerAngles = new Vector3(0, 0, 180f);
		}
		
		// Three more seconds with the monster shown, then the wall lifts and the naming panel
		// opens; the panel is the input field's parent.
		yield return new WaitForSeconds(3f);
		NGUITools.SetActiveSelf(wallWhiteHatching, false);
		
		NGUITools.SetActiveSelf(inputNameUIPanel.transform.parent.gameObject, true);
		
		NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall, false);
	}

	/// <summary>
	/// Posts a feed story for the monster named in the hatch labels, so it must run after
	/// HatchEggControl has written them. Enum.Parse turns the label text back into genus and
	/// species to look up their ids.
	/// </summary>
	public void shareButtonClick()
	{	
		NGUITools.SetActiveSelf(InputWall, true);
		
		string tempURL = FarmManager.Instance.fbCanvasUrl;
		
		// The picture link is scoreUrl + genus id + "_" + species id + ".jpg". PostCallback hides
		// InputWall when the request returns.
		FB.Feed("", tempURL, (genusHatchLabel.text + " " + speciesHatchLabel.text), "Monster Nursery", "I got " + (genusHatchLabel.text + " " + speciesHatchLabel.text) + " from my new egg! Let's discover new monsters together!", 
		FarmManager.Instance.scoreUrl + 
		MonsterParameterLocalData.Instance.GetLocalData(true, (int)((MonsterGenus)Enum.Parse(typeof(MonsterGenus), genusHatchLabel.text))).id + "_" +
		MonsterParameterLocalData.Instance.GetLocalData(false, (int)((MonsterSpecies)Enum.Parse(typeof(MonsterSpecies), speciesHatchLabel.text))).id + ".jpg", 
		"", "", "", "", null, PostCallback);
	}
	
	/// <summary>
	/// Builds a second display copy of the monster inside the share interface, using the same
	/// material, alpha and centring rules as HatchEggControl, then screenshots the screen and posts
	/// it. It returns an IEnumerator, so callers must run it with StartCoroutine. The interface
	/// closes in CallbackAfterTakeScreenshot.
	/// </summary>
	public IEnumerator showShareInterface(MonsterData monData)
	{
		NGUITools.SetActiveSelf(FarmReference.Instance.shareInterface, true);
		
		for (int i = FarmReference.Instance.shareInterfaceMonsterParent.childCount-1; i >= 0; i--)
		{
			Destroy(FarmReference.Instance.shareInterfaceMonsterParent.GetChild(i).gameObject);
		}
		
		// A one-frame wait lets the deferred Destroy calls above finish before the new copy is
		// added.
		yield return null;
		
		#region
		MonsterAttribute monsterAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, (int)monData.genus);
		GameObject monsterShow = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[0]); //get monster
		
		foreach (var childRenderer in monsterShow.transform.GetComponentsInChildren<Renderer>())
		{
			if (childRenderer.name.Contains("shadow_prefab"))
				continue;
			
			childRenderer.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			childRenderer.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			if (childRenderer.material.HasProperty("_Color"))
			{
				Color tempColor = childRenderer.material.GetColor("_Color");
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				if (
					monData.species == MonsterSpecies.Gelata ||
					monData.species == MonsterSpecies.Fervidus ||
					monData.species == MonsterSpecies.Fumus ||
					monData.species == MonsterSpecies.Spiritus ||
					monData.species == MonsterSpecies.Electrica ||
					monData.species == MonsterSpecies.Ion ||
					monData.species == MonsterSpecies.Neon ||
					monData.species == MonsterSpecies.Plasma
				)
				{
					tempColor.a = tempColor.a/2;
				}
				if (monData.species == MonsterSpecies.Literati)
				{
					tempColor.a = 0.3f;
				}
				if (monData.species == MonsterSpecies.Nova)
				{
					tempColor.a = tempColor.a/1.5f;
				}
				
				childRenderer.material.SetColor("_Color", tempColor);
			}
			if (childRenderer.material.HasProperty("_OutlineColor"))
			{
				Color tempColor = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				if (
					monData.species == MonsterSpecies.Electrica ||
					monData.species == MonsterSpecies.Ion ||
					monData.species == MonsterSpecies.Neon ||
					monData.species == MonsterSpecies.Plasma
				)
				{
					tempColor.a = tempColor.a/2;
				}
				
				if (monData.species == MonsterSpecies.Nova)
				{
					tempColor.a = tempColor.a/1.5f;
				}
				
				childRenderer.material.SetColor("_OutlineColor", tempColor);
			}
			
			childRenderer.material.SetFloat("_Outline", 0.02f);
			
			if (monData.species == MonsterSpecies.Literati && childRenderer.material.HasProperty("_Outline"))
			{
				childRenderer.material.SetFloat("_Outline", childRenderer.material.GetFloat("_Outline")*2);
			}
		}
		
		Destroy(monsterShow.GetComponent<NavMeshAgent>());
		Destroy(monsterShow.GetComponent<Monster>());
		Destroy(monsterShow.collider);
		
		monsterShow.transform.parent = FarmReference.Instance.shareInterfaceMonsterParent; //set parent
		
		Vector3 tempVec3 = Vector3.zero;
		for (int i = 0; i < monsterShow.transform.childCount; i++)
		{
			if (monsterShow.transform.GetChild(i).name.Contains("CamAim"))
			{
				tempVec3 = -(monsterShow.transform.GetChild(i).localPosition * monsterAttribute.monsterRatio);
				break;
			}
		}
		monsterShow.transform.localPosition = tempVec3; //center monster
		monsterShow.transform.localEulerAngles = monsterAttribute.eulerAngleShow;
		monsterShow.transform.localScale = Vector3.one * monsterAttribute.monsterRatio;
		
		HelperClass.AssignMonsterParticle(monsterShow, monData.species);
		#endregion
		
		yield return null;
		
		monsterShow.GetComponent<CustomAnimation>().Play(ClipName.Idle);
		
		NGUITools.SetLayer(monsterShow, 11); //set layer
		
		// Waits for the screenshot coroutine, which only starts the upload; closing happens in the
		// callback.
		yield return StartCoroutine(TakeScreenshot());
		
	}
	
	private IEnumerator TakeScreenshot() {
		// ReadPixels needs the frame fully rendered, which WaitForEndOfFrame ensures. Reading
		// earlier would capture an unfinished frame.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		// Full-screen capture, RGB24 without mipmaps, so the uploaded PNG has no alpha channel.
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		byte[] screenshot = tex.EncodeToPNG();
		
		var wwwForm = new WWWForm();
		// Sent as the "image" form field of the me/photos POST.
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		
		FB.API("me/photos", Facebook.HttpMethod.POST, CallbackAfterTakeScreenshot, wwwForm);
	}
	
	public void CallbackAfterTakeScreenshot(FBResult result)
	{
		// Closes the share interface on any result, success or error.
		NGUITools.SetActiveSelf(FarmReference.Instance.shareInterface, false);
	}
	#endregion
	
	/// <summary>
	/// Saves the typed name onto the target monster of the manager for this scene: FarmStartManager
	/// when the level name contains "Start", FarmManager otherwise. It then clears and hides the
	/// input and hands the screen over through ShowOtherUI; in the Start scene it also ends the
	/// hatch step.
	/// </summary>
	public void finishNamingMonster()
	{
		NGUITools.SetActiveSelf(eggHatchParent, false);
		if (!Application.loadedLevelName.Contains("Start"))
			FarmManager.Instance.targetMonster.monsterName = inputNameUIPanel.GetComponent<UIInput>().value;
		else
			FarmStartManager.Instance.targetMonster.monsterName = inputNameUIPanel.GetComponent<UIInput>().value;
		
		inputNameUIPanel.GetComponent<UIInput>().value = string.Empty;
		NGUITools.SetActiveSelf(inputNameUIPanel.transform.parent.gameObject, false);
		
		if (!Application.loadedLevelName.Contains("Start"))
			StartCoroutine(FarmManager.Instance.ShowOtherUI(this.gameObject, FarmReference.Instance.bottomUI));
		else
		{
			StartCoroutine(FarmStartManager.Instance.ShowOtherUI(this.gameObject, null));
			
			FarmStartManager.Instance.isHatchStep = false;
		}
	}
	
	private void Update()
	{
		// Energy is refreshed first, so the lights and countdown below draw this frame's value.
		updateEnergy();
		
		// With energy 3, lights 0-2 are full, light 3 is half and lights 4-9 are empty. At 10 all
		// lights are full and the half light is skipped, since index 10 is past the array.
		for (int i = 0; i < playerData.eggHatchEnergy; i++)
		{
			lightCharge[i].spriteName = "light_full";
		}
		if (playerData.eggHatchEnergy < 10)
		{
			lightCharge[playerData.eggHatchEnergy].spriteName = "light_half";
			for (int i = playerData.eggHatchEnergy+1; i < 10; i++)
			{
				lightCharge[i].spriteName = "light_empty";
			}
		}
		
		// Time left in the current 30-minute cycle, measured on server time (local UTC shifted by
		// serverDateTimeDiff seconds).
		TimeSpan rechargeTimeSpan = playerData.eggHatchEnergyRefilTime.AddMinutes(30) - DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff);
		if (playerData.eggHatchEnergy == 10)
		{
			reChargeTimeLabel.text = "00:00";
		}
		else
		{
			// Whole minutes and seconds, each padded to two digits; 7 minutes 5 seconds shows
			// "07:05".
			string minString = ((int)rechargeTimeSpan.TotalMinutes).ToString(); //show each second
			if ((int)rechargeTimeSpan.TotalMinutes < 10)
				minString = "0" + minString;
			
			string secString = rechargeTimeSpan.Seconds.ToString(); //show each second
			if (rechargeTimeSpan.Seconds < 10)
				secString = "0" + secString;
			
			reChargeTimeLabel.text = minString + ":" + secString;
		}
		
		// Grey when there is no energy or no egg in the lamp, green otherwise.
		if (playerData.eggHatchEnergy == 0 || !eggInLamp.activeSelf)
		{
			hatchEggButtonBG.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		else
		{
			hatchEggButtonBG.color = new Color(0.11764706f, 0.6509804f, 0f, 1f);
		}
	}

	/// <summary>
	/// Turns the server time elapsed since eggHatchEnergyRefilTime into whole energy points, then
	/// moves the refill time forward while keeping the partial cycle. For example, 75 minutes gives
	/// 2 points and sets the refill time to 15 minutes ago (4500 s mod 1800 s = 900 s). Exactly 30
	/// minutes adds nothing, because the test needs more than 30.
	/// </summary>
	private void updateEnergy()
	{
		TimeSpan tempSpan = DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - playerData.eggHatchEnergyRefilTime;
		
		if (tempSpan.TotalMinutes > 30)
		{
			int extraEnergy = (int)(tempSpan.TotalMinutes / 30);
			// Clamped to 10, so points earned beyond the cap are lost.
			playerData.eggHatchEnergy = Mathf.Clamp(playerData.eggHatchEnergy + extraEnergy, 0, 10);
			playerData.eggHatchEnergyRefilTime = 
				DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff)
				.AddSeconds(-(tempSpan.TotalSeconds % 1800));
		}
	}
	
	public void showConfirmRechargePanel()
	{
		NGUITools.SetActiveSelf(confirmRechargePanel, true);
	}
	
	public void showConfirmRechageCantWaitPanel()
	{
		NGUITools.SetActiveSelf(confirmRechargeCantWaitPanel, true);
	}
	
	public void showConfirmBuyTrayPanel()
	{
		NGUITools.SetActiveSelf(confirmBuyTrayPanel, true);
		
		// The price doubles with each tray: 2 to the power of maximumEggTrays + 3. Four trays cost
		// 128 G and ten cost 8192, shown with group separators.
		confirmBuyTrayLabel.text = "Do you want to spend " + string.Format("{0:n0}", (int)Mathf.Pow(2, playerData.maximumEggTrays+3)) + " G for a new tray?";
	}

	/// <summary>
	/// Opens the info balloon beside the clicked slot and turns off isShowInfo on every other
	/// filled slot. It fills the label with the egg's date and owner, then places the balloon by
	/// the slot's position within rows of four.
	/// </summary>
	public void showInfo(int eggIndex, Transform objTransform)
	{
		NGUITools.SetActiveSelf(infoBalloon, true);
		
		for (int i = 0; i < eggParent.childCount; i++)
		{
			if (eggParent.GetChild(i).GetComponent<EggInTrayButtonClick>().eggObj != null && eggParent.GetChild(i) != objTransform)
			{
				eggParent.GetChild(i).GetComponent<EggInTrayButtonClick>().isShowInfo = false;
			}
		}
		
		for (int i = 0; i < infoBalloon.transform.childCount; i++)
		{
			if (infoBalloon.transform.GetChild(i).name.Contains("Label"))
			{
				//set label
				int genIndex = 12*(currentPage-1) + eggIndex;
				string s = playerData.monsterEggs[genIndex].genDate.ToShortDateString() + "\n";
				s = s + playerData.monsterEggs[genIndex].genOwner;
				infoBalloon.transform.GetChild(i).GetComponent<UILabel>().text = s;
			}
		}
		
		// Positions 0-2 of each row of four put the balloon to the right (+120) and position 3
		// puts it to the left. eggIndex 7 is position 3 of row 1, so its balloon goes left and up.
		if (eggIndex%4 < 3)
		{
			Vector3 tempVec3 = infoBalloon.transform.position;
			// Copies only x and y from the slot in world space, keeping the balloon's own z,
			// before the local offsets are added.
			tempVec3.x = objTransform.position.x;
			tempVec3.y = objTransform.position.y;
			infoBalloon.transform.position = tempVec3;
			
			infoBalloon.transform.localPosition += new Vector3(120f, 0f, 0f);
			
			// The first row (indices 0-3) drops the balloon 70 down with the pointer on top. Later
			// rows raise it 70 with the pointer flipped 180 degrees underneath.
			if (eggIndex/4 == 0)
			{
				infoBalloon.transform.localPosition += new Vector3(0f, -70f, 0f);
				
				for (int i = 0; i < infoBalloon.transform.childCount; i++)
				{
					if (infoBalloon.transform.GetChild(i).name.Contains("pointer"))
					{
						infoBalloon.transform.GetChild(i).localPosition = new Vector3(-120, 40, 0);
						infoBalloon.transform.GetChild(i).localEulerAngles = new Vector3(0f, 0f, 0f);
					}
				}
			}
			else
			{
				infoBalloon.transform.localPosition += new Vector3(0f, 70f, 0f);
				
				for (int i = 0; i < infoBalloon.transform.childCount; i++)
				{
					if (infoBalloon.transform.GetChild(i).name.Contains("pointer"))
					{
						infoBalloon.transform.GetChild(i).localPosition = new Vector3(-120, -40, 0);
						infoBalloon.transform.GetChild(i).localEulerAngles = new Vector3(0f, 0f, 180f);
					}
				}
				
			}
		}
		else
		{
			Vector3 tempVec3 = infoBalloon.transform.position;
			tempVec3.x = objTransform.position.x;
			tempVec3.y = objTransform.position.y;
			infoBalloon.transform.position = tempVec3;
			
			infoBalloon.transform.localPosition += new Vector3(-120f, 0f, 0f);
			
			if (eggIndex/4 == 0)
			{
				infoBalloon.transform.localPosition += new Vector3(0f, -70f, 0f);
				
				for (int i = 0; i < infoBalloon.transform.childCount; i++)
				{
					if (infoBalloon.transform.GetChild(i).name.Contains("pointer"))
					{
						infoBalloon.transform.GetChild(i).localPosition = new Vector3(120, 40, 0);
						infoBalloon.transform.GetChild(i).localEulerAngles = new Vector3(0f, 0f, 0f);
					}
				}
			}
			else
			{
				infoBalloon.transform.localPosition += new Vector3(0f, 70f, 0f);
				
				for (int i = 0; i < infoBalloon.transform.childCount; i++)
				{
					if (infoBalloon.transform.GetChild(i).name.Contains("pointer"))
					{
						infoBalloon.transform.GetChild(i).localPosition = new Vector3(120, -40, 0);
						infoBalloon.transform.GetChild(i).localEulerAngles = new Vector3(0f, 0f, 180f);
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Prefills the name field for slot eggIndex of the current page and, for Facebook logins, the
	/// share interface texts. Eggs with genFrom 1 use genOwner both as the default name and in
	/// "Created from &lt;owner&gt;."; all others default to the genus name and describe their
	/// origin by their genFrom code.
	/// </summary>
	public void setDefaultMonsterName(int eggIndex)
	{
		int genIndex = 12*(currentPage-1) + eggIndex;
		if (playerData.monsterEggs[genIndex].genFrom != 1)
		{
			inputNameUIPanel.GetComponent<UIInput>().value = playerData.monsterEggs[genIndex].genus.ToString();
			
			if (OptionSetting.Instance.isLoginWithFB)
			{
				FarmReference.Instance.shareInterfaceGenusSpecies.text = playerData.monsterEggs[genIndex].genus + " " + playerData.monsterEggs[genIndex].species;
				//get from
				switch(playerData.monsterEggs[genIndex].genFrom)
				{
					case 0:
						FarmReference.Instance.shareInterfaceName.text = string.Empty;
						break;
						
					case 2: //from gashapon
						FarmReference.Instance.shareInterfaceName.text = "Created from gashapon.";
						break;
						
					case 3: //from breeding
						FarmReference.Instance.shareInterfaceName.text = "Created from breeding.";
						break;
						
					case 4: //from free egg
						FarmReference.Instance.shareInterfaceName.text = "Created from daily gift.";
						break;
						
					default:
						FarmReference.Instance.shareInterfaceName.text = string.Empty;
						break;
				}
			}
		}
		else
		{
			inputNameUIPanel.GetComponent<UIInput>().value = playerData.monsterEggs[genIndex].genOwner;
			
			if (OptionSetting.Instance.isLoginWithFB)
			{
				FarmReference.Instance.shareInterfaceGenusSpecies.text = playerData.monsterEggs[genIndex].genus + " " + playerData.monsterEggs[genIndex].species;
				FarmReference.Instance.shareInterfaceName.text = "Created from " + playerData.monsterEggs[genIndex].genOwner + ".";
			}
		}
	}
	
	public void OnSubmitInput()
	{
		string tempString = inputNameUIPanel.GetComponent<UIInput>().value;
		
		// Accepts names of 2 to 20 characters inclusive. "Al" goes to the confirm panel, while "A"
		// or a 21-character name opens the error panel.
		if (tempString.Length < 2 || tempString.Length > 20)
		{
			NGUITools.SetActiveSelf(errorNamePanel, true);
		}
		else{
			NGUITools.SetActiveSelf(confirmNamePanel, true);
			confirmNameLabel.text = "Do you want to name you pet '" + inputNameUIPanel.GetComponent<UIInput>().value + "'?";
		}
	}
	
	/// <summary>
	/// On success, rebuilds the current page like ChangePage without changing the page or the tray
	/// label. On failure, slides the dragged egg back to its resting spot. Either way the fade wall
	/// is hidden at the end.
	/// </summary>
	public void removeEggAnimation(bool isSuccessful)
	{
		if (isSuccessful)
		{
			//refresh tray
			if (eggParent.childCount > 0)
			{
				for (int i = eggParent.childCount-1; i >= 0; i--)
				{
					for (int k = 0; k < eggParent.GetChild(i).childCount; k++)
					{
						if (!eggParent.GetChild(i).GetChild(k).name.Contains("sprite") && !eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
						{
							Destroy(eggParent.GetChild(i).GetChild(k).gameObject);
							eggParent.GetChild(i).name = "box";
						}
						if (eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
						{
							eggParent.GetChild(i).GetChild(k).GetComponent<UISprite>().spriteName = string.Empty;
						}
					}
				}
			}
			
			trashEggIndex = -1;
			maxPage = PlayerLocalData.Instance.data.maximumEggTrays;
			
			int j = 0;
			
			for (int i = 0; i < 12; i++)
			{
				if (12*(currentPage-1)+i >= playerData.monsterEggs.Count)
					break;
				
				GameObject egg;
				egg = (GameObject)Instantiate(eggObjPrefab);
				egg.transform.parent = eggParent.GetChild(i);
				if (i < 10)
					eggParent.GetChild(i).name = "0" + i;
				else
					eggParent.GetChild(i).name = i.ToString();
				
				int tempIndex = 12*(currentPage-1)+i;
				
				Rarity r = HelperClass.GetMonsterRarity(PlayerLocalData.Instance.data.monsterEggs[tempIndex].genus, PlayerLocalData.Instance.data.monsterEggs[tempIndex].species);
				foreach (var item in egg.transform.GetComponentsInChildren<Renderer>())
                {
					item.material = eggMat[(int)r];
					
					Color tempColor = new Color(1, 1, 1, 1);
					tempColor = HelperClass.AdjustColorBrightness(tempColor);
					if (item.material.HasProperty("_Color"))
						item.material.SetColor("_Color", tempColor);
				}

				
				EggInTrayButtonClick tempEggInTrayButtonClick = eggParent.GetChild(i).GetComponent<EggInTrayButtonClick>();
				tempEggInTrayButtonClick.eggObj = egg;
				tempEggInTrayButtonClick.eggIndex = i;
				tempEggInTrayButtonClick.idleRotateAnimation = egg.transform.GetChild(0).GetComponent<Animation>();
				tempEggInTrayButtonClick.catchAnimation = egg.GetComponent<Animation>();
				egg.transform.localPosition = new Vector3(0, 0, -50);
				
				//banner
				for (int k = 0; k < eggParent.GetChild(i).childCount; k++)
				{
					if (eggParent.GetChild(i).GetChild(k).name.Contains("banner"))
					{
						UISprite tempSprite = eggParent.GetChild(i).GetChild(k).GetComponent<UISprite>();
						tempSprite.spriteName = "Tag_" + r;
						tempSprite.MakePixelPerfect();
						break;
					}
				}
				
				j = i;
			}
			
			//for plus egg
			if (j < 11)
			{
				j = j + 1;
				
				GameObject tempEggObj;
				tempEggObj = NGUITools.AddChild(eggParent.GetChild(j).gameObject, plusEggPrefab);
				UIEventListener.Get(tempEggObj).onClick += OnClickPlusEgg;
				tempEggObj.GetComponent<UISprite>().depth = 2;
				
				if (j < 10)
					eggParent.GetChild(j).name = "0" + j;
				else
					eggParent.GetChild(j).name = j.ToString();
			}
			
			hatchButtonClick.eggIndex = -1;
			
			LampButtonClick.Instance.eggObjInLamp           = null;
			LampButtonClick.Instance.eggInTrayButtonClick   = null;
			LampButtonClick.Instance.catchAnimation         = null;
			LampButtonClick.Instance.idleRotateAnimation    = null;
			
			eggParent.GetComponent<UIGrid>().Reposition();
			
			eggInLamp.SetActive(false);
		}
		else
		{
			//move egg back
			string tempEggObjName = string.Empty;
			// Finds the slot by the zero-padded name given at layout time (trashEggIndex counts the pages before).
			int slotIndex = trashEggIndex - 12*(currentPage-1);
			// On page 2 with trashEggIndex 15, this gives slot 3, searched for as "03".
			if (slotIndex < 10)
				tempEggObjName = "0" + slotIndex.ToString();
			else
				tempEggObjName = slotIndex.ToString();
			
			for (int i = 0; i < eggParent.childCount; i++)
			{
				if (eggParent.GetChild(i).name == tempEggObjName)
				{
					EggInTrayButtonClick eggInTrayButtonClick = eggParent.GetChild(i).GetComponent<EggInTrayButtonClick>();
					// Tweens back to (0, 0, -50) over 0.2 s, the same resting position the layout
					// code gives each egg.
					TweenPosition.Begin(eggInTrayButtonClick.eggObj, 0.2f, new Vector3(0, 0, -50)).method = UITweener.Method.EaseInOut;
					
					break;
				}
			}
		}
		
		NGUITools.SetActiveSelf(FarmReference.Instance.fadeWallSprite, false);
	}
	
	public void OnClickPlusEgg(GameObject go)
	{
		// Does nothing in the Start scene or without a Facebook login; otherwise asks FarmManager
		// to switch to egg generation.
		if (!Application.loadedLevelName.Contains("Start"))
		{
			if (OptionSetting.Instance.isLoginWithFB)
				FarmManager.Instance.switchEggTrayToEggGen();
		}
	}
	
	public void PostCallback(FBResult result)
	{
		// Takes down the InputWall shown by shareButtonClick, then logs the response text.
		NGUITools.SetActiveSelf(InputWall, false);
		
	    Debug.Log("Post callback "+result.Text);
	}
}
