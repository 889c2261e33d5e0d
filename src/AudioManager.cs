/*
 * Persistent singleton for background music and sound effects. Awake keeps the object across scene
 * loads and calls Init, which reads track name lists from the AudioSetting JSON. Music methods
 * check the session's music switch and loop a randomly chosen track on the shared musicPlayer.
 * Sound effects check the sound switch and play through a temporary AudioSource added for each
 * clip, so several can overlap.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class AudioManager : MonoBehaviour {
  /// <summary>
  /// Values index the "sounds" list in AudioSetting by position. The JSON order must match this
  /// declaration, e.g. Win is 7, so soundNames_[7] must be its file.
  /// </summary>
  public enum SoundType {
    OpenBox,
    CloseBox,
    Build,
    BuildFinish,
    BuildRemove,
    CollectCoin,
    Unlock,
    Win,
    Lose,
    Ring,   // 嗡嗡嗡
    Employ,
    Fire,
    Free,
    PageTranscript,
    PageArena,
    PageBar,
    PageSkill,
    PageTask,
    PageSailor,
    PageEquip,
    PagePrison,
    Drag,
    Drop,
    ShipFail,
    PageTailor,
    Compound, // 合成
    Decompose, // 散射
  };

  private enum MusicType {
    None,
    Main,
    Story,
    Battle,
    Fish,
    Halloween,
  };
  private const string SETTING_PATH = "AudioSetting";

  public AudioSource musicPlayer; 


  private static AudioManager instance_;
  private string[] mixMusicNames_;
  private string[] mainMusicNames_;
  private string[] storyMusicNames_;
  private string[] battleMusicNames_;
  private string[] soundNames_;
  private string[] fishMusicNames_;
  private string[] halloweenNames_;

  private MusicType musicType_ = MusicType.None;
  public AudioManager()
  {
  }

  public void Awake()
  {
    // A second instance only logs an error and then replaces instance_, so the latest Awake wins.
    DontDestroyOnLoad(gameObject);
    if (instance_)
    {
      BJDebug.LogError ("Constructor twice!!!");
    }
    instance_ = this;
    
    Init();
  }

  public static AudioManager GetInstance()
  {
    return instance_;
  }

  public void Init()
  {
    JsonValue json = HTUtility.LoadJsonSetting(SETTING_PATH);

    int i = 0;
    JsonValue mixMusicJson = json.Get("mixMusics");
    mixMusicNames_ = new string[mixMusicJson.GetLength()];
    for (i = 0; i < mixMusicJson.GetLength(); ++ i)
    {
      mixMusicNames_[i] = mixMusicJson.Get(i).GetString();
    }

    JsonValue mainMusicJson = json.Get("mainMusics");
    mainMusicNames_ = new string[mainMusicJson.GetLength()];
    for (i = 0; i < mainMusicJson.GetLength(); ++ i)
    {
      mainMusicNames_[i] = mainMusicJson.Get(i).GetString();
    }

    JsonValue storyMusicJson = json.Get("storyMusics");
    storyMusicNames_ = new string[storyMusicJson.GetLength()];
    for (i = 0; i < storyMusicJson.GetLength(); ++ i)
    {
      storyMusicNames_[i] = storyMusicJson.Get(i).GetString();
    }

    JsonValue battleMusicJson = json.Get("battleMusics");
    battleMusicNames_ = new string[battleMusicJson.GetLength()];
    for (i = 0; i < battleMusicJson.GetLength(); ++ i)
    {
      battleMusicNames_[i] = battleMusicJson.Get(i).GetString();
    }

    JsonValue fishMusicJson = json.Get("fishMusics");
    fishMusicNames_ = new string[fishMusicJson.GetLength()];
    for (i = 0; i < fishMusicJson.GetLength(); ++ i)
    {
      fishMusicNames_[i] = fishMusicJson.Get(i).GetString();
    }

    JsonValue soundJson = json.Get("sounds");
    soundNames_ = new string[soundJson.GetLength()];
    for (i = 0; i < soundJson.GetLength(); ++ i)
    {
      soundNames_[i] = soundJson.Get(i).GetString();
    }

    JsonValue halloweenMusicJson = json.Get("halloweenMusics");
    halloweenNames_ = new string[halloweenMusicJson.GetLength()];
    for (i = 0; i < halloweenMusicJson.GetLength(); ++ i)
    {
      halloweenNames_[i] = halloweenMusicJson.Get(i).GetString();
    }
  }

  /// <summary>
  /// Plays a random mix track as a one-shot sound rather than on musicPlayer, but it is gated by
  /// the music setting, not the sound setting.
  /// </summary>
  public void RandomMixMusic()
  {
	  if (!SessionManager.GetInstance().IsMusicOn())
	  {
	    return;
	  }
    if (mixMusicNames_ == null || mixMusicNames_.Length <= 0)
    {
      return;
    }

    AudioClip currentMusic = ResourceRouter.LoadAudio(mixMusicNames_[Random.Range(0, mixMusicNames_.Length)]);
    if (IsNull())
    {
      AudioSource.PlayClipAtPoint(currentMusic, transform.position);
    }
    else 
    {
      StartCoroutine(PlaySoundImpl(currentMusic));      
    }
  }

  public void PlayMainMusic()
  {
		if (!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
    PlayMusicHandler(MusicType.Main, mainMusicNames_);
  }

  public void PlayStoryMusic()
  {
    if (!SessionManager.GetInstance().IsMusicOn())
    {
      return;
    }
    PlayMusicHandler(MusicType.Story, storyMusicNames_);
  }

  public void PlayBattleMusic()
  {
		if (!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
    PlayMusicHandler(MusicType.Battle, battleMusicNames_);
  }

  public void PlayFishMusic()
  {
    if (!SessionManager.GetInstance().IsMusicOn())
    {
      return;
    }
    PlayMusicHandler(MusicType.Fish, fishMusicNames_);
  }

  /// <summary>
  /// Asking again for the track type already selected does not pick a new track; it only resumes
  /// musicPlayer if it stopped. A new type stops the player, picks one name with Random.Range
  /// (upper bound exclusive), and loops it at volume 0.5.
  /// </summary>
  private void PlayMusicHandler(MusicType musicType, string[] musicNames) {
    if(musicNames == null || musicNames.Length <= 0)
    {
      return;
    }
    
    if(musicType_ == musicType) {
      if(!musicPlayer.isPlaying) {
        musicPlayer.Play();
      }
      return;
    }
    // Records the new type before the clip is loaded, so a later request of the same type takes
    // the resume path.
    musicType_ = musicType;	
    StopMusic();
    musicPlayer.clip = ResourceRouter.LoadAudio(musicNames[Random.Range(0, musicNames.Length)]);
    musicPlayer.volume = 0.5f;
    musicPlayer.loop = true;
    musicPlayer.Play();
	}   
  
  /// <summary>
  /// Always restarts with a new random track at full volume, even if Halloween music is already
  /// playing; it also sets musicType_, so a later PlayMainMusic switches back.
  /// </summary>
  public void PlayHalloweenMusic()
  {
    if (!SessionManager.GetInstance().IsMusicOn())
    {
      return;
    }
    StopMusic();
    musicType_ = MusicType.Halloween;
    AudioClip currentMusic = ResourceRouter.LoadAudio(halloweenNames_[Random.Range(0, halloweenNames_.Length)]);

    musicPlayer.volume = 1.0f;
    musicPlayer.loop = true;
    musicPlayer.clip = currentMusic;
    musicPlayer.Play();
  }

  public void StopMusic()
  {
    if (musicPlayer.isPlaying) {
      musicPlayer.Stop();
    }
  }

	public void PlayMusic()
	{
		if (!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
		musicPlayer.volume = 0.5f;
		musicPlayer.Play();
	}

	public void PauseMusic()
  {
		if (!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
		musicPlayer.Pause();
	}

	public AudioClip PlaySound(SoundType soundType)
  {
		if (!SessionManager.GetInstance().IsSoundOn())
		{
			return null;
		}
    if (soundNames_ == null || soundNames_.Length <= 0)
    {
      return null;
    }

    AudioClip sound;

    // Win and Lose clips load through LoadWarAudio; every other sound loads through LoadAudio.
    if (soundType == SoundType.Win || soundType == SoundType.Lose) 
      sound = ResourceRouter.LoadWarAudio(soundNames_[(int)soundType]);
    else
      sound = ResourceRouter.LoadAudio(soundNames_[(int)soundType]);

    // If this component or its GameObject is already destroyed, no coroutine can run here, so the
    // clip plays through a temporary source at the last position.
    if (IsNull())
    {
      AudioSource.PlayClipAtPoint(sound, transform.position);
    }
    else
    {
      StartCoroutine(PlaySoundImpl(sound));
   }
    return sound;
  }
  
   
  // exp: audioManager.PlaySound(currentMusic) 
  // use for sometime, directly play the currentMusic object
	public AudioClip PlaySound(AudioClip currentMusic)
  {
		if (!SessionManager.GetInstance().IsSoundOn())
		{
			return null;
		}
    if (soundNames_ == null && soundNames_.Length <= 0)
    {
      return null;
    }
    if (IsNull())
    {
      AudioSource.PlayClipAtPoint(currentMusic, transform.position);
    }
    else
    {
      StartCoroutine(PlaySoundImpl(currentMusic));
    }
    return currentMusic;
  }
  
  
	/// <summary>
	/// Each call adds its own AudioSource at volume 0.5, waits the clip length in scaled time, then
	/// removes that source. A null clip returns at once.
	/// </summary>
	public IEnumerator PlaySoundImpl(AudioClip sound)
  {
    if (sound == null) 
    {
      yield break;
    }
    AudioSource audioSource = gameObject.AddComponent<AudioSource>();
    audioSource.volume = 0.5f;
    audioSource.clip = sound;
    audioSource.Play();
    yield return new WaitForSeconds(audioSource.clip.length);
    DestroyImmediate(audioSource);
  }

  /// <summary>
  /// Relies on Unity's overloaded equality, under which a destroyed object compares equal to null.
  /// </summary>
  protected bool IsNull()
  {
    return this == null || gameObject == null;
  }



}
