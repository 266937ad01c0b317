/*
 * Offers offline income, bought with diamonds or earned through a rewarded video; each path passes
 * a coin amount to MainLayer.OfflineCoin and then hides the dialog. OnShow shows a banner ad.
 * OnHide hides the banner and turns clicks back on for rewardBtn, since the diamond path turns off
 * clicks on the pressed button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetCoinDlg : BaseDlg
{
    [SerializeField]private Image rewardBtn;
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);
    }
    /// <summary>
    /// 点击监听
    /// </summary>
    /// <param name="obj"></param>
    public void OnBtnListener(GameObject obj)
    {
        switch(obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "OfflineBtn":
                //钻石领取离线现在
                if (AppData.Instance.diamonds >= 20)
                {
                    // Clicks on the pressed button are turned off before spending, so it cannot
                    // charge again before the dialog closes; OnHide turns rewardBtn back on.
                    obj.transform.GetComponent<Image>().raycastTarget = false;
                    SDKTool.Instance.UMStatistics(28, "立即获得2小时收益点击次数");
                    AppData.Instance.diamonds -= 20;
                    // Costs 20 diamonds for two hours of averageProfit: at 50 per second that is
                    // 50 * 3600 * 2 = 360000 coins. With fewer than 20 diamonds, the notice with
                    // key "4" is shown instead.
                    long coin = AppData.Instance.averageProfit * 3600 * 2;
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OfflineCoin(coin);
                    OnHide();
                }
                else
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "4");
                }
                break;
            case "AdOfflineBtn":

                //没网不领取
                if (Application.internetReachability == NetworkReachability.NotReachable && !MonoSingleton<LocalizationManager>.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                }
                else
                {
                    //视频次数使用完
                    if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
                    {
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                        Debug.Log("视频测试次数用完...");
                        return;
                    }
                    SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () => {
                        AppData.Instance.videoCount--;
                        // The video gives one hour of averageProfit, half of what the diamond path
                        // gives.
                        long coin = AppData.Instance.averageProfit*3600;
                        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OfflineCoin(coin);
                        OnHide();
                    });
                }
                break;
            default:
                // Only unmatched names play the click sound here; the named cases play none.
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn);
                break;
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        rewardBtn.transform.GetComponent<Image>().raycastTarget = true;
        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");
    }
}
