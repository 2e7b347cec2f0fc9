/*
 * Forces the object's world rotation back to zero every frame.
 */
using UnityEngine;
public class LockWorldRotationZero : MonoBehaviour
{
	private Transform _myTransform;
	
	void Awake()
	{
		_myTransform = transform;
	}

	void Update()
	{
		_myTransform.eulerAngles = Vector3.zero;
	}
}
