/*
 * Two implicitly numbered members: GetGold is 0, GetSilver is 1.
 */
using System;

[Serializable]
public enum CashItemType
{
    GetGold,
    GetSilver,
}
