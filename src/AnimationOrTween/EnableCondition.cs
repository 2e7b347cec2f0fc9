using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Determines what will happen to the animation if it's currently disabled
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// An unset field reads 0, DoNothing; EnableThenPlay must be assigned explicitly.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,	// Default setting
		IgnoreDisabledState = 2,	// Animation will play forward regardless of object's current state. Useful for stuff like tutorial messages.
	}
}
