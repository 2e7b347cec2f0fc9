using System;

/// <summary>
/// アイテムのサイズ
/// </summary>
[Serializable]
public enum ItemSize
{
	/// <summary>
	/// Implicit values S=0 to XL=3; add new sizes only after XL.
	/// </summary>
	S,
	M,
	L,
	XL,
}
