using UnityEngine;

public class OrbitAnimation : MonoBehaviour {
	private float _orbitAngle;
	public Vector3 orbitAxis = new Vector3(0, 1, 0);
	public float orbitTime = 7.0f;
	private Transform _myTransform;
	
	// Use this for initialization
	void Start () {
		_myTransform = transform;
		// Degrees per second for one full turn in orbitTime seconds, e.g. 360 / 7 ≈ 51.4. An
		// orbitTime of zero gives an infinite rate.
		_orbitAngle = 360f / orbitTime;
		orbitAxis = Vector3.Normalize(orbitAxis);
	}
	
	// Update is called once per frame
	void Update () {
		_myTransform.Rotate(orbitAxis, Time.deltaTime * _orbitAngle, Space.World);
	}
}
