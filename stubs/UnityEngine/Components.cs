// Stands in for the Unity engine: Camera (plain orthographic mapping) and placeholder audio, renderer and particle components that keep their values.
namespace UnityEngine {
	public sealed class Camera : Behaviour {
		public static Camera main {
			// Only the tag, activity and camera are checked here, so a disabled Camera can still
			// be returned, unlike Unity, which returns only an enabled one.
			get { GameObject g = GameObject.s_live.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null); return g?.GetComponent<Camera>(); }
		}
		public float orthographicSize { get; set; } = 5;
		public float aspect => (float)Screen.width / Screen.height;
		public Ray ScreenPointToRay(Vector3 position) => new Ray(ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 0)), Vector3.forward);
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 c = transform.position;
			float h = orthographicSize * 2;
			return new Vector3(c.x + (position.x - 0.5f) * h * aspect, c.y + (position.y - 0.5f) * h, c.z + position.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 c = transform.position;
			float h = orthographicSize * 2;
			return new Vector3((position.x - c.x) / (h * aspect) + 0.5f, (position.y - c.y) / h + 0.5f, position.z - c.z);
		}
	}

	// A clip plays for its length (a blank placeholder clip has none); a looping source plays until stopped.
	public sealed class AudioSource : Behaviour {
		bool m_playing;
		double m_end;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1;
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public bool isPlaying => m_playing && (loop || Time.s_time <= m_end);
		public void Play() { m_playing = true; m_end = Time.s_time + (clip != null ? clip.length : 0); }
		public void Stop() => m_playing = false;
		/// <summary>
		/// The body is empty, so nothing plays, unlike Unity, which plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) {}
	}

	public class Renderer : Component {
		[System.NonSerialized] Material m_material;
		Material m_shared;
		public Material material { get => m_material ??= m_shared != null ? new Material(m_shared) : new Material(); set => m_material = value; }
		public Material sharedMaterial { get => m_shared ??= m_material ?? new Material(); set => m_shared = value; }
	}
	public class MeshRenderer : Renderer {}
	public class ParticleEmitter : Component {}
	public sealed class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
