/*
 * Sets up battles and settles survival results over uLink RPCs. Each public method clears
 * isFinishRPC and sends a request to the server. The server-side [RPC] handler on this same class
 * sets the shared battle fields (battleMode, battleRound, playerMonIndex, enemy data or queue),
 * builds enemies with GenerateEnemyMonster and replies to info.sender. The client-side response
 * handler copies the reply into the same fields, sets isFinishRPC to true so a waiting caller can
 * continue, and usually loads the battle scene. Enemy strength comes from the player's monster's
 * training total and from battleRound, so battleRound is reset before any enemy is generated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class PlayerLocalData : uLink.MonoBehaviour
{
	/// <summary>
	/// Replaces the local copy of the monster with the server's copy, then asks the farm manager
	/// for the loaded scene to recalculate its status. Scene names containing "Friend" use
	/// FriendFarmManager. isFinishRPC is set last, so a caller polling it sees the updated monster.
	/// </summary>
	[RPC]
	public void SetSkillMonsterResponse(int monsterIndex, MonsterData monData)
	{
		data.monster[monsterIndex] = monData;

		if (Application.loadedLevelName.Contains("Friend"))
		{
			FriendFarmManager.Instance.reCalculateMonsterStatus(monsterIndex);
		}
		else
		{
			FarmManager.Instance.reCalculateMonsterStatus(monsterIndex);
		}

		isFinishRPC = true;
	}

	public void BattleMonster(int monIndex, int battleMode)
	{
		// Cleared before sending; BattleMonsterResponse or BattleMonsterListResponse sets it back.
		// BattleMonsterRequest replies only for modes 0, 1 and 3, so for any other mode no
		// response arrives and the flag stays false.
		isFinishRPC = false;

		networkView.RPC("BattleMonsterRequest", uLink.RPCMode.Server, monIndex, battleMode);
	}
	
	[RPC]
	void BattleMonsterRequest(int monIndex, int mode, uLink.NetworkMessageInfo info)
	{
		HelperClass.WritePlayerLog("Recieve Battle Monster Request. MonsterIndex : " + monIndex + " Mode : " + mode, data);

		// battleRound must be 1 before GenerateEnemyMonster runs, because that method reads it for
		// the training total and for the skill rules (round 10 or lower).
		battleMode = mode;
		battleRound = 1;
		playerMonIndex = monIndex;

		// Modes 0 and 1 get a single enemy scaled to the chosen monster and answered through
		// BattleMonsterResponse.
		if (battleMode == 0 || battleMode == 1)
		{
            //make random enemy
            enemyData = GenerateEnemyMonster(data.monster[playerMonIndex]);
		    networkView.RPC("BattleMonsterResponse", info.sender, enemyData, battleMode, playerMonIndex);
		}

		// Mode 3 rebuilds the queue from scratch with ten enemies, all generated at round 1. They
		// share the same training total but each spreads it randomly over its stats.
		if (battleMode == 3)
		{
			enemyCurrentQueueData.Clear();

			for (int i = 0; i < 10; i++)
			{
                enemyCurrentQueueData.Add(GenerateEnemyMonster(data.monster[playerMonIndex]));
			}

            // The list reply carries the whole queue as an array; the client replaces its own list
            // with it.
            networkView.RPC("BattleMonsterListResponse", info.sender, enemyCurrentQueueData.ToArray(), battleMode, playerMonIndex);
		}

		HelperClass.WritePlayerLog("Send Battle Monster Response. MonsterIndex : " + playerMonIndex + " Mode : " + mode, data);
	}

	[RPC]
	void BattleMonsterResponse(MonsterData monData, int mode, int playerIndex)
	{
		// Client side: stores the enemy and mirrors the server's battle fields before the battle
		// scene loads, so the scene starts with round 1 and the right player monster.
		enemyData = monData;
		battleMode = mode;
		battleRound = 1;
		playerMonIndex = playerIndex;

		isFinishRPC = true;

		FarmManager.Instance.LoadBattleScene();
	}

	[RPC]
	void BattleMonsterListResponse(MonsterData[] monDataList, int mode, int playerIndex)
	{
		// The incoming array replaces the whole local queue rather than adding to it.
		enemyCurrentQueueData = monDataList.ToList();
		battleMode = mode;
		battleRound = 1;
		playerMonIndex = playerIndex;

		isFinishRPC = true;

		FarmManager.Instance.LoadBattleScene();
	}

	public void TeamBattleMonster(List<int> monIndex, int mode)
	{
		isFinishRPC = false;

		// The list is sent as an int array; the server handler turns it back into
		// playerMonTeamIndex.
		networkView.RPC("TeamBattleMonsterRequest", uLink.RPCMode.Server, monIndex.ToArray(), mode);
	}

	[RPC]
	void TeamBattleMonsterRequest(int[] monIndex, int mode, uLink.NetworkMessageInfo info)
	{
		// Builds a comma-prefixed list for the log only, e.g. [2, 5] gives ",2,5".
		string monIndexList = string.Empty;

		for (int i = 0; i < monIndex.Length; i++)
		{
			monIndexList += "," + monIndex[i];
		}

		HelperClass.WritePlayerLog("Recieve Team Battle Monster Request. MonsterIndex : " + monIndexList + " Mode : " + mode, data);

		battleMode = mode;
		battleRound = 1;
		playerMonTeamIndex = monIndex.ToList();

		// Mode 4 makes one enemy per team member, in team order. Each enemy is scaled to that
		// member's own training, so enemy i matches team monster i.
		if (battleMode == 4)
		{
			enemyCurrentQueueData.Clear();

			for (int i = 0; i < playerMonTeamIndex.Count; i++)
			{
				enemyCurrentQueueData.Add(GenerateEnemyMonster(data.monster[playerMonTeamIndex[i]]));
			}

            // Reuses the single-battle list response and passes 0 as the player index, so the
            // client starts with the first team slot.
            networkView.RPC("BattleMonsterListResponse", info.sender, enemyCurrentQueueData.ToArray(), battleMode, 0);
		}

		HelperClass.WritePlayerLog("Send Team Battle Monster Response. MonsterIndex : " + monIndexList + " Mode : " + mode, data);
	}

	public void MissionBattle(List<int> monIndex, int mode, string missionID)
	{
		isFinishRPC = false;

		networkView.RPC("MissionBattleRequest", uLink.RPCMode.Server, monIndex.ToArray(), mode, missionID);
	}

	[RPC]
	void MissionBattleRequest(int[] monIndex, int mode, string missionID, uLink.NetworkMessageInfo info)
	{
		string monIndexList = string.Empty;

		for (int i = 0; i < monIndex.Length; i++)
		{
			monIndexList += "," + monIndex[i];
		}

		HelperClass.WritePlayerLog("Recieve Mission Battle Request. MonsterIndex : " + monIndexList + " Mode : " + mode + " MissionID : " + missionID, data);

		battleMode = mode;
		battleRound = 1;
		// Stored on the server instance so later result handling can refer to the mission.
		currentMissionID = missionID;
		playerMonTeamIndex = monIndex.ToList();

		// Mode 5 sends whatever enemyCurrentQueueData holds after SetEnemyForMission. It also
		// sends the AI-level array from GetEnemyAILevelForMission, which the client keeps as a
		// parallel list.
		if (battleMode == 5)
		{
			SetEnemyForMission(currentMissionID);
			networkView.RPC("MissionBattleResponse", info.sender, enemyCurrentQueueData.ToArray(), GetEnemyAILevelForMission(currentMissionID), battleMode, currentMissionID);
		}

		HelperClass.WritePlayerLog("Send Mission Battle Response. MonsterIndex : " + monIndexList + " Mode : " + mode + " MissionID : " + missionID, data);
	}

	[RPC]
	void MissionBattleResponse(MonsterData[] monDataList, int[] diffRarity, int mode, string currentMID)
	{
		// Enemy queue and AI levels arrive as separate arrays and are stored as lists, so entry i
		// of each describes the same enemy. playerMonIndex starts at 0, the first team slot.
		enemyCurrentQueueData = monDataList.ToList();
		battleMode = mode;
		battleRound = 1;
		playerMonIndex = 0;
		currentMissionID = currentMID;
		enemyCurrentQueueAILevel = diffRarity.ToList();

		isFinishRPC = true;

		FarmManager.Instance.LoadBattleScene();
	}

	public void LoadNextMonsterQueueData(int monIndex)
	{
		// Cleared here and set again by LoadNextMonsterQueueDataResponse once the longer queue has
		// arrived.
		isFinishRPC = false;

        networkView.RPC("LoadNextMonsterQueueDataRequest", uLink.RPCMode.Server, monIndex);
	}

	[RPC]
	void LoadNextMonsterQueueDataRequest(int monIndex, uLink.NetworkMessageInfo info)
	{
		HelperClass.WritePlayerLog("Recieve Load Next Monster Queue Data Request. MonsterIndex : " + monIndex, data);

		playerMonIndex = monIndex;

		// Adds five enemies to the existing queue without clearing it, then sends the full queue
		// back. They use whatever battleRound the server instance currently holds, so later
		// refills can be stronger than the first batch.
		for (int i = 0; i < 5; i++)
		{
			enemyCurrentQueueData.Add(GenerateEnemyMonster(data.monster[playerMonIndex]));
		}

		networkView.RPC("LoadNextMonsterQueueDataResponse", info.sender, enemyCurrentQueueData.ToArray());

		HelperClass.WritePlayerLog("Send Load Next Monster Queue Data Response. MonsterIndex : " + playerMonIndex, data);
	}

	[RPC]
	void LoadNextMonsterQueueDataResponse(MonsterData[] monDataList)
	{
		// The client swaps in the full server queue, including enemies it already had.
		enemyCurrentQueueData = monDataList.ToList();
		isFinishRPC = true;
	}

	/// <summary>
	/// Builds one random enemy in three stages: pick a genus and species (weighted by an active
	/// monster festival event if one triggers), split a training total derived from the player's
	/// monster across eight stats, then choose active skills. Finally it copies the player's age
	/// fields. It reads battleRound and data but changes neither.
	/// </summary>
	MonsterData GenerateEnemyMonster(MonsterData playerMonData)
	{
		MonsterData _enemyMonData;
		// One entry per training stat, in the order they are written back at the end: strength,
		// magic, defense, immunity, speed, accuracy, evasion, skill.
		int[] _trainingValue = new int[]{0, 0, 0, 0, 0, 0, 0, 0};
		List<int> _diceIndex = new List<int>();
		bool _isUseEvents = data.CheckEventStillActive(FestivalEventType.MONSTER);

		if (_isUseEvents)
		{
			// Roll for event
			bool _isEvent = UnityEngine.Random.value < data.festivalEventData.percentTriggerMonster / 100f;

			// Check if Monster/Genus/Species
			if (_isEvent)
			{
				// If has genus in list, use port of main genus
				if (data.festivalEventData.eventGenus.Count > 0)
				{
					// List of genus to random pick from genus event
					List<MonsterGenus> _genusList = new List<MonsterGenus>();
					// Parallel to _genusList: entry i holds genus i's chance as a fraction, e.g.
					// 40 becomes 0.4.
					List<float> _genusPercentList = new List<float>();
					
					foreach (string _genusName in data.festivalEventData.eventGenus)
					{
						_genusList.Add((MonsterGenus) MonsterParameterLocalData.Instance.GetIntCompareData(true, _genusName));
					}

					foreach (float _genusPercent in data.festivalEventData.eventGenusPercent)
					{
						_genusPercentList.Add(_genusPercent / 100f);
					}
					
					// create default which should never be used due to everything being normalized
					MonsterGenus _finalGenus = _genusList[0];
					
					// Cumulative roulette. With chances [0.5, 0.3, 0.2] and _rand 0.65, index 0
					// fails (0.65 > 0.5, _diff becomes 0.5) and index 1 passes (0.65 <= 0.8). If
					// the chances sum to less than 1 and _rand lands above the sum, no index
					// matches and _genusList[0] is kept.
					float _rand = UnityEngine.Random.value;
					float _diff = 0f;
					
					for (int i = 0; i < _genusList.Count; ++i)
					{
						if (_rand <= _diff + _genusPercentList[i])
						{
							_finalGenus = _genusList[i];
							break;
						}
						else
						{
							_diff += _genusPercentList[i];
						}
					}
					
					// The genus comes from the event; the species is uniform over every species at
					// Legendary rarity or lower.
					List<MonsterSpecies> _speciesList = HelperClass.GetMonsterSpeciesInRarityListIncludeLower((int)Rarity.Legendary);
					
					_enemyMonData = new MonsterData(_finalGenus, _speciesList[UnityEngine.Random.Range(0, _speciesList.Count)]);
				}
				// if has species in list, use port of random main genuses (maintain the randomness)
				else if (data.festivalEventData.eventSpecies.Count > 0)
				{
					// Mirror of the genus branch: the event weights species, and the genus is
					// uniform over the Legendary-or-lower pool.
					List<MonsterGenus> _genusList = HelperClass.GetMonsterGenusInRarityListIncludeLower((int)Rarity.Legendary);
					
					// List of species to random pick from species event
					List<MonsterSpecies> _speciesList = new List<MonsterSpecies>();
					List<float> _speciesPercentList = new List<float>();
					
					foreach (string _speciesName in data.festivalEventData.eventSpecies)
					{
						_speciesList.Add((MonsterSpecies) MonsterParameterLocalData.Instance.GetIntCompareData(false, _speciesName));
					}

					foreach (float _speciesPercent in data.festivalEventData.eventSpeciesPercent)
					{
						_speciesPercentList.Add(_speciesPercent / 100f);
					}
					
					// create default which should never be used due to everything being normalized
					MonsterSpecies _finalSpecies = _speciesList[0];
					
					float _rand = UnityEngine.Random.value;
					float _diff = 0f;
					
					for (int i = 0; i < _speciesList.Count; ++i)
					{
						if (_rand <= _diff + _speciesPercentList[i])
						{
							_finalSpecies = _speciesList[i];
							break;
						}
						else
						{
							_diff += _speciesPercentList[i];
						}
					}
					
					
					_enemyMonData = new MonsterData(_genusList[UnityEngine.Random.Range(0, _genusList.Count)], _finalSpecies);
				}
				// else use a fully random monster (like a normal monster) but constrained to rarity
				else
				{
					// The event triggered but lists neither genus nor species, so both are drawn
					// uniformly from the rarity pools.
					List<MonsterGenus> _genusList = HelperClass.GetMonsterGenusInRarityListIncludeLower((int)Rarity.Legendary);
					List<MonsterSpecies> _speciesList = HelperClass.GetMonsterSpeciesInRarityListIncludeLower((int)Rarity.Legendary);

					_enemyMonData = new MonsterData(_genusList[UnityEngine.Random.Range(0, _genusList.Count)], _speciesList[UnityEngine.Random.Range(0, _speciesList.Count)]);
				}
			}
			// Else, make a regular monster
			else
			{
				List<MonsterGenus> _genusList = HelperClass.GetMonsterGenusInRarityListIncludeLower((int)Rarity.Legendary);
				List<MonsterSpecies> _speciesList = HelperClass.GetMonsterSpeciesInRarityListIncludeLower((int)Rarity.Legendary);
				
				_enemyMonData = new MonsterData(_genusList[UnityEngine.Random.Range(0, _genusList.Count)], _speciesList[UnityEngine.Random.Range(0, _speciesList.Count)]);
			}
		}
		else
		{
			List<MonsterGenus> _genusList = HelperClass.GetMonsterGenusInRarityListIncludeLower((int)Rarity.Legendary);
			List<MonsterSpecies> _speciesList = HelperClass.GetMonsterSpeciesInRarityListIncludeLower((int)Rarity.Legendary);
			
			_enemyMonData = new MonsterData(_genusList[UnityEngine.Random.Range(0, _genusList.Count)], _speciesList[UnityEngine.Random.Range(0, _speciesList.Count)]);
		}

		// Sum of the player monster's eight training stats; it sets how strong the enemy is.
		float _trainingReward = playerMonData.strengthTraining + playerMonData.magicTraining + playerMonData.defenseTraining
                    + playerMonData.immunityTraining + playerMonData.speedTraining + playerMonData.accuracyTraining
                    + playerMonData.evasionTraining + playerMonData.skillTraining;

		// The square root is truncated, with a floor of 1. A total of 50 gives sqrt 7.07, so 7; a
		// fresh monster with total 0 gives 1.
		int _monRound = (int) Mathf.Sqrt(_trainingReward);
		
		if (_monRound < 1)
		{
			_monRound = 1;
		}
		
		// New total = (_monRound + battleRound - 1)^2. With _monRound 7, round 1 gives 49 and
		// round 3 gives 81, so enemies grow as rounds advance.
		_trainingReward = Mathf.Pow((_monRound + battleRound - 1), 2);
		
		for (int i = 0; i < 8; i++)
		{
			_diceIndex.Add(i);
		}

		// Picks one of three share patterns with about equal odds. Every pattern sums to exactly
		// 1.0: for example, four shares of 0.1875 plus four of 0.0625.
		float[] _diceMax = new float[8];
		float _dicePattern = UnityEngine.Random.value;

		if (_dicePattern < 0.33333334f)
		{
			_diceMax[0] = 0.1875f;
			_diceMax[1] = 0.1875f;
			_diceMax[2] = 0.125f;
			_diceMax[3] = 0.125f;
			_diceMax[4] = 0.125f;
			_diceMax[5] = 0.125f;
			_diceMax[6] = 0.0625f;
			_diceMax[7] = 0.0625f;
		}
		else if (_dicePattern < 0.6666667f)
		{
			_diceMax[0] = 0.1875f;
			_diceMax[1] = 0.1875f;
			_diceMax[2] = 0.1875f;
			_diceMax[3] = 0.125f;
			_diceMax[4] = 0.125f;
			_diceMax[5] = 0.0625f;
			_diceMax[6] = 0.0625f;
			_diceMax[7] = 0.0625f;
		}
		else
		{
			_diceMax[0] = 0.1875f;
			_diceMax[1] = 0.1875f;
			_diceMax[2] = 0.1875f;
			_diceMax[3] = 0.1875f;
			_diceMax[4] = 0.0625f;
			_diceMax[5] = 0.0625f;
			_diceMax[6] = 0.0625f;
			_diceMax[7] = 0.0625f;
		}

		float _remainder = 0;
		// Each stat takes a share at random from the remaining pattern slots, without replacement,
		// so the eight stats get a shuffled copy of the pattern. With total 49 and share 0.1875,
		// the stat gets 9 and 0.1875 goes into _remainder.
		int _diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		float _trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[0] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[1] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[2] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[3] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[4] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[5] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[6] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		_diceRand = UnityEngine.Random.Range(0, _diceIndex.Count);
		_trainingTmp = _trainingReward * _diceMax[_diceIndex[_diceRand]];
		
		_diceIndex.RemoveAt(_diceRand);
		_trainingValue[7] = (int)_trainingTmp;
		_remainder += _trainingTmp - (int)_trainingTmp;

		// The fractional parts dropped by the int casts are added together and truncated, then
		// given to one random stat. With 49 and the last pattern: 4×9 + 4×3 = 48, and the
		// remainders 4×0.1875 + 4×0.0625 = 1.0 add the missing 1.
		int _remainderIndex = UnityEngine.Random.Range(0, 8);

		switch (_remainderIndex)
		{
			case 0:
				_trainingValue[0] += (int) _remainder;
				break;
			case 1:
				_trainingValue[1] += (int) _remainder;
				break;
			case 2:
				_trainingValue[2] += (int) _remainder;
				break;
			case 3:
				_trainingValue[3] += (int) _remainder;
				break;
			case 4:
				_trainingValue[4] += (int) _remainder;
				break;
			case 5:
				_trainingValue[5] += (int) _remainder;
				break;
			case 6:
				_trainingValue[6] += (int) _remainder;
				break;
			case 7:
				_trainingValue[7] += (int) _remainder;
				break;
			default:
				_trainingValue[0] += (int) _remainder;
				break;
		}

        _enemyMonData.strengthTraining = _trainingValue[0];
        _enemyMonData.magicTraining = _trainingValue[1];
        _enemyMonData.defenseTraining = _trainingValue[2];
        _enemyMonData.immunityTraining = _trainingValue[3];
        _enemyMonData.speedTraining = _trainingValue[4];
        _enemyMonData.accuracyTraining = _trainingValue[5];
        _enemyMonData.evasionTraining = _trainingValue[6];
        _enemyMonData.skillTraining = _trainingValue[7];

		// Half the time sex is forced to false; otherwise it keeps whatever the MonsterData
		// constructor set.
		if (UnityEngine.Random.value > 0.5f)
        {
            _enemyMonData.sex = false;
        }

		// Up to round 10 the enemy mirrors how many slots the player has filled. Slots 0 and 1
		// always count; slot 2 counts if the player's skillSet[2] is not -1; slot 3 (with slot 2)
		// counts if skillSet[3] is not -1.
		if (battleRound <= 10)
		{
			_enemyMonData.skillActive[0] = true;
			_enemyMonData.skillActive[1] = true;

			int _maxSkillSlot;

			if (playerMonData.skillSet[2] != -1)
			{
				_maxSkillSlot = 3;

				_enemyMonData.skillActive[2] = true;
			}
			else
			{
				_maxSkillSlot = 2;
			}
			
			if (playerMonData.skillSet[3] != -1)
			{
				_maxSkillSlot = 4;
				
				_enemyMonData.skillActive[2] = true;
				_enemyMonData.skillActive[3] = true;
			}

			// Skill ids are laid out as row*4 + slot, so each enemy skill stays in slot i's
			// column, and the player's skill range decides which rows are allowed. Example: slot 1
			// with player skill 17 hits the second branch and yields 1 or 5, or else 13 or 17. A
			// -1 in a counted slot is below 4 and falls into the first branch.
			for (int i = 0; i < _maxSkillSlot; i++)
			{
				int skillIndex = playerMonData.skillSet[i];
				
				if (skillIndex < 4 || (skillIndex >= 12 && skillIndex < 16))
				{
					if (UnityEngine.Random.value < 0.5f)
					{
						_enemyMonData.skillSet[i] = i + 0;
					}
					else
					{
						_enemyMonData.skillSet[i] = i + 12;
					}
				}
				else if (skillIndex < 8 || (skillIndex >= 16 && skillIndex < 20))
				{
					if (UnityEngine.Random.value < 0.5f)
					{
						// Unity's integer Random.Range excludes its maximum: Range(0, 2) gives
						// rows 0–1 and Range(3, 5) gives rows 3–4.
						_enemyMonData.skillSet[i] = UnityEngine.Random.Range(0, 2) * 4 + i;
					}
					else
					{
						_enemyMonData.skillSet[i] = UnityEngine.Random.Range(3, 5) * 4 + i;
					}
				}
				else if (skillIndex < 12 || skillIndex >= 20)
				{
					if (UnityEngine.Random.value < 0.5f)
					{
						_enemyMonData.skillSet[i] = UnityEngine.Random.Range(0, 3) * 4 + i;
					}
					else
					{
						_enemyMonData.skillSet[i] = UnityEngine.Random.Range(3, 6) * 4 + i;
					}
				}
			}
		}
		else
		{
			// Past round 10 every skill is marked active, and each slot gets any of rows 0–5 in
			// its own column.
			for (int i = 0; i < _enemyMonData.skillActive.Length; i++)
			{
				_enemyMonData.skillActive[i] = true;
			}
			
			for (int i = 0; i < 4; i++)
			{
				_enemyMonData.skillSet[i] = UnityEngine.Random.Range(0, 6) * 4 + i;
			}			
		}

		
		// The age fields are copied so the enemy is the same age as the player's monster.
		_enemyMonData.birthDate = playerMonData.birthDate;
		_enemyMonData.isOverRideAge = playerMonData.isOverRideAge;
        _enemyMonData.ageOverRide = playerMonData.ageOverRide;

		return _enemyMonData;
	}

	public void sendBattleResultSurvival(int loseInRound)
	{
		isFinishRPC = false;
        // Cleared before the request so a value from an earlier battle is not mistaken for a new
        // event egg.
        EventEggRarity = -1;

		networkView.RPC("sendBattleResultSurvivalRequest", uLink.RPCMode.Server, loseInRound);
	}

    [RPC]
	void sendBattleResultSurvivalRequest(int loseInRound, uLink.NetworkMessageInfo info)
	{
		HelperClass.WritePlayerLog("Recieve Battle Result Survival Request. Lose in Round : " + loseInRound, data);

		// Starts as a "null" reward; GenerateBattleWinItem then replaces it. A targetID containing
		// "null" means nothing is granted.
		battleReward = new StackStorage();
		battleReward.SetData("null", 0);
		battleReward = GenerateBattleWinItem(loseInRound);

		// Rewards are routed by substring, tested in order: "gold" adds to data.silver, "cash"
		// adds to data.gold. Each branch starts its own database write coroutine.
		if (!battleReward.targetID.Contains("null"))
		{
			if (battleReward.targetID.Contains("gold"))
			{
				data.silver += battleReward.amount;
				StartCoroutine(data.WriteSilverToGameDB());
			}
			else if (battleReward.targetID.Contains("cash"))
			{
				data.gold += battleReward.amount;
				StartCoroutine(data.WriteGoldToGameDB());
			}
			else if (battleReward.targetID.Contains("8BitResident"))
			{
				// Grants theme id 33 and, if it is not already recorded, achievement 24; the
				// achievement is written only when newly added.
				data.themeInvent.Add(33);
				StartCoroutine(data.WriteThemeInventoryToGameDB());

				if (!data.achievementData.Contains(24))
				{
					data.achievementData.Add(24);
					StartCoroutine(data.WriteAchievementToGameDB());
				}
			}
			else if (battleReward.targetID.Contains("LSizeAllFood"))
			{
				// Gives 12 of every food whose display name contains " L". Existing stacks are
				// capped at 99 (95 becomes 107, clamped to 99); missing stacks are created with
				// 12.
				foreach (var item in ItemLocalData.Instance.food)
				{
                    string _foodDataID = item;
					ItemData itemData = ItemLocalData.Instance.GetLocalData(_foodDataID);
					
					if (itemData.showName.Contains(" L"))
					{
						int index = data.inventoryData.food.FindIndex(x => x.targetID == _foodDataID);
						
						if (index != -1)
						{
							data.inventoryData.food[index].amount = Mathf.Clamp(data.inventoryData.food[index].amount += 12, 0, 99);
						}
						else
						{
							data.inventoryData.food.Add (new StackStorage(_foodDataID, 12));
						}
					}
				}	
				StartCoroutine(data.WriteInventoryDataToGameDB());
			}
			else
			{
				// Any other reward id is stacked into the item inventory with the same 99 cap. If
				// no stack exists, the reward object itself is added as the new entry.
				int index = data.inventoryData.item.FindIndex(x => x.targetID == battleReward.targetID);
				
				if (index != -1)
				{
					data.inventoryData.item[index].amount = Mathf.Clamp(data.inventoryData.item[index].amount += battleReward.amount, 0, 99);
				}
				else
				{
					data.inventoryData.item.Add (battleReward);
				}
				
				StartCoroutine(data.WriteInventoryDataToGameDB());
			}
		}
        // During a festival event, a loss after at least one round may also award an egg. The egg
        // reply is used only when GenerateBattleAdditionEgg returns something other than -1; every
        // other path sends the plain reward response.
        if(data.isNowFestivalEvent == true)
        {
            if(loseInRound > 0)
            {
                int _eggGet = GenerateBattleAdditionEgg();
                if (_eggGet != -1)
                {
                    networkView.RPC("sendBattleResultResponseWithEgg", info.sender, battleReward, false, _eggGet);
                    HelperClass.WritePlayerLog("Send Battle Result Response w/ Addition Event Egg. Round : " + loseInRound, data);
                }
                else
                {
                    networkView.RPC("sendBattleResultSurvivalResponse", info.sender, battleReward);
                    HelperClass.WritePlayerLog("Send Battle Result Response. Lose in round : " + loseInRound, data);
                }
            }
            else
            {
                networkView.RPC("sendBattleResultSurvivalResponse", info.sender, battleReward);
                HelperClass.WritePlayerLog("Send Battle Result Response. Lose in round : " + loseInRound, data);
            }
        }
        else
        {
            networkView.RPC("sendBattleResultSurvivalResponse", info.sender, battleReward);
            HelperClass.WritePlayerLog("Send Battle Result Response. Lose in round : " + loseInRound, data);
        }
	}

	[RPC]
	void sendBattleResultSurvivalResponse(StackStorage reward)
	{
		// Client mirror of the server's reward handling: the same substring routing and 99 caps,
		// but no database writes. A newly gained achievement 24 also shows a popup and flags the
		// achievement panel.
		battleReward = reward;

		if (!battleReward.targetID.Contains("null"))
		{
			if (battleReward.targetID.Contains("gold"))
			{
				data.silver += battleReward.amount;
			}
			else if (battleReward.targetID.Contains("cash"))
			{
				data.gold += battleReward.amount;
			}
			else if (battleReward.targetID.Contains("8BitResident"))
			{
				data.themeInvent.Add(33);

				if (!data.achievementData.Contains(24))
				{
					data.achievementData.Add(24);
					StartCoroutine(BattleManager.Instance.PopupAchievement("Lucky", "8-Bit Resident", 24));
					AnimateAchievementPanel.Instance.isGotNewAchievement = true;
				}
			}
			else if (battleReward.targetID.Contains("LSizeAllFood"))
			{
				foreach (var item in ItemLocalData.Instance.food)
				{
					string _foodDataID = item;
					ItemData itemData = ItemLocalData.Instance.GetLocalData(_foodDataID);

					if (itemData.showName.Contains(" L"))
					{
                        int index = data.inventoryData.food.FindIndex(x => x.targetID == _foodDataID);
						
						if (index != -1)
						{
							data.inventoryData.food[index].amount = Mathf.Clamp(data.inventoryData.food[index].amount += 12, 0, 99);
						}
						else
						{
							data.inventoryData.food.Add (new StackStorage(_foodDataID, 12));
						}
					}
				}	
			}
			else
			{
				int index = data.inventoryData.item.FindIndex(x => x.targetID == battleReward.targetID);
				
				if (index != -1)
				{
					data.inventoryData.item[index].amount = Mathf.Clamp(data.inventoryData.item[index].amount += battleReward.amount, 0, 99);
				}
				else
				{
					data.inventoryData.item.Add (battleReward);
				}
			}
		}

		isFinishRPC = true;
	}

	public void sendBattleResult(bool isWin, int leftHP)
	{
		isFinishRPC = false;
        // Both egg flags are reset before the request so leftovers from a previous battle cannot
        // carry over into this result.
        EventEggRarity = -1;
        isMissionRewardEggSendToMail = false;

		networkView.RPC("sendBattleResultRequest", uLink.RPCMode.Server, isWin, leftHP);
	}
}
