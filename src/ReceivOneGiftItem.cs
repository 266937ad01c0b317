/*
 * Six tutorial guide components share one flow on top of BaseGuide. OnEnable subscribes ShowGuide
 * to the guide's own event key and OnDisable removes it. ShowGuide starts ListenerTargetMove,
 * which waits a frame, shows backGround and fades it to a translucent black over half a second,
 * then moves the highlighted target under backGround and places a finger or tip on it. Finishing a
 * guide adds id to AppData's completed list once and runs Disable, which puts the moved objects
 * back and unhooks listeners. GuideWingmanBtn's Disable chains into the GuideWingmanUpFireBtn
 * guide by raising its event.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;

/// <summary>
/// Highlights the start button and shows a tip; a click on the button completes the guide.
/// </summary>
public class GuideStartBtn : BaseGuide
{
    public GameObject target;
    public GameObject GuideFinger;
    /// <summary>
    /// Parent of target before it is moved; Disable needs it set by ListenerTargetMove, so
    /// finishing before that point throws on null.
    /// </summary>
    private GameObject lastTargetRoot;
    [SerializeField] private GameObject tip;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideStartBtn, ShowGuide);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideStartBtn, ShowGuide);

    }

    public override void Disable()
    {
        GuideFinger.SetActive(false);
        tip.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        // Returns target to where it was, restoring the normal UI layout.
        target.transform.SetParent(lastTargetRoot.transform);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        // base.Disable runs last, after finger, tip and target are put back.
        base.Disable();
    }
    public override void OnClickListener()
    {
        base.OnClickListener();
        // The guard keeps each guide id in the completed list only once.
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
        // Starts fully transparent so the tween fades in to alpha 0.47 over 0.5s; the wait below
        // matches the tween length, so the target moves after the fade ends.
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        lastTargetRoot = target.transform.parent.gameObject;
        // As a child of backGround, target is drawn after the dim layer and stays visible above
        // it; the finger then follows target as its child at a fixed offset.
        target.transform.SetParent(backGround.transform);
        GuideFinger.transform.SetParent(target.transform);
        GuideFinger.SetActive(true);
        tip.SetActive(true);
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(46,-30,0);

        if (target.GetComponent<Button>() != null)
        {
            // Only added when target has a Button; without one this guide does not complete from a
            // click.
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }

}

/// <summary>
/// Same flow as GuideStartBtn for the synthesis button, without a tip and with the finger at (45,
/// -70).
/// </summary>
public class GuideSynthesisBtn : BaseGuide
{
    public GameObject target;
    public GameObject GuideFinger;
    private GameObject lastTargetRoot;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideSynthesisBtn, ShowGuide);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideSynthesisBtn, ShowGuide);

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
        Debug.Log("ListenerTargetMove:" + id);
        lastTargetRoot = target.transform.parent.gameObject;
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
/// Guide for merging planes: dims the screen, lifts two targets above it and points from target2;
/// it has no click hook and is completed from Update instead.
/// </summary>
public class GuideSynthesisPlane : BaseGuide
{
    public GameObject target;
    public GameObject target2;
    public GameObject GuideFinger;
    /// <summary>
    /// Recorded from target only; Disable returns both target and target2 to this parent.
    /// </summary>
    private GameObject lastTargetRoot;
    [SerializeField] private GameObject tip;
    /// <summary>
    /// Set false after the one automatic completion so Update does not finish the guide twice.
    /// </summary>
    private bool isEnd=true;
    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideSynthesisPlane, ShowGuide);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideSynthesisPlane, ShowGuide);

    }

    public override void Disable()
    {
        GuideFinger.SetActive(false);
        tip.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        target.transform.SetParent(lastTargetRoot.transform);
        target2.transform.SetParent(lastTargetRoot.transform);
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
        target2.transform.SetParent(backGround.transform);
        GuideFinger.transform.SetParent(target2.transform);
        GuideFinger.SetActive(true);
        tip.SetActive(true);
        // The finger sits at (-140, -50) relative to target2, not target.
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(-140, -50, 0);
     
    }

    private void Update()
    {
        // Completes once the overlay is set up (lastTargetRoot assigned), the highest plane level
        // exceeds 1, and the SynthesisPlane guide is not yet recorded.
        if (lastTargetRoot != null && AppData.Instance.curMaxPlaneLevel > 1 && isEnd && !AppData.Instance.completeGuids.Contains(Constants.GuideId.SynthesisPlane))
        {
            OnClickListener();
            isEnd = false;
        }
    }
}

/// <summary>
/// Guide for the wingman button; OnEnable wires the GuideWingmanItemBtn event to OnClickListener,
/// so that event completes the guide.
/// </summary>
public class GuideWingmanBtn : BaseGuide
{
    public GameObject target;
    public GameObject GuideFinger;
    private GameObject lastTargetRoot;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideWingmanBtn, ShowGuide);
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideWingmanItemBtn, OnClickListener);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideWingmanBtn, ShowGuide);
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideWingmanItemBtn, OnClickListener);

    }

    public override void Disable()
    {
        GuideFinger.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        // target is shown only while the guide runs, so it is hidden here instead of being
        // reparented; lastTargetRoot is never recorded in this class.
        target.SetActive(false);
        // Restores click blocking on the dim layer that ListenerTargetMove turned off.
        backGround.GetComponent<Image>().raycastTarget = true;
        // Expects target to have at least two children; GetChild(1) throws otherwise.
        if (target.transform.GetChild(1).GetComponent<Button>() != null)
        {
            target.transform.GetChild(1).GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        Singleton<DynamicData>.Instance.isWingmanGuide = false;
        // Chains to the wingman upgrade guide unless that guide id is already complete.
        if (!AppData.Instance.completeGuids.Contains(Constants.GuideId.WingmanUpBtn))
        {
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideWingmanUpFireBtn);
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
        // With raycasts off, clicks pass through the dim layer to the UI underneath during this
        // guide.
        backGround.GetComponent<Image>().raycastTarget = false;
        yield return new WaitForSeconds(0.5f);
        target.transform.SetParent(backGround.transform);
        target.SetActive(true);
        GuideFinger.transform.SetParent(target.transform);
        GuideFinger.SetActive(true);
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(45, -70, 0);
        // Flag shared through DynamicData while the guide is showing; Disable resets it.
        Singleton<DynamicData>.Instance.isWingmanGuide = true;
    }

}

/// <summary>
/// Guide for the wingman lock toggle: places tip under target and completes on any value change of
/// its Toggle.
/// </summary>
public class GuideWingmanLockBtn : BaseGuide
{
    public GameObject target;
    private GameObject lastTargetRoot;
    /// <summary>
    /// Kept so Disable can remove the very same delegate; RemoveListener matches by delegate, and a
    /// new lambda would not match.
    /// </summary>
    private UnityEngine.Events.UnityAction<bool> toggleListener;
    [SerializeField] private GameObject tip;
    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideWingmanLockBtn, ShowGuide);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideWingmanLockBtn, ShowGuide);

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

    /// <summary>
    /// Completes regardless of the new toggle value, so both switching on and switching off finish
    /// the guide.
    /// </summary>
    public void OnToggleClick(Toggle toggle, bool value) {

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
        // The tip is positioned relative to target after being made its child.
        tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(-36, 392, 0);

        if (target.GetComponent<Toggle>() != null)
        {
            toggleListener = (bool value) => {
                OnToggleClick(target.GetComponent<Toggle>(), value);
            };
            target.GetComponent<Toggle>().onValueChanged.AddListener(toggleListener);
        }
    }
}

/// <summary>
/// Guide for the wingman upgrade fire button, started by the event GuideWingmanBtn raises from
/// Disable; same click flow as GuideStartBtn without a tip.
/// </summary>
public class GuideWingmanUpFireBtn : BaseGuide
{
    public GameObject target;
    public GameObject GuideFinger;
    private GameObject lastTargetRoot;
    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.GuideWingmanUpFireBtn, ShowGuide);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.GuideWingmanUpFireBtn, ShowGuide);

    }

    public override void Disable()
    {
        GuideFinger.SetActive(false);
        GuideFinger.transform.SetParent(backGround.transform);
        // Returns target to its recorded parent, so ListenerTargetMove must have finished first.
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
        Debug.Log("ListenerTargetMove:" + id);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        GuideFinger.transform.SetParent(target.transform);
        GuideFinger.SetActive(true);
        GuideFinger.GetComponent<RectTransform>().anchoredPosition = new Vector3(45, -70, 0);

        if (target.GetComponent<Button>() != null)
        {
            // Clicking the upgrade button completes this guide, and Disable removes this listener
            // again.
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
