/*
 * Serializable schedule kinds with values pinned at 0 to 2.
 */
using System;

[Serializable]
public enum EventScheduleType
{
	Sale=0,
	RareMonsterBattle=1,
	Festival=2,
}
