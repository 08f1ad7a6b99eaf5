/*
 * Plays sound effects by creating a new "SoundSE"-tagged GameObject for each call, each with its
 * own SoundSE and AudioSource placed at the given point. SoundSE destroys that object when
 * playback ends. StopAll and FadeOut reach every live effect through the tag.
 */
using UnityEngine;

public class SEPlayerManager
{
	public static void Play(string name, Vector3 pos)
	{
		Play(name, 1.0f, false, pos);
	}
	
	public static void Play(string name, float volume, bool loop, Vector3 pos)
	{
		SoundSE source = _GetSEPlayer(pos);
		if (source)
		{
			source.Play(name, volume, loop);
		}
	}
	
	/// <summary>
	/// The delay goes straight to AudioSource.Play(ulong), which counts it in samples, not seconds.
	/// </summary>
	public static void Play(string name, float volume, bool loop, ulong delay, Vector3 pos)
	{
		SoundSE source = _GetSEPlayer(pos);
		if (source)
		{
			source.Play(name, volume, loop, delay);
		}
	}
	
	public static void PlayOverScene(string name, float volume, bool loop, Vector3 pos)
	{
		SoundSE source = _GetSEPlayer(pos);
		if (source)
		{
			source.Play(name, volume, loop);
			// Called after Play, so the effect survives a scene load. StopAll still removes it
			// because it searches by tag.
			GameObject.DontDestroyOnLoad(source.gameObject);
		}
	}
	
	public static void StopAll()
	{
		GameObject[] ary = GameObject.FindGameObjectsWithTag("SoundSE");
		for (int i = 0; i != ary.Length; ++i)
		{
			GameObject.Destroy(ary[i]);
		}
	}
	
	public static void FadeOut()
	{
		GameObject[] ary = GameObject.FindGameObjectsWithTag("SoundSE");
		for (int i = 0; i != ary.Length; ++i)
		{
			SoundSE source = ary[i].GetComponent<SoundSE>();
			if (source)
			{
				source.FadeOut();
			}
		}
	}
	
	private static SoundSE _GetSEPlayer(Vector3 pos)
	{
		GameObject obj = new GameObject("SoundSEObj");
		// The tag must be defined in the project's tag list, or Unity throws when it is assigned.
		obj.tag = "SoundSE";
		obj.transform.position = pos;
		SoundSE sound = obj.AddComponent<SoundSE>();
		sound.audioSource = (AudioSource)obj.AddComponent<AudioSource>();
		return sound;
	}
}
