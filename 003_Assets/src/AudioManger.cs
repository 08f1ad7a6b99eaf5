using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game Audio Manager
/// </summary>
public class CGameAudioManager : MonoBehaviour
{	
	/// <summary>
	/// The playing music name.
	/// </summary>
	public static string	PlayingMusicName = string.Empty;

	/// <summary>
	/// Settings for the clip that a FadeTo starts once the current music has faded out. Default
	/// resets them between fades.
	/// </summary>
	private class FadePack
	{
		public string clipName;
		public bool loop;
		public float duration;
		public float pitch;
		
		public FadePack()
		{
			Default();
		}
		
		public void Default()
		{
			duration = 1.0f;
			clipName = null;
			loop = false;
			pitch = 1.0f;
		}
	}
	
	private enum FadeType
	{
		/// <summary>
		/// No fade in progress; Update skips the fade logic.
		/// </summary>
		undefined = -1,
		FadeIn,
		FadeOut,
		FadeTo
	}
			
	/// <summary>
	/// Self-reference
	/// </summary>
	/// <returns>
	/// The instance.
	/// </returns>
	private static CGameAudioManager m_Instance;
	#region Attributes
	
	/// <summary>
	/// The manager object.
	/// </summary>
	private static GameObject		m_ManagerObject = null;
	
	/// <summary>
	/// The main Audio Listener.
	/// </summary>
	private static AudioListener	m_Listener = null;

	#region Sound

	private static float			m_SoundVolume = 1.0f;
	
	/// <summary>
	/// PlayerPrefs key for the saved sound volume. Renaming it loses saved settings.
	/// </summary>
	private static string			m_SoundKey = "CGameSound";
	
	private static GameObject		m_SoundPlayer = null;
	
	/// <summary>
	/// Set once the volume has been read from or written to PlayerPrefs, so the prefs are read at
	/// most once.
	/// </summary>
	private static bool				m_SLoaded = false;

	#endregion
	
	#region Music

	private static float			m_MusicVolume = 1.0f;
	
	/// <summary>
	/// PlayerPrefs key for the saved music volume. Renaming it loses saved settings.
	/// </summary>
	private static string			m_MusicKey = "CGameMusic";
	
	private static GameObject		m_MusicPlayer = null;
	
	private static bool				m_MLoaded = false;
	
	private static FadeType			m_Fading = FadeType.undefined;
	
	/// <summary>
	/// Absolute Time.time at which the current fade ends.
	/// </summary>
	private static float			m_FadeTime = 0.0f;
	
	private static FadePack			m_FadePack = new FadePack();

	#endregion
	
	/// <summary>
	/// All the audio player container.
	/// </summary>
	private static List<CGameAudioPlayer> m_AudioPlayerList = new List<CGameAudioPlayer>();
		
	#endregion
	
	#region MonoBehaviour

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// AddComponent in Instance runs Awake at once, so Instance can return this on the same
		// call.
		m_Instance = this;
		m_ManagerObject = gameObject;
		_AdjustListeners();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		if (m_SoundPlayer)
		{
			Destroy(m_SoundPlayer);
		}
		m_SoundPlayer = null;
		
		if (m_MusicPlayer)
		{
			Destroy(m_MusicPlayer);
		}
		m_MusicPlayer = null;
		
		foreach(CGameAudioPlayer ap in m_AudioPlayerList)
		{
			Destroy(ap.gameObject);
		}
		
