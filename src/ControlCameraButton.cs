/*
 * Moves the camera group sideways at 5 units per second while the toggled press flag is set.
 */
using UnityEngine;

public class ControlCameraButton : MonoBehaviour {

	public Transform cameraGroup;
	public bool isLeftButton;

	private bool _isPressed = false;

	void OnPress(bool isPressed){
		// Flips on each call; the argument is not read.
		_isPressed = !_isPressed;
	}

	// Update is called once per frame
	void Update () {
		if (_isPressed) {
			if(isLeftButton)
				cameraGroup.Translate(-Vector3.right*5f*Time.deltaTime);
			else
				cameraGroup.Translate(Vector3.right*5f*Time.deltaTime);
		}
	}
}
