/// <summary>
/// Animation clip names with implicit values from 0, so inserting a member renumbers every later
/// one.
/// </summary>
public enum ClipName
{
	Idle,
	
	WalkSlow,
	RunForward,
	RunBackward,
	Waiting1,
	Waiting2,
	LayStart,
	Lay,
	LayEnd,

	BattleStance,
	Struggle,
	Impact,
	Tackle,
	Crash,
	Kick,
	Roundhouse,
	JumpKick,
	Somersault,
	InternalBreak,
	FocusAttack,
	Rocket,
	Strike,
	Magic,
	Hurt,
	HurtTraining,
	HurtTrainingCon,
	Avoid,
	AvoidTraining,
	AvoidTrainingCon,
	FaintStart,
	FaintStartTraining,
	FaintStartTrainingCon,
	Faint,
	Ready,
	Block,

	/// <summary>
	/// None is 35, one past Block.
	/// </summary>
	None,
}
