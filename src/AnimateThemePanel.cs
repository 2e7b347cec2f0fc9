/*
 * Fills a scrolling grid with one button per theme and applies a chosen theme to the farm scene.
 * OnEnable hooks FinishCenter to the grid's centering callback and starts GenerateButton, which
 * rebuilds the buttons from ThemeLocalData and then recenters; when centering ends, FinishCenter
 * stores the centered button and shows its description balloon. AnimateSetThemeAnimation slides
 * two wall objects shut, swaps skybox, fog, floor materials, background sprites, particles and
 * monster shading, saves the theme ID to PlayerPrefs, then slides the walls open. Awake sets the
 * static Instance to the most recently awakened panel.
 */
using UnityEngine;
using System.Collections;

public class AnimateThemePanel : MonoBehaviour {
	
	static public AnimateThemePanel Instance;
	
	public Transform themeGridParent;
	public UICenterOnChild centerOnChild{get;set;}
	
	public GameObject upperboundWall,lowerboundWall;
	public GameObject themeButtonPrefab;
	
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	public GameObject setConfirmButtonGroup,buyConfirmButtonGroup,okOnlyButtonGroup;
	
	public GameObject showInfoBalloonPanel;
	public UILabel showInfoBalloonLabel;
	public ThemeButtonReference ThemeButtonReference{get;set;}
	
	void Awake(){
		Instance = this;
	}
	
	void OnEnable(){
		centerOnChild = themeGridParent.GetComponent<UICenterOnChild>();
		centerOnChild.onFinished = FinishCenter;
		StartCoroutine(GenerateButton());
	}
	
