/*
 * Keeps one global audio state for sounds and music: enabled flags and volumes loaded from
 * PlayerPrefs, plus lists of the AudioSources started through it. Init must run first, because it
 * creates both lists that every play, pause, stop and volume call walks. A tracked source's volume
 * is always its channel volume times 1 or 0 from the enabled flag, so turning a channel off mutes
 * it while keeping the chosen level. Flag and volume changes are written to PlayerPrefs at once,
 * and PlaySound fires one-shot clips that are not tracked.
 */
using UnityEngine;
using UnityEngine.Sprites;
using System;
using System.Collections.Generic;

public static class AudioController
{
	/// <summary>
	/// Defaults used when PlayerPrefs holds no saved value.
	/// </summary>
	private static bool sounds_enabled = true;
	private static bool music_enabled = true;
	private static float sounds_volume = 1f;
	private static float music_volume = 1f;

	private static List<AudioSource> streams;
	private static List<AudioSource> musics;

	/// <summary>
	/// Saved flags are stored as ints, with 1 meaning on; any other int reads as off. Calling Init
	/// again replaces both lists without stopping the sources that were in them.
	/// </summary>
	public static void Init()
	{
		if (PlayerPrefs.HasKey("music_enabled"))
		{
			music_enabled = PlayerPrefs.GetInt("music_enabled") == 1;
		}
		
		if (PlayerPrefs.HasKey("sounds_enabled"))
		{
			sounds_enabled = PlayerPrefs.GetInt("sounds_enabled") == 1;
		}

		if (PlayerPrefs.HasKey("music_volume"))
		{
			music_volume = PlayerPrefs.GetFloat("music_volume");
		}
		
		if (PlayerPrefs.HasKey("sounds_volume"))
		{
			sounds_volume = PlayerPrefs.GetFloat("sounds_volume");
		}

		streams = new List<AudioSource>();
		musics = new List<AudioSource>();
	}

	/// <summary>
	/// Stops every tracked source and empties both lists; flags and volumes are left as they are.
	/// </summary>
	public static void Release()
	{
		ReleaseSources(streams);
		ReleaseSources(musics);
	}

	private static void ReleaseSources(List<AudioSource> sources)
	{
		foreach (AudioSource source in sources)
		{
			source.Stop();
		}

		sources.Clear();
	}

	public static bool IsSoundsEnabled()
	{
		return sounds_enabled;
	}

	public static bool IsMusicEnabled()
	{
		return music_enabled;	
	}
	
	/// <summary>
	/// Reapplies the stored volume so tracked streams pick up the new factor: with a volume of 0.8,
	/// disabling sets them to 0.8 * 0 = 0, and enabling sets them back to 0.8.
	/// </summary>
	public static void EnableSounds(bool enable)
	{
		sounds_enabled = enable;
		SetSoundsVolume(sounds_volume);
		PlayerPrefs.SetInt("sounds_enabled", enable ? 1 : 0);
	}

	public static void EnableMusic(bool enable)
	{
		music_enabled = enable;
		SetMusicVolume(music_volume);
		PlayerPrefs.SetInt("music_enabled", enable ? 1 : 0);
	}

	public static void SetSoundsVolume(float volume = 1f)
	{
		sounds_volume = volume;
		SetVolume(streams, sounds_volume * (sounds_enabled ? 1 : 0));
		PlayerPrefs.SetFloat("sounds_volume", volume);
	}

	public static void SetMusicVolume(float volume = 1f)
	{
		music_volume = volume;
		SetVolume(musics, music_volume * (music_enabled ? 1 : 0));
		PlayerPrefs.SetFloat("music_volume", volume);
	}

	/// <summary>
	/// Unpausing restarts sources with Play only while their channel is enabled; sources in a
	/// disabled channel stay paused.
	/// </summary>
	private static void PauseSources(List<AudioSource> sources, bool pause, bool enabled)
	{
		foreach (AudioSource stream in sources)
		{
			if (pause)
			{
				stream.Pause();
			}
			else
			{
				if (enabled)
				{
					stream.Play();
				}
			}
		}
	}

	public static void PauseStreams(bool pause)
	{
		PauseSources(streams, pause, sounds_enabled);
	}

	public static void PauseMusics(bool pause)
	{
		PauseSources(musics, pause, music_enabled);
	}

	public static void Pause(bool pause)
	{
		PauseStreams(pause);
		PauseMusics(pause);
	}

	private static void SetVolume(List<AudioSource> sources, float volume)
	{
		foreach (AudioSource source in sources)
		{
			source.volume = volume;
		}
	}

	//STREAM FUNCTIONS
	private static void AddStream(AudioSource stream)
	{
		if (ExistsStream(stream))
			return;

		streams.Add(stream);
	}

	private static bool ExistsStream(AudioSource stream)
	{
		return streams.Contains(stream);
	}

	private static void RemoveStream(AudioSource stream)
	{
		if (!ExistsStream(stream))
			return;

		streams.Remove(stream);
	}

	/// <summary>
	/// A null clip keeps whatever clip the source already has. The source is tracked after Play and
	/// only once, even when it is played repeatedly.
	/// </summary>
	public static void PlayStream(AudioSource stream, AudioClip clip = null, bool loop = false)
	{
		if (clip != null)
		{
			stream.clip = clip;
		}

		stream.loop = loop;
		stream.volume = sounds_volume * (sounds_enabled ? 1 : 0);
		stream.Play();
		AddStream(stream);
	}

	/// <summary>
	/// Untracked sources are ignored. Unpausing calls Play without checking the enabled flag; a
	/// disabled channel stays silent through the zero volume it was given.
	/// </summary>
	public static void PauseStream(AudioSource stream, bool pause)
	{
		if (!ExistsStream(stream))
			return;

		if (pause)
		{
			stream.Pause();
		}
		else
		{
			stream.Play();
		}
	}

	public static void StopStream(AudioSource stream)
	{
		stream.Stop();
		RemoveStream(stream);
	}
	//END OF STREAM FUNCTIONS

	//MUSIC FUNCTIONS
	private static void AddMusic(AudioSource music)
	{
		if (ExistsMusic(music))
			return;

		musics.Add(music);
	}
	
	private static bool ExistsMusic(AudioSource music)
	{
		return musics.Contains(music);
	}
	
	private static void RemoveMusic(AudioSource music)
	{
		if (!ExistsMusic(music))
			return;

		musics.Remove(music);
	}

	/// <summary>
	/// Loops by default, unlike PlayStream, and the volume factor is set before Play.
	/// </summary>
	public static void PlayMusic(AudioSource music, AudioClip clip = null, bool loop = true)
	{
		if (clip != null)
		{
			music.clip = clip;
		}
		
		music.volume = music_volume * (music_enabled ? 1 : 0);
		music.loop = loop;
		music.Play();
		AddMusic(music);
	}

	public static void PauseMusic(AudioSource music)
	{
		music.Pause();
	}

	public static void StopMusic(AudioSource music)
	{
		music.Stop();
		RemoveMusic(music);
	}
	//END OF MUSIC FUNCTIONS

	public static void PlaySound(AudioClip clip, Vector3 point = new Vector3())
	{
		//play sound at point
		if (sounds_enabled)
			AudioSource.PlayClipAtPoint(clip, point, sounds_volume);
	}
}
