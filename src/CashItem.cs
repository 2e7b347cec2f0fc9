using UnityEngine;

/// <summary>
/// Holds one gold or silver pack's settings on a child of CashItemLocalData.
/// </summary>
public class CashItem : MonoBehaviour
{
	public CashItemData data;
}
