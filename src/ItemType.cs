using System;

/// <summary>
/// アイテムの種類
/// </summary>
[Serializable]
public enum ItemType
{
	/// <summary>
	/// Food is 0 here but 1 in MailType, so casting between them shifts kinds.
	/// </summary>
	Food=0,
	Potion=1,
}
