using UnityEngine;

/// <summary>
/// Touch input for the game. On a device it passes the real touches through; where there are none
/// (the editor, a desktop) the left mouse button acts as touch 0: pressed gives Began, held gives
/// Moved or Stationary with the movement since the last frame, released gives Ended. A touch counts
/// on the frame it ends too, like Unity's own touches, so IsTouchScreen is true from the press up
/// to and including the release frame.
/// </summary>
public static class CustomTouchHandle {

	static int lastFrame = -1;
	static bool isMouseTouch;
	static Touch mouseTouch;
	static Vector2 lastMousePosition;

	/// <summary>
	/// True while a finger or the mouse button is down, or was lifted this frame.
	/// </summary>
	public static bool IsTouchScreen {
		get { return TouchCount > 0; }
	}

	public static int TouchCount {
		get {
			if (Input.touchCount > 0) {
				return Input.touchCount;
			}
			UpdateMouseTouch();
			return isMouseTouch ? 1 : 0;
		}
	}

	/// <summary>
	/// Asking for a touch that is not there gives one that has ended where the last one was, so a
	/// loop that waits for the end of a drag always finishes.
	/// </summary>
	public static Touch GetTouch(int index) {
		if (index < Input.touchCount) {
			return Input.GetTouch(index);
		}
		UpdateMouseTouch();
		if (index == 0 && isMouseTouch) {
			return mouseTouch;
		}
		Touch none = new Touch();
		none.fingerId = index;
		none.position = lastMousePosition;
		none.deltaPosition = Vector2.zero;
		none.phase = TouchPhase.Ended;
		return none;
	}

	/// <summary>
	/// Reads the mouse once per frame, so every caller in a frame sees the same phase and movement.
	/// </summary>
	static void UpdateMouseTouch() {
		if (lastFrame == Time.frameCount) {
			return;
		}
		lastFrame = Time.frameCount;

		Vector2 position = Input.mousePosition;
		isMouseTouch = true;
		if (Input.GetMouseButtonDown(0)) {
			mouseTouch.phase = TouchPhase.Began;
			mouseTouch.deltaPosition = Vector2.zero;
		}
		else if (Input.GetMouseButton(0)) {
			mouseTouch.deltaPosition = position - lastMousePosition;
			mouseTouch.phase = (mouseTouch.deltaPosition.x == 0f && mouseTouch.deltaPosition.y == 0f) ? TouchPhase.Stationary : TouchPhase.Moved;
		}
		else if (Input.GetMouseButtonUp(0)) {
			mouseTouch.deltaPosition = position - lastMousePosition;
			mouseTouch.phase = TouchPhase.Ended;
		}
		else {
			isMouseTouch = false;
		}
		mouseTouch.fingerId = 0;
		mouseTouch.position = position;
		lastMousePosition = position;
	}
}
