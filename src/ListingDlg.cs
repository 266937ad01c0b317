/*
 * A side menu that opens other dialogs and shows red dots for sign-in and task rewards. OnShow and
 * OnRefresh read AppData.isSignDot and isTaskComplete. The combined dot shows if either flag is
 * set, and the sign dot and task dot each follow their own flag. The close button only plays the
 * exit animation; OnHide, when it runs, tells MainLayer to recompute its own red dots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListingDlg : BaseDlg
{
    [SerializeField] private GameObject signDot;
    [SerializeField] private GameObject taskDot;
    [SerializeField] private GameObject dot;
    [SerializeField] private Image image1;
    [SerializeField] private Image image2;
    [SerializeField] private Image image3;
    [SerializeField] private Image image4;
    /// <summary>
    /// English sprites for image1 to image4, read at indexes 0 to 3, so English mode needs at least
    /// four.
    /// </summary>
    [SerializeField] private Sprite[] sprites;
    private float elapse = 1f;
    void Start()
    {
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            image1.sprite = sprites[0];
            image2.sprite = sprites[1];
            image3.sprite = sprites[2];
            image4.sprite = sprites[3];
            // Each Image is resized to its new sprite's pixel size.
            image1.SetNativeSize();
            image2.SetNativeSize();
            image3.SetNativeSize();
            image4.SetNativeSize();

        }
    }
    public override void OnShow(object obj)
    {
        if (AppData.Instance.isTaskComplete || AppData.Instance.isSignDot)
        {
            // The combined dot is set here before base.OnShow, and OnRefresh sets it again.
            dot.SetActive(true);
        }
        else
        {
            dot.SetActive(false);
        }
        base.OnShow(obj);
        // The enter animation plays on every show.
        transform.GetComponent<Animator>().Play("ListingPanel_Enter");
        // Sets the combined dot again and updates the sign and task dots.
        OnRefresh();
    }
    /// <summary>
    /// 红点检测
    /// </summary>
    public void OnRefresh()
    {
        if (AppData.Instance.isTaskComplete || AppData.Instance.isSignDot)
        {
            dot.SetActive(true);
        }
        else
        {
            dot.SetActive(false);
        }
        if (AppData.Instance.isSignDot)
        {
            signDot.SetActive(true);
        }
        else
        {
            signDot.SetActive(false);
        }
        if (AppData.Instance.isTaskComplete)
        {
            taskDot.SetActive(true);
        }
        else
        {
            taskDot.SetActive(false);
        }

    }
    /// <summary>
    /// 点击监听
    /// </summary>
    /// <param name="btn"></param>
    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                HideListingDlg();
                break;
            case "SetBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgSet);
                break;
            case "RankBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgRank);
                break;
            case "SignBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgSign);
                break;
            case "DiamondsBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgDiamonds);
                break;
            case "TaskBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTask);
                break;
            default:
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn);
                break;
        }
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        // MainLayer's red dots are refreshed after the menu closes, because sign-in or task state
        // may have changed while it was open.
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowRedDot();
    }
    public void HideListingDlg()
    {
        // Only starts the exit animation; this method does not call OnHide.
        transform.GetComponent<Animator>().Play("ListingPanel_Exit");
    }
}
