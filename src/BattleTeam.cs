using UnityEngine;

/// <summary>
/// Holds one mission enemy's settings on a child of BattleTeamLocalData.
/// </summary>
public class BattleTeam : MonoBehaviour
{
	public BattleTeamData data;
}
