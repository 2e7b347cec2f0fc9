using UnityEngine;

/// <summary>
/// The Bluetooth battle lobby's buttons: host (wait for a friend), join (look for friends' devices), and the button
/// of a device found (multiplayerButtonPrefabs), which connects to it.
/// </summary>
public class MultiplayerButtonClick : MonoBehaviour {

	public bool isHostButton;
	public string deviceName;

	void OnClick () {
		if (!string.IsNullOrEmpty(deviceName)) {
			MultiplayerManager.Instance.ConnectTo(deviceName);
		} else if (isHostButton) {
			MultiplayerManager.Instance.HostGame();
		} else {
			MultiplayerManager.Instance.SearchGame();
		}
	}
}
