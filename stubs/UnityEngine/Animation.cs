// Stand-in for the Unity engine's legacy animation: Animation, AnimationState, AnimationClip. Nothing moves; each
// played state runs on the engine clock (scaled time) and stops at the end of its clip unless it loops. Any clip
// name exists (the clips themselves can't be had) and lasts 1 second unless its length is set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		/// <summary>Seconds (settable here so a host or test can give a clip its real length).</summary>
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal Animation owner;

		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float speed = 1f;
		public float weight;
		public float time;
		public int layer;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }

		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

		internal WrapMode Wrap
		{
			get { return wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode; }
		}
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		/// <summary>The default clip (a public field, so a scene placeholder gets a blank clip to play).</summary>
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return State(name); } }

		public bool isPlaying { get { return states.Any(s => s.enabled); } }

		AnimationState State(string name)
		{
			AnimationState s = states.FirstOrDefault(x => x.name == name);
			if (s == null)
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				states.Add(s = new AnimationState { owner = this, name = name, clip = c, wrapMode = c.wrapMode });
			}
			return s;
		}

		public AnimationClip GetClip(string name) { return State(name).clip; }

		public bool IsPlaying(string name) { return states.Any(s => s.name == name && s.enabled); }

		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>Stops the others and plays from the state's current time (set time before Play to start elsewhere).</summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = State(animation);
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		/// <summary>No blending here: the new state takes over at once.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }

		public void Stop(string name) { AnimationState s = State(name); s.enabled = false; s.time = 0f; }

		void OnEnable() { if (playAutomatically && clip != null && !isPlaying) Play(); }

		void Update()
		{
			foreach (AnimationState s in states.Where(x => x.enabled).ToArray())
			{
				s.time += Time.deltaTime * s.speed;
				WrapMode w = s.Wrap;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
				if (w == WrapMode.ClampForever) { s.time = Mathf.Clamp(s.time, 0f, s.length); continue; }
				if (s.speed >= 0f ? s.time >= s.length : s.time <= 0f) { s.enabled = false; s.time = 0f; }
			}
		}
	}
}
