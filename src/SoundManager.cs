/*
 * Holds one audio manager that plays looping background music through a single AudioSource, and
 * one-shot effects either on a caller's source or on a growing pool of SfxSource entries. Instance
 * finds or creates the singleton, Create sets up the music source and restores volume and mute
 * settings from PlayerPrefs, and Load builds the list of named Sound clips that the name-based
 * PlaySfx overloads search. Effect volume and mute live in fields and are copied onto a source
 * just before each one-shot, while mute flags are also saved to PlayerPrefs. Destroy tears down
 * the clips and the singleton so a later Instance call starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public enum eBGM
	{
		Intro,
		Lobby,
		Game_1,
	};

	/// <summary>
	/// Cached singleton; null until Instance first runs, and null again after Destroy.
	/// </summary>
	static SoundManager m_instance = null;

	[SerializeField] AudioSource m_audioSource;
	[SerializeField] List<Sound> m_soundList = new List<Sound>();

    /// <summary>
    /// Pool used by GetPoolSfx; entries are never removed, so it grows to the largest number of
    /// effects that overlapped at once.
    /// </summary>
    List<SfxSource> m_sfxSource = new List<SfxSource>();

	/// <summary>
	/// Both volumes start at 0.5 and are overwritten by Create with saved values or AppDef
	/// defaults.
	/// </summary>
	float m_bgmVolume = 0.5f;					public float BgmVolume { get { return m_bgmVolume; } }
	float m_sfxVolume = 0.5f;

	bool m_bgmMute;
	bool m_sfxMute;

	public void SetBgmVolume(float volume)
	{
		m_bgmVolume = volume;	

		if(m_audioSource != null)
		{			
			m_audioSource.volume = volume;
		}
	}

	public void SetSfxVolume(float volume)
	{
		m_sfxVolume = volume;

		// Also sets NGUITools.soundVolume, so NGUI's own UI sounds follow the same level.
		NGUITools.soundVolume = volume;
	}

	/// <summary>
	/// Reads the saved flag rather than a field: 1 when muted, and 0 otherwise, including when
	/// nothing has been saved yet.
	/// </summary>
	public int IsBgmMute()
	{				
		return PlayerPrefs.GetInt("BgmMute", 0);
	}

	public void SetBgmMute(bool value)
	{
		if(m_audioSource != null)
		{
			m_audioSource.mute = value;
		}

		// Saved as 1 or 0 so that Create can restore the state on the next run.
		if(value == true)
		{
			PlayerPrefs.SetInt("BgmMute", 1);
		}
		else
		{
			PlayerPrefs.SetInt("BgmMute", 0);			
		}
	}
	
	public int IsSfxMute()
	{
		return PlayerPrefs.GetInt("SfxMute", 0);
	}

	public void SetSfxMute(bool value)
	{
		// PlaySfx copies this field onto each source; the saved value is only read back by Create.
		m_sfxMute = value;

		if(value == true)
		{
			PlayerPrefs.SetInt("SfxMute", 1);
		}
		else
		{
			PlayerPrefs.SetInt("SfxMute", 0);			
		}
	}

	public static SoundManager Instance()
	{	
		// Lookup order is the cached field, then any SoundManager already in the scene, then a new
		// GameObject; only the newly created one is marked to survive scene loads.
		if(m_instance == null)
		{		
			m_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;			
			if(m_instance == null)
			{
				GameObject go = new GameObject("SoundManager");				
				m_instance = go.AddComponent<SoundManager>();
				DontDestroyOnLoad(go);
			}
		}																				
		return m_instance;		
	}

	public void Destroy()
	{
		// Destroys each remaining Sound immediately and skips entries that are already gone.
		// Clearing m_instance afterwards lets the next Instance call find or build a fresh
		// manager.
		foreach(var sound in m_soundList)
		{			
			if(!sound)
			{
				continue;
			}

			DestroyImmediate(sound);
		}

		m_soundList.Clear();

		if (m_instance)
        {
            DestroyImmediate(m_instance.gameObject);
            m_instance = null;
        }
	}

    /// <summary>
    /// Must run before any music plays, because both PlayBgm overloads return silently while
    /// m_audioSource is null. It reuses an AudioSource already on this object before adding a new
    /// one.
    /// </summary>
    public bool Create()
    {				
		if(m_audioSource == null)
		{
			m_audioSource = GetComponent<AudioSource>();
			if(m_audioSource == null)
			{
				m_audioSource = gameObject.AddComponent<AudioSource>();
			}
		}		
		
		SetBgmVolume(PlayerPrefs.GetFloat("BgmVolume", AppDef.BGM_VOLUME));
		SetSfxVolume(PlayerPrefs.GetFloat("SfxVolume", AppDef.SFX_VOLUME));
		
		// Routing the saved flags through the setters applies mute to the music source and writes
		// the same values back to PlayerPrefs.
		if(PlayerPrefs.GetInt("BgmMute", 0) == 1)
		{
			SetBgmMute(true);
		}
		else
		{
			SetBgmMute(false);	
		}
		
		if(PlayerPrefs.GetInt("SfxMute", 0) == 1)
		{
			SetSfxMute(true);			
		}
		else
		{
			SetSfxMute(false);
		}	
        return true;
    }

	/// <summary>
	/// Rebuilds the effect list from the sound table. Entries of any other type are skipped, so
	/// music is never preloaded here and PlayBgm fetches it on each call.
	/// </summary>
	public void Load() 
	{			
		m_soundList.Clear();

		List<TableSound.Param> list = TableMgr.Instance().m_tableSound.m_list;
		foreach(var dataSound in list)
		{
			if(dataSound.Type == eSoundType.Sfx)
			{
				LoadSfxSound(dataSound);	
			}
		}
    }
		
	/// <summary>
	/// Each effect becomes a child GameObject named after its table entry and holding a Sound. The
	/// clip may be null if the bundle load fails; the two-argument PlaySfx then plays nothing for
	/// that name.
	/// </summary>
	void LoadSfxSound(TableSound.Param dataSound)
	{
		AudioClip audioClip = AssetBundleManager.Instance().Load(dataSound.Path + dataSound.File, typeof(AudioClip)) as AudioClip;
		GameObject go = new GameObject();
		if(go)
		{
			go.transform.parent = this.gameObject.transform;
			go.name = dataSound.Name;
			
			Sound sound = go.AddComponent<Sound>();
			sound.m_name = dataSound.Name;
			sound.m_audioClip = audioClip;				
		
			m_soundList.Add(sound);
		}
	}

	/// <summary>
	/// The asset path is the table's Path followed by its File, and assetBundle chooses the bundle
	/// loader over Resources. An unknown name returns without touching the current track.
	/// </summary>
	public void PlayBgm(string soundName, bool assetBundle = true)
	{
		TableSound.Param dataSound = TableMgr.Instance().m_tableSound.FindSound(soundName);
		if(dataSound == null)
		{
			return;
		}
		
		if(assetBundle)
		{	
			AudioClip audioClip = AssetBundleManager.Instance().Load(dataSound.Path + dataSound.File, typeof(AudioClip)) as AudioClip;			
			PlayBgm(audioClip);
		}
		else
		{
			AudioClip audioClip = Resources.Load(dataSound.Path + dataSound.File, typeof(AudioClip)) as AudioClip;
			PlayBgm(audioClip);
		}		
	}

	/// <summary>
	/// Always restarts playback from the beginning and copies only the clip from the given source;
	/// looping is forced on and the volume is set to m_bgmVolume.
	/// </summary>
	public void PlayBgm(AudioSource audioSouce)
    {
		if(audioSouce == null)
		{
			return;
		}

		if(m_audioSource == null)
		{
			return;
		}

		m_audioSource.Stop();
		m_audioSource.clip = audioSouce.clip;
		m_audioSource.loop = true;	
		m_audioSource.volume = m_bgmVolume;	
		m_audioSource.Play();  
    }

	public void PlayBgm(AudioClip audioClip)
    {
		if(audioClip == null)
		{
			return;
		}

		if(m_audioSource == null)
		{
			return;
		}

		// Asking for the clip that is already assigned does nothing, so repeated calls for the
		// same track do not restart it.
		if(m_audioSource.clip != audioClip)
		{
			m_audioSource.Stop();
			m_audioSource.clip = audioClip;
			m_audioSource.loop = true;	
			m_audioSource.volume = m_bgmVolume;	
			m_audioSource.Play();  
		}
    }

	public void PlaySfx(AudioSource audioSource, AudioClip audioClip)
    {
		if(audioSource == null || audioClip == null)
		{
			return;
		}

		// Volume and mute are written only when they differ, so a caller-owned source matches the
		// current effect settings before the one-shot.
		if(audioSource.volume != m_sfxVolume)
		{
			audioSource.volume = m_sfxVolume;
		}

		if(audioSource.mute != m_sfxMute)
		{	
			audioSource.mute = m_sfxMute;
		}			

		audioSource.PlayOneShot(audioClip);
    }    
	
	public void PlaySfx(AudioSource audioSource, string name)
    {
		if(audioSource == null)
		{
			return;
		}
		
		if(string.IsNullOrEmpty(name))
		{
			return;
		}
    
		// Linear search by exact name. Only the first match is used, and the loop stops there even
		// when that match has a null clip.
		foreach(var sound in m_soundList)
		{        
			if(!sound)
			{
				continue;
			}

			if(!sound.m_name.Equals(name)) 
			{	
				continue;
			}

			if(sound.m_audioClip != null)
			{
				if(audioSource.volume != m_sfxVolume)
				{
					audioSource.volume = m_sfxVolume;
				}
						
				if(audioSource.mute != m_sfxMute)
				{	
					audioSource.mute = m_sfxMute;
				}			
								
				audioSource.PlayOneShot (sound.m_audioClip);
			}
			break;
		}
    }

    public void PlaySfx(string name)
    {							   
        // A free pooled source is fetched before the name lookup, so an unknown name can still add
        // an entry to the pool.
        SfxSource sfxSource = GetPoolSfx();
        Sound sound = FindSfxSound(name);
        if (sound == null)
        {
            return;
        }        
        
        if (sfxSource.m_audioSource.volume != m_sfxVolume)
        {
            sfxSource.m_audioSource.volume = m_sfxVolume;
        }

        if (sfxSource.m_audioSource.mute != m_sfxMute)
        {
            sfxSource.m_audioSource.mute = m_sfxMute;
        }
		
        sfxSource.m_audioSource.PlayOneShot(sound.m_audioClip);
    }

    Sound FindSfxSound(string name)
    {
        foreach (var sound in m_soundList)
        {
            if (!sound)
            {
                continue;
            }

            if (sound.m_name == name)
            {
                return sound;
            }
        }
        return null;
    }

    /// <summary>
    /// A pooled entry counts as free once its AudioSource is not playing; when every entry is busy,
    /// a new one is appended. Its AudioSource is added to this manager's GameObject, while the
    /// SfxSource sits on a child named Sfx.
    /// </summary>
    SfxSource GetPoolSfx()
	{
        for (int i = 0; i < m_sfxSource.Count; ++i)
		{
            SfxSource source = m_sfxSource[i];
            if (source.m_audioSource.isPlaying == false)
			{
                return source;
			}
		}		
        GameObject go = new GameObject("Sfx");        
        SfxSource newSource = go.AddComponent<SfxSource>();
        go.transform.parent = transform;
        newSource.m_audioSource = gameObject.AddComponent<AudioSource>();
        newSource.m_audioSource.playOnAwake = false;        
        newSource.m_audioSource.volume = AppDef.SFX_VOLUME;
        newSource.m_audioSource.loop = false;
        newSource.m_audioSource.minDistance = 0f;
        newSource.m_audioSource.maxDistance = 10f;
        m_sfxSource.Add(newSource);
        return newSource;
	}
}
