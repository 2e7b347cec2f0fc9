using UnityEngine;

/// <summary>
/// The game's half of the Bluetooth battle (mode 2), beside BattleManager on its object. The lobby: host (wait for a
/// friend) or join (a button per device the native plug-in finds), the waiting and lost-connection panels. Once
/// connected, the player's own monster, readiness, moves and attacks go to the other device, whose plug-in hands them
/// to BattleManager's receivers (setupMultiplayerMonsterString, SetCharacterReadyString, SetMovingString, SetAttackString).
/// </summary>
public class MultiplayerManager : MonoBehaviour {

	public static MultiplayerManager Instance;

	bool _isMoving;
	bool _isMoveForward;

	void Awake () {
		Instance = this;
	}

	void Start () {
		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer) {
			BluetoothPlugin.Init(gameObject.name);
			NGUITools.SetActiveSelf(BattleManager.Instance.multiplayerMainPanel, true);
		}
	}

	void OnDestroy () {
		// Leaving the scene ends the connection: the other device shows its lost-connection panel.
		BluetoothPlugin.Stop();
	}

	public void HostGame () {
		BattleManager battle = BattleManager.Instance;
		NGUITools.SetActiveSelf(battle.multiplayerMainPanel, false);
		NGUITools.SetActiveSelf(battle.multiplayerHostPanel, true);
		battle.multiplayerHostLabel.text = "Waiting for a friend to join " + SystemInfo.deviceUniqueIdentifier + "...";
		BluetoothPlugin.StartHost();
	}

	public void SearchGame () {
		BattleManager battle = BattleManager.Instance;
		NGUITools.SetActiveSelf(battle.multiplayerMainPanel, false);
		NGUITools.SetActiveSelf(battle.multiplayerClientPanel, true);
		NGUITools.SetActiveSelf(battle.multiplayerClientWall, false);
		BluetoothPlugin.StartSearch();
	}

	public void ConnectTo (string device) {
		NGUITools.SetActiveSelf(BattleManager.Instance.multiplayerClientWall, true);
		BluetoothPlugin.Connect(device);
	}

	void OnBluetoothDeviceFound (string device) {
		BattleManager battle = BattleManager.Instance;
		GameObject button = NGUITools.AddChild(battle.multiplayerButtonPanel.gameObject, battle.multiplayerButtonPrefabs);
		button.name = device;
		button.GetComponent<MultiplayerButtonClick>().deviceName = device;
		button.GetComponentInChildren<UILabel>().text = device;
		battle.multiplayerButtonPanel.GetComponent<UIGrid>().Reposition();
	}

	void OnBluetoothConnected (string device) {
		NGUITools.SetActiveSelf(BattleManager.Instance.multiplayerHostPanel, false);
		NGUITools.SetActiveSelf(BattleManager.Instance.multiplayerClientPanel, false);
		SetupPlayerMonster();
	}

	void OnBluetoothConnectionLost (string device) {
		NGUITools.SetActiveSelf(BattleManager.Instance.multiplayerClientWall, false);
		NGUITools.SetActiveSelf(BattleManager.Instance.multiplayerLostConnectionPanel, true);
	}

	/// <summary>
	/// A round (the first, or the next after fight again): the player's monster set up on the left and sent with this
	/// round's random number in the format setupMultiplayerMonsterString reads; the other's arrives the same way.
	/// </summary>
	public void SetupPlayerMonster () {
		BattleManager battle = BattleManager.Instance;
		battle.isStartBattle = false;
		battle.isEndBattle = false;
		battle.timeCountdown = 99;
		battle.timeLabel.text = battle.timeCountdown.ToString();
		NGUITools.SetActiveSelf(battle.endBattleResultWin, false);
		NGUITools.SetActiveSelf(battle.endBattleResultLose, false);
		NGUITools.SetActiveSelf(battle.endBattleResultTimeup, false);
		NGUITools.SetActiveSelf(battle.monsterStatusPanel, true);
		_isMoving = false;
		_isMoveForward = false;

		MonsterData mon = PlayerLocalData.Instance.data.monster[PlayerLocalData.Instance.playerMonIndex];
		battle.SetupMonster(mon, true);
		battle.MultiPlayerSelfRandNumber = Random.value;
		string param = mon.monsterName + "|" + (int)mon.genus + "|" + (int)mon.species + "|" + mon.birthDate + "|" + mon.isOverRideAge + "|" + mon.ageOverRide
			+ "|" + mon.strengthTraining + "|" + mon.magicTraining + "|" + mon.defenseTraining + "|" + mon.immunityTraining
			+ "|" + mon.speedTraining + "|" + mon.accuracyTraining + "|" + mon.evasionTraining + "|" + mon.skillTraining;
		for (int i = 0; i < 4; i++) {
			param += "|" + mon.skillSet[i];
		}
		BluetoothPlugin.Send(gameObject.name, "setupMultiplayerMonsterString", param + "|" + battle.MultiPlayerSelfRandNumber);
	}

	/// <summary>The preview's start button: this side is ready, and the fight starts once both are.</summary>
	public void SetReady () {
		if (BattleManager.Instance.isMultiplayerPlayerReady) {
			return;
		}
		BattleManager.Instance.isMultiplayerPlayerReady = true;
		BluetoothPlugin.Send(gameObject.name, "SetCharacterReadyString", "ready");
		BattleManager.Instance.StartCoroutine("CheckSetupMultiplayer");
	}

	/// <summary>The player's monster starts or stops moving: the change goes in SetMovingString's format.</summary>
	public void SendMoving (bool isMove, bool movingForward) {
		if ((isMove == _isMoving) && (movingForward == _isMoveForward)) {
			return;
		}
		_isMoving = isMove;
		_isMoveForward = movingForward;
		BluetoothPlugin.Send(gameObject.name, "SetMovingString", isMove.ToString().ToLower() + "," + movingForward.ToString().ToLower());
	}

	/// <summary>
	/// The player's attack, played here and sent in SetAttackString's format, with a random number that decides
	/// which of two attacks made at once plays.
	/// </summary>
	public void SendAttack (int skillNumber, bool isHit, int damage, bool isCri, bool isBlock) {
		float randValue = Random.value;
		BattleManager.Instance.SetAttackMultiplayer(true, skillNumber, isHit, damage, isCri, isBlock, randValue);
		BluetoothPlugin.Send(gameObject.name, "SetAttackString", skillNumber + "," + isHit + "," + damage + "," + isCri + "," + isBlock + "," + randValue);
	}
}
