using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the target object when playback finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Values mirror Direction: -1 pairs with Reverse and 1 with Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable	= 0,
		DisableAfterForward	= 1,
	}
}
