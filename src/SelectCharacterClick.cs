/*
 * Handles a click on one of the selectable first-monster models. The clicked model is lit at full
 * brightness, its siblings are dimmed, and siblings named with "room light" are hidden. The choice
 * is then recorded on StartPlayManager, which shows a confirmation prompt with the spotlight moved
 * onto this model.
 */
using UnityEngine;

public class SelectCharacterClick : MonoBehaviour {
	public MonsterGenus genus;
	public MonsterSpecies species;
	
	void Start(){
		CustomAnimation customAni = GetComponent<CustomAnimation>();
		// Starts each model in its idle pose as soon as it exists.
		StartCoroutine( customAni.SetStartPose(ClipName.Idle) );
	}

	void OnClick(){
		// Walks every sibling under the shared parent, including this object, so one click resets
		// the whole selection.
		for(int i = 0; i < transform.parent.childCount; i++){
			if(transform.parent.GetChild(i).name.Contains("room light")){
				NGUITools.SetActiveSelf(transform.parent.GetChild(i).gameObject,false);
				continue;
			}
			else if(transform.parent.GetChild(i) == this.transform){
				// Renderers named "shadow_prefab" are skipped so shadows keep their own colour.
				foreach(Renderer rend in transform.parent.GetChild(i).GetComponentsInChildren<Renderer>()){
					if(rend.name.Contains("shadow_prefab")) continue;
					
					if( rend.material.HasProperty("_Color") ){
						Color tempCol = new Color(1.0f,1.0f,1.0f,1.0f);
                        tempCol = HelperClass.AdjustColorBrightness(tempCol);
						rend.material.SetColor("_Color",tempCol);
					}
					if( rend.material.HasProperty("_OutlineColor") ){
						// Looks up the outline colour by the species of that child's own
						// SelectCharacterClick, so every model child must carry one.
						Color outlineColor = MonsterParameterLocalData.Instance.GetLocalData(false,(int)transform.parent.GetChild(i).GetComponent<SelectCharacterClick>().species).outlineColor;
                        outlineColor = HelperClass.AdjustColorBrightness(outlineColor);
						rend.material.SetColor("_OutlineColor",outlineColor);
					}
				}
			}else{
				foreach(Renderer rend in transform.parent.GetChild(i).GetComponentsInChildren<Renderer>()){
					if(rend.name.Contains("shadow_prefab")) continue;

					if( rend.material.HasProperty("_Color") ){
						// Non-selected models get half grey at half alpha, passed through the same
						// brightness adjustment as the selected one.
						Color tempCol = new Color(0.5f,0.5f,0.5f,0.5f);
                        tempCol = HelperClass.AdjustColorBrightness(tempCol);
						rend.material.SetColor("_Color",tempCol);
					}
					if( rend.material.HasProperty("_OutlineColor") ){
						Color outlineColor = MonsterParameterLocalData.Instance.GetLocalData(false,(int)transform.parent.GetChild(i).GetComponent<SelectCharacterClick>().species).outlineColor;
                        outlineColor = HelperClass.AdjustColorBrightness(outlineColor);
						rend.material.SetColor("_OutlineColor",outlineColor);
					}
				}
			}
		}
		StartPlayManager.Instance.isSelectedCharater = true;
		// Species is lowercased inside NGUI's [i] italic tags, so genus X with species Y reads
		// "[i]X y[/i]".
		StartPlayManager.Instance.askUseMonsterLabel.text = "Do you want [i]" + genus + " " + species.ToString().ToLower() + "[/i] as your first monster?";
		NGUITools.SetActiveSelf(StartPlayManager.Instance.askUseMonsterUI,true);
		
		StartPlayManager.Instance.selectedGenus = genus;
		StartPlayManager.Instance.selectedSpecies = species;
		
		// If the spotlight is already showing, it glides to this model over 0.2 seconds; otherwise
		// it is switched on and placed at once.
		if(StartPlayManager.Instance.spotlightObject.activeSelf){
			TweenPosition.Begin(StartPlayManager.Instance.spotlightObject,0.2f,transform.localPosition);
		}
		else{
			NGUITools.SetActiveSelf(StartPlayManager.Instance.spotlightObject,true);
			StartPlayManager.Instance.spotlightObject.transform.position = transform.position;
		}
	}
}
