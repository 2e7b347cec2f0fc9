/// <summary>
/// モンスターの珍しさ
/// </summary>
public enum Rarity
{
	/// <summary>
	/// Values rise with rarity from 0 to 7; keep this order when adding tiers.
	/// </summary>
	Beginner=0,
	Common=1,
	Uncommon=2,
	Rare=3,
	SuperRare=4,
	UltraRare=5,
	Epic=6,
	Legendary=7,
}
