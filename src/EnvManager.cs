/*
 * Picks one of three environments at random with matching fog, plays camera shakes on shock
 * events, and sequences clips on the foot Animation. Start chooses the environment, which also
 * plays the entry clip, then subscribes the shake handlers; OnDestroy removes them. EnterAnim and
 * ExitAnim each replace the one AnimListener coroutine held in animCoroutine, which chains a
 * follow-up clip when the watched clip stops.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using System;

public class EnvManager : MonoSingleton<EnvManager>
{
    [SerializeField]
    private List<GameObject> envs;
    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private Animation foot;

    /// <summary>
    /// AnimListener clears this when it ends, so later calls never stop a finished coroutine.
    /// </summary>
    private Coroutine animCoroutine;

    void Start()
    {
        SetEnv();
        if (MonoSingleton<EventManager>.Instance)
        {
            MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventShock, Shock);
            MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventShockBig, ShockBig);
        }


    }
    void OnDestroy()
    {
        if (MonoSingleton<EventManager>.Instance)
        {
            MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventShock, Shock);
            MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventShockBig, ShockBig);
        }
    }

    public void SetEnv()
    {
        for (int i = 0; i < envs.Count; i++)
        {
            envs[i].SetActive(false);
        }
        // Random float in [0, 9]: below 5 picks envs[0], 5 to 7.5 picks envs[1], the rest picks
        // envs[2]; e.g. r = 6.2 gives envs[1] with colors[1]. envs and colors need at least three
        // entries.
        float r = UnityEngine.Random.Range(0f, 9f);
        if (r < 5 && r >= 0)
        {
            envs[0].SetActive(true);
            RenderSettings.fogColor = colors[0];
        }
        else if (r >= 5 && r < 7.5f)
        {
            envs[1].SetActive(true);
            RenderSettings.fogColor = colors[1];
        }
        else if (r >= 7.5f && r < 10)
        {
            envs[2].SetActive(true);
            RenderSettings.fogColor = colors[2];
        }
        EnterAnim();
    }

    public void Shock()
    {
        // Integer Random.Range excludes the max, so this plays CameraShock1 to CameraShock3, and
        // ShockBig plays 4 or 5.
        transform.GetComponent<Animation>().Play(string.Format("CameraShock{0}", UnityEngine.Random.Range(1, 4)));
    }
    public void ShockBig()
    {
        transform.GetComponent<Animation>().Play(string.Format("CameraShock{0}", UnityEngine.Random.Range(4, 6)));

    }
    public void EnterAnim()
    {

        foot.CrossFade("jinchang");
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
            animCoroutine = null;
        }
        animCoroutine = StartCoroutine(AnimListener(foot, "jinchang", RotateAnim));
    }

    public void ExitAnim()
    {
        foot.CrossFade("chuchang");
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
            animCoroutine = null;
        }
        // The looping listener calls LoopAnim each time the exit clip plays and then stops, and
        // keeps running until EnterAnim or ExitAnim replaces it.
        animCoroutine = StartCoroutine(AnimListener(foot, "chuchang", LoopAnim, true));

    }

    public void LoopAnim()
    {
        foot.CrossFade("zhongchang");

    }
    public void RotateAnim()
    {
        foot.CrossFade("xuanzhuan");
    }

    public IEnumerator AnimListener(Animation anim, string animName, Action act = null, bool isLoop = false)
    {
        // The action fires only after the clip was seen playing, so a clip the crossfade has not
        // started yet is not taken as ended.
        bool isPlaying = false;
        while (true)
        {
            yield return null;
            if (anim.IsPlaying(animName))
            {
                isPlaying = true;
            }
            else
            {
                if (isPlaying)
                {
                    if (act != null)
                    {
                        act();
                    }
                    if (!isLoop)
                    {
                        break;
                    }
                    else
                    {
                        isPlaying = false;
                    }
                }
            }

        }
        animCoroutine = null;
    }

}
