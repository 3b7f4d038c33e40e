// Stand-in for the Unity engine's built-in components (camera, colliders, rigidbody,
// renderers, lights, particles, audio) and assets (materials, sprites, clips): they keep
// the values that scripts set and read; nothing is drawn, simulated or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
	}
	public class Collider : Component { public bool enabled { get; set; } = true; }
	public class BoxCollider : Collider { }
	public class CapsuleCollider : Collider { public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; }
	public class MeshCollider : Collider { }
	public class Collision { public GameObject gameObject; }
	public static class Physics { public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { } }
	public enum ForceMode { Force, Impulse }
	[System.Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126 }
	/// <summary>Keeps the forces it is given as velocity; no simulation moves the body.</summary>
	public class Rigidbody : Component
	{
		bool sleeping;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { sleeping = false; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic && mode == ForceMode.Impulse) velocity += force; }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
	}

	public class Renderer : Component { public Material material { get; set; } = new Material(); public bool enabled { get; set; } = true; public int sortingOrder { get; set; } }
	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
		/// <summary>A sprite one unit square, as the scale of its object stretches it.</summary>
		public Bounds bounds { get { return new Bounds { size = transform.lossyScale }; } }
	}
	public struct Bounds
	{
		public Vector3 size { get; set; }
	}
	public class Light : Behaviour { public float range { get; set; } = 10f; }
	public class ParticleSystem : Component { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out var c) ? c : Color.white; }
	}
	public class Sprite : Object { }
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}
	public class AudioSource : Behaviour
	{
		/// <summary>Every clip played, in order: the stand-in records instead of sounding.</summary>
		public readonly List<AudioClip> Played = new List<AudioClip>();
		float end;
		public AudioClip clip { get; set; }
		/// <summary>True while the clip last played has not run its length.</summary>
		public bool isPlaying { get { return clip != null && Time.time < end; } }
		public void Play() { Played.Add(clip); end = clip == null ? 0f : Time.time + clip.length; }
		public void Stop() { end = 0f; }
	}
}
