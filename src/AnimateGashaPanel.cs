/*
 * Runs the gashapon screen. showConfirmPanel stores the chosen mode and spin count and writes the
 * cost prompt. GotNewEggAnimation spawns a reveal prefab for 1, 5 or 10 eggs, tints each egg by
 * rarity, waits a fixed time plus a screen tap, then removes the prefab. OnEnable turns the model
 * camera on after a delay, shows or hides the festival tab and shows the coupon count, and a
 * coroutine hides the festival tab once the event ends. Awake publishes the panel through the
 * static Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimateGashaPanel : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so it points at the panel that woke most recently.
	/// </summary>
	public static AnimateGashaPanel Instance;
	
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	
	public GameObject askVisitEggTrayPanel;
	public GameObject askVisitGetCoinPanel;

	/// <summary>
	/// gashaMode and spinAmount are only written by showConfirmPanel inside this class.
	/// </summary>
	public int gashaMode; // e.g. egg,golden,festival,etc
	public int spinAmount;

	/// <summary>
	/// Indexed 0, 1 and 2 by GotNewEggAnimation for the 1-egg, 5-egg and 10-egg reveal prefabs.
	/// </summary>
	public List<GameObject> gashaAnimObj;
	/// <summary>
	/// Indexed by the gashaSelected argument of GotNewEggAnimation.
	/// </summary>
	public List<Animation> gashaAnim;
	/// <summary>
	/// Indexed by the integer value of Rarity, so the list order must follow the enum and cover
	/// every value the eggs can have.
	/// </summary>
	public List<Material> eggRarityMat;
	
	public GameObject modelCamera;
	
	public GameObject eventGashaTab;
	public UISprite eventUISprite;

	public GameObject freeWithCouponObj;
	public UILabel freeWithCouponAmount;
	
	void Awake()
	{
		Instance = this;
	}
	
	void OnEnable()
	{
		// The camera turns on after a delay, not in this frame.
		StartCoroutine (BookCameraOnOff(true));
		CheckEventGachaActive();
		CheckFreeWithCoupon();
	}

	public void showConfirmPanel(int gachaMode, int amount)
	{
		this.gashaMode = gachaMode;
		this.spinAmount = amount;
		
		NGUITools.SetActiveSelf(confirmPanel, true);

		// Counts of 5 and 10 get fixed bundle prices below the plain multiple, for example 22
		// instead of 25 egg gold and 40 instead of 50. Any other count is charged unit price times
		// amount, so 3 golden spins show 300.
		switch(gashaMode)
		{
		case 0:
			if(amount == 1)
			{
				// A coupon is only offered for a single spin in mode 0. Multi-spins and other
				// modes always quote gold.
				if(PlayerLocalData.Instance.data.gashaCoupon > 0)
				{
					confirmTextLabel.text = "Do you want to spend 1 Gasha Token for Egg Gashapon?";
				}
				else
				{
					confirmTextLabel.text = "Do you want to spend "+5 + " Gold for Egg Gashapon?";
				}
			}
			else if(amount == 5)
			{
				confirmTextLabel.text = "Do you want to spend 22 Gold for 5 Egg Gashapon?";
			}
			else if(amount == 10)
			{
				confirmTextLabel.text = "Do you want to spend 40 Gold for 10 Egg Gashapon?";
			}
			else 
			{
				confirmTextLabel.text = "Do you want to spend "+(amount * 5) +" Gold for "+ amount +" Monster Gashapon?";
			}
			break;
		case 1:
			if(amount == 1)
			{
				confirmTextLabel.text = "Do you want to spend 100 Gold for Golden Gashapon?";
			}
			else if(amount == 5)
			{
				confirmTextLabel.text = "Do you want to spend 450 Gold for 5 Golden Gashapon?";
			}
			else if(amount == 10)
			{
				confirmTextLabel.text = "Do you want to spend 800 Gold for 10 Golden Gashapon?";
			}
			else 
			{
				confirmTextLabel.text = "Do you want to spend "+(amount * 100) + " Gold for "+ amount+" Golden Gashapon?";
			}
			break;
		case 2:
			if(amount == 1)
			{
				confirmTextLabel.text = "Do you want to spend 25 Gold for Festival Gashapon?";
			}
			else if(amount == 5)
			{
				confirmTextLabel.text = "Do you want to spend 112 Gold for 5 Festival Gashapon?";
			}
			else if(amount == 10)
			{
				confirmTextLabel.text = "Do you want to spend 200 Gold for 10 Festival Gashapon?";
			}
			else 
			{
				confirmTextLabel.text = "Do you want to spend "+(amount * 25) +" Gold for "+ amount +" Festival Gashapon?";
			}
			break;
		// Unknown modes reuse the egg prices but skip the coupon check.
		default:
			if(amount == 1)
			{
				confirmTextLabel.text = "Do you want to spend 5 Gold for Egg Gashapon?";
			}
			else if(amount == 5)
			{
				confirmTextLabel.text = "Do you want to spend 22 Gold for 5 Egg Gashapon?";
			}
			else if(amount == 10)
			{
				confirmTextLabel.text = "Do you want to spend 40 Gold for 10 Egg Gashapon?";
			}
			else 
			{
				confirmTextLabel.text = "Do you want to spend "+(amount * 5) +" Gold for "+ amount +" Monster Gashapon?";
			}
			break;
		}		
	}
	
	public void showAskVisitEggTray()
	{
		NGUITools.SetActiveSelf(askVisitEggTrayPanel, true);
	}

	public IEnumerator GotNewEggAnimation(List<MonsterEgg> monEgg, int gashaSelected)
	{
		// Only counts of exactly 1, 5 or 10 are handled. Any other count plays nothing and the
		// coroutine ends at once. The three branches differ only in the prefab index and the first
		// wait.
		if(monEgg.Count == 1)
		{
			GameObject prefabObj = NGUITools.AddChild(this.gameObject, gashaAnimObj[0]);
			GashaPrefabReference prefabReference = prefabObj.GetComponent<GashaPrefabReference>();
			
			List<Renderer> eggGenMatGroup = prefabReference.eggGenMatGroup;
			List<UISprite> spriteGroup = prefabReference.spriteGroup;
			Animation eggDisAppear = prefabReference.EggDisAppear;
			Animation eggPopFromGasha = prefabReference.EggPopFromGasha;

			// The loop runs over the prefab's renderers, so monEgg and spriteGroup need at least
			// that many entries.
			for(int i = 0; i<eggGenMatGroup.Count; i++)
			{
				Rarity monRarity = HelperClass.GetMonsterRarity(monEgg[i].genus,monEgg[i].species);
				
				// Renderer.material gives this renderer its own material instance, so the colour
				// set below does not change the shared eggRarityMat asset.
				eggGenMatGroup[i].material = eggRarityMat[(int)monRarity];
				
				Color baseColorTemp = new Color(1, 1, 1, 1);
				baseColorTemp = HelperClass.AdjustColorBrightness( baseColorTemp );
				
				// The colour is only applied when the shader has _Color. Otherwise the material
				// keeps its own colour.
				if(eggGenMatGroup[i].material.HasProperty("_Color")){
					eggGenMatGroup[i].material.SetColor("_Color", baseColorTemp);
				}
				
				// The sprite name is "Tag_" plus the Rarity member name, so the atlas needs one
				// matching sprite per rarity.
				spriteGroup[i].spriteName = "Tag_"+monRarity.ToString();
			}

			gashaAnim[gashaSelected].Play();
			
			NGUITools.SetActiveSelf(eggDisAppear.gameObject, true);
			// The position is reset because the vanish object may have been moved in the prefab.
			eggDisAppear.transform.localPosition = Vector3.zero;
			eggPopFromGasha.Play();
			
			// No tap is read during this wait: 4 s for one egg, 5.5 s for five, 8 s for ten.
			yield return new WaitForSeconds(4.0f);
			
			// Polls once per frame until CustomTouchHandle reports a touch.
			while(true)
			{
				if(CustomTouchHandle.IsTouchScreen)
				{
					break;
				}
				
				yield return null;
			}

			// The vanish animation gets one second before its object is hidden and the whole
			// prefab is destroyed.
			eggDisAppear.Play();
			yield return new WaitForSeconds(1.0f);
			NGUITools.SetActiveSelf(eggDisAppear.gameObject, false);
			Destroy(prefabObj);

			FarmManager.Instance.showWarningUI("The egg has been sent to Egg Tray.");
		}
		
		if(monEgg.Count == 5)
		{
			GameObject prefabObj = NGUITools.AddChild(this.gameObject, gashaAnimObj[1]);
			GashaPrefabReference prefabReference = prefabObj.GetComponent<GashaPrefabReference>();
			
			List<Renderer> eggGenMatGroup = prefabReference.eggGenMatGroup;
			List<UISprite> spriteGroup = prefabReference.spriteGroup;
			Animation eggDisAppear = prefabReference.EggDisAppear;
			Animation eggPopFromGasha = prefabReference.EggPopFromGasha;
			
			for(int i = 0; i<eggGenMatGroup.Count; i++)
			{
				Rarity monRarity = HelperClass.GetMonsterRarity(monEgg[i].genus,monEgg[i].species);
				
				eggGenMatGroup[i].material = eggRarityMat[(int)monRarity];
				
				Color baseColorTemp = new Color(1, 1, 1, 1);
				baseColorTemp = HelperClass.AdjustColorBrightness( baseColorTemp );
				
				if(eggGenMatGroup[i].material.HasProperty("_Color")){
					eggGenMatGroup[i].material.SetColor("_Color", baseColorTemp);
				}
				
				spriteGroup[i].spriteName = "Tag_"+monRarity.ToString();
			}

			gashaAnim[gashaSelected].Play();
			
			NGUITools.SetActiveSelf(eggDisAppear.gameObject, true);
			eggDisAppear.transform.localPosition = Vector3.zero;
			eggPopFromGasha.Play();
			
			yield return new WaitForSeconds(5.5f);

			while(true)
			{
				if(CustomTouchHandle.IsTouchScreen)
				{
					break;
				}
				
				yield return null;
			}
			
			eggDisAppear.Play();
			yield return new WaitForSeconds(1.0f);
			NGUITools.SetActiveSelf(eggDisAppear.gameObject, false);
			Destroy(prefabObj);
			
			FarmManager.Instance.showWarningUI("The egg has been sent to Egg Tray.");
		}
		
		if(monEgg.Count == 10)
		{
			GameObject prefabObj = NGUITools.AddChild(this.gameObject, gashaAnimObj[2]);
			GashaPrefabReference prefabReference = prefabObj.GetComponent<GashaPrefabReference>();
			
			List<Renderer> eggGenMatGroup = prefabReference.eggGenMatGroup;
			List<UISprite> spriteGroup = prefabReference.spriteGroup;
			Animation eggDisAppear = prefabReference.EggDisAppear;
			Animation eggPopFromGasha = prefabReference.EggPopFromGasha;
			
			for(int i = 0; i<eggGenMatGroup.Count; i++)
			{
				Rarity monRarity = HelperClass.GetMonsterRarity(monEgg[i].genus,monEgg[i].species);
				
				eggGenMatGroup[i].material = eggRarityMat[(int)monRarity];
				
				Color baseColorTemp = new Color(1, 1, 1, 1);
				baseColorTemp = HelperClass.AdjustColorBrightness( baseColorTemp );
				
				if(eggGenMatGroup[i].material.HasProperty("_Color")){
					eggGenMatGroup[i].material.SetColor("_Color", baseColorTemp);
				}
				
				spriteGroup[i].spriteName = "Tag_"+monRarity.ToString();
			}

			gashaAnim[gashaSelected].Play();
			
			NGUITools.SetActiveSelf(eggDisAppear.gameObject, true);
			eggDisAppear.transform.localPosition = Vector3.zero;
			eggPopFromGasha.Play();
			
			yield return new WaitForSeconds(8.0f);

			while(true)
			{
				if(CustomTouchHandle.IsTouchScreen)
				{
					break;
				}
				
				yield return null;
			}
			
			eggDisAppear.Play();
			yield return new WaitForSeconds(1.0f);
			NGUITools.SetActiveSelf(eggDisAppear.gameObject, false);
			Destroy(prefabObj);
			
			FarmManager.Instance.showWarningUI("The egg has been sent to Egg Tray.");
		}
	}

	public IEnumerator BookCameraOnOff(bool isOn)
	{
		if(isOn == true)
		{
			// The true path waits twice FarmManager's hideUIDurationSpeed. A false call made
			// during that wait does not cancel the pending enable.
			yield return new WaitForSeconds(FarmManager.Instance.hideUIDurationSpeed * 2);
			
			modelCamera.SetActive(true);
		}
		else
		{
			modelCamera.SetActive(false);
		}
	}

	public void showEggTrayPanel()
	{
		FarmManager.Instance.switchGashaToEggTray();
	}

	public void showAskBuyMoreGold()
	{
		FarmManager.Instance.switchGashaToGetCoin();
	}

	public void CheckEventGachaActive()
	{
		if(PlayerLocalData.Instance.data.isNowFestivalEvent)
		{
			NGUITools.SetActiveSelf(eventGashaTab, true);
			
			// The atlas comes from a Resources prefab named by the festival data. Its UIAtlas
			// component then replaces the tab sprite's atlas.
			UIAtlas eventGashaAtlas = (Resources.Load(PlayerLocalData.Instance.data.festivalEventData.iconAtlas) as GameObject).GetComponent<UIAtlas>();
			
			eventUISprite.atlas = eventGashaAtlas;
			eventUISprite.spriteName = PlayerLocalData.Instance.data.festivalEventData.spriteName;
			
			
			// This watcher is started on every enable while the event is on.
			StartCoroutine(CheckEventStillActive());
		}
		else
		{
			NGUITools.SetActiveSelf(eventGashaTab, false);
		}
	}
	
	private IEnumerator CheckEventStillActive()
	{
		// Runs until the GameObject is deactivated, which stops its coroutines. It only hides the
		// tab; showing it again is left to CheckEventGachaActive.
		while(true)
		{
			if(!PlayerLocalData.Instance.data.isNowFestivalEvent)
			{
				NGUITools.SetActiveSelf(eventGashaTab, false);
				eventUISprite.atlas = null;
			}
			yield return null;
		}
	}

	public void CheckFreeWithCoupon()
	{
		// The badge shows the raw coupon count and is hidden at zero or below.
		if(PlayerLocalData.Instance.data.gashaCoupon > 0)
		{
			NGUITools.SetActiveSelf(freeWithCouponObj, true);
			freeWithCouponAmount.text = PlayerLocalData.Instance.data.gashaCoupon.ToString();
		}
		else
		{
			NGUITools.SetActiveSelf(freeWithCouponObj, false);
		}
	}
}
