/// <summary>
/// Sale event kinds for PlayerData.CheckEventStillActive(int), where 0 is the sale event that
/// multiplies the gold and silver a purchase gives.
/// </summary>
public enum CransSaleEventCategory
{
	MultiplierGoldTransaction = 0,
}
