/*
 * Runs the speed-boost panel. While the panel is shown, a coroutine redraws a fill bar and an
 * mm:ss timer from AppData.curQuickTime every frame, against a cap of 1800. Paying 3 diamonds or
 * watching a rewarded video calls MainLayer.QuickRate and starts a coroutine that raises
 * curQuickTime. A banner ad is shown with the panel and hidden when it closes.
 */
using System.Collections;
using System.Collections.Generic;
using Enums;
using UnityEngine;
using UnityEngine.UI;

public class QuickenDlg : BaseDlg
{
    [SerializeField] private Image green;
    [SerializeField] private Text greenTime;
    /// <summary>
    /// Handle to the running IGreenDown loop, kept so that a reopened panel can stop the old loop
    /// first.
    /// </summary>
    private Coroutine greenCoroutine;

    [SerializeField]
    private GameObject btn;

    [SerializeField]
    private GameObject adBtn;

    [SerializeField]
    private Image img1;

    [SerializeField]
    private Image img2;

    [SerializeField]
    private Image img3;

    [SerializeField]
    private Sprite sprite;
    
    #region UnityFunc


    private void Start()
    {
        if (LocalizationManager.Instance.isEnglish)
        {
            img1.color = new Color(1, 1, 1, 0);
            img1.transform.GetChild(0).gameObject.SetActive(true);

            img2.color = new Color(1, 1, 1, 0);
            img2.transform.GetChild(0).gameObject.SetActive(true);

            img3.sprite = sprite;
            img3.SetNativeSize();
        }
        
        // Without video support the ad button is hidden and the other button is moved to y -210.
        if (!SDKTool.Instance.isVideo)
        {
            btn.transform.localPosition = new Vector3(0, -210, 0);
            adBtn.SetActive(false);
        }
    }

    #endregion
    
    #region 接口

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        // Stopping the previous loop before starting a new one keeps exactly one redraw loop alive
        // across repeated OnShow calls.
        if (greenCoroutine != null)
        {
            StopCoroutine(greenCoroutine);
            greenCoroutine = null;
        }
        greenCoroutine = StartCoroutine(IGreenDown());
        SDKTool.Instance.ShowAd(AdType.Banner.ToString(),"1",null);
    }
    
    #endregion

    #region ButtonListener & Method

    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "GreenBtn":
                // Needs at least 3 diamonds; otherwise the notice dialog opens with argument 4 and
                // nothing is spent.
                if (AppData.Instance.diamonds < 3)
                {
                    UIMgr.Instance.ShowDlg(DlgId.DlgNotice, "4");
                    return;
                }
                SDKTool.Instance.UMStatistics(25, "双倍加速页面钻石消耗点击次数");
                AppData.Instance.diamonds -= 3;
                // At or above 1800 the value is pinned to 1800 and no boost coroutine is started.
                if (AppData.Instance.curQuickTime >= 1800)
                {
                    AppData.Instance.curQuickTime = 1800;
                    return;
                }
                UIMgr.Instance.GetLayer<MainLayer>(LayerId.LayerMain).QuickRate();
                StartCoroutine(IAddCurQuickTime());
                break;
            case "YellowBtn":
                // The remaining-video check applies only in English mode; in other modes the video
                // is offered whatever videoCount holds.
                if (AppData.Instance.videoCount <= 0 && LocalizationManager.Instance.isEnglish)
                {
                    UIMgr.Instance.ShowDlg(DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }
                // Everything in this callback runs only when SDKTool invokes it, not at the moment
                // the button is pressed.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(),"1", () =>
                {
                    AppData.Instance.videoCount--;
                    SDKTool.Instance.UMStatistics(26, "双倍加速页面视频点击次数");
                    if (AppData.Instance.curQuickTime >= 1800)
                    {
                        AppData.Instance.curQuickTime = 1800;
                        return;
                    }
                    UIMgr.Instance.GetLayer<MainLayer>(LayerId.LayerMain).QuickRate();
                    StartCoroutine(IAddCurQuickTime());
                });
                break;
            // Only buttons not named above play the click sound.
            default:
                SoundManager.Instance.Play(SoundId.SoundBtn);
                break;
        }
    }

    IEnumerator IAddCurQuickTime()
    {
        // Adds 5 per frame for about 0.5 s of frame time, so the total depends on frame rate: at
        // 60 fps about 30 frames add roughly 150, at 30 fps about 75, always capped at 1800.
        float step = 5;
        float timeLeft = 0.5f;
        while (timeLeft>0)
        {
            timeLeft -= Time.deltaTime;
            AppData.Instance.curQuickTime += step;
            if (AppData.Instance.curQuickTime >= 1800)
            {
                AppData.Instance.curQuickTime = 1800;
            }

            yield return null;
        }

        yield return null;
    }

    IEnumerator IGreenDown()
    {
        yield return null;
        while (true)
        {
            // The fill is the share of the 1800 cap, so 900 gives 0.5; the timer uses whole
            // seconds, so 125.7 shows as 02:05.
            green.fillAmount = AppData.Instance.curQuickTime * 1.0f / 1800;
            if (AppData.Instance.curQuickTime > 0)
            {
                greenTime.text = $"{(int)AppData.Instance.curQuickTime / 60:D2}:{(int)(AppData.Instance.curQuickTime % 60):D2}";
            }
            else
            {
                greenTime.text = "00:00";
            }
            yield return null;
        }
    }
    public override void OnHide()
    {
        base.OnHide();
        SDKTool.Instance.HideAd(AdType.Banner.ToString(),"1");
    }
    #endregion
}
