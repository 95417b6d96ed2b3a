// A stand-in for the Unity engine, not the engine: the components the scripts drive. Nothing is
// drawn, simulated or heard; each keeps what the scripts write for the host to read.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	/// <summary>Adds up the forces of a physics step for the host to read and clear; nothing moves the body.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public Vector3 force;
		public Vector3 relativeForce;
		public Vector3 relativeTorque;

		public void AddForce(Vector3 f)
		{
			force = force + f;
		}

		public void AddRelativeForce(Vector3 f)
		{
			relativeForce = relativeForce + f;
		}

		public void AddRelativeTorque(Vector3 torque)
		{
			relativeTorque = relativeTorque + torque;
		}
	}

	public class WheelCollider : Component
	{
		public float steerAngle;
	}

	public class AudioSource : Component
	{
		float level = 1;
		public float pitch = 1;
		public bool mute;
		public bool isPlaying;

		public float volume
		{
			get { return level; }
			set { level = value < 0 ? 0 : value > 1 ? 1 : value; }
		}

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class GUITexture : Component
	{
		public Rect pixelInset;

		public bool HitTest(Vector3 screenPosition)
		{
			return pixelInset.Contains(screenPosition);
		}
	}

	public class GUIText : Component
	{
	}
}
