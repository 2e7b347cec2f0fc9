/*
 * Sets up the main menu for a tutorial step each time the object is enabled. Of the food, egg
 * generator and egg tray buttons, only the one for the current FarmStartManager step keeps its
 * collider on and is drawn at full strength. The other two, and every entry in otherButton, lose
 * their colliders and are faded to half alpha. The three step flags are tested with separate ifs,
 * so if more than one is set, the last matching block (gen, then hatch) decides the final state.
 * If no flag is set, nothing changes and the buttons keep whatever state they had.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimateMainMenuUIOnTutorial : MonoBehaviour {

	public GameObject foodButton;
	public GameObject eggGenButton;
	public GameObject eggTrayButton;
	public List<GameObject> otherButton;
	
	void OnEnable () {
	
		// Food
		if (FarmStartManager.Instance.isFeedStep) {
			// Feed step: only the food button stays clickable. NGUI takes touches through
			// colliders, so the dimmed buttons below cannot be pressed even though they stay
			// visible.
			foodButton.GetComponent<Collider>().enabled = true;
			eggGenButton.GetComponent<Collider>().enabled = false;
			eggTrayButton.GetComponent<Collider>().enabled = false;
			
			// GetComponentsInChildren also returns a sprite on the button itself and, by default,
			// skips inactive children. Names are matched with a case-sensitive Contains, so any
			// sprite whose name holds "Sprite" or "box" anywhere is treated as background and
			// tinted black; every other sprite is set to opaque white.
			foreach (UISprite _sprite in foodButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					// The active button's background alpha is 0.392, twice the 0.196 used for
					// faded buttons, so its backdrop is darker.
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.39215686274509803921568627450980f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}
			
			// Labels have no background case: the active button's text is plain opaque white.
			foreach (UILabel _sprite in foodButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			// Inactive buttons get the same split at reduced strength: background alpha 0.196, and
			// foreground sprites and labels at alpha 0.5.
			foreach (UISprite _sprite in eggGenButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
			
			foreach (UILabel _sprite in eggGenButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			
			foreach (UISprite _sprite in eggTrayButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
			
			foreach (UILabel _sprite in eggTrayButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			
			// Every step block turns off the colliders of all otherButton entries, so none of them
			// can be pressed while a step flag is set. An empty list simply skips this loop.
			for(int i = 0; i < otherButton.Count; i++) {
				otherButton[i].GetComponent<Collider>().enabled = false;
				foreach (UISprite _sprite in otherButton[i].GetComponentsInChildren<UISprite>()) {
					if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
						_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
					}
					else {
						_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
					}
				}
			
				foreach (UILabel _sprite in otherButton[i].GetComponentsInChildren<UILabel>()) {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
		}
	
		// Eggs Gen
		if (FarmStartManager.Instance.isGenStep) {
			// Egg generator step: same pattern as the feed block, with the egg generator button as
			// the single active, full-strength one.
			foodButton.GetComponent<Collider>().enabled = false;
			eggGenButton.GetComponent<Collider>().enabled = true;
			eggTrayButton.GetComponent<Collider>().enabled = false;
			
			foreach (UISprite _sprite in foodButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
			
			foreach (UILabel _sprite in foodButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			
			foreach (UISprite _sprite in eggGenButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.39215686274509803921568627450980f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}
			
			foreach (UILabel _sprite in eggGenButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			foreach (UISprite _sprite in eggTrayButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
			
			foreach (UILabel _sprite in eggTrayButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			
			for(int i = 0; i < otherButton.Count; i++) {
				otherButton[i].GetComponent<Collider>().enabled = false;
				foreach (UISprite _sprite in otherButton[i].GetComponentsInChildren<UISprite>()) {
					if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
						_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
					}
					else {
						_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
					}
				}
			
				foreach (UILabel _sprite in otherButton[i].GetComponentsInChildren<UILabel>()) {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
		}
	
		// Hatch
		if (FarmStartManager.Instance.isHatchStep) {
			// Hatch step, checked last: the egg tray button is the active one. If earlier flags
			// are also set, this block overwrites every collider and colour they applied.
			foodButton.GetComponent<Collider>().enabled = false;
			eggGenButton.GetComponent<Collider>().enabled = false;
			eggTrayButton.GetComponent<Collider>().enabled = true;
			
			foreach (UISprite _sprite in foodButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
			
			foreach (UILabel _sprite in foodButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			
			foreach (UISprite _sprite in eggGenButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
			
			foreach (UILabel _sprite in eggGenButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			
			foreach (UISprite _sprite in eggTrayButton.GetComponentsInChildren<UISprite>()) {
				if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
					_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.39215686274509803921568627450980f);
				}
				else {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}
			
			foreach (UILabel _sprite in eggTrayButton.GetComponentsInChildren<UILabel>()) {
				_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			// Example: with isHatchStep set and two otherButton entries, both lose their
			// colliders, and every sprite and label under them ends at alpha 0.5 or at the 0.196
			// background tint.
			for(int i = 0; i < otherButton.Count; i++) {
				otherButton[i].GetComponent<Collider>().enabled = false;
				foreach (UISprite _sprite in otherButton[i].GetComponentsInChildren<UISprite>()) {
					if(_sprite.name.Contains("Sprite") || _sprite.name.Contains ("box")) {
						_sprite.color  = new Color(0.0f, 0.0f, 0.0f, 0.19607843137254901960784313725490f);
					}
					else {
						_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
					}
				}
			
				foreach (UILabel _sprite in otherButton[i].GetComponentsInChildren<UILabel>()) {
					_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				}
			}
		}
	}
}
