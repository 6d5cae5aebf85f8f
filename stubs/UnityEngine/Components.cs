// Stand-in for the Unity engine's built-in components (camera, sprites and textures, audio, particles,
// animator, 2D colliders) and its Social API. Nothing is drawn or heard: the host reads their state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		/// <summary>
		/// Does nothing here, whereas Unity uploads the pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		/// <summary>
		/// The pivot is ignored, so bounds stay centred on zero; Unity offsets a sprite's bounds by
		/// its pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[NonSerialized] MaterialPropertyBlock block;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			// Only the _MainTex texture is copied out, whereas Unity copies every property in the
			// block.
			if (block?.GetTexture("_MainTex") is Texture t) properties.SetTexture("_MainTex", t);
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get { return sprite == null ? base.bounds : new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale)); }
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>host: particles emitted so far.</summary>
		[NonSerialized] public int emitted;
		/// <summary>
		/// Only counts the particles; unlike Unity, no particles are made.
		/// </summary>
		public void Emit(int count) { emitted += count; }
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Only the name is kept; the sample length, channels, frequency and stream flag are
			// dropped, unlike Unity, which builds a clip from them.
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// volumeScale is ignored and nothing is played, unlike Unity; the clip's name is only
		/// recorded in Engine.Sounds.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Engine.Sounds.Add(clip == null ? "none" : clip.name); }
	}

	/// <summary>A clip the host gives an Animator: started by a bool turning true or a trigger, or, with no
	/// param, when the Animator is enabled (its entry state).</summary>
	public class AnimatorClip
	{
		public string param;
		public float length;
		public (float time, string message)[] events;
		public List<GameObject> shown = new List<GameObject>();
		public AnimatorClip Show(GameObject go) { shown.Add(go); return this; }
	}

	public class Animator : Behaviour
	{
		public List<AnimatorClip> clips = new List<AnimatorClip>();
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] List<(AnimatorClip clip, float t)> playing = new List<(AnimatorClip, float)>();

		public bool isInitialized { get { return isActiveAndEnabled; } }
		/// <summary>host: the clips now playing.</summary>
		public IEnumerable<string> Playing { get { return playing.Select(p => p.clip.param); } }

		public AnimatorClip AddClip(string param, float length, params (float time, string message)[] events)
		{
			var clip = new AnimatorClip { param = param, length = length, events = events };
			clips.Add(clip);
			return clip;
		}
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			bools[name] = value;
			if (value && !was) Begin(name);
			if (!value && was) End(name);
		}
		public void SetTrigger(string name) { Begin(name); }

		void Begin(string param)
		{
			if (!isActiveAndEnabled) return;
			foreach (AnimatorClip clip in clips.Where(c => c.param == param))
			{
				playing.RemoveAll(p => p.clip == clip);
				playing.Add((clip, 0f));
				foreach (GameObject go in clip.shown) go.SetActive(true);
			}
		}
		void End(string param)
		{
			foreach (var p in playing.Where(p => p.clip.param == param).ToList()) Finish(p);
		}
		void Finish((AnimatorClip clip, float t) p)
		{
			if (!playing.Remove(p)) return;
			foreach (GameObject go in p.clip.shown) if (go != null) go.SetActive(false);
		}
		internal void Advance(float dt)
		{
			foreach (var p in playing.ToList())
			{
				if (!playing.Contains(p)) continue;
				float t = p.t + dt;
				playing[playing.IndexOf(p)] = (p.clip, t);
				foreach (var e in p.clip.events)
					if (e.time > p.t && e.time <= t || e.time == 0 && p.t == 0)
					{
						// A missing receiver is skipped silently, whereas Unity logs an error for
						// an animation event nobody handles.
						gameObject.SendMessage(e.message, SendMessageOptions.DontRequireReceiver);
						if (!isActiveAndEnabled) return;
					}
				if (t >= p.clip.length) Finish((p.clip, t));
			}
		}
		internal void Enabled()
		{
			Stop();
			Begin(null);
		}
		internal void Stop()
		{
			foreach (var p in playing.ToList()) Finish(p);
			bools.Clear();
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal Bounds World
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// Rotation is ignored, so the box stays axis-aligned, whereas Unity turns a
				// BoxCollider2D with its Transform.
				return new Bounds(transform.position + Vector3.Scale(offset, s), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
		internal bool Overlaps(BoxCollider2D other)
		{
			Bounds a = World, b = other.World;
			return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		internal static void Restore() { Active = new Local(); }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		class Local : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }
			public void ShowAchievementsUI() { Debug.Log("No social platform: achievements not shown"); }
			public void ShowLeaderboardUI() { Debug.Log("No social platform: leaderboard not shown"); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } }
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}
