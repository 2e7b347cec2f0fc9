using UnityEngine;

/// <summary>
/// Holds one achievement's settings on a child of AchievementLocalData (named apart from the
/// Achievement id enum).
/// </summary>
public class AchievementEntry : MonoBehaviour
{
	public AchievementData data;
}
