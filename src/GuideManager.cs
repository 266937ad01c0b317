/*
 * Runs tutorial steps that dim the screen and point at one UI element until the player uses it.
 * Each BaseGuide subclass subscribes its ShowGuide to its own EventKey on EventManager while
 * enabled and removes it when disabled, so the step appears when TriggerEvent fires that key. Most
 * ShowGuide overrides start ListenerTargetMove. It fades in backGround, records the target's
 * parent, moves the target above the overlay, attaches a finger or tip and hooks a click, drag or
 * toggle listener. That listener adds the step's id to AppData.Instance.completeGuids and calls
 * Disable, which restores parents and hides the overlay. Disable relies on ListenerTargetMove
 * having recorded the parent first.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;


/// <summary>
/// In each step, id names the step, lastId names the step it follows, and backGround is the dimming
/// overlay that Disable hides. The lifecycle methods do nothing here, so subclasses calling base
/// have no extra effect.
/// </summary>
public class BaseGuide : MonoBehaviour
{
    public Constants.GuideId id;
    public Constants.GuideId lastId;
    public GameObject backGround;

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void Disable()
    {
        backGround.SetActive(false);
    }

    public virtual void OnClickListener()
    {
    }

    /// <summary>
    /// guideId is unboxed to Constants.GuideId and compared with lastId. The guide shows only when
    /// the step it follows is the one being reported.
    /// </summary>
    public virtual void OnTriggerGuide(object guideId)
    {
        if ((Constants.GuideId) guideId == lastId)
        {
            ShowGuide();
        }
    }

    public virtual void ShowGuide()
    {
    }
}

/// <summary>
/// Guides a drag or tap on target while lifting target and target2 above the overlay.
/// lastTargetRoot, lastTargetRoot2 and zIndex record where they were so they can be put back.
/// </summary>
public class GuideBattle : BaseGuide
{
    public GameObject target;
    public GameObject target2;
    public GameObject GuideFinger;
    private GameObject lastTargetRoot;
    private GameObject lastTargetRoot2;
    private bool isEnd = true;
    private int zIndex = 0;

    public override void OnEnable()
    {
        base.OnEnable();
        // ShowGuide is subscribed only while this object is enabled. OnDisable removes the same
        // method group, and delegate removal matches it by target and method.
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideBattle, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideBattle, ShowGuide);
    }

    /// <summary>
    /// Moves the finger back under backGround and returns both targets to their recorded parents.
    /// This depends on ListenerTargetMove having stored lastTargetRoot and lastTargetRoot2.
    /// </summary>
    public override void Disable()
    {
        GuideFinger.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        target.transform.SetParent(lastTargetRoot.transform);
        target2.transform.SetParent(lastTargetRoot2.transform);
        base.Disable();
    }

    /// <summary>
    /// Runs at most once per id. After the id is in completeGuids, further drag or click events do
    /// nothing. The target's sibling index is restored here so it keeps its old draw order. Disable
    /// then repeats the reparenting, and base.Disable hides the overlay.
    /// </summary>
    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
            GuideFinger.SetActive(false);
            GuideFinger.transform.SetParent(backGround.transform);
            target.transform.SetParent(lastTargetRoot.transform);
            target.transform.SetSiblingIndex(zIndex);
            target2.transform.SetParent(lastTargetRoot2.transform);
            backGround.SetActive(false);
            Disable();
        }
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    /// <summary>
    /// Waits one frame, then fades the overlay's alpha from 0 to 0.47 over 0.5 seconds with
    /// DOTween. It waits the same 0.5 seconds before moving anything, so the target is lifted over
    /// a backdrop that has finished fading.
    /// </summary>
    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        // Parent and sibling index are recorded before reparenting. Otherwise Disable and
        // OnClickListener would restore the target under backGround itself.
        lastTargetRoot = target.transform.parent.gameObject;
        zIndex = target.transform.GetSiblingIndex();
        yield return null;
        lastTargetRoot2 = target2.transform.parent.gameObject;
        // In a UI canvas, children draw after their parent. Moving the targets under backGround
        // makes them appear above the dark overlay and stay reachable by input.
        target.transform.SetParent(backGround.transform);
        target2.transform.SetParent(backGround.transform);
        GuideFinger.transform.SetParent(target.transform);
        GuideFinger.SetActive(true);
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -400, 0);
        // One TriggerEvent object is shared by the Drag and PointerClick entries. The listener
        // added after both entries exist therefore fires for either event.
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        target.GetComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry()
        {
            eventID = EventTriggerType.Drag,
            callback = triggerEvent
        });
        target.GetComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry()
        {
            eventID = EventTriggerType.PointerClick,
            callback = triggerEvent
        });
        triggerEvent.AddListener(OnEventCallBack);
    }

    public void OnEventCallBack(BaseEventData eventData)
    {
        OnClickListener();
    }
}

/// <summary>
/// Highlights a button target with a tip and completes when that button is clicked.
/// </summary>
public class GuideBuyPlaneBtn : BaseGuide
{
    public GameObject target;
    [SerializeField] private GameObject tip;

    private GameObject lastTargetRoot;

    public override void OnEnable()
    {
        base.OnEnable();
        // Shows itself on enable only when it has no predecessor (lastId 0) or the predecessor is
        // already completed, and only if this step is not yet completed. The subscription below
        // also lets it be shown on demand.
        if (lastId == 0 || AppData.Instance.completeGuids.Contains(lastId))
        {
            if (!AppData.Instance.completeGuids.Contains(id))
            {
                ShowGuide();
            }
        }

        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideBuyPlaneBtn, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideBuyPlaneBtn, ShowGuide);
    }

    /// <summary>
    /// Removes the OnClickListener added by ListenerTargetMove, so a later ShowGuide does not
    /// register it a second time.
    /// </summary>
    public override void Disable()
    {
        tip.SetActive(false);
        tip.transform.SetParent(backGround.transform);
        target.transform.SetParent(lastTargetRoot.transform);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }

        base.Disable();
    }

    /// <summary>
    /// Adds the id to completeGuids if it is missing, then always runs Disable, which restores the
    /// target and hides the overlay.
    /// </summary>
    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }

        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        tip.transform.SetParent(target.transform);

        tip.SetActive(true);
        // The tip is now a child of target, so this anchored position is measured from the
        // target's anchor, not the overlay's.
        tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(-36, 392, 0);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
/// <summary>
/// Works like GuideBuyPlaneBtn but completes on a Toggle value change instead of a button click. It
/// does not show itself on enable and waits for EventKey.GuidePlaneRateBtn.
/// </summary>
public class GuidePlaneRateBtn : BaseGuide
{
    public GameObject target;
    [SerializeField] private GameObject tip;
    private GameObject lastTargetRoot;
    /// <summary>
    /// Holds the exact lambda registered on the toggle, because RemoveListener needs that same
    /// delegate instance. A new lambda with the same body would not be removed.
    /// </summary>
    private UnityAction<bool> toggleListener;

    public override void OnEnable()
    {
        base.OnEnable();

        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuidePlaneRateBtn, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuidePlaneRateBtn, ShowGuide);
    }

    public override void Disable()
    {
        tip.SetActive(false);
        tip.transform.SetParent(backGround.transform);
        target.transform.SetParent(lastTargetRoot.transform);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        if (target.GetComponent<Toggle>() != null)
        {
            target.GetComponent<Toggle>().onValueChanged.RemoveListener(toggleListener);
        }

        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
            Debug.LogError(id);
        }

        Disable();
    }
    /// <summary>
    /// Completes the step whether the toggle turned on or off. Neither the toggle nor the value is
    /// used.
    /// </summary>
    public void OnToggleClick(Toggle toggle, bool value)
    {
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }

        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        Debug.Log("ListenerTargetMove:" + id);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        tip.transform.SetParent(target.transform);

        tip.SetActive(true);
        tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(-36, 392, 0);
        // toggleListener stays null when there is no Toggle, and Disable uses it only behind the
        // same Toggle check.
        if (target.GetComponent<Toggle>() != null)
        {
            toggleListener = value =>
            {
                OnToggleClick(target.GetComponent<Toggle>(), value);
            };
            target.GetComponent<Toggle>().onValueChanged.AddListener(toggleListener);
        }
    }
}
/// <summary>
/// Follows the same flow as GuidePlaneRateBtn, triggered by EventKey.GuidePlaneSelect.
/// </summary>
public class GuidePlaneSelect : BaseGuide
{
    public GameObject target;
    [SerializeField] private GameObject tip;
    private GameObject lastTargetRoot;
    private UnityAction<bool> toggleListener;

    public override void OnEnable()
    {
        base.OnEnable();

        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuidePlaneSelect, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuidePlaneSelect, ShowGuide);
    }

    public override void Disable()
    {
        tip.SetActive(false);
        tip.transform.SetParent(backGround.transform);
        target.transform.SetParent(lastTargetRoot.transform);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        if (target.GetComponent<Toggle>() != null)
        {
            target.GetComponent<Toggle>().onValueChanged.RemoveListener(toggleListener);
        }

        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }

        Disable();
    }

    public void OnToggleClick(Toggle toggle, bool value)
    {
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }

        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        tip.transform.SetParent(target.transform);

        tip.SetActive(true);
        tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(-36, 392, 0);
        if (target.GetComponent<Toggle>() != null)
        {
            toggleListener = value =>
            {
                OnToggleClick(target.GetComponent<Toggle>(), value);
            };
            target.GetComponent<Toggle>().onValueChanged.AddListener(toggleListener);
        }
    }
}
/// <summary>
/// Points a finger at a button target and completes on that button's click, using the same listener
/// pattern as GuideBuyPlaneBtn.
/// </summary>
public class GuidePlaneUpFireBtn : BaseGuide
{
    public GameObject target;
    public GameObject GuideFinger;
    private GameObject lastTargetRoot;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuidePlaneUpFireBtn, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuidePlaneUpFireBtn, ShowGuide);
    }

    public override void Disable()
    {
        GuideFinger.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        target.transform.SetParent(lastTargetRoot.transform);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }

        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }

        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        GuideFinger.transform.SetParent(target.transform);
        GuideFinger.SetActive(true);
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(60, -30, 0);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
/// <summary>
/// Same as GuidePlaneUpFireBtn but for EventKey.GuidePlaneUpRateBtn. The finger sits at a different
/// offset, and one extra frame passes before reparenting.
/// </summary>
public class GuidePlaneUpRateBtn : BaseGuide
{
    public GameObject target;
    public GameObject GuideFinger;

    private GameObject lastTargetRoot;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuidePlaneUpRateBtn, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuidePlaneUpRateBtn, ShowGuide);
    }

    public override void Disable()
    {
        target.transform.SetParent(lastTargetRoot.transform);
        GuideFinger.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }

        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
            Debug.LogError(id);
        }

        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        lastTargetRoot = target.transform.parent.gameObject;
        yield return null;
        Debug.Log("ListenerTargetMove:" + id);
        target.transform.SetParent(backGround.transform);
        GuideFinger.transform.SetParent(target.transform);
        GuideFinger.SetActive(true);
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(45, -70, 0);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
/// <summary>
/// Pauses the game and plays an animation on playGamePoint, then reveals btn after ten real
/// seconds. OnClickListener resumes time and hides both.
/// </summary>
public class GuidePlayGame : BaseGuide
{
    [SerializeField] private GameObject playGamePoint;
    [SerializeField] private GameObject btn;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuidePlayGame, ShowGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuidePlayGame, ShowGuide);
    }

    public override void Disable()
    {
        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }

        // Undoes ShowGuide: scaled time resumes at 1, and the shared isGuidePlayGame flag is
        // cleared before the objects are hidden.
        Time.timeScale = 1;
        Singleton<DynamicData>.Instance.isGuidePlayGame = false;
        playGamePoint.SetActive(false);
        btn.SetActive(false);
        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        // A timeScale of 0 stops scaled time for the whole game, which is why IShowBtn waits in
        // real time.
        Time.timeScale = 0;
        backGround.SetActive(true);
        playGamePoint.SetActive(true);
        Singleton<DynamicData>.Instance.isGuidePlayGame = true;
        playGamePoint.GetComponent<Animator>().Play("bingdu_jiaoxue");
        // A running reveal is stopped so that a repeated ShowGuide restarts the ten-second wait
        // instead of running two fades at once.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(IShowBtn());
    }

    /// <summary>
    /// Handle of the running IShowBtn, kept so ShowGuide can stop it.
    /// </summary>
    private Coroutine coroutine;

    /// <summary>
    /// Uses WaitForSecondsRealtime and unscaledDeltaTime because scaled time is frozen at 0 here,
    /// and a scaled wait would never end. The button's alpha follows timer, for example about 0.5
    /// after half a real second. The loop ends after the frame in which timer reaches 1.
    /// </summary>
    private IEnumerator IShowBtn()
    {
        yield return new WaitForSecondsRealtime(10);
        btn.SetActive(true);
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.unscaledDeltaTime;
            btn.GetComponent<Image>().color = new Color(1, 1, 1, timer);
            yield return null;
        }
    }
}
