using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utils;
using UnityEngine.Audio;

/// <summary>
/// Used for playing music and sound fx. Is a singleton.
/// </summary>
public class AudioManager : SingletonBase<AudioManager>
{
    public Dictionary<string, AudioClip> audioEntries;          //reference to all audio clips by their file name
    public AudioSource ambient;                                 //reference to ambient audio source
    public AudioSource fx;                                      //reference to fx audio source
    public AudioMixer audioMixer;                               //reference to AudioMixer
    public string basicMusicFile = string.Empty;                //name of the main menu music file
    public string menuMusicFile = string.Empty;                 //name of the main menu music file

    private string _currentMusicFile = string.Empty;
    private bool musicMuted;                                    //is the music muted?
    private bool fxMuted;                                       //is the sound fx muted?
    private Transform _transform;                               //CACHED: transform
    private DynamicGameObjectPool _audioSourcePool;             //pooled audiosources
    /// <summary>
    /// Never assigned, so unmuting FX sets fxVol to 0 dB.
    /// </summary>
    private float sfxVolume;                                    //original sfx volume
    /// <summary>
    /// Mixer level in decibels that the engine returns to on unmute; -80 is the muted level.
    /// </summary>
    private float carEngineVolume = -3; //original car engine volume
    #region Basic MonoBehaviour functions


