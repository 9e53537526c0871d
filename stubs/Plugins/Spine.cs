// Stands in for the Spine runtime (spine-csharp and spine-unity's SkeletonAnimation): a player of
// named animations that keeps track time and fires Start, Event (at half length), Complete and End.
// Nothing is drawn.
using System.Collections.Generic;

namespace Spine {
	public class Event {
		public string Name { get; }
		public Event(string name) { Name = name; }
	}
	public class Animation {
		public string Name { get; }
		public float Duration { get; }
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}
	public class SkeletonData {
		readonly List<string> m_names;
		readonly float m_duration;
		public SkeletonData(List<string> names, float duration) { m_names = names; m_duration = duration; }
		// Any name when the skeleton lists no names.
		public Animation FindAnimation(string animationName) {
			// Unlike spine-csharp, where a name missing from the skeleton data gives null, an
			// empty or null name list here makes every name found, and each found animation gets
			// the same duration.
			if (m_names != null && m_names.Count > 0 && !m_names.Contains(animationName)) return null;
			return new Animation(animationName, m_duration);
		}
	}
	public class AnimationStateData {
		public SkeletonData SkeletonData { get; }
		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
	}
	public class TrackEntry {
		internal float time; // lower-case field written by Effect.cs:292 (internal in spine-csharp, same assembly in Unity)
		public Animation Animation { get; internal set; }
		public float Time { get => time; set => time = value; }
		public float EndTime { get; set; }
		public bool Loop { get; set; }
	}
	public class AnimationState {
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;
		readonly List<TrackEntry> m_tracks = new List<TrackEntry>();
		public AnimationStateData Data { get; }
		public AnimationState(AnimationStateData data) { Data = data; }
		public TrackEntry GetCurrent(int trackIndex) => trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
			if (m_tracks[trackIndex] != null && End != null) End(this, trackIndex);
			// A name that FindAnimation does not find leaves animation null, so reading its
			// Duration here throws NullReferenceException; spine-csharp's SetAnimation instead
			// throws ArgumentException naming the animation.
			TrackEntry entry = new TrackEntry { Animation = animation, EndTime = animation.Duration, Loop = loop };
			m_tracks[trackIndex] = entry;
			if (Start != null) Start(this, trackIndex);
			return entry;
		}
		public void Update(float delta) {
			for (int i = 0; i < m_tracks.Count; i++) {
				TrackEntry entry = m_tracks[i];
				if (entry == null) continue;
				float last = entry.time, now = last + delta, end = entry.EndTime, half = end / 2f;
				entry.time = now;
				if (end <= 0f) continue;
				bool evented = entry.Loop ? Crossings(last - half, now - half, end) > 0 : last < half && now >= half;
				bool completed = entry.Loop ? Crossings(last, now, end) > 0 : last < end && now >= end;
				if (evented && Event != null) Event(this, i, new Event(entry.Animation.Name));
				if (completed && Complete != null) Complete(this, i, (int)(now / end));
			}
		}
		static int Crossings(float from, float to, float end) => (int)System.Math.Floor(to / end) - (int)System.Math.Floor(from / end);
	}
}

public class SkeletonAnimation : UnityEngine.MonoBehaviour {
	public Spine.AnimationState state;
	public bool loop;
	public float animationLength = 1f;        // seconds of every animation
	public List<string> animationNames;       // the skeleton's animations; none listed means any name
	public string startAnimation;             // played from Awake, as spine-unity's initial AnimationName
	public string AnimationName {
		get { Spine.TrackEntry entry = state?.GetCurrent(0); return entry?.Animation.Name; }
		set { if (state == null) startAnimation = value; else state.SetAnimation(0, value, loop); }
	}
	void Awake() {
		state = new Spine.AnimationState(new Spine.AnimationStateData(new Spine.SkeletonData(animationNames, animationLength)));
		if (!string.IsNullOrEmpty(startAnimation)) state.SetAnimation(0, startAnimation, loop);
	}
	void Update() { state.Update(UnityEngine.Time.deltaTime); }
}
