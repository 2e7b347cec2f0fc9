using UnityEngine;

public class StartEggAnimation : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
		animation.Play("egg_animate");
		// Set time after Play so each egg starts at a different point.
		animation["egg_animate"].time = Random.Range(0f,30f);

	}
}