    /// <summary>
    /// Order matters: CreateAudioEntries loads the mixer, which InitAudioSources and
    /// InitAudioSourcePool then route their outputs through.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        _transform = transform;
        CreateAudioEntries();                                   //create audio entry dictionary
        InitAudioSources();                                     //get a reference to requisite audio sources
        InitAudioSourcePool();                                  //create the audio source pool
    }

    private void Start()
    {
        //check saved settings
        if (PlayerPrefs.GetInt("MusicEnabled", 1) == 1)
        {
            UnMuteMusic();
        }
        else
        {
            MuteMusic();
        }

        if (PlayerPrefs.GetInt("SoundFXEnabled", 1) == 1)
        {
            UnMuteFX();
        }
        else
        {
            MuteFX();
        }

        float vol;
        // Reads back the music level after applying the saved mute state, so the log shows -80
        // when muted and 0 when not.
        audioMixer.GetFloat("ambientVol", out vol);
        Debug.Log("Music file: " + _currentMusicFile + " Music vol: " + vol);
    }

    #endregion

    #region API

    /// <summary>
    /// Changes the current music track
    /// </summary>
    /// <param name="songName">Selects the track by music file name without file type</param>
    public void ChangeMusic(string songName)
    {
        // Asking for the track already playing does nothing, so it does not restart from the
        // start.
        if (songName.Equals(_currentMusicFile))
        {
            return;
        }

        // An unknown name logs an error and leaves the current track playing.
        AudioClip clip = GetAudioClip(songName);
        if (clip != null)
        {
            if (ambient.isPlaying)
            {
                ambient.Stop();
            }
            // audioEntries holds the same clip as clip, because GetAudioClip returned it only
            // after finding the key.
            ambient.clip = audioEntries[songName];
            ambient.Play();
            _currentMusicFile = songName;
        }
    }

    /// <summary>
    /// Plays audio on FX audio source (normally once)
    /// </summary>
    /// <param name="audioID">Name of the audio clip file used (without file type)</param>
    /// <param name="playInMenu">If set to <c>true</c> plays in Menu (what otherwise would be called demo mode). Default = false.</param>
    public void FXPlayOneShot(string audioID, bool playInMenu = false)
    {
        // In demo mode an effect plays only when playInMenu is true.
        if (!playInMenu && SingletonBase<MatchSettings>.Instance.demoMode)
        {
            return;
        }

        if (audioEntries.ContainsKey(audioID))
        {
            fx.PlayOneShot(audioEntries[audioID]);
        }
        else
        {
            Debug.LogError("ERROR!!! soundfile with a name: " + audioID + " doesn't exist in audioentries!");
        }
    }

    /// <summary>
    /// Plays audio on FX audio source (normally once), with extended controls
    /// </summary>
    /// <param name="audioID">Name of the audio clip file used (without file type)</param>
    /// <param name="volume">Volume scale - 0 ... 1 range</param>
    /// <param name="pitch">Pitch - bigger range, play with number to see how it goes</param>
    /// <param name="pan">Pan - -1 is left, 1 is right</param>
    /// <param name="playInMenu">If set to <c>true</c> plays in Menu (what otherwise would be called demo mode). Default = false.</param>
    public void FXPlayOneShot(string audioID, float volume, float pitch = 1f,
        float pan = 0f, bool playInMenu = false)
    {
        if (!playInMenu && SingletonBase<MatchSettings>.Instance.demoMode)
        {
            return;
        }

        if (audioEntries.ContainsKey(audioID))
        {
            // Each sound gets its own pooled source, so volume, pitch and pan don't touch the
            // shared fx source.
            GameObject audioObj = _audioSourcePool.AcquireObject();
            AudioSource audioSource = audioObj.GetComponent<AudioSource>();
            AudioClip clip = audioEntries[audioID];

            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.pitch = pitch;
            audioSource.panStereo = pan;
            audioSource.Play();

            // The source is switched off after the clip's length in real seconds. A pitch other
            // than 1 changes how long it really plays, so it may cut off or linger.
            StartCoroutine(ReturnAudioSourceToPool(audioObj, clip.length));
        }
        else
        {
            Debug.LogError("ERROR!!! soundfile with a name: " + audioID + " doesn't exist in audioentries!");
        }
    }

    public void PlayRandomFXOneShot(params string[] fxSoundFileNames)
    {
        // Rounding a float range puts half as much weight on the first and last names; for 3
        // names, index 1 gets 50% and 0 and 2 get 25% each. An empty array throws.
        int randIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, fxSoundFileNames.Length - 1f));
        FXPlayOneShot(fxSoundFileNames[randIndex]);
    }

    public void PlayRandomFXOneShot(string[] fxSoundFileNames, float volume,
        float pitch = 1f, float pan = 0f)
    {
        int randIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, fxSoundFileNames.Length - 1f));
        FXPlayOneShot(fxSoundFileNames[randIndex], volume, pitch, pan);
    }

    public void PlayRandomFXOneShot(string[] fxSoundFileNames, bool playInMenu)
    {
        int randIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, fxSoundFileNames.Length - 1f));
        FXPlayOneShot(fxSoundFileNames[randIndex], playInMenu);
    }

    public void PlayRandomFXOneShot(string[] fxSoundFileNames, float volume,
        float pitch, float pan, bool playInMenu)
    {
        int randIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, fxSoundFileNames.Length - 1f));
        FXPlayOneShot(fxSoundFileNames[randIndex], volume, pitch, pan, playInMenu);
    }

    /// <summary>
    /// Gets the audio clip from resources
    /// </summary>
    /// <returns>The audio clip.</returns>
    /// <param name="audioClipName">Audio clip name without filetype</param>
    public AudioClip GetAudioClip(string audioClipName)
    {
        if (audioEntries.ContainsKey(audioClipName))
        {
            return audioEntries[audioClipName];
        }
        else
        {
            Debug.LogError("ERROR!!! Requested audio clip doesn't exist in audio resources!");
            return null;
        }

    }

    public void MuteFX()
    {
        // -80 dB is the mixer's silent level; the car engine group is muted along with the
        // effects.
        audioMixer.SetFloat("fxVol", -80);
        audioMixer.SetFloat("carEngineVol", -80);
        fxMuted = true;
        Debug.Log("Mute FX");
    }

    public void UnMuteFX()
    {
        audioMixer.SetFloat("fxVol", sfxVolume);
        audioMixer.SetFloat("carEngineVol", carEngineVolume);
        fxMuted = false;
        Debug.Log("Unmute FX");
    }

    public void MuteMusic()
    {
        audioMixer.SetFloat("ambientVol", -80);
        musicMuted = true;
        Debug.Log("Mute Music");
    }

    public void UnMuteMusic()
    {
        // Music unmutes to 0 dB, whatever level it had before it was muted.
        audioMixer.SetFloat("ambientVol", 0);   //should be 0 in generic usage 
        musicMuted = false;
        Debug.Log("Unmute Music");
    }

    public void SetEffectFloat(string floatParam, float value)
    {
        // While muted, changes to ambientVol or fxVol are ignored so the mute is not undone;
        // carEngineVol has no such check.
        if (musicMuted && floatParam.Equals("ambientVol"))
        {
            //do not overwrite the music state
            return;
        }

        if (fxMuted && floatParam.Equals("fxVol"))
        {
            //do not overwrite the fx state
            return;
        }

        audioMixer.SetFloat(floatParam, value);
    }
    #endregion

    #region Audio Source Pool Functionality

    private void InitAudioSourcePool()
    {
        // This object is only the template the pool copies; it is kept across scene loads so the
        // pool can still copy it later.
        GameObject audioSourcePrefab = new GameObject("Pooled Audiosource");
        DontDestroyOnLoad(audioSourcePrefab);
        AudioSource source = audioSourcePrefab.AddComponent<AudioSource>();
        // Throws if the mixer has no group matching "FX".
        source.outputAudioMixerGroup = audioMixer.FindMatchingGroups("FX")[0];

        _audioSourcePool = new DynamicGameObjectPool(audioSourcePrefab, 10, 10, _transform);
    }

    private IEnumerator ReturnAudioSourceToPool(GameObject audioSourceObj, float delay)
    {
        yield return new WaitForSeconds(delay);
        audioSourceObj.SetActive(false);
    }

    #endregion

    #region initialization

    /// <summary>
    /// Loads all audio clips into dictionaries
    /// </summary>
    private void CreateAudioEntries()
    {
        audioEntries = new Dictionary<string, AudioClip>();

        AudioClip[] audio = Resources.LoadAll<AudioClip>("Audio");
        for (int i = 0; i < audio.Length; i++)
        {
            if (!audioEntries.ContainsKey(audio[i].name))
            {
                audioEntries.Add(audio[i].name, audio[i]);
            }
            else
            {
                Debug.LogError("ERROR!!! Audio entries already has an entry with a key " + audio[i].name);
            }
        }

        audioMixer = Resources.Load("AudioMixer1") as AudioMixer;
    }

    /// <summary>
    /// Retrieves the references to audiosources
    /// </summary>
    private void InitAudioSources()
    {
        // If either source is unset, both are taken from the first two AudioSources on this
        // object, so it needs at least two.
        if (ambient == null || fx == null)
        {
            AudioSource[] sources = this.GetComponents<AudioSource>();
            ambient = sources[0];
            fx = sources[1];
        }

        ambient.loop = true;
        ambient.playOnAwake = false;
        ambient.outputAudioMixerGroup = audioMixer.FindMatchingGroups("Ambient")[0];

        fx.loop = false;
        fx.playOnAwake = false;
        fx.outputAudioMixerGroup = audioMixer.FindMatchingGroups("FX")[0];

        // With menuMusicFile left empty, the lookup fails and logs an error, and no music starts.
        ChangeMusic(menuMusicFile);                                 //start playing the basic music 
    }
    #endregion
}
