/*
 * Drives an AI monster in battle. Start sets the decision delay range from the difficulty and
 * builds an MP cost and physical or magic flag per skill slot, then starts ControlMonster. That
 * coroutine attacks when the currently selected slot is usable; otherwise it moves toward the
 * nearest usable slot and waits for the selection to reach it. Movement and attacks are only
 * requested through BattleManager; pauses are counted down only outside the attack phase.
 */
using UnityEngine;
using System.Collections;

public class MonsterAI : MonoBehaviour {

	Transform _myTransform;

	private Monster monster;

	private int monsterSkillNumber;

	public Rarity difficultyRarity;

	private float minRandomTime;
	private float maxRandomTime;

	public int[] mpSkillUse = new int[4];
	public bool[] isSkillPhysic = new bool[4];

	// Use this for initialization
	void Start () {

		// Higher difficulty means shorter waits; Legendary waits 0.5 to 1 second. Rarities not
		// listed keep both bounds at 0.
		switch (difficultyRarity) {
		case Rarity.Beginner:
			minRandomTime = 3f;
			maxRandomTime = 5f;
			break;
		case Rarity.Common:
			minRandomTime = 3f;
			maxRandomTime = 4f;
			break;
		case Rarity.Uncommon:
			minRandomTime = 2f;
			maxRandomTime = 4f;
			break;
		case Rarity.Rare:
			minRandomTime = 1f;
			maxRandomTime = 4f;
			break;
		case Rarity.SuperRare:
			minRandomTime = 1f;
			maxRandomTime = 3f;
			break;
		case Rarity.UltraRare:
			minRandomTime = 0.75f;
			maxRandomTime = 2.5f;
			break;
		case Rarity.Epic:
			minRandomTime = 0.5f;
			maxRandomTime = 2f;
			break;
		case Rarity.Legendary:
			minRandomTime = 0.5f;
			maxRandomTime = 1f;
			break;
		}

		monster = GetComponent<Monster>();
		// Skill IDs map to costs in bands of four: below 0 means an empty slot, 0-11 are physical
		// costing 40, 50 or 80, and 12 and up are magic with the same costs. Example: ID 17 gives
		// 50 magic.
		for (int i = 0; i < BattleManager.Instance.longestSkillSlot; i++) {
			if(monster.skillSet[i] < 0){
				mpSkillUse[i] = 0;
				isSkillPhysic[i] = true;
			}else if(monster.skillSet[i] < 4){
				mpSkillUse[i] = 40;
				isSkillPhysic[i] = true;
			}else if(monster.skillSet[i] < 8){
				mpSkillUse[i] = 50;
				isSkillPhysic[i] = true;
			}else if(monster.skillSet[i] < 12){
				mpSkillUse[i] = 80;
				isSkillPhysic[i] = true;
			}else if(monster.skillSet[i] < 16){
				mpSkillUse[i] = 40;
				isSkillPhysic[i] = false;
			}else if(monster.skillSet[i] < 20){
				mpSkillUse[i] = 50;
				isSkillPhysic[i] = false;
			}else{
				mpSkillUse[i] = 80;
				isSkillPhysic[i] = false;
			}
		}

		StartCoroutine(ControlMonster());
	}

