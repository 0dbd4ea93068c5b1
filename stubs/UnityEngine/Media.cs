// A plain stand-in for the Unity engine: sprites, cameras, animation, audio, particles and assets. Drawing
// and sound hold state only.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>A blank placeholder image.</summary>
	public class Sprite : Object { }

	/// <summary>Made by the host; length (seconds) is the stand-in's own setter.</summary>
	public class AudioClip : Object {
		public float length { get; set; } = 1;
	}

	public class TextAsset : Object {
		string m_Text;

		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
	}

	public class SpriteRenderer : Component {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public class Camera : Behaviour {
		public float aspect { get { return 16f / 9f; } }

		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main {
			get { return Array.Find(FindObjectsOfType<Camera>(), c => c.enabled); }
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour {
		float m_PlayedAt = float.NegativeInfinity;

		/// <summary>The stand-in's own: told of every sound that starts, so the host can show it.</summary>
		public static Action<AudioSource> played;

		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1;
		public bool isPlaying { get { return clip != null && Time.time < m_PlayedAt + clip.length; } }

		public void Play() {
			m_PlayedAt = Time.time;
			if (played != null) {
				played(this);
			}
		}
	}

	public sealed class AnimationEvent {
		public float time;
		public string functionName;
	}

	/// <summary>Made by the host; length is the stand-in's own setter.</summary>
	public class AnimationClip : Object {
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length { get; set; } = 1;
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	/// <summary>
	/// Plays its default or a named clip for the clip's length; a name the host gave no clip lasts 1 s. A
	/// clip's events call that method on the components of this object as the clip passes their time.
	/// </summary>
	public class Animation : Behaviour {
		Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		AnimationClip m_Playing;
		float m_Time;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return m_Playing != null; } }

		void OnEnable() {
			if (playAutomatically && clip != null) {
				Play();
			}
		}

		public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }

		public bool Play() { return play(clip ?? new AnimationClip()); }

		public bool Play(string animation) {
			AnimationClip named;
			return play(m_Clips.TryGetValue(animation, out named) ? named : new AnimationClip { name = animation });
		}

		bool play(AnimationClip playing) {
			m_Playing = playing;
			m_Time = 0;
			return true;
		}

		internal void tick() {
			if (m_Playing == null || !isActiveAndEnabled) {
				return;
			}
			AnimationClip playing = m_Playing;
			float before = m_Time;
			m_Time += Time.deltaTime;
			foreach (AnimationEvent evt in playing.m_Events) {
				if ((evt.time > before || (before == 0 && evt.time == 0)) && evt.time <= m_Time) {
					foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>()) {
						Engine.SendMessage(m, evt.functionName);
					}
				}
			}
			if (m_Time >= playing.length && m_Playing == playing) {
				m_Playing = null;
			}
		}
	}

	public struct AnimatorStateInfo {
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour {
		AnimatorStateInfo m_State;

		/// <summary>A state hash of 0 keeps the current state and sets its time.</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime) {
			m_State.normalizedTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_State; }
	}

	/// <summary>The screen is 256 x 144 units around the camera.</summary>
	public static class RectTransformUtility {
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
			return (Vector2)(worldPoint - cam.transform.position) + new Vector2(128, 72);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}
}
