// Stand-in for the game engine's built-in components (UnityEngine: Camera, Renderer, Material, Texture,
// Rigidbody, BoxCollider, Collision, Animation, AudioSource, AudioClip). They hold state and draw,
// simulate or play nothing; boxes only tell the player loop when they overlap.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];

		public Material material
		{
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public RigidbodyConstraints constraints;
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool overlaps(BoxCollider other)
		{
			Vector3 a = transform.position + center, b = other.transform.position + other.center;
			return System.Math.Abs(a.x - b.x) * 2 < size.x + other.size.x
				&& System.Math.Abs(a.y - b.y) * 2 < size.y + other.size.y
				&& System.Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
		}
	}

	public class Collision
	{
		public Transform transform { get; private set; }

		public Collision(Transform other)
		{
			transform = other;
		}
	}

	public class Animation : Behaviour
	{
		public string playing;

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	/// <summary>Plays for the clip's length in game time, or on and on when it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		private bool played;
		private bool paused;
		private float startTime;

		public bool isPlaying
		{
			get { return played && !paused && null != clip && (loop || Time.time - startTime < clip.length); }
		}

		public void Play()
		{
			played = true;
			paused = false;
			startTime = Time.time;
		}

		public void Stop() { played = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
	}
}
