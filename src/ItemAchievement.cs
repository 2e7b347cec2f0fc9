/// <summary>
/// Achievement ids reached by using items, in the id space of Achievement. They are int constants
/// because callers pass them uncast to List&lt;int&gt; and int parameters.
/// </summary>
public static class ItemAchievement
{
	public const int PrefersFood = 0;	// fed a monster the food it likes, 10 gold
	public const int FullHouse = (int)Achievement.LEARN_ALL_SKILL;
}
