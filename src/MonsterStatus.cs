using System;

/// <summary>
/// モンスター状態
/// </summary>
[Serializable]
public enum MonsterStatus
{
	/// <summary>
	/// Explicit values 0 to 3; an unset field reads as Active.
	/// </summary>
	Active=0,
	Inactive=1,
	Hidden=2,
	Exhausted=3,
}
