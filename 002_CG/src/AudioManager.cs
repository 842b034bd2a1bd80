/*
 * Plays one looping music track and a pool of up to 15 sound effects, all as AudioSource
 * components added to this GameObject. Awake builds the music source, the effect pool and a table
 * of effect clips keyed by name. The play methods depend on those being in place. Music clips are
 * loaded by name on demand, but effect clips must already be in the table. One shared volume sets
 * the music source's volume. At zero it also makes both PlaySound methods refuse to start
 * anything, although the effect sources never have their own volume set here.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    #region 音频资源匹配的相关资料

    /// <summary>
    /// Size of the effect pool; InitAudioSource adds exactly this many AudioSource components.
    /// </summary>
    private const byte MaxSound = 15;
    private const string ResMusicPath    = "02.Music";
    private const string ResSoundPath    = "03.Sounds";

    #endregion


    private AudioSource         FMusic;
    private float               FVolume = 1.0f;
    /// <summary>
    /// Slots are handed out by GetEmptyAudioSource, and the returned index is the handle that
    /// StopSound takes.
    /// </summary>
    private AudioSource[]       FSound = new AudioSource[MaxSound];
    /// <summary>
    /// Keyed by clip name, so two effect clips with the same name make Dictionary.Add throw during
    /// InitAllSoundLib.
    /// </summary>
    private Dictionary<string, AudioClip>
                                FSoundLib = new Dictionary<string, AudioClip>();

    #region Unity Default Function
    void Awake()
    {
        InitMainMusic();
        InitAudioSource();
        InitAllSoundLib();
    }
    #endregion

    #region Public
    /// <summary>
    /// Sounds already playing keep going; only new ones are refused by the zero-volume check in
    /// PlaySound and PlaySoundOneShot.
    /// </summary>
    public void Mute()
    {
        SetVolume(0.0f);
        StopMusic();
    }

    /// <summary>
    /// The music restarts from the beginning, because Mute used Stop rather than Pause.
    /// </summary>
    public void UnMute()
    {
        SetVolume(1.0f);
        if (FMusic && !FMusic.isPlaying) {PlayMusic();}
    }

    public void SetVolume(float pVolume)
    {
        FVolume = pVolume;
        SetMusicVolume();
    }

    public void PlayMusic()
    {
        if (!FMusic) {return;}
        if (!FMusic.clip) {return;}
        FMusic.volume = FVolume;
        FMusic.Play();
    }

    public void SetMusicVolume()
    {
        if (!FMusic) {return;}
        if (!FMusic.clip) {return;}
        FMusic.volume = FVolume;
    }

    public void StopMusic()
    {
        if (!FMusic) {return;}
        if (!FMusic.clip) {return;}
        FMusic.Stop();
    }

    public void PauseMusic()
    {
        if (!FMusic) {return;}
        if (!FMusic.clip) {return;}
        FMusic.Pause();
    }

    public int PlaySound(string soundName)
    {
        if (soundName.Length == 0)   {return -1;}
        if (FVolume == 0.0f)         {return -1;}
        AudioClip clip = FindSound(soundName);
        if (!clip)                   {return -1;}
        int idx = GetEmptyAudioSource();
        // When all 15 sources are busy the sound is dropped and -1 is returned.
        if (idx < 0)                 {return -1;}

        FSound[idx].clip         = clip;
        // A looped sound holds its slot until StopSound or StopAllSound, since GetEmptyAudioSource
        // treats a playing slot as busy.
        if (!FSound[idx].loop)       {FSound[idx].loop = true;}
        FSound[idx].Play();

        return idx;
    }

    public int PlaySoundOneShot(string soundName)
    {
        if (soundName.Length == 0)   {return -1;}
        if (FVolume == 0.0f)         {return -1;}
        AudioClip clip = FindSound(soundName);
        if (!clip)                   {return -1;}
        int idx = GetEmptyAudioSource();
        if (idx < 0)                 {return -1;}

        FSound[idx].clip         = clip;
        // Clearing loop matters here, because a slot last used by PlaySound still has loop set.
        if (FSound[idx].loop)        {FSound[idx].loop = false;}
        FSound[idx].Play();

        return idx;
    }

    public void StopSound(int aIdx)
    {
        if (aIdx < 0 || aIdx >= FSound.Length)          {return;}
        if (!FSound[aIdx])                              {return;}
        if (!FSound[aIdx].clip)                         {return;}
        if (!FSound[aIdx].isPlaying)                    {return;}
          FSound[aIdx].Stop();
    }

    public void StopAllSound()
    {
        for (int i=0; i<FSound.Length; i++) {
            if (FSound[i].clip                &&
                FSound[i].isPlaying)                    {FSound[i].Stop();}
        }
    }

    public void InitMainMusic()
    {
        if (FMusic)     {return;}
        FMusic = gameObject.AddComponent<AudioSource>();
        FMusic.playOnAwake = false;
        FMusic.loop        = true;
    }

    public bool SetMainMusic(string musicName)
    {
        if (!FMusic) {InitMainMusic();}

        // Returns false without reloading when a clip of that name is already assigned. A failed
        // load leaves the music clip null and also returns false.
        if (FMusic.clip && FMusic.clip.name == musicName) {return false;}
        FMusic.clip = (Resources.Load(ResMusicPath + "/" + musicName, typeof(AudioClip)) as AudioClip);

        if (!FMusic.clip) {return false;}
        return true;
    }

    public void DelMainMusic()
    {
        if (!FMusic) {return;}
        FMusic.clip = null;
    }

    public void InitAudioSource()
    {
        for (int i=0; i<MaxSound; i++) {
            FSound[i] = gameObject.AddComponent<AudioSource>();
            FSound[i].playOnAwake = false;
            FSound[i].loop        = false;
        }
    }

    /// <summary>
    /// A slot is free when it has no clip or its clip has stopped playing; the first free index
    /// wins, so low slots are reused first.
    /// </summary>
    int GetEmptyAudioSource()
    {
        for (int i=0; i<FSound.Length; i++) {
            if (!FSound[i])                             {continue;}

            if (!FSound[i].clip || 
                 FSound[i].clip                                 &&
             !FSound[i].isPlaying)                      {return i;}
        }
        return -1;
    }

    public void InitAllSoundLib()
    {
        ClearSoundLib();

        // Rebuilds the table from every AudioClip found under the sounds folder in Resources.
        Object[] tObj = Resources.LoadAll(ResSoundPath, typeof(AudioClip));
        Debug.Log("Sound Number: " + tObj.Length);

        if (tObj.Length <= 0)       {return;}

        for (int i=0; i<tObj.Length; i++) {
            FSoundLib.Add(tObj[i].name, (AudioClip)tObj[i]);
        }
    }

    public void ClearSoundLib()
    {
        if (FSoundLib.Count == 0)   {return;}
        FSoundLib.Clear();
    }

    public void ListSound()
    {
        if (FSoundLib.Count == 0)   {return;}
        foreach (AudioClip aClip in FSoundLib.Values) {
            Debug.Log(aClip.name);
        }
    }

    /// <summary>
    /// An unknown name gives null rather than an exception, and both play methods turn that into
    /// -1.
    /// </summary>
    public AudioClip FindSound(string aName)
    {
        if (FSoundLib.Count == 0)   {return null;}
        if (!FSoundLib.ContainsKey(aName)) {return null;}
        return FSoundLib[aName];
    }

    #endregion
}
