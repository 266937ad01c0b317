/*
 * Plays sounds looked up by id through one looping music source and a growing pool of effect
 * sources, created under child objects in Awake. Volume and the on/off switches are stored in
 * AppData, and their setters apply changes to the existing sources. Play restarts music only for a
 * different clip and reuses an idle effect source or adds a new one. It can also run a callback
 * after the clip's length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SoundManager : MonoSingleton<SoundManager>
{
    [SerializeField]
    private List<SoundInfo> soundInfos;
    private GameObject musicRoot;
    private AudioSource musicAudio;

    private GameObject effectRoot;
    private List<AudioSource> effectAudios = new List<AudioSource>();

    public float volume
    {
        get { return AppData.Instance.volume; }
        set
        {
            AppData.Instance.volume = value;
            musicAudio.volume = value;
            foreach (var item in effectAudios)
            {
                item.volume = value;
            }
        }
    }

    public bool isMusicOn
    {
        get { return AppData.Instance.isMusicOn; }
        set
        {
            AppData.Instance.isMusicOn = value;
            if (value)
            {
                musicAudio.Play();
            }
            else
            {
                musicAudio.Stop();
            }
        }
    }

    /// <summary>
    /// Only stores the flag: playing effects continue, and the setting applies to later Play calls.
    /// </summary>
    public bool isEffectOn
    {
        get { return AppData.Instance.isEffectOn; }
        set
        {
            AppData.Instance.isEffectOn = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
        musicRoot = new GameObject("MusicRoot");
        musicRoot.transform.parent = transform;
        musicRoot.transform.localPosition = Vector3.zero;
        musicAudio = musicRoot.AddComponent<AudioSource>();
        musicAudio.loop = true;

        effectRoot = new GameObject("EffectRoot");
        effectRoot.transform.parent = transform;
        effectRoot.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// multiple caps how many copies of the same effect clip may play at once, and -1 removes the
    /// cap.
    /// </summary>
    public void Play(Enums.SoundId id, bool isLoop = false, Action callback = null, int multiple = 6)
    {
        SoundInfo info = soundInfos.Find((SoundInfo item) => { return item.id == id; });
        if (info == null)
        {
            return;
        }
        if (info.type == Enums.SoundType.SoundMusic && AppData.Instance.isMusicOn)
        {
            // Clip names are compared, so asking for the track already playing does not restart
            // it.
            if (musicAudio.clip == null || musicAudio.clip.name != info.clip.name)
            {
                musicAudio.clip = info.clip;
                musicAudio.Play();
            }
            if (callback != null)
            {
                StartCoroutine(AudioCallback(info.clip.length, callback));
            }
        }
        else if (info.type == Enums.SoundType.SoundEffect && AppData.Instance.isEffectOn)
        {
            var playing = effectAudios.FindAll((AudioSource item) => { return item.clip == info.clip && item.isPlaying; });
            // With the default of 6, a seventh simultaneous copy of the same clip is dropped.
            if (playing.Count >= multiple && multiple != -1)
            {
                return;
            }
            AudioSource audio = effectAudios.Find((AudioSource item) => { return !item.isPlaying; });
            if (audio == null)
            {
                // A new source copies the current volume, because the volume setter only updates
                // sources that already exist.
                audio = effectRoot.AddComponent<AudioSource>();
                audio.volume = volume;
                effectAudios.Add(audio);
            }
            audio.clip = info.clip;
            audio.loop = isLoop;
            audio.Play();
            if (callback != null)
            {
                // The callback runs once after one clip length in scaled time, even when the clip
                // loops.
                StartCoroutine(AudioCallback(info.clip.length, callback));
            }
        }
    }

    public IEnumerator AudioCallback(float time, Action callback)
    {
        Debug.Log("AudioCallback:" + time);
        yield return new WaitForSeconds(time);
        callback();
    }
}
