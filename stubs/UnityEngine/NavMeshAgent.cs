// Stand-in for UnityEngine's NavMeshAgent: walks straight to its destination, the whole world being walkable (the engine is not available here).
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathInvalid }

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, angularSpeed = 120, stoppingDistance;
		public bool updateRotation = true;
		public NavMeshPathStatus pathStatus = NavMeshPathStatus.PathComplete;
		public bool pathPending => false;
		public bool hasPath { get; private set; }
		public float remainingDistance { get; private set; }
		public Vector3 velocity { get; private set; }
		Vector3 target;
		bool stopped;

		public bool isOnNavMesh => isActiveAndEnabled;
		public Vector3 destination { get => target; set => SetDestination(value); }

		/// <summary>
		/// This stub always succeeds and heads in a straight line to the point. Unity computes a
		/// path over the baked navigation mesh, and that path can fail or bend around obstacles.
		/// </summary>
		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			remainingDistance = Vector3.Distance(transform.position, target);
			return true;
		}

		public void Stop() { stopped = true; velocity = Vector3.zero; }
		public void Resume() => stopped = false;

		void Update()
		{
			float dt = Time.deltaTime;
			velocity = Vector3.zero;
			if (!hasPath || stopped || dt <= 0) return;
			Vector3 to = target - transform.position;
			float step = Mathf.Min(speed * dt, to.magnitude - stoppingDistance);
			if (step > 0)
			{
				velocity = to.normalized * (step / dt);
				transform.position += to.normalized * step;
				Vector3 flat = new Vector3(to.x, 0, to.z);
				if (updateRotation && flat.sqrMagnitude > 1e-6f)
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
			}
			remainingDistance = Vector3.Distance(transform.position, target);
		}
	}
}
