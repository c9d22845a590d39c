// Stand-in for the Spine runtime (Spine, Spine.Unity): a skeleton that takes skins and an animation state
// whose track raises Complete each time its animation reaches its end (1.5 s over its timeScale).
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		public string skin;

		public void SetSkinAsNew(string name) { skin = name; }
	}

	public class TrackEntry
	{
		public string name;
		public bool loop;
		public float timeScale = 1f;
		internal float time;
		internal int loops;
	}

	public class AnimationState
	{
		/// <summary>Every animation's nominal length in seconds.</summary>
		const float Length = 1.5f;

		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event CompleteDelegate Complete;

		public TrackEntry current;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			current = new TrackEntry { name = animationName, loop = loop };
			return current;
		}

		internal void Update(float delta)
		{
			TrackEntry entry = current;
			if (entry == null || (!entry.loop && entry.loops > 0)) return;
			entry.time += delta * entry.timeScale;
			if (entry.time < Length) return;
			entry.time -= Length;
			entry.loops++;
			if (Complete != null) Complete(this, 0, entry.loops);
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public Spine.AnimationState state = new Spine.AnimationState();
		public Spine.Skeleton Skeleton = new Spine.Skeleton();

		void Awake()
		{
			state = new Spine.AnimationState();
			Skeleton = new Spine.Skeleton();
		}

		void Update() { state.Update(Time.deltaTime); }
	}
}
