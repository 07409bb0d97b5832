/*
 * Keeps a SoundManager singleton that plays background music through an AudioSource found in its
 * children, plus an on/off flag for effect sounds. Both settings are saved in PlayerPrefs under
 * "BgSound" and "EfSound", with -1 meaning off. Start reads them and starts the music. Effects are
 * loaded by name from Resources/Sound and played through NGUITools. The Open and Close methods
 * change and save a setting, and do nothing while no AudioSource has been found.
 */
using UnityEngine;

/// <summary>
/// 声音管理器
/// </summary>
public class SoundManager : MonoBehaviour {
    private static SoundManager _instance;
    /// <summary>
    /// 声音控制器
    /// </summary>
    private AudioSource SoundContraller;
    /// <summary>
    /// 背景音乐
    /// </summary>
    public AudioClip bgMusic;
    /// <summary>
    /// 1 means on and -1 means off. PlayerPrefs returns 0 for a missing key, so Start keeps 1 in
    /// that case.
    /// </summary>
    private int EfSound = 1;

    public static SoundManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            // Only the first instance is kept as the singleton.
            _instance = this;
        }

        if (this.GetComponentInChildren<AudioSource>() == null)
        {
            Debug.Log("未找到声音控制器");
        }
    }
    void Start()
    {
        Log.Debug("Sound Manager Start");
        if (PlayerPrefs.GetInt("EfSound") != 0)
        {
            EfSound = PlayerPrefs.GetInt("EfSound");
        }
        SoundContraller = this.GetComponentInChildren<AudioSource>();
        // The volume is 0 only for a stored -1. A missing key (0) or 1 gives full volume.
        SoundContraller.volume = PlayerPrefs.GetInt("BgSound") == -1 ? 0 : 1;
        SoundContraller.Play();
    }

    /// <summary>
    /// 改变背景音乐
    /// </summary>
    /// <param name="Music"></param>
    public void ChangeBgMusic(AudioClip Music)
    {
        if (SoundContraller == null)
        {
            Debug.Log("未找到声音控制器");
            return;
        }

        if (Music != null)
        {
            SoundContraller.Stop();
            SoundContraller.clip = Music;
            SoundContraller.Play();
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="sound"></param>
    private void PlayEfSound(AudioClip sound)
    {
        if (sound != null)
        {
            NGUITools.PlaySound(sound);
        }
    }

    public void PlayEfSound(string sound)
    {
        // Only an exact 1 plays. After CloseEfSound the value is -1.
        if (EfSound == 1)
        {
            // Resources.Load returns null for a missing clip, and the overload it calls then plays
            // nothing.
            AudioClip effectClip = Resources.Load("Sound/" + sound, typeof(AudioClip)) as AudioClip;
            PlayEfSound(effectClip);
        }
    }

    public void OpenBgSound()
    {
        if (SoundContraller == null)
        {
            Debug.Log("未找到声音控制器");
            return;
        }
        SoundContraller.volume = 1f;
        PlayerPrefs.SetInt("BgSound", 1);
    }
    public void CloaseBgSound()
    {
        if (SoundContraller == null)
        {
            Debug.Log("未找到声音控制器");
            return;
        }
        SoundContraller.volume = 0f;
        PlayerPrefs.SetInt("BgSound", -1);
    }

    public void OpenEfSound() {
        if (SoundContraller == null)
        {
            Debug.Log("未找到声音控制器");
            return;
        }
        EfSound = 1;
        PlayerPrefs.SetInt("EfSound", 1);
    }
    public void CloseEfSound()
    {
        if (SoundContraller == null)
        {
            Debug.Log("未找到声音控制器");
            return;
        }
        EfSound = -1;
        PlayerPrefs.SetInt("EfSound", -1);
    }
}
