/*
 * Shows the daily silver-coin reward dialog and lets the player claim it either directly or, after
 * a rewarded video, at three times the amount. Start adjusts the layout once, for English mode and
 * for builds without video. OnShow writes the formatted AppData.Instance.everyDayCoin into the
 * label, raises the canvas and shows a banner ad; OnHide lowers the canvas and hides the banner.
 * Both claim paths hide the dialog and then call MainLayer.EveryDayCoinCollect, so any change to
 * the stored amount must come before that call. SetNumGUI turns the raw amount into a short string
 * with a magnitude letter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EveryDayCoinDlg : BaseDlg
{
    [SerializeField] private Text coin;//每日领取银币
    /// <summary>
    /// In English mode this image is made fully transparent and its first child is shown in its
    /// place.
    /// </summary>
    [SerializeField] private Image tip;
    /// <summary>
    /// get1 and get2 stay visible in the default language; in English mode they are swapped for
    /// get3 and get4.
    /// </summary>
    [SerializeField] private GameObject get1;
    [SerializeField] private GameObject get2;
    [SerializeField] private GameObject get3;
    [SerializeField] private GameObject get4;
    [SerializeField] private GameObject btn;
    [SerializeField] private GameObject adBtn;

    void Start()
    {
        // The image is made transparent instead of deactivated, so it keeps its layout slot while
        // its first child is shown on top.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            tip.color = new Color(1f, 1f, 1f, 0f);
            tip.transform.GetChild(0).gameObject.SetActive(true);
            get1.SetActive(false); get2.SetActive(false);
            get3.SetActive(true); get4.SetActive(true);
        }
        //三星的没有video
        if (!SDKTool.Instance.isVideo)
        {
            // With the video button hidden, the plain claim button moves to local (0, -45.7, 0).
            // Start runs once per object, so this layout is set only once.
            btn.transform.localPosition = new Vector3(0, -45.7f, 0);
            adBtn.SetActive(false);
        }
    }
    public override void OnShow(object obj)
    {
        // The label is rebuilt on every show from the stored amount, e.g. 2500 is shown as "2.5K".
        coin.text = SetNumGUI(AppData.Instance.everyDayCoin);
        base.OnShow(obj);
        // Sorting order 3 while shown; OnHide sets it back to 2, so the two values are paired.
        transform.GetComponent<Canvas>().sortingOrder = 3;

        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);
    }
    /// <summary>
    /// 点击按钮监听
    /// </summary>
    /// <param name="name"></param>
    public void OnBtnListener(string name)
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn);
        // Only "ReceiveBtn" and "AdReceiveBtn" act; any other name just plays the click sound
        // above.
        if (name == "ReceiveBtn")
        {
            //没网不领取
            if (Application.internetReachability == NetworkReachability.NotReachable && !MonoSingleton<LocalizationManager>.Instance.isEnglish)
            {
                // A claim with no network is refused only outside English mode; in English mode it
                // goes ahead. The argument "0" is the key that NextTipDlg checks.
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
            }
            else
            {
                // The dialog hides first, which lowers the canvas and removes the banner, and then
                // MainLayer collects the coins.
                OnHide();
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).EveryDayCoinCollect();
            }
        } 
        else if (name == "AdReceiveBtn")
        {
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
                    // The video quota is checked only in English mode; in other modes the video is
                    // requested whatever videoCount holds.
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }
                // Every reward step is inside the callback given to ShowAd, so nothing changes
                // until SDKTool invokes it.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () => {
                    AppData.Instance.videoCount--;
                    SDKTool.Instance.UMStatistics(31, "战机玩法银币离线奖励3倍视频点击次数");
                    OnHide();
                    // The stored amount is tripled in place, e.g. 1200 becomes 3600.
                    // EveryDayCoinCollect takes no argument, so the tripled value has to be in
                    // AppData before that call.
                    AppData.Instance.everyDayCoin *= 3;
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).EveryDayCoinCollect();
                });
            }
        }

    }
    /// <summary>
    /// 显示金额单位转换
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public string SetNumGUI(double num)
    {
       
        // Each band divides by its power of 1000, copies scaled.ToString() up to one digit after
        // the '.', and appends a letter. For example, 12345 gives 12.345, which is cut to "12.3K".
        // 2000 gives "2", which has no point and is kept whole, giving "2K". Digits are cut, not
        // rounded, so 19990 gives "19.9K".
        string results = string.Empty;
        //数字范围检查
        if (num >= 1 * 1000 && num < 1 * 1000 * 1000)
        {
            double scaled = num / 1000;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                // Once the point has been seen, the next character is the one kept decimal digit,
                // and break ends the copy there. The '.' itself is appended by the line below the
                // flag.
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'K';

        }
        else if (num >= 1 * 1000 * 1000 && num < 1 * 1000 * 1000 * 1000)
        {
            // The same truncation as the K band: 3456789 gives 3.456789, which is cut to "3.4M".
            double scaled = num / (1 * 1000 * 1000);
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'M';
        }
        else if (num >= 1 * 1000 * 1000 * 1000 && num < 1.0 * 1000 * 1000 * 1000 * 1000)
        {
            // The 1.0 factor makes these products double; 1000 * 1000 * 1000 * 1000 as int
            // constants would exceed the int range.
            double scaled = num / (1.0 * 1000 * 1000 * 1000);
            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            // From here on the bands use float literals, one letter for each further factor of
            // 1000: T, P, E, Z, Y, S.
            double scaled = num / 1e12f;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)//E
        {
            double scaled = num / 1e18f;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)//Z
        {
            double scaled = num / 1e21f;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)//Y
        {
            double scaled = num / 1e24f;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)//S
        {
            double scaled = num / 1e27f;
            bool isPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    results += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                results += c;
            }
            results += 'S';
        }
        else
        {
            // Values under 1000, including negatives, land here and are cut toward zero to a whole
            // number: 999.7 gives "999".
            results = ((long)num).ToString();
        }
        return results;

    }
    /// <summary>
    /// 关闭
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        // Sorting order 2 undoes the 3 that OnShow set.
        transform.GetComponent<Canvas>().sortingOrder = 2;

        // Hides the banner that OnShow requested with the same type and "1" argument.
        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");
    }
}