	IEnumerator GenerateButton(){
		// Destroy only takes effect at the end of the frame, so childCount stays the same while
		// this loop runs; the yield below lets the old buttons go before the new ones are added.
		for ( int i = 0 ; i < themeGridParent.childCount; i++ ) {
			Destroy(themeGridParent.GetChild(i).gameObject);	
		}
		yield return null;
		for ( int i = 0 ; i < ThemeLocalData.Instance.theme.Length; i++ ) {
			ThemeData theme = ThemeLocalData.Instance.GetLocalData(i);
			// Themes whose data name contains "EV" get no button.
			if(!theme.themeDataName.Contains("EV")){
				GameObject temp = (GameObject)Instantiate(themeButtonPrefab);
			
				temp.name = theme.themeDataName;
				temp.transform.parent = themeGridParent;
				temp.transform.localScale = Vector3.one;
				temp.transform.localPosition = Vector3.zero;
				ThemeButtonReference tempRef = temp.GetComponent<ThemeButtonReference>();
				tempRef.themeID = theme.themeDataName;
				// Ownership is checked by the loop index i, not by the theme's ID.
				if (PlayerLocalData.Instance.data.themeInvent.Contains(i)) {
					NGUITools.SetActiveSelf(tempRef.lockParent, false);
				} else {
					NGUITools.SetActiveSelf(tempRef.lockParent, true);
					// Themes with an unlock condition hide their price and show "???" with the
					// achievement lock, whatever their price fields hold.
					if (theme.hasUnlockCondition) {
						tempRef.themeUnlockLabel.text = "???";
						NGUITools.SetActiveSelf(tempRef.themeUnlockMoneySprite.gameObject,false);
						NGUITools.SetActiveSelf(tempRef.lockFromAchievement, true);
					} else {
						// A positive gold price takes precedence; otherwise the silver price is
						// shown, even when it is zero. For example, gold 1500 is shown as "1,500"
						// with the G Coin sprite under an English culture.
						if (theme.buyPriceGold > 0) {
							tempRef.themeUnlockLabel.text = string.Format("{0:n0}",theme.buyPriceGold);
							NGUITools.SetActiveSelf(tempRef.themeUnlockMoneySprite.gameObject,true);
							tempRef.themeUnlockMoneySprite.spriteName = "G Coin";
						} else {
							tempRef.themeUnlockLabel.text = string.Format("{0:n0}",theme.buyPriceSilver);
							NGUITools.SetActiveSelf(tempRef.themeUnlockMoneySprite.gameObject,true);
							tempRef.themeUnlockMoneySprite.spriteName = "S Coin";
						}
					}
				}
				tempRef.themeIconSprite.atlas = theme.iconShowAtlas;
				tempRef.themeIconSprite.spriteName = theme.iconShowSpriteName;
				tempRef.themeIconSprite.MakePixelPerfect();
			}
		}
		// Repositioning only after every button exists lays the grid out once, and Recenter then
		// ends in FinishCenter through onFinished.
		themeGridParent.GetComponent<UIGrid>().Reposition();
		centerOnChild.Recenter();
	}
	
	
	public IEnumerator AnimateSetThemeAnimation(string themeID){
		// The walls move toward y = -10 and 10 over 0.3 s, and the 0.5 s wait below lets them
		// cover the screen before anything is swapped.
		TweenPosition.Begin(upperboundWall,0.3f,new Vector3(0,-10,0)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(lowerboundWall,0.3f,new Vector3(0,10,0)).method = UITweener.Method.EaseInOut;
		
		yield return new WaitForSeconds(0.5f);
		// This reads the button currently centered, not the one matching themeID, and assumes
		// centeredObject is not null.
		NGUITools.SetActiveSelf(centerOnChild.centeredObject.GetComponent<ThemeButtonReference>().lockParent,false);
		NGUITools.SetActiveSelf(centerOnChild.centeredObject.GetComponent<ThemeButtonReference>().lockFromAchievement,false);
		ThemeData theme = ThemeLocalData.Instance.GetLocalData(themeID);
		RenderSettings.skybox = theme.skybox;
		RenderSettings.fogColor = theme.fogColor;
		RenderSettings.fogDensity = theme.fogDensity;
		RenderSettings.fogStartDistance = theme.fogStart;
		RenderSettings.fogEndDistance = theme.fogEnd;
		
		FarmReference.Instance.floorBG.renderer.material = theme.floorGlassMaterial;
		foreach(Renderer renderer in FarmReference.Instance.dirtBG.GetComponentsInChildren<Renderer>()){
			renderer.material = theme.floorDirtMaterial;
		}
		
		// Sprites keep the part after their last underscore and take the theme's prefix. For
		// example, with prefix "snow", "grass_03" becomes "snow_03". Atlases whose name contains "
		// 1" get the unfogged atlas.
		UISprite[] fogedSprites = FarmReference.Instance.BGFarmParent.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in fogedSprites){
			if(sprite.atlas.name.Contains(" 1")){
				sprite.atlas = theme.iconAtlasUnfog;
				string[] temp = sprite.spriteName.Split('_');
				string suffix = temp[temp.Length-1];
				sprite.spriteName = theme.spritePrefix+'_'+suffix;
				sprite.MakePixelPerfect();
			} else {
				sprite.atlas = theme.iconAtlas;
				string[] temp = sprite.spriteName.Split('_');
				string suffix = temp[temp.Length-1];
				sprite.spriteName = theme.spritePrefix+'_'+suffix;
				sprite.MakePixelPerfect();
			}
		}
		
		// The old particle is destroyed before the new one is created, so at most one stays
		// referenced. Particles named with "camera" follow the main camera and keep the prefab's
		// local offset.
		if(FarmManager.Instance.farmParticle != null) Destroy(FarmManager.Instance.farmParticle);
		GameObject tempParticle = theme.particle;
		if(tempParticle != null){
			FarmManager.Instance.farmParticle = (GameObject)Instantiate(tempParticle);
			if(tempParticle.name.ToLower().Contains("camera")){
				FarmManager.Instance.farmParticle.transform.parent = Camera.main.transform;
				FarmManager.Instance.farmParticle.transform.localPosition = tempParticle.transform.localPosition;
			}
		}
		
		for(int i = 0 ; i < FarmManager.Instance.groupMonster.childCount; i ++){
			MonsterSpecies tempSpecies = FarmManager.Instance.groupMonster.GetChild(i).GetComponent<Monster>().species;
			MonsterAttribute monSpeciesAttribute = MonsterParameterLocalData.Instance.GetLocalData(false,(int)tempSpecies);
			
			// Shadow, potion-effect and rainbow renderers keep their own materials.
			foreach(Renderer childRenderer in FarmManager.Instance.groupMonster.GetChild(i).GetComponentsInChildren<Renderer>()){
				if(childRenderer.name.Contains("shadow_prefab")){
					continue;
				}
				if (childRenderer.name.Contains("Potion Effect")) {
					continue;
				}
				if (childRenderer.name.Contains("rainbow")) {
					continue;
				}
				childRenderer.material.SetTexture("_ToonShade",monSpeciesAttribute.outlineTexture);
				childRenderer.material.SetTexture("_MainTex",monSpeciesAttribute.skinTexture);
				Color baseColorTemp = theme.fogColor;
				// This is Rec. 709 luminance averaged with 1, so the tint is always between 0.5
				// and 1. For example, black fog gives 0.5 and white fog gives 1. Aetherius is
				// always set to 1.
				float baseColorFloat = (0.2126f * baseColorTemp.r + 0.7152f * baseColorTemp.g + 0.0722f * baseColorTemp.b+1)/2;
				if(tempSpecies == MonsterSpecies.Aetherius){baseColorFloat = 1;}
				
				if(childRenderer.material.HasProperty("_Color")){
					// The material's existing alpha is kept; only the grey level changes.
					baseColorTemp = new Color(baseColorFloat,baseColorFloat,baseColorFloat,childRenderer.material.GetColor("_Color").a);
					baseColorTemp = HelperClass.AdjustColorBrightness(baseColorTemp);
					childRenderer.material.SetColor("_Color",baseColorTemp);
				}
				if(childRenderer.material.HasProperty("_OutlineColor")){
					baseColorTemp = monSpeciesAttribute.outlineColor;
					// These four species get half the outline alpha before the brightness
					// adjustment.
					if(tempSpecies == MonsterSpecies.Electrica	||tempSpecies == MonsterSpecies.Ion||
						tempSpecies == MonsterSpecies.Neon		||tempSpecies == MonsterSpecies.Plasma){
						baseColorTemp.a = baseColorTemp.a/2;
					} 
					baseColorTemp = HelperClass.AdjustColorBrightness(baseColorTemp);
					childRenderer.material.SetColor("_OutlineColor",baseColorTemp);
				}
			}
			
			// Particles are reassigned per monster after its materials are replaced.
			HelperClass.AssignMonsterParticle(FarmManager.Instance.groupMonster.GetChild(i).GetComponent<Monster>());
		}
		// Unloading and collecting here frees the textures and materials the old theme no longer
		// uses.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		PlayerPrefs.SetString("CurrentThemeID",themeID);
		
		// The walls stay shut for another second, then return to ±320.
		yield return new WaitForSeconds(1f);
		TweenPosition.Begin(upperboundWall,0.3f,new Vector3(0,320,0)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(lowerboundWall,0.3f,new Vector3(0,-320,0)).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(0.3f);
		
	}
	
	/// <summary>
	/// The all-screen wall is hidden even when nothing is centered.
	/// </summary>
	void FinishCenter(){
		if (centerOnChild.centeredObject != null) {
			ThemeButtonReference = centerOnChild.centeredObject.GetComponent<ThemeButtonReference>();
			this.showInfoBalloon();
		}
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	public void showInfoBalloon(){
		ThemeData theme = ThemeLocalData.Instance.GetLocalData(centerOnChild.centeredObject.GetComponent<ThemeButtonReference>().themeID);
		// The description stays hidden only for locked themes with an unlock condition; owned or
		// purchasable themes show it.
		if(centerOnChild.centeredObject.GetComponent<ThemeButtonReference>().lockParent.activeSelf && theme.hasUnlockCondition){
			showInfoBalloonLabel.text = "???";
		}else{
			showInfoBalloonLabel.text = theme.description;
		}
		NGUITools.SetActiveSelf(showInfoBalloonPanel,true);
	}
	
	public void showConfirmPanel(string themeId){
		NGUITools.SetActiveSelf(confirmPanel,true);
		ThemeData theme = ThemeLocalData.Instance.GetLocalData(themeId);
		// Unlike GenerateButton, ownership here is checked by theme.themeID.
		if(PlayerLocalData.Instance.data.themeInvent.Contains(theme.themeID)){
			confirmTextLabel.text = "Do you want to move to "+ theme.showName + "?";
			NGUITools.SetActiveSelf(setConfirmButtonGroup,true);
			NGUITools.SetActiveSelf(buyConfirmButtonGroup,false);
			NGUITools.SetActiveSelf(okOnlyButtonGroup,false);
		} else if (theme.hasUnlockCondition) {
			confirmTextLabel.text = "This resident will be unlocked after you complete a certain condition.";
			NGUITools.SetActiveSelf(setConfirmButtonGroup,false);
			NGUITools.SetActiveSelf(buyConfirmButtonGroup,false);
			NGUITools.SetActiveSelf(okOnlyButtonGroup,true);
		} else {
			// If neither price is positive, no branch runs, so the panel opens with the label and
			// button groups left from its last use.
			if (theme.buyPriceGold > 0 || theme.buyPriceSilver > 0) {
				confirmTextLabel.text = "Do you want to buy "+ theme.showName + "?";
				NGUITools.SetActiveSelf(setConfirmButtonGroup,false);
				NGUITools.SetActiveSelf(buyConfirmButtonGroup,true);
				NGUITools.SetActiveSelf(okOnlyButtonGroup,false);
			}
		}
	}
}
