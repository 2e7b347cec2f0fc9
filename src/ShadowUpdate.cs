using UnityEngine;

/// <summary>
/// Sits on the parent of a monster model's "shadow_prefab" renderer and keeps the blob shadow flat
/// on the ground under the monster: it follows the body in x and z, while its height stays where it
/// started against the model's root, so jumps and knock-backs in the clips leave it on the floor.
/// </summary>
public class ShadowUpdate : MonoBehaviour {

	private Transform _myTransform;
	private Transform _rootTransform;
	private float _heightFromRoot;

	void Start () {
		_myTransform = transform;
		CustomAnimation model = GetComponentInParent<CustomAnimation>();
		_rootTransform = (model != null) ? model.transform : _myTransform.root;
		_heightFromRoot = _myTransform.position.y - _rootTransform.position.y;
	}

	void LateUpdate () {
		Vector3 pos = _myTransform.position;
		pos.y = _rootTransform.position.y + _heightFromRoot;
		_myTransform.position = pos;
		_myTransform.rotation = Quaternion.Euler(0f, _rootTransform.eulerAngles.y, 0f);
	}
}
