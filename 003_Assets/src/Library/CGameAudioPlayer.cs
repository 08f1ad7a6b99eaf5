/*
 * Plays clips fetched by name from AssetModel on a single lazily created AudioSource. Without
 * QueuePlay, each request replaces the current clip, or is dropped while one plays if OnceAtTime
 * is set. With QueuePlay, requests made while the source is busy are stored, and LateUpdate
 * releases them one at a time through _ReleaseQueueSound once QueuePlayGap seconds have passed.
 * Volume and Loop live in fields and are copied onto the source at every play.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameAudioPlayer : MonoBehaviour
{
	public bool OnceAtTime = false;
	public float QueuePlayGap = 0.5f;
	public bool QueuePlay = false;
	
	private string m_PlayerName = "_Player";
	private float m_Volume = 1.0f;

	private GameObject m_PlayerObj = null;
	private AudioListener m_Listener = null;
	private AudioSource m_AudioSource = null;
	
	private bool m_Loop = false;

	private float m_QueuePlayTime = 0;
	
	private struct QueuedSound
	{
		public string clipName;
		public float pitch;
	}
	private List<QueuedSound> m_QueuedSounds = null;
	
	
	void Awake()
	{
		_AdjustPlayer();
		m_QueuedSounds = new List<QueuedSound>();
	}
		
	void OnDestroy()
	{
		m_PlayerObj = null;
		m_QueuedSounds = null;
		Destroy(m_AudioSource);
		MRelease.ClearAllObjectPoint(this);
	}

	void LateUpdate()
	{
		if(QueuePlay)
		{
			// Takes the oldest request. The timer moves forward only if more remain. Once the
			// queue empties, PlayAudio restarts the timer when the next request arrives.
			if(m_QueuedSounds != null && m_QueuedSounds.Count > 0 && Time.time > m_QueuePlayTime)
			{
				QueuedSound s = m_QueuedSounds[0];
				m_QueuedSounds.RemoveAt(0);
				if(m_QueuedSounds.Count > 0)
					m_QueuePlayTime = Time.time + QueuePlayGap;
				
				_ReleaseQueueSound(s);
			}
		}
	}

	public float Volume
	{
		get
		{
			return m_Volume;
		}
		set
		{
			// Clamps to 0..1, so 1.5 stores 1. Reading Audio here creates the source if it does
			// not exist yet.
			if(m_Volume == value)
				return;
			
			float v = value;
			if(v < 0)
				v = 0;
			if(v > 1)
				v = 1;
			
			m_Volume = v;
			
			if(Audio)
				Audio.volume = m_Volume;
		}
	}

	public bool Loop
	{
		get
		{
			return m_Loop;
		}
		set
		{
			m_Loop = value;
			if(Listener.audio)
				Listener.audio.loop = m_Loop;
		}
	}

	public AudioSource PlayAudio(string clipName)
	{
		return PlayAudio(clipName, 1.0f);
	}
	
	public AudioSource PlayAudio(string clipName, float pitch)
	{
		
		if(Audio != null)
		{
			if(QueuePlay)
			{
				// A busy source queues the request and returns null. The first entry in an empty
				// queue starts the gap timer.
				if(Audio.isPlaying)
				{
					QueuedSound s;
					s.clipName = clipName;
					s.pitch = pitch;
					
					m_QueuedSounds.Add(s);
					if(m_QueuedSounds.Count == 1)
					{
						m_QueuePlayTime = Time.time + QueuePlayGap;
					}
					return null;
				}
		
				AudioClip c = AssetModel.Instance.GetAsset(clipName) as AudioClip;
				if(c == null)
				{
					return null;
				}

				AudioSource src = Audio;
				if(src == null)
				{
					return null;
				}
				
				src.pitch = pitch;
				src.loop = m_Loop;
				src.clip = c;
				src.volume = m_Volume;
				src.Play();
				return src;
			}
			else
			{		
				// With OnceAtTime, a call made while a clip plays returns null without playing.
				if(!OnceAtTime || !Audio.isPlaying)
				{
					AudioClip c = AssetModel.Instance.GetAsset(clipName) as AudioClip;
					if(c == null)
					{
						return null;
					}
					AudioSource src = Audio;
					
					if(src == null)
					{
						return null;
					}
					
					
					src.pitch = pitch;
					src.loop = m_Loop;
					src.clip = c;
					src.volume = m_Volume;
					src.Play();
					return src;
				}
			}
		}
		return null;
	}
	
	AudioSource _ReleaseQueueSound(QueuedSound queuedSound)
	{
		string clipName = queuedSound.clipName;
		float pitch = queuedSound.pitch;
		
		AudioClip c = AssetModel.Instance.GetAsset(clipName) as AudioClip;
		if(c == null)
		{
			return null;
		}
		
		AudioSource src = Audio;
		if(src == null)
		{
			return null;
		}
		
		src.pitch = pitch;
		src.loop = m_Loop;
		src.volume = m_Volume;
				
		// If the source is still playing, the clip is layered with PlayOneShot rather than cutting
		// the current one off.
		if(Audio.isPlaying)
		{
			src.PlayOneShot(c);
		}
		else
		{
			src.clip = c;
			src.Play();
		}

		return src;
	}
	
	
	void _AdjustPlayer()
	{
		m_PlayerObj = gameObject;
		
		if(Listener)
		{
		}

		if(Audio)
		{
		}
	}
	
	
	private AudioListener Listener
	{
		get
		{
			// FindObjectOfType is repeated only while no listener has been found.
			if(m_Listener == null)
				m_Listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
			
			return m_Listener;
		}
	}

	public AudioSource Audio
	{
		get
		{
			// Awake points m_PlayerObj at this object, so the source is normally added here. A
			// separate persistent "_Player" object is made only if that reference is null.
			if(m_PlayerObj == null)
			{
				m_PlayerObj = new GameObject(m_PlayerName);
				DontDestroyOnLoad(m_PlayerObj);
			}
			
			if(m_PlayerObj == null)
				return null;

			if(m_AudioSource == null)
			{
				m_AudioSource = m_PlayerObj.AddComponent<AudioSource>();
			}
			
			return m_AudioSource;
		}
	}
}
