// Stand-in for the Unity engine's navigation: NavMeshAgent keeps its values and, having no navigation mesh, walks
// in a straight line to its destination at its speed on the engine clock.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		Vector3 _destination;

		public float speed = 3.5f;
		public float stoppingDistance;

		public bool hasPath { get; private set; }
		public bool isStopped { get; private set; }
		public Vector3 velocity { get; private set; }

		public Vector3 destination { get { return hasPath ? _destination : transform.position; } set { SetDestination(value); } }

		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, _destination) : 0f; } }

		public bool SetDestination(Vector3 target) { _destination = target; hasPath = true; return true; }

		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }

		public void Stop() { isStopped = true; velocity = Vector3.zero; }

		public void Resume() { isStopped = false; }

		void Update()
		{
			if (!hasPath || isStopped) return;
			Vector3 to = _destination - transform.position;
			float step = speed * Time.deltaTime;
			if (to.magnitude <= Mathf.Max(step, stoppingDistance)) { transform.position = _destination; ResetPath(); return; }
			velocity = to.normalized * speed;
			transform.position += velocity * Time.deltaTime;
			transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
		}
	}
}
