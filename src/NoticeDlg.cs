/*
 * Shows a notice image picked by the string key passed to OnShow, with a banner ad displayed while
 * the dialog is open. Each key maps to a fixed slot in the sprites array. In English mode, keys
 * "1" to "4" and the fallback use the slot five higher, so the array needs at least 13 entries. In
 * English mode the close button is hidden and the dialog closes itself after one second; otherwise
 * OnBtnListener closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeDlg : BaseDlg
{
    [SerializeField]
    Image sp;

    [SerializeField]
    Sprite[] sprites;

    [SerializeField]
    Image btn;

    void Start()
    {
        // Slot 10 is the English button sprite, though the button is hidden here and again in
        // OnShow.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish==true)
        {
            btn.sprite = sprites[10];
            btn.gameObject.SetActive(false);
        }
       
    }

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        // The cast throws if obj is not a string; a null obj matches no key and falls to the last
        // branch.
        if ((string)obj == "1")
        {
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[6];
            }
            else
            {
                sp.sprite = sprites[1];
            }
            
            // SetNativeSize resizes the Image to the chosen sprite's pixel size.
            sp.SetNativeSize();
        }
        else if ((string)obj == "2")
        {
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[7];
            }
            else
            {
                sp.sprite = sprites[2];
            }
            
            sp.SetNativeSize();
        }
        else if ((string)obj == "3")
        {
            sp.sprite = sprites[3];
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[8];
            }
            sp.SetNativeSize();
        }
        else if ((string)obj == "4")
        {
            sp.sprite = sprites[4];
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[9];
            }
            sp.SetNativeSize();
        }
        else if ((string)obj == "ad")
        {
            sp.sprite = sprites[11];
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[11];
            }
            sp.SetNativeSize();
        }
        else if ((string)obj == "体力不足")
        {
            sp.sprite = sprites[12];
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[12];
            }
            sp.SetNativeSize();
        }
        else
        {
            sp.sprite = sprites[0];
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
            {
                sp.sprite = sprites[5];
            }
            sp.SetNativeSize();
        }
        transform.GetComponent<Canvas>().sortingOrder = 6;

        if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
        {
            btn.gameObject.SetActive(false);
            // Invoke by name calls the overridden OnHide, so the banner is hidden on auto-close
            // too.
            Invoke("OnHide", 1f);
        }


        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);


    }
    public void OnBtnListener()
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);

        OnHide();
    }

    public override void OnHide()
    {
        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");
        base.OnHide();
        transform.GetComponent<Canvas>().sortingOrder = 6;
    }
}
