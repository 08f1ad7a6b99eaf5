/*
 * Drives one effect's AudioSource. It gets the clip through PlaySound's cache and destroys its own
 * GameObject once playback stops or a fade reaches silence.
 */
using UnityEngine;

public class SoundSE : MonoBehaviour
{
    public AudioSource audioSource;

	void Update()
	{
		if (m_bFadeOut == true)
		{
			// Volume drops by 1.0 per second. A source at 0.6 reaches zero after about 0.6 s and
			// is then destroyed.
			audioSource.volume -= Time.deltaTime; 
			if (audioSource.volume <= 0.0f)
			{
				Destroy(gameObject);
				return;
			}
		}

		// This also covers a Play whose clip was not found: nothing starts, so the object is
		// removed on the next frame.
		if (audioSource.isPlaying == false)
		{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void Play(string name, float volume, bool loop)
	{
		AudioClip clip = PlaySound.GetAudioClip(name);
		if(clip)
		{
			audioSource.clip = clip;
			audioSource.volume = volume;
			audioSource.loop = loop;
			audioSource.Play();
		}
	}
	
	public void Play(string name, float volume, bool loop, ulong delay)
	{
		AudioClip clip = PlaySound.GetAudioClip(name);
		if(clip)
		{
			audioSource.clip = clip;
			audioSource.volume = volume;
			audioSource.loop = loop;
			audioSource.Play(delay);
		}
	}

	public void FadeOut()
	{
		m_bFadeOut = true;
	}

	private bool m_bFadeOut;
}
