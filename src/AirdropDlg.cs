/*
 * Airdrop dialog that offers one of two randomly chosen rewards: four extra planes or a 60-second
 * profit boost. The player pays with either 4 diamonds or a rewarded video. OnShow flips a coin
 * into isFourPlane, and both purchase paths read that field, so the reward granted matches the
 * panel that was shown. Start swaps the tip images for their child objects and a different sprite
 * when English mode is on. Each successful purchase reports statistics, shows a tip and hides the
 * dialog.
 */
using DG.Tweening;
using SDK;
using UnityEngine;
using UnityEngine.UI;

public class AirdropDlg : BaseDlg
{
    [SerializeField]
    private GameObject fourPlane;
    [SerializeField]
    private GameObject timeProfit;
    [SerializeField]
    private GameObject freeBtn;
    [SerializeField]
    private GameObject adFreeBtn;
    [SerializeField]
    private Image tip;
    [SerializeField]
    private Image tip1;
    [SerializeField]
    private Image tip2;

    /// <summary>
    /// Set on every OnShow and read by both purchase branches of OnBtnListener.
    /// </summary>
    private bool isFourPlane = false;

    [SerializeField]
    private Image img3;

    [SerializeField]
    private Sprite sprite;

    private void Start()
    {

        // Start runs once per component lifetime, so this language setup is not repeated each time
        // the dialog is shown again.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            // Alpha 0 hides the image itself while its first child, activated next, is displayed
            // instead.
            tip1.color = new Color(1, 1, 1, 0);
            tip1.transform.GetChild(0).gameObject.SetActive(true);
            tip.color = new Color(1, 1, 1, 0);
            tip.transform.GetChild(0).gameObject.SetActive(true);
            tip2.color = new Color(1, 1, 1, 0);
            tip2.transform.GetChild(0).gameObject.SetActive(true);
            img3.sprite = sprite;
            img3.SetNativeSize();
        }
    }


    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        // With no video available the ad button is hidden and the free button is moved into its
        // place.
        if (!SDKTool.Instance.isVideo)
        {
            adFreeBtn.SetActive(false);
            freeBtn.transform.localPosition=new Vector3(4.3f,-251,0);
        }

        // With int bounds Random.Range excludes the maximum, so this yields 0 or 1 and each offer
        // has an even chance.
        isFourPlane = Random.Range(0, 2) == 0;
        
        fourPlane.SetActive(isFourPlane);
        timeProfit.SetActive(!isFourPlane);
    }

    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "ReceiveBtn":
                // The cost is checked before anything is spent: with 3 diamonds the notice dialog
                // opens and no state changes.
                if (AppData.Instance.diamonds < 4)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice,"4");
                    break;
                }
                
                SDKTool.Instance.UMStatistics(19, "空投包页面钻石点击次数");
                SDKTool.Instance.UMStatistics(20, "空投包页面钻石消耗数量");
                AppData.Instance.diamonds -= 4;
                
                if (isFourPlane)
                {
                    AppData.Instance.airdropCount += 4;
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTip,"4台战机");
                }
                else
                {
                    // Extends the boost timer by 60 seconds, then has the main layer refresh its
                    // profit rate display through ProfitRate.
                    AppData.Instance.ProfitRateTime += 60.0f;
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ProfitRate();
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTip,"5倍收益60s");
                    
                }
                OnHide();
                break;
            
            case "AdReceiveBtn":
                
                // An exhausted counter blocks the video only in English mode; otherwise the video
                // is requested whatever the count.
                if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice,"ad");
                    Debug.Log("视频测试次数用完...");
                    break;
                }
                // The reward, counter decrement and statistics are granted only inside the
                // completion action handed to the SDK.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", ()=>
                {
                    AppData.Instance.videoCount--;
                    SDKTool.Instance.UMStatistics(21, "空投包页面视频点击次数");
                    if (isFourPlane)
                    {
                        AppData.Instance.airdropCount += 4;
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTip,"4台战机");
                        
                    }
                    else
                    {
                        AppData.Instance.ProfitRateTime += 60.0f;
                        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ProfitRate();
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTip,"5倍收益60s");
                    }
                
                    OnHide();
                });
                break;
            default:
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);
                break;
        }
    }
}
