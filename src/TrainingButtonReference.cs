using UnityEngine;

/// <summary>
/// Data holder for one training slot in a carousel; trainingId 1 to 8 picks the stat it trains.
/// </summary>
public class TrainingButtonReference : MonoBehaviour {
	public int trainingId;
}
