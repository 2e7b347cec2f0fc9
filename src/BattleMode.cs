/// <summary>
/// Battle mode ids, the values of PlayerLocalData.battleMode and BattleButtonReference.battleMode.
/// </summary>
public enum BattleMode
{
	Tutorial = 0,		// a 1-1 battle against one random enemy; also the tutorial and friend-farm battles
	Normal = 1,			// continual battles, one round after another, until the player loses or gives up
	Multiplayer = 2,	// Bluetooth battle against a friend
	EventSurvival = 3,	// an endless queue of enemies
	TeamSurvival = 4,	// a team of 3 against a team of unknown enemies
	MissionBattle = 5,
}
