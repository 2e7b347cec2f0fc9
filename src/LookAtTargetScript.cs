using UnityEngine;

public class LookAtTargetScript : MonoBehaviour {
	
	private Transform target;
	
	// Own transform component, a reference that's saved for better
	// performance
	private Transform mTrans;
	private Vector3 defaultRot;
	
	/// <summary>
	/// Camera.main must exist when this starts, since its transform is read directly.
	/// </summary>
	void Start() {		
		mTrans = transform;
		target = Camera.main.transform;	
		// Starting X and Z angles are kept so only the Y angle follows the camera.
		defaultRot = mTrans.eulerAngles;
		
		mTrans.LookAt(target);
		LockRotationXZ();
	}
	
	void LateUpdate() {
		if(target != null) {
			// Vector pointing to the target
			Vector3 forwardVector = target.position - mTrans.position;
			
			// Skips turning when the squared distance is tiny, i.e. about 0.18 units or closer,
			// where the look direction becomes unreliable.
			if (forwardVector.sqrMagnitude > 0.031623f ) // Will generate below standard warnings when the object gets too close to the camera
			{
	    		// Construct a rotation that alignes our forward vector with the 
	    		// forward vector from the object to the target
	    		mTrans.rotation = Quaternion.LookRotation (-forwardVector);
				
				LockRotationXZ();		
			}
		}
	}
	
	private void LockRotationXZ()
	{
		Vector3 val = mTrans.eulerAngles;
		val.x = defaultRot.x;
		val.z = defaultRot.z;
		mTrans.eulerAngles = val;		
	}
}
