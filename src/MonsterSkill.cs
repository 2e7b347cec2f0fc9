using System;

/// <summary>
/// モンスターの技
/// </summary>
[Serializable]
public enum MonsterSkill
{
	/*************************************************
	 * 物理技
	 *************************************************/
	// 攻撃
	Struggle,			// もがく
	/// <summary>
	/// Values are implicit: physical skills run 0 (Struggle) to 11 (Strike).
	/// </summary>
	Impact,				// 体当たり
	Tackle,				// タックル
	Crash,				// ぶちかまし
	Kick,				// けり
	Roundhouse,			// 回し蹴り
	JumpKick,			// ジャンプキック
	Somersault,			// 宙返り
	InternalBreak,		// 寸勁
	FocusAttack,		// 集中攻撃
	Rocket,				// ロケットパンチ
	Strike,				// 正拳突き
	
	/*************************************************
	 * 特殊技
	 *************************************************/
	// 攻撃技
	MagicBomb,			// マジックボンバー
	/// <summary>
	/// Special skills begin at 12 (MagicBomb) and end at 23; insert only after Meteor.
	/// </summary>
	MagicShock,			// マジックショック
	MagicBullet,		// マジックバレット
	MagicRifle,			// マジックライフル
	EnergyFlash,		// エネルギーフラッシュ
	EnergyPulse,		// エネルギーパルス
	EnergyBeam,			// エネルギービーム
	EnergyEruption,		// エネルギーエラプション
	LightPillar,		// ライトピラー
	Storm,				// ストーム
	Thunder,			// サンダー
	Meteor,				// メテオ
}
