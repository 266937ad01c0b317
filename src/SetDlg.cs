/*
 * Settings dialog that copies the music, effect and vibration flags into three toggles when it
 * opens. When a toggle is clicked, it writes that toggle's new state back to SoundManager or
 * AppData and plays the matching switch animation. While open, it raises its canvas sorting order
 * to 3 so it draws above order-2 dialogs, and it drops back to 2 on hide. In English mode, each of
 * the ten tip images is made invisible while its first child is shown in its place.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SetDlg : BaseDlg
{
    [SerializeField] Toggle music;
    [SerializeField] Toggle power;
    [SerializeField] Toggle shock;

    [SerializeField] Image tip;
    [SerializeField] Image tip1;
    [SerializeField] Image tip2;
    [SerializeField] Image tip3;
    [SerializeField] Image tip4;
    [SerializeField] Image tip5;
    [SerializeField] Image tip6;
    [SerializeField] Image tip7;
    [SerializeField] Image tip8;
    [SerializeField] Image tip9;

    [SerializeField] GameObject agreeBtn;

    /// <summary>
    /// The images are made fully transparent instead of deactivated, because deactivating the
    /// image's GameObject would also hide the child being switched on; every tip therefore needs at
    /// least one child. Start runs once, so this swap is fixed for the object's lifetime.
    /// </summary>
    private void Start()
    {
        if (LocalizationManager.Instance.isEnglish)
        {
            tip.color = new Color(1, 1, 1, 0);
            tip.transform.GetChild(0).gameObject.SetActive(true);

            tip1.color = new Color(1, 1, 1, 0);
            tip1.transform.GetChild(0).gameObject.SetActive(true);

            tip2.color = new Color(1, 1, 1, 0);
            tip2.transform.GetChild(0).gameObject.SetActive(true);

            tip3.color = new Color(1, 1, 1, 0);
            tip3.transform.GetChild(0).gameObject.SetActive(true);

            tip4.color = new Color(1, 1, 1, 0);
            tip4.transform.GetChild(0).gameObject.SetActive(true);

            tip5.color = new Color(1, 1, 1, 0);
            tip5.transform.GetChild(0).gameObject.SetActive(true);

            tip6.color = new Color(1, 1, 1, 0);
            tip6.transform.GetChild(0).gameObject.SetActive(true);

            tip7.color = new Color(1, 1, 1, 0);
            tip7.transform.GetChild(0).gameObject.SetActive(true);

            tip8.color = new Color(1, 1, 1, 0);
            tip8.transform.GetChild(0).gameObject.SetActive(true);

            tip9.color = new Color(1, 1, 1, 0);
            tip9.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        // The toggles are resynced from the stored flags on every show, so they match the current
        // settings even if these were changed while the dialog was hidden.
        power.isOn = SoundManager.Instance.isEffectOn;
        music.isOn = SoundManager.Instance.isMusicOn;
        shock.isOn = AppData.Instance.isShock;

        transform.GetComponent<Canvas>().sortingOrder = 3;
    }

    /// <summary>
    /// Dispatches on the clicked object's name after playing the button sound, which also plays for
    /// names no branch handles. The toggle branches read the Toggle on that same object and an
    /// Animator on it or its children, so each toggle must pass its own GameObject to this
    /// listener.
    /// </summary>
    public void OnBtnListener(GameObject obj)//点击事件
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false);

        if (obj.name == "HideBtn")//隐藏按钮
        {
            OnHide();
        }
        else if (obj.name == "MusicToggle")
        {
            if (obj.GetComponent<Toggle>().isOn)
            {
                MonoSingleton<SoundManager>.Instance.isMusicOn = true;
                obj.GetComponentInChildren<Animator>().Play("To_On");
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.isMusicOn = false;
                obj.GetComponentInChildren<Animator>().Play("To_Off");
            }
        }
        else if (obj.name == "PowerToggle")
        {
            if (obj.GetComponent<Toggle>().isOn)
            {
                MonoSingleton<SoundManager>.Instance.isEffectOn = true;
                obj.GetComponentInChildren<Animator>().Play("To_On");
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.isEffectOn = false;
                obj.GetComponentInChildren<Animator>().Play("To_Off");
            }
        }
        else if (obj.name == "ShockToggle")
        {
            if (obj.GetComponent<Toggle>().isOn)
            {
                AppData.Instance.isShock = true;
                obj.GetComponentInChildren<Animator>().Play("To_On");
            }
            else
            {
                AppData.Instance.isShock = false;
                obj.GetComponentInChildren<Animator>().Play("To_Off");
            }
        }
        else if (obj.name == "AgreeBtn")
        {
            // Opens the privacy dialog on top without closing this one.
            MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgPrivacy);
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        transform.GetComponent<Canvas>().sortingOrder = 2;
    }
}
