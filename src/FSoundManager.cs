using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects. One music track is current; a replaced track fades out while the new
/// one fades in. Update runs the fades.
/// </summary>
public class FSoundManager
{
	/// <summary>
	/// A music track and its fade: in towards MusicVolume while current, out to silence after.
	/// </summary>
	protected class Track
	{
		public AudioSource Source;
		public float FadeTime;
		public float Elapsed;
		public float StartVolume;

		public float Progress { get { return Elapsed >= FadeTime ? 1f : Elapsed / FadeTime; } }
	}

	protected AudioSource mEffects = new AudioSource();
	protected Track mMusic;
	protected List<Track> mFadingOut = new List<Track>();
	protected float mMusicVolume = 1f;

	public float EffectVolume { get; set; } = 1f;

	/// <summary>
	/// Setting it changes the current track's volume at once (scaled while it fades in).
	/// </summary>
	public float MusicVolume
	{
		get { return mMusicVolume; }
		set
		{
			mMusicVolume = value;
			ApplyMusicVolume();
		}
	}

	/// <summary>
	/// Does nothing if this track is already the current one.
	/// </summary>
	public void PlayMusic(string name, float fadeIn, float fadeOut, bool loop)
	{
		if (mMusic != null && mMusic.Source.clip == name)
		{
			return;
		}
		FadeOutMusic(fadeOut);
		mMusic = new Track { Source = new AudioSource { clip = name, loop = loop }, FadeTime = fadeIn };
		ApplyMusicVolume();
		mMusic.Source.Play();
	}

	public void FadeOutMusic(float seconds)
	{
		if (mMusic == null)
		{
			return;
		}
		mMusic.FadeTime = seconds;
		mMusic.Elapsed = 0f;
		mMusic.StartVolume = mMusic.Source.volume;
		mFadingOut.Add(mMusic);
		mMusic = null;
	}

	/// <summary>
	/// Plays the sound at EffectVolume; silent at 0.
	/// </summary>
	public void PlaySoundSet(string name)
	{
		if (EffectVolume > 0f)
		{
			mEffects.PlayOneShot(name, EffectVolume);
		}
	}

	public void Update(float deltaTime)
	{
		if (mMusic != null && mMusic.Elapsed < mMusic.FadeTime)
		{
			mMusic.Elapsed += deltaTime;
			ApplyMusicVolume();
		}
		foreach (Track track in mFadingOut.ToArray())
		{
			track.Elapsed += deltaTime;
			if (track.Elapsed >= track.FadeTime)
			{
				track.Source.Stop();
				mFadingOut.Remove(track);
			}
			else
			{
				track.Source.volume = track.StartVolume * (1f - track.Progress);
			}
		}
	}

	protected void ApplyMusicVolume()
	{
		if (mMusic != null)
		{
			mMusic.Source.volume = mMusicVolume * mMusic.Progress;
		}
	}
}
