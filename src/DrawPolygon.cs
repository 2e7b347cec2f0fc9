using UnityEngine;

/// <summary>
/// The eight-axis stat chart of the monster book. Each corner node sits on its own axis, 45 degrees
/// apart clockwise from the top in the order speed, evasion, immunity, defense, strength, magic,
/// accuracy, skill, at a distance from the centre proportional to the stat: maxStatValue or more
/// reaches maxRadius. The chart's outline runs through the nodes.
/// </summary>
public class DrawPolygon : MonoBehaviour {

	public Transform[] nodes = new Transform[8];
	public float maxRadius = 100f;
	/// <summary>
	/// A stat is a genus value times a species value, around 1 for an average monster.
	/// </summary>
	public float maxStatValue = 2f;

	public float[] statValues { get; private set; }
	public Vector3[] nodePositions { get; private set; }

	private Vector3[] axisDirections;

	/// <summary>
	/// Called by the scene manager before any monster is shown; the chart starts with every node at
	/// the centre.
	/// </summary>
	public void ManualStart () {
		axisDirections = new Vector3[nodes.Length];
		for (int i = 0; i < nodes.Length; i++) {
			axisDirections[i] = Quaternion.Euler(0f, 0f, -45f * i) * Vector3.up;
		}
		statValues = new float[nodes.Length];
		nodePositions = new Vector3[nodes.Length];
		UpdateNodes();
	}

	public void SetupNodePosition (float speed, float evasion, float immunity, float defense, float strength, float magic, float accuracy, float skill) {
		if (axisDirections == null) {
			ManualStart();
		}
		float[] values = { speed, evasion, immunity, defense, strength, magic, accuracy, skill };
		for (int i = 0; i < statValues.Length && i < values.Length; i++) {
			statValues[i] = values[i];
		}
		UpdateNodes();
	}

	void UpdateNodes () {
		for (int i = 0; i < nodes.Length; i++) {
			float distance = Mathf.Clamp(statValues[i] / maxStatValue, 0f, 1f) * maxRadius;
			nodePositions[i] = axisDirections[i] * distance;
			if (nodes[i] != null) {
				nodes[i].localPosition = nodePositions[i];
			}
		}
	}
}
