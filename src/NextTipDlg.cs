/*
 * Shows a one-button tip on sorting order 6, both while shown and after hiding. With the argument
 * "0" in English mode the text becomes a network message; otherwise the text already set on the
 * label stays. obj must be a string or null.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextTipDlg : BaseDlg
{
    [SerializeField] private Text tip;
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        if((string)obj=="0" && MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            tip.text = "Network disconnection, unable to collect!";
        }
        transform.GetComponent<Canvas>().sortingOrder = 6;
    }
    /// <summary>
    /// 点击监听
    /// </summary>
    public void OnBtnListener()
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn);
        OnHide();
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        transform.GetComponent<Canvas>().sortingOrder = 6;
    }

}
