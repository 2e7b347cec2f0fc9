using UnityEngine;

/// <summary>
/// The attack button: the player's monster uses the skill of the slot the distance selects, when
/// no attack is running and its energy covers the cost, the way SetAttackAI does for the enemy.
/// In the tutorial every attack hits; in the Bluetooth battle the attack is sent to the other device too.
/// </summary>
public class AttackButtonClick : MonoBehaviour {

	void OnClick () {
		BattleManager battle = BattleManager.Instance;
		int slot = battle.skillSelectedSlot;
		if (!battle.isAllowBattleInput || battle.isAtkPhase || battle.isEndBattle || battle.obj1Status.skillSet[slot] < 0) {
			return;
		}
		bool isPhysic = battle.isSkillPhysic[slot];
		if ((isPhysic ? battle.obj1Status.mpPhysic : battle.obj1Status.mpMagic) < battle.mpSkillUse[slot]) {
			return;
		}

		int damage;
		if (Application.loadedLevelName.Contains("Tutorial")) {
			damage = battle.CalculateDamageTutorial(isPhysic, battle.obj2Status);
		} else {
			damage = battle.CalculateDamage(isPhysic, battle.obj2Status);
		}
		bool[] isCriAndBlock = new bool[2];
		if (damage >= 0) {
			isCriAndBlock = battle.CalculateIsCriticalAndBlock(isPhysic, battle.obj2Status);
		}
		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer) {
			MultiplayerManager.Instance.SendAttack(battle.obj1Status.skillSet[slot], damage >= 0, damage, isCriAndBlock[0], isCriAndBlock[1]);
		} else {
			battle.SetAttack(true, slot, damage >= 0, damage, isCriAndBlock[0], isCriAndBlock[1]);
		}
		battle.tutorialAttackDone = true;
	}
}
