/*
 * Finds audio clips by name across fixed subfolders of Resources "Sound" and caches each clip it
 * finds in a static map that SoundSE also reads. It also keeps two persistent players, each
 * located by its GameObject name and created on first use: a looping music object and a one-shot
 * global sound object. Clear empties the clip cache without touching either player.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

class PlaySound : MonoBehaviour
{
    public AudioSource audioSource;

    private static Dictionary<string, AudioClip> m_mapSounds = new Dictionary<string, AudioClip>();

    public static void EnableSound(bool bEnable)
    {
    }

    /// <summary>
    /// This is the search order for GetAudioClip. If two folders hold a clip with the same name,
    /// the earlier folder wins.
    /// </summary>
    static string[] m_sFolderNames = new string[] {"effect", "impact", "music", "surface", "swoosh", "voice","ui"};
    public static void EnableMusic( bool bEnable )
    {
    }

    public static AudioClip GetAudioClip(string sName)
    {
        if (m_mapSounds.ContainsKey(sName))
        {
            return m_mapSounds[sName];
        }

        // Tries "Sound/effect/<name>", then "Sound/impact/<name>", and so on. The first hit is
        // cached under the bare name, so later lookups skip the search. A miss is not cached, so
        // the next call repeats all seven loads.
        foreach (string name in m_sFolderNames)
        {
            AudioClip objTemp = (AudioClip)Resources.Load("Sound/" + name + "/" + sName, typeof(AudioClip));
            if (objTemp != null)
            {
                m_mapSounds.Add(sName, objTemp);
                return objTemp;
            }
        }
        return null;
    }

    public static void Clear()
    {
        m_mapSounds.Clear();
    }

    void Awake()
    {
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void InitData()
    {
    }

    public void Play(string name)
    {
    }

    public static void PlayMusic(string name)
    {
    }
   public static void PlayTitleMusic()
    {
        PlayMusic("TitleMusic_01a");
    }
    private static PlaySound _GetMusicPlayer()
    {
        // The object is found by its exact name. DontDestroyOnLoad keeps it alive across scene
        // changes, so this lookup goes on finding it.
        GameObject obj = GameObject.Find("MusicObj");
        if (obj == null)
        {
            obj = new GameObject("MusicObj");
            PlaySound sound = obj.AddComponent<PlaySound>();
            sound.audioSource = (AudioSource)obj.AddComponent<AudioSource>();
            sound.audioSource.playOnAwake = false;
            sound.audioSource.loop = true;
            sound.audioSource.volume = 0.6f;
            GameObject.DontDestroyOnLoad(obj);
        }
        return obj.GetComponent<PlaySound>();
    }

    public static void PlayGlobalSound(string name)
    {
        AudioClip clip = GetAudioClip(name);
        if (clip != null)
        {
            // Overwrites the shared source's clip, so a second call cuts off any global sound
            // still playing. A name with no clip leaves the current sound untouched.
            _GetGlobalSoundPlayer().audioSource.clip = clip;
            _GetGlobalSoundPlayer().audioSource.Play();
        }
    }


    private static PlaySound _GetGlobalSoundPlayer()
    {
        GameObject obj = GameObject.Find("GlobalSoundObj");
        if (obj == null)
        {
            obj = new GameObject("GlobalSoundObj");
            PlaySound sound = obj.AddComponent<PlaySound>();
            sound.audioSource = (AudioSource)obj.AddComponent<AudioSource>();
            sound.audioSource.playOnAwake = false;
            // This source does not loop and plays at full volume, unlike the music player's
            // looping source at 0.6.
            sound.audioSource.loop = false;
            sound.audioSource.volume = 1.0f;
            GameObject.DontDestroyOnLoad(obj);
        }
        return obj.GetComponent<PlaySound>();
    }

    private static string m_sCurrentMusic;
};
