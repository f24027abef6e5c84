// Stand-in for Unity's engine API (UnityEngine): cameras, renderers, lights, animation, sound and
// particles. Nothing is drawn, played or simulated here: each keeps the state the scripts set and
// read. Camera computes its screen/world mapping as the engine does (orthographic exactly,
// perspective from fieldOfView).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		/// The part of the screen it draws to, from 0 to 1.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
		}
		public float aspect
		{
			get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
		}

		/// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.ActiveComponents(typeof(Camera)))
					if (((Camera)c).enabled && c.gameObject.CompareTag("MainCamera")) return (Camera)c;
				return null;
			}
		}

		// camera space: the transform's position and rotation (its scale left aside), looking along +z
		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

		/// Half the height of the view at distance z.
		float HalfHeightAt(float z)
		{
			if (orthographic) return orthographicSize;
			return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (z != 0f ? z : 1e-6f);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToCamera(position);
			float hh = HalfHeightAt(l.z);
			float hw = hh * aspect;
			return new Vector3(0.5f + l.x / (2f * hw), 0.5f + l.y / (2f * hh), l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeightAt(position.z);
			float hw = hh * aspect;
			return FromCamera(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}

		Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		/// Pixels from the bottom left of the screen; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public Material sharedMaterial { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Light : Behaviour
	{
		public int cullingMask { get; set; } = -1;
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	// animation

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	/// The legacy Animation component. The project ships no animation clips. On a placeholder (a
	/// model or widget whose prefab is not shipped) every clip asked for is a blank placeholder
	/// clip of no length: it plays until the next frame, when Unity's animation step would end it
	/// (a looping one plays on until stopped). On another object, as Unity does for a clip it
	/// lacks, Play answers false and nothing plays.
	public sealed class Animation : Behaviour
	{
		string m_playing;
		int m_end_frame;

		public WrapMode wrapMode { get; set; }

		public bool Play(string animation)
		{
			if (!gameObject.m_placeholder)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			m_playing = animation;
			m_end_frame = Time.frameCount + 1;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { m_playing = null; }
		public bool IsPlaying(string name) { return isPlaying && m_playing == name; }
		public bool isPlaying { get { return m_playing != null && (wrapMode == WrapMode.Loop || Time.frameCount < m_end_frame); } }
	}

	public struct AnimatorStateInfo
	{
		internal int m_name_hash;

		public int fullPathHash { get { return m_name_hash; } }
		/// Seconds; a state of this stand-in has no clip, so 0.
		public float length { get { return 0f; } }
		public float normalizedTime { get { return 0f; } }
		public bool IsName(string name) { return m_name_hash != 0 && Animator.StringToHash(name) == m_name_hash; }
	}

	/// The Animator with no controller asset to read: it keeps the parameters set and the state
	/// last played; a state has no length.
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<int, bool> m_parameters = new Dictionary<int, bool>();
		int m_state;

		/// A stable hash of the name (a CRC32, as Unity's is).
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void Play(string state_name) { m_state = StringToHash(state_name); }
		public void Play(string state_name, int layer) { Play(state_name); }
		public void Play(int state_name_hash, int layer, float normalized_time) { m_state = state_name_hash; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer_index) { return new AnimatorStateInfo { m_name_hash = m_state }; }

		public void SetTrigger(string name) { m_parameters[StringToHash(name)] = true; }
		public void SetBool(string name, bool value) { m_parameters[StringToHash(name)] = value; }
		public bool GetBool(string name) { return m_parameters.TryGetValue(StringToHash(name), out bool v) && v; }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float in_tangent, float out_tangent) { this.time = time; this.value = value; inTangent = in_tangent; outTangent = out_tangent; }
	}

	/// Keys evaluated as Hermite curves between them, as the engine does.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	// sound

	/// Plays nothing aloud: it keeps its clip and settings, and is playing for the clip's length
	/// (or until stopped, when it loops).
	public sealed class AudioSource : Behaviour
	{
		float m_start = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		public void Play() { m_start = Time.time; }
		public void Stop() { m_start = -1f; }

		float Length { get { return clip != null ? clip.length : 0f; } }

		public bool isPlaying
		{
			get { return m_start >= 0f && clip != null && (loop || Time.time - m_start < Length); }
		}

		/// Seconds into the clip.
		public float time
		{
			get
			{
				if (m_start < 0f) return 0f;
				float t = Time.time - m_start;
				if (loop && Length > 0f) t %= Length;
				return Math.Min(t, Length);
			}
			set { m_start = Time.time - value; }
		}
	}

	// particles

	/// Simulates no particles: it keeps its settings and whether it plays.
	public sealed class ParticleSystem : Component
	{
		bool m_playing;

		public float startSize { get; set; } = 1f;
		public bool isPlaying { get { return m_playing; } }

		public void Play() { Play(true); }
		public void Play(bool with_children) { SetPlaying(true, with_children); }
		public void Stop() { Stop(true); }
		public void Stop(bool with_children) { SetPlaying(false, with_children); }

		void SetPlaying(bool playing, bool with_children)
		{
			m_playing = playing;
			if (!with_children) return;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = playing;
		}
	}
}