	IEnumerator ControlMonster () {

		// Starts with a random delay, then stops movement in both directions.
		yield return new WaitForSeconds(Random.Range(minRandomTime, maxRandomTime));
		SetMonsterMove(true, false);
		SetMonsterMove(false, false);

		while (true) {
			if(BattleManager.Instance.isEndBattle)
				break;
			// The cost must be covered both by this Monster's MP, through CheckSkillCanUse, and by
			// obj2Status MP.
			if(CheckSkillCanUse(BattleManager.Instance.skillSelectedSlot) && !BattleManager.Instance.isAtkPhase && isSkillPhysic[BattleManager.Instance.skillSelectedSlot] && mpSkillUse[BattleManager.Instance.skillSelectedSlot] <= BattleManager.Instance.obj2Status.mpPhysic) {
				// Stops both directions before attacking.
				SetMonsterMove(true, false);
				SetMonsterMove(false, false);
				SetMonsterAttack();

				// About 45% of the time it then moves forward, 45% backward and 10% stays still.
				float randomValue = Random.value;
				
				if(randomValue > 0.55f){
					SetMonsterMove(false, false);
					SetMonsterMove(true, true);
				}else if(randomValue > 0.1f){
					SetMonsterMove(true, false);
					SetMonsterMove(false, true);
				}else{
					SetMonsterMove(true, false);
					SetMonsterMove(false, false);
				}
				// The wait only runs down outside the attack phase.
				yield return StartCoroutine(CountDownWaitingTime(Random.Range(minRandomTime, maxRandomTime)));
			}else if(CheckSkillCanUse(BattleManager.Instance.skillSelectedSlot) && !BattleManager.Instance.isAtkPhase && !isSkillPhysic[BattleManager.Instance.skillSelectedSlot] && mpSkillUse[BattleManager.Instance.skillSelectedSlot] <= BattleManager.Instance.obj2Status.mpMagic) {
				SetMonsterMove(true, false);
				SetMonsterMove(false, false);
				SetMonsterAttack();
				
				float randomValue = Random.value;
				
				if(randomValue > 0.55f){
					SetMonsterMove(false, false);
					SetMonsterMove(true, true);
				}else if(randomValue > 0.1f){
					SetMonsterMove(true, false);
					SetMonsterMove(false, true);
				}else{
					SetMonsterMove(true, false);
					SetMonsterMove(false, false);
				}
				yield return StartCoroutine(CountDownWaitingTime(Random.Range(minRandomTime, maxRandomTime)));
			}else{
				// A lower slot than the selected one starts forward movement and a higher one
				// starts backward movement; an equal slot leaves movement unchanged.
				int choosedSlot = findAnoterSkillSlot();
				if(choosedSlot < BattleManager.Instance.skillSelectedSlot){
					SetMonsterMove(false, false);
					SetMonsterMove(true, true);
				}else if(choosedSlot > BattleManager.Instance.skillSelectedSlot){
					SetMonsterMove(true, false);
					SetMonsterMove(false, true);
				}

				float tempTime = 0f;
				float randTimeWait = Random.Range(minRandomTime, maxRandomTime);
				// Checks each frame until the random time runs out; it attacks at once if the
				// selection reaches the chosen slot and that skill is affordable.
				while(tempTime < randTimeWait){
					if(choosedSlot == BattleManager.Instance.skillSelectedSlot && CheckSkillCanUse(BattleManager.Instance.skillSelectedSlot) && !BattleManager.Instance.isAtkPhase && isSkillPhysic[BattleManager.Instance.skillSelectedSlot] && mpSkillUse[BattleManager.Instance.skillSelectedSlot] <= BattleManager.Instance.obj2Status.mpPhysic){
						SetMonsterMove(true, false);
						SetMonsterMove(false, false);
						SetMonsterAttack();
						break;
					}else if(choosedSlot == BattleManager.Instance.skillSelectedSlot && CheckSkillCanUse(BattleManager.Instance.skillSelectedSlot) && !BattleManager.Instance.isAtkPhase && !isSkillPhysic[BattleManager.Instance.skillSelectedSlot] && mpSkillUse[BattleManager.Instance.skillSelectedSlot] <= BattleManager.Instance.obj2Status.mpMagic){
						SetMonsterMove(true, false);
						SetMonsterMove(false, false);
						SetMonsterAttack();
						break;
					}
					tempTime += Time.deltaTime;
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// A slot is usable only if it holds a skill and the Monster's matching MP pool covers the
	/// cost.
	/// </summary>
	private bool CheckSkillCanUse(int skillSlotNumber){
		if(monster.skillSet[skillSlotNumber] < 0)return false;
		if(isSkillPhysic[skillSlotNumber] && monster.mpPhysic >= mpSkillUse[skillSlotNumber])return true;
		if(!isSkillPhysic[skillSlotNumber] && monster.mpMagic >= mpSkillUse[skillSlotNumber])return true;
		return false;
	}

	public void SetMonsterMove(bool isForward, bool isMove){
		// Passes false as the first argument for every AI move.
		BattleManager.Instance.SetMoving(false, isMove, isForward);
	}

	public void SetMonsterAttack(){
		BattleManager.Instance.SetAttackAI();
	}

	/// <summary>
	/// Searches outward from the selected slot for the nearest usable slot on each side, scoring
	/// each by its gap to the distance slider, with slot n at n/4. Example: selected 2, slider
	/// 0.55, usable slots 0 and 3 give 0.55 behind and 0.20 in front, so 3 wins. Ties go to the
	/// slot behind. If neither side has one, the selected slot is returned.
	/// </summary>
	public int findAnoterSkillSlot(){
		int tempReturn = BattleManager.Instance.skillSelectedSlot;
		int findSlotBehind = tempReturn-1;
		int findSlotFront = tempReturn+1;

		float distanceFront = 1f;
		float distanceBehind = 1f;

		for(; findSlotBehind >= 0; findSlotBehind--){
			if(CheckSkillCanUse(findSlotBehind)){
				distanceBehind = (BattleManager.Instance.distanceSlider.value - ((float)findSlotBehind/4f));
				break;
			}
		}
		for(; findSlotFront < 4; findSlotFront ++){
			if(CheckSkillCanUse(findSlotFront)){
				distanceFront = ((float)findSlotFront/4f) - BattleManager.Instance.distanceSlider.value;
				break;
			}
		}
		if(findSlotBehind >= 0 && findSlotFront < 4){
			//Check Range of skill
			if(distanceFront < distanceBehind){
				tempReturn = findSlotFront;
			}else{
				tempReturn = findSlotBehind;
			}
		}else if(findSlotBehind < 0 && findSlotFront < 4){
			tempReturn = findSlotFront;
		}else if(findSlotBehind >= 0 && findSlotFront >= 4){
			tempReturn = findSlotBehind;
		}

		return tempReturn;
	}

	private IEnumerator CountDownWaitingTime(float randomTimeToCountdown){
		while (true) {
			// Returns once the time reaches zero; a value at or below zero ends at once.
			if(randomTimeToCountdown <= 0)break;
			if(!BattleManager.Instance.isAtkPhase){
				randomTimeToCountdown -= Time.deltaTime;
			}
			yield return null;
		}
	}
}
