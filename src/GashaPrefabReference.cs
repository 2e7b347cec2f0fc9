/*
 * Holds Inspector references for a gasha egg prefab: the egg pop and disappear animations, plus
 * the prefab's renderers and sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class GashaPrefabReference : MonoBehaviour {

	public Animation EggPopFromGasha;
	public Animation EggDisAppear;
	
	public List<Renderer> eggGenMatGroup;
	public List<UISprite> spriteGroup;

}
