// Stand-in for Unity's Animator, ParticleSystem, Rigidbody2D, Collider/BoxCollider and AudioListener: plain
// state holders; there is no animation, physics or audio output.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string state;
		float stateTime;

		public float speed { get; set; } = 1f;

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			stateTime = normalizedTime;
		}
		public void StopPlayback() { }
	}

	public class ParticleSystem : Component { }

	public class Rigidbody2D : Component
	{
		float angle;

		public float rotation { get { return angle; } }

		public void MoveRotation(float angle)
		{
			this.angle = angle;
			transform.rotation = Quaternion.Euler(0f, 0f, angle);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}
}
