/*
 * Reacts to the show and hide events only while enabled, tweening the attached Image colour and
 * scale between two states over 0.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DelArea :  MonoBehaviour
{

    void OnEnable()
    {
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventShowDel, ShowDel);
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventHideDel, HideDel);
    }

    void OnDisable()
    {
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventShowDel, ShowDel);
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventHideDel, HideDel);
    }

    public void ShowDel()
    {
        // Shown state is opaque white at full scale, and HideDel goes to 70% alpha at 0.7 scale;
        // the object needs an Image and a RectTransform.
        transform.GetComponent<Image>().DOColor(Color.white, 0.3f);
        transform.GetComponent<RectTransform>().DOScale(Vector3.one, 0.3f);
    }

    public void HideDel()
    {
        transform.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.7f), 0.3f);
        transform.GetComponent<RectTransform>().DOScale(Vector3.one * 0.7f, 0.3f);
    }
    
}