		m_Instance = null;
		MRelease.ClearAllObjectPoint(this);
	}

	#endregion
	
	#region Common 
	
	/// <summary>
	/// Add the audio player.
	/// </summary>
	/// <returns>
	/// The audio player.
	/// </returns>
	public static CGameAudioPlayer AddAudioPlayer()
	{
		if (Instance == null)
			return null;

		// Players are components on the manager object, so they go away with it. Each one starts
		// at the current sound volume.
		CGameAudioPlayer ap = m_ManagerObject.AddComponent<CGameAudioPlayer>();
		m_AudioPlayerList.Add(ap);
		ap.Volume = m_SoundVolume;
		
		return ap;
	}
	
	/// <summary>
	/// Remove an Audio player.
	/// </summary>
	/// <param name='ap'>
	/// Ap.
	/// </param>
	public static void RemoveAudioPlayer (CGameAudioPlayer ap)
	{
		if (ap == null)
			return;
		
		m_AudioPlayerList.Remove(ap);
		// Destroys only the component, not the manager object that holds it.
		Destroy(ap);
	}
	
	#endregion
	
	#region Sound
	
	/// <summary>
	/// Mutes the sound.
	/// </summary>
	public static void MuteSound()
	{
		// The setter saves this to PlayerPrefs, so the mute survives restarts.
		SoundVolume = 0.0f;
	
		foreach(CGameAudioPlayer ap in m_AudioPlayerList)
		{
			ap.Volume = 0.0f;
		}
	}
	
	/// <summary>
	/// Uns the mute sound.
	/// </summary>
	public static void UnMuteSound()
	{
		// Unmuting restores full volume 1, not the level used before muting.
		SoundVolume = 1.0f;
	
		foreach(CGameAudioPlayer ap in m_AudioPlayerList)
		{
			ap.Volume = 1.0f;
		}
	}
			
	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public static void PlaySound(string clipName)
	{
		PlaySound(clipName, 1.0f);
	}
	
	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='pitch'>
	/// Pitch.
	/// </param>
	public static void PlaySound(string clipName, float pitch)
	{

		if (string.IsNullOrEmpty(clipName))
		{
			return;
		}
		
		// Nothing plays unless an AudioListener exists in the scene and an asset model is present.
		if (SoundAudio != null && _IsAvailable())
		{
			AudioClip ac = AssetModel.Instance.GetAsset(clipName) as AudioClip;
			
			if (ac == null)
			{
				return;
			}

			AudioSource source = SoundAudio;			
			source.pitch = pitch;
			source.volume = SoundVolume;
						
			// PlayOneShot lets sounds overlap on the single shared source.
			source.PlayOneShot(ac, SoundVolume);
		}
	}
	
	#endregion
	
	#region Music
	
	/// <summary>
	/// Mutes the music.
	/// </summary>
	public static void MuteMusic()
	{
		// Through the setter, this is also saved to PlayerPrefs.
		MusicVolume = 0.0f;
	}
	
	/// <summary>
	/// Uns the mute music.
	/// </summary>
	public static void UnMuteMusic()
	{
		MusicVolume = 1.0f;
	}
		
	/// <summary>
	/// Stops the music.
	/// </summary>
	public static void StopMusic()
	{
		if (MusicAudio)
		{
			MusicAudio.Stop();	
			PlayingMusicName = string.Empty;
		}
	}
	
	/// <summary>
	/// Pauses the music.
	/// </summary>
	public static void PauseMusic()
	{
		if (MusicAudio)
		{
			MusicAudio.Pause();	
		}
	}
	
	/// <summary>
	/// Plaies the music.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public static void PlayMusic(string clipName)
	{
		PlayMusic(clipName, true, 1.0f);
	}
	
	/// <summary>
	/// Plaies the music.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='loop'>
	/// Loop.
	/// </param>
	public static void PlayMusic(string clipName, bool loop)
	{
		PlayMusic(clipName, loop, 1.0f);
	}
	
	/// <summary>
	/// Plaies the music.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='loop'>
	/// Loop.
	/// </param>
	/// <param name='pitch'>
	/// Pitch.
	/// </param>
	public static void PlayMusic(string clipName, bool loop, float pitch)
	{
		if (string.IsNullOrEmpty(clipName))
		{
			return;
		}
		
		if (MusicAudio != null && _IsAvailable())
		{
			/// music clip exists
			AudioClip ac = AssetModel.Instance.GetAsset(clipName) as AudioClip;
			if (ac == null)
			{
				return;
			}

			// Set only after the clip is found, so a missing clip leaves the name unchanged.
			PlayingMusicName = clipName;
						
			AudioSource source = MusicAudio;
			source.pitch = pitch;
			source.loop = loop;			
			source.clip = ac;
			source.volume = MusicVolume;
			
			source.Play();
		}
	}
	
	
	/// <summary>
	/// Fades in.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public static void FadeIn(float duration, string clipName)
	{
		FadeIn(duration, clipName, true, 1.0f);
	}
	
	/// <summary>
	/// Fades in.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='loop'>
	/// Loop.
	/// </param>
	public static void FadeIn(float duration, string clipName, bool loop)
	{
		FadeIn(duration, clipName, loop, 1.0f);
	}
	
	/// <summary>
	/// Fades in.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='loop'>
	/// Loop.
	/// </param>
	/// <param name='pitch'>
	/// Pitch.
	/// </param>
	public static void FadeIn(float duration, string clipName, bool loop, float pitch)
	{		
		if (string.IsNullOrEmpty(clipName))
		{
			return;
		}
		
		// A zero or negative duration plays at once, and Update never divides by that duration.
		if (duration <= 0.0f)
		{
			PlayMusic(clipName, loop, pitch);
			return;
		}
		
		if (MusicAudio != null && _IsAvailable())
		{
			/// music clip exists
			AudioClip ac = AssetModel.Instance.GetAsset(clipName) as AudioClip;
			if (ac == null)
			{
				return;
			}
			
			AudioSource source = MusicAudio;
			
			PlayingMusicName = clipName;
			
			source.Stop();
			source.pitch = pitch;
			source.loop = loop;
			source.clip = ac;
			// Starts silent; Update raises the volume over the duration.
			source.volume = 0.0f;
			
			// Example: Time.time 20 and duration 2 give an end time of 22.
			m_FadeTime = Time.time + duration;
			m_Fading = FadeType.FadeIn;
			
			m_FadePack.Default();
			m_FadePack.duration = duration;
			
			source.Play();
		}
	}
	
	/// <summary>
	/// Fades the out.
	/// </summary>
	public static void FadeOut(float duration)
	{
		// Nothing is checked about duration. If it is zero or less, the next Update stops the
		// music without a fade.
		if (MusicAudio != null && _IsAvailable())
		{
			if (!MusicAudio.isPlaying)
			{
				return;
			}
			
			AudioSource source = MusicAudio;
			
			m_FadeTime = duration + Time.time;
			m_Fading = FadeType.FadeOut;
			
			m_FadePack.Default();
			m_FadePack.duration = duration;
		}
	}
	
	/// <summary>
	/// Fades to.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public static void FadeTo(float duration, string clipName)
	{
		FadeTo(duration, clipName, true, 1.0f);
	}
	
	/// <summary>
	/// Fades to.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='loop'>
	/// Loop.
	/// </param>
	public static void FadeTo(float duration, string clipName, bool loop)
	{
		FadeTo(duration, clipName, loop, 1.0f);
	}
	
	/// <summary>
	/// Fades to.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='loop'>
	/// Loop.
	/// </param>
	/// <param name='pitch'>
	/// Pitch.
	/// </param>
	public static void FadeTo(float duration, string clipName, bool loop, float pitch)
	{
		if (string.IsNullOrEmpty(clipName))
		{
			return;
		}
		
		if (MusicAudio != null && _IsAvailable())
		{
			if (!MusicAudio.isPlaying)
			{
				// With nothing playing there is nothing to fade out, so this becomes a plain
				// fade-in.
				FadeIn(duration, clipName, loop, pitch);
				return;
			}
			
			/// music clip exists
			AudioClip ac = AssetModel.Instance.GetAsset(clipName) as AudioClip;
			// Checked now so that a missing clip leaves the current music playing.
			if (ac == null)
			{
				return;
			}
			
			AudioSource source = MusicAudio;
			
			// The current music fades out over duration, then Update starts a FadeIn of the same
			// length, so the whole change takes twice the duration.
			m_FadePack.pitch = pitch;
			m_FadePack.loop = loop;
			m_FadePack.clipName = clipName;
			m_FadePack.duration = duration;
			
			m_FadeTime = duration + Time.time;
			m_Fading = FadeType.FadeTo;
		}
	}	
	#endregion
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (m_Fading != FadeType.undefined)
		{
			if (m_FadeTime > Time.time)
			{
				// Fraction of the fade still left. Example: duration 2 with 0.5 s left gives 0.25,
				// which sets the volume to 0.25 of MusicVolume on fade-out and 0.75 of it on
				// fade-in.
				float degree = (m_FadeTime - Time.time) / m_FadePack.duration;
				if (m_Fading == FadeType.FadeIn)
				{
					degree = 1 - degree;
				}
				if (MusicAudio != null)
				{
					MusicAudio.volume = CGameAudioManager.MusicVolume * degree;
				}
			}
			else
			{
				if (m_Fading == FadeType.FadeIn)
				{
					m_Fading = FadeType.undefined;
				}
				
				if (m_Fading == FadeType.FadeOut)
				{												   
					m_Fading = FadeType.undefined;
					MusicAudio.Stop();
					PlayingMusicName = string.Empty;
					// Restores the volume so the next Play is audible.
					MusicAudio.volume = CGameAudioManager.MusicVolume;
				}
				else if (m_Fading == FadeType.FadeTo)
				{
					m_Fading = FadeType.undefined;
					// FadeIn replaces m_Fading and resets the pack, so the pack must be read here
					// first.
					FadeIn(m_FadePack.duration, m_FadePack.clipName,
						m_FadePack.loop, m_FadePack.pitch);
				}
			}
		}
		
		// A finished non-looping clip clears the name.
		if (MusicAudio != null && !MusicAudio.loop && !MusicAudio.isPlaying)
		{
			PlayingMusicName = string.Empty;
		}
	}
		
	#region Auxiliary
	
	/// <summary>
	/// Adjusts the listeners.
	/// </summary>
	private void _AdjustListeners()
	{
		if (Listener)
		{
		}

		if (SoundAudio)
		{
		}
		
		if (MusicAudio)
		{
		}
	}
	
	/// <summary>
	/// Ises the available.
	/// </summary>
	/// <returns>
	/// The available.
	/// </returns>
	private static bool _IsAvailable()
	{
		// The Listener lookup can itself create the manager through Instance.
		bool isAvailable = AssetModel.Instance != null && Instance != null && Listener != null;
		
		return isAvailable;
	}
	#endregion
		
	#region Properities
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static CGameAudioManager Instance
	{
		get 
		{ 
			// Creates a persistent manager only when neither exists. If the object survives
			// without the component, this returns null instead of creating a second manager.
			if (m_Instance == null && m_ManagerObject == null)
			{
				m_ManagerObject = new GameObject("_CGameAudioManager");
				DontDestroyOnLoad(m_ManagerObject);
				m_ManagerObject.AddComponent<CGameAudioManager>();
			}
										
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Gets the listener.
	/// </summary>
	/// <value>
	/// The listener.
	/// </value>
	public static AudioListener Listener
	{
		get 
		{
			if (m_Listener == null)
			{
				// The search covers the whole scene, so the result is cached. The manager is moved
				// to the listener only when it is first found.
				m_Listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;				
				if (m_Listener != null)
				{
					Instance.gameObject.transform.position = 
							m_Listener.transform.position;
				}
			}
			return m_Listener;
		}
	}

	#region Sound
	
	/// <summary>
	/// Gets or sets the sound volume.
	/// </summary>
	/// <value>
	/// The sound volume.
	/// </value>
	public static float SoundVolume
	{
		get 
		{
			if (!m_SLoaded)
			{
				m_SLoaded = true;
				m_SoundVolume = PlayerPrefs.GetFloat(m_SoundKey, 1);
			}
			return m_SoundVolume;
		}
		set 
		{
			// Skips equal values so PlayerPrefs is not rewritten.
			if (m_SLoaded && m_SoundVolume == value)
			{
				return;
			}
			
			m_SLoaded = true;	
			float v = value;
			
			// Clamped to 0..1; for example 1.5 is stored as 1.
			if (v < 0.0f)
			{
				v = 0.0f;
			}
			if (v > 1.0f)
			{
				v = 1.0f;
			}
			
			m_SoundVolume = v;
			SoundAudio.volume = m_SoundVolume;
			PlayerPrefs.SetFloat(m_SoundKey, m_SoundVolume);
		}
	}
	
	/// <summary>
	/// Gets the sound audio.
	/// </summary>
	/// <value>
	/// The sound audio.
	/// </value>
	private static AudioSource SoundAudio
	{
		get 
		{
			if (Instance == null)
			{
				return null;
			}
			
			if (m_SoundPlayer == null)
			{
				m_SoundPlayer = 
						new GameObject("_ManagerSoundPlayer");
				
				m_SoundPlayer.transform.parent = Instance.gameObject.transform;
				m_SoundPlayer.transform.localPosition = Vector3.zero;
				m_SoundPlayer.AddComponent<AudioSource>();
				m_SoundPlayer.audio.volume = MusicVolume;
				
				DontDestroyOnLoad(m_SoundPlayer);
			}
											
			if (m_SoundPlayer == null)
			{
				return null;
			}
			
			return m_SoundPlayer.audio; 
		}
	}
	
	#endregion
	
	#region Music
	
	/// <summary>
	/// Gets or sets the music volume.
	/// </summary>
	/// <value>
	/// The music volume.
	/// </value>
	public static float MusicVolume
	{
		get 
		{
			if (!m_MLoaded)
			{
				m_MLoaded = true;
				m_MusicVolume = PlayerPrefs.GetFloat(m_MusicKey, 1);
			}
			return m_MusicVolume;
		}
		set 
		{
			if (m_MLoaded && m_MusicVolume == value)
			{
				return;
			}
			
			m_MLoaded = true;	
			float v = value;
			
			if (v < 0.0f)
			{
				v = 0.0f;
			}
			if (v > 1.0f)
			{
				v = 1.0f;
			}
			
			m_MusicVolume = v;
			MusicAudio.volume = m_MusicVolume;
			PlayerPrefs.SetFloat(m_MusicKey, m_MusicVolume);
		}
	}
	
	/// <summary>
	/// Gets the music audio.
	/// </summary>
	/// <value>
	/// The music audio.
	/// </value>
	private static AudioSource MusicAudio
	{
		get 
		{
			if (Instance == null)
			{
				return null;
			}
			
			if (m_MusicPlayer == null)
			{
				m_MusicPlayer = 
						new GameObject("_ManagerMusicPlayer");
				
				m_MusicPlayer.transform.parent = Instance.gameObject.transform;
				m_MusicPlayer.transform.localPosition = Vector3.zero;
				m_MusicPlayer.AddComponent<AudioSource>();
				// A newly created music source starts at the saved music volume.
				m_MusicPlayer.audio.volume = MusicVolume;
				
				DontDestroyOnLoad(m_MusicPlayer);
			}
											
			if (m_MusicPlayer == null)
			{
				return null;
			}
			
			return m_MusicPlayer.audio; 
		}
	}
	#endregion
	#endregion
}
