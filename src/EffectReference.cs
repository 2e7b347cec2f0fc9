/*
 * Holds scene references to battle effect objects, grouped by kind, so other code can reach them
 * through the static instance.
 */
using UnityEngine;

public class EffectReference : MonoBehaviour {

	// Physical Effect
	public GameObject meleeHitLight;
	public GameObject meleeHitMedium;
	public GameObject meleeHitHeavy;
	// Magic Effect
	public GameObject magicBomb;
	public GameObject magicBullet;
	public GameObject magicRifle;
	public GameObject magicRifleBomb;
	public GameObject magicShock;
	// Energy Effect
	public GameObject energyBeam;
	public GameObject energyEruption;
	public GameObject energyFlash;
	public GameObject energyPulse;
	public GameObject energyPulseHit;
	// Elemental Effect
	public GameObject lightPillar;
	public GameObject storm;
	public GameObject thunder;
	public GameObject meteor;
	// Smoke
	public GameObject smokeAtk;
	public GameObject smokeAvoid;
	public GameObject smokeDash;
	// Casting
	public GameObject magicCastingLow;
	public GameObject magicCastingMedium;
	// Casting Element
	public GameObject castingLightPillar;
	public GameObject castingStorm;
	public GameObject castingThunder;
	public GameObject castingMeteor;
	// Block Effect
	public GameObject blockPhysic;
	public GameObject blockMagic;
	
	/// <summary>
	/// Stays null until Start runs; if several instances exist, the last one to start wins.
	/// </summary>
	public static EffectReference instance;
	
	// Use this for initialization
	void Start () {
		instance = this;
	}
}
