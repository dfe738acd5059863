// Stand-in for the Unity engine (plain): NavMeshAgent keeps its settings and plans a straight path to its
// destination (no nav mesh, no movement); PlayableDirector plays for its duration in game time; the Analytics namespace is empty.
using System;

namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType { MedQualityObstacleAvoidance = 2, HighQualityObstacleAvoidance = 4 }

	public partial class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public partial class NavMeshAgent : Behaviour
	{
		Vector3? next;
		Vector3? target;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool autoBraking { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		/// <summary>The agent's simulated position: the transform's position until set.</summary>
		public Vector3 nextPosition { get { return next ?? transform.position; } set { next = value; } }

		public Vector3 destination { get { return target ?? nextPosition; } set { target = value; } }
		public bool SetDestination(Vector3 target) { destination = target; return true; }

		public float remainingDistance { get { return target.HasValue ? Vector3.Distance(nextPosition, target.Value) : 0f; } }

		/// <summary>A straight path from the agent's position to its destination.</summary>
		public NavMeshPath path
		{
			get { return new NavMeshPath { corners = target.HasValue ? new[] { nextPosition, target.Value } : new Vector3[0] }; }
		}

		/// <summary>Toward the destination at <see cref="speed"/>, zero once within the stopping distance or when stopped.</summary>
		public Vector3 desiredVelocity
		{
			get
			{
				if (!enabled || !target.HasValue || remainingDistance <= Math.Max(stoppingDistance, 1e-4f)) return Vector3.zero;
				return (target.Value - nextPosition).normalized * speed;
			}
		}

		public Vector3 velocity { get { return desiredVelocity; } }
	}
}

namespace UnityEngine.Playables
{
	public enum PlayState { Paused = 0, Playing = 1 }

	public partial class PlayableDirector : Behaviour
	{
		int run;

		public PlayState state { get; private set; } = PlayState.Paused;
		public double time { get; set; }
		/// <summary>The timeline's length in seconds (set by the host; 0 ends playback on the next frame).</summary>
		public double duration { get; set; }

		public void Play()
		{
			int mine = ++run;
			state = PlayState.Playing;
			time = 0;
			Host.Schedule((float)duration, () => { if (run == mine && state == PlayState.Playing) { time = duration; state = PlayState.Paused; } });
		}
	}
}

namespace UnityEngine.Analytics
{
	/// <summary>Unity Analytics: nothing is sent.</summary>
	public static partial class Analytics
	{
	}
}
