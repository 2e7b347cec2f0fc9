/// <summary>
/// Event kinds for PlayerData.CheckEventStillActive(int), which reads 0 as the sale event and 1 as
/// the festival event. Not EventScheduleType, whose Festival is 2.
/// </summary>
public static class FestivalEventType
{
	public const int MONSTER = 1;
}
