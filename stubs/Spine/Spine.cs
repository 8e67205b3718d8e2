// Stand-in for the Spine skeletal animation runtime: attachments are recorded per slot, and track entries start and end on a stand-in clock (there is no skeleton data).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);

	public class Skeleton
	{
		/// <summary>Slot name to attachment name, for the host's view.</summary>
		public Dictionary<string, string> attachments = new Dictionary<string, string>();

		/// <summary>A null attachment clears the slot.</summary>
		public void SetAttachment(string slotName, string attachmentName)
		{
			if (attachmentName == null)
				attachments.Remove(slotName);
			else
				attachments[slotName] = attachmentName;
		}
	}

	public class TrackEntry
	{
		/// <summary>How long a one-shot animation plays here, in seconds.</summary>
		public const float Length = 0.5f;

		public bool loop;
		internal float time;
		internal bool ended;
		public event StartEndDelegate Start;
		public event StartEndDelegate End;

		internal void RaiseStart(AnimationState state, int track)
		{
			if (Start != null)
				Start(state, track);
			state.RaiseStart(track);
		}

		/// <summary>An entry ends at most once: its own handlers run, then the state's.</summary>
		internal void RaiseEnd(AnimationState state, int track)
		{
			if (ended)
				return;
			ended = true;
			if (End != null)
				End(state, track);
			state.RaiseEnd(track);
		}
	}

	public class AnimationState
	{
		Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
		public event StartEndDelegate Start;
		public event StartEndDelegate End;

		internal void RaiseStart(int track)
		{
			if (Start != null)
				Start(this, track);
		}

		internal void RaiseEnd(int track)
		{
			if (End != null)
				End(this, track);
		}

		TrackEntry GetCurrent(int track)
		{
			TrackEntry entry;
			return tracks.TryGetValue(track, out entry) ? entry : null;
		}

		/// <summary>A new entry that is not playing yet.</summary>
		public TrackEntry SetAnimation(int track, string name, bool loop)
		{
			TrackEntry entry = new TrackEntry();
			entry.loop = loop;
			return entry;
		}

		/// <summary>The replaced entry ends, then the new one starts.</summary>
		public void SetCurrent(int track, TrackEntry entry)
		{
			TrackEntry old = GetCurrent(track);
			tracks[track] = entry;
			if (old != null && old != entry)
				old.RaiseEnd(this, track);
			if (GetCurrent(track) == entry)
				entry.RaiseStart(this, track);
		}

		public TrackEntry LaunchAnimation(int track, string name, bool loop)
		{
			TrackEntry entry = SetAnimation(track, name, loop);
			SetCurrent(track, entry);
			return entry;
		}

		public void ClearTracks()
		{
			foreach (KeyValuePair<int, TrackEntry> pair in new List<KeyValuePair<int, TrackEntry>>(tracks))
			{
				tracks.Remove(pair.Key);
				pair.Value.RaiseEnd(this, pair.Key);
			}
		}

		/// <summary>A one-shot current entry ends once it has played its length.</summary>
		internal void Update(float delta)
		{
			foreach (KeyValuePair<int, TrackEntry> pair in new List<KeyValuePair<int, TrackEntry>>(tracks))
			{
				TrackEntry entry = pair.Value;
				entry.time += delta;
				if (!entry.loop && !entry.ended && entry.time >= TrackEntry.Length)
					entry.RaiseEnd(this, pair.Key);
			}
		}
	}
}

/// <summary>Made fresh for each instance: a clone never shares its skeleton or state.</summary>
public class SkeletonAnimation : MonoBehaviour
{
	Spine.Skeleton skeletonValue = new Spine.Skeleton();
	Spine.AnimationState stateValue = new Spine.AnimationState();

	public Spine.Skeleton skeleton { get { return skeletonValue; } }
	public Spine.AnimationState state { get { return stateValue; } }

	void Update()
	{
		stateValue.Update(Time.deltaTime);
	}
}
