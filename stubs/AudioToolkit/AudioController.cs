// Stand-in for the audio manager plug-in: there is no sound device, so it keeps which sounds play and each category's volume, for the host's view.
using System.Collections.Generic;
using UnityEngine;

public class AudioCategory
{
	public float Volume = 1f;
}

public class AudioObject
{
	public string id;
	internal float endTime;
	bool paused;

	public bool isPlaying { get { return !paused && Time.time < endTime; } }

	public void Pause()
	{
		paused = true;
	}

	public void Unpause()
	{
		paused = false;
	}

	public bool IsPaused(bool returnTrueIfStillFadingOut)
	{
		return paused;
	}

	public void Stop()
	{
		endTime = float.NegativeInfinity;
	}
}

public static class AudioController
{
	/// <summary>How long a one-shot sound plays here; music and snoring loop until stopped.</summary>
	const float SoundLength = 1f;
	static readonly string[] looping = { "intro", "ingame", "cat_snoring" };

	static List<AudioObject> sounds = new List<AudioObject>();
	static Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

	static AudioController()
	{
		Engine.OnReset += () => { sounds.Clear(); categories.Clear(); };
	}

	/// <summary>The sounds playing now.</summary>
	public static List<AudioObject> playing
	{
		get { return sounds.FindAll(s => s.isPlaying); }
	}

	public static AudioObject Play(string id)
	{
		AudioObject sound = new AudioObject();
		sound.id = id;
		sound.endTime = System.Array.IndexOf(looping, id) >= 0 ? float.PositiveInfinity : Time.time + SoundLength;
		sounds.RemoveAll(s => !s.isPlaying && !s.IsPaused(true));
		sounds.Add(sound);
		return sound;
	}

	public static void Stop(string id)
	{
		foreach (AudioObject sound in sounds)
			if (sound.id == id)
				sound.Stop();
	}

	public static AudioCategory GetCategory(string name)
	{
		AudioCategory category;
		if (!categories.TryGetValue(name, out category))
			categories[name] = category = new AudioCategory();
		return category;
	}
}
