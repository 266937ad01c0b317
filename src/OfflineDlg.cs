/*
 * Computes and shows the coins earned while the game was closed, then lets the player claim them
 * as they are or doubled after a video ad. OnShow calls OfflineCoin, which sets
 * AppData.averageProfit from the planes on the field and multiplies it by the offline seconds into
 * tempCoin. OnBtnListener later hands tempCoin, or twice it, to MainLayer.OfflineCoin and closes
 * the dialog. SetNumGUI only formats the figure for the label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineDlg : BaseDlg
{
    [SerializeField]
    Text offlineCoin;

    [SerializeField]
    GameObject freeBtn;

    [SerializeField]
    GameObject adFreeBtn;

    /// <summary>
    /// Claimable amount; set by OfflineCoin on each show and read by the claim buttons.
    /// </summary>
    long tempCoin;

    [SerializeField]
    Image tip;

    [SerializeField]
    Image tip1;

    [SerializeField]
    Image tip2;

    [SerializeField]
    Image img3;

    [SerializeField]
    Sprite sprite;
    void Start()
    {
        // English mode makes the three tip images transparent, shows each one's first child in
        // their place, and hides img3.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
        {
            
            tip1.color = new Color(1, 1, 1, 0);
            tip1.transform.GetChild(0).gameObject.SetActive(true);

            tip.color = new Color(1, 1, 1, 0);
            tip.transform.GetChild(0).gameObject.SetActive(true);

            tip2.color = new Color(1, 1, 1, 0);
            tip2.transform.GetChild(0).gameObject.SetActive(true);
           

            img3.gameObject.SetActive(false);
        }
       
        // Without video ads the doubled-reward button is hidden and the free button is moved to
        // (4.3, -190) in local space.
        if (!SDKTool.Instance.isVideo)
        {
            adFreeBtn.SetActive(false);
            freeBtn.transform.localPosition = new Vector3(4.3f, -190, 0);
        }
        
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="obj"></param>
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        // OfflineCoin must run before the label is set, since it fills tempCoin.
        OfflineCoin();
        offlineCoin.text = SetNumGUI(tempCoin);

        SDKTool.Instance.UMStatistics(9, "合成玩法离线金币领取展示次数");
    }

    /// <summary>
    /// 按钮监听
    /// </summary>
    /// <param name="btn"></param>
    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "OfflineBtn":
                // When offline and not in English mode, the claim is refused and DlgNextTip is
                // shown with "0"; the dialog stays open and tempCoin is kept.
                if (Application.internetReachability==NetworkReachability.NotReachable &&MonoSingleton<LocalizationManager>.Instance.isEnglish==false)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                    return;
                }

                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OfflineCoin(tempCoin);

                OnHide();
                break;
            case "AdOfflineBtn":
                if (Application.internetReachability == NetworkReachability.NotReachable && MonoSingleton<LocalizationManager>.Instance.isEnglish == false)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                    return;
                }
                

                // In English mode a spent videoCount stops the ad and shows the notice dialog's
                // "ad" image.
                if (AppData.Instance.videoCount<=0 && MonoSingleton<LocalizationManager>.Instance.isEnglish==true)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }
                // The reward, the videoCount decrement and the close all happen only inside the
                // callback that ShowAd runs; if it never runs, the dialog stays open.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () =>
                {
                    AppData.Instance.videoCount--;
                    SDKTool.Instance.UMStatistics(10, "合成玩法离线金币3倍视频点击次数");

                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OfflineCoin(tempCoin * 2);

                    OnHide();
                });
                
                break;
            default:
                // Only names not matched above play the click sound; the three named buttons play
                // none here.
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);
                break;
        }
    }
    /// <summary>
    /// Rebuilds averageProfit from airIds and then sets tempCoin; when no id is positive,
    /// averageProfit keeps its earlier value.
    /// </summary>
    public void OfflineCoin()
    {

        List<int> planeIds = new List<int>();
        for (int i = 0; i < AppData.Instance.airIds.Count; i++)
        {
            // Only positive ids count as planes; zero or negative entries are skipped.
            if (AppData.Instance.airIds[i] > 0)
            {
                planeIds.Add(AppData.Instance.airIds[i]);
            }
        }


        if (planeIds.Count > 0)
        {
            // Starts at 1, so the profit is one more than the summed plane incomes.
            float coin = 1;
            for (int i = 0; i < planeIds.Count; i++)
            {
                // Each plane adds 2^(id-1)*25/(50.4/(id+8.6)+1), truncated to a whole number
                // before adding. Id 1 gives 25/6.25 = 4 and id 2 gives 50/5.755 = 8.69, added as
                // 8, so planes 1 and 2 make coin = 13.
                coin += (long)(Mathf.Pow(2, planeIds[i] - 1) * 25 / (50.4f / (planeIds[i] + 8.6f) + 1));

            }
            AppData.Instance.averageProfit = (long)coin;
        }

        // Offline time counts up to 5400 seconds: 600 s at a profit of 13 gives 7800, while any
        // absence of 5400 s or more gives 5400*13 = 70200.
        if (AppData.Instance.outSpanTime < 5400)
        {
            tempCoin = (long)AppData.Instance.outSpanTime * AppData.Instance.averageProfit;
        }
        else
        {
            tempCoin = 5400 * AppData.Instance.averageProfit;
        }
    }

    /// <summary>
    /// Abbreviates a number with K, M, B, T, P, E, Z, Y or S for each factor of 1000 from 1e3 up to
    /// below 1e30, keeping one digit after the point without rounding; anything else is printed as
    /// a truncated integer.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string str = string.Empty;
        if (num >= 1000 && num < 1000 * 1000)
        {
            double scaled = num / 1000f;
            bool hasDecimalPoint = false;

            // Copies characters of the scaled value up to the '.', then one more, and stops. 12345
            // becomes 12.345 and prints "12.3K"; 5000 becomes 5, has no point, and prints "5K".
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'K';

        }
        else if (num >= 1000 * 1000 && num < 1000 * 1000 * 1000)
        {
            double scaled = num / 1e6;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'M';
        }
        else if (num >= 1000 * 1000 * 1000 && num < 1000 * 1000 * 1000 * 1000d)
        {
            double scaled = num / 1e9;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'E';
        }

        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'Y';
        }

        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;
            bool hasDecimalPoint = false;
            foreach (char c in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += c;
                    break;
                }
                if (c == '.')
                {
                    hasDecimalPoint = true;
                }
                str += c;
            }
            str += 'S';
        }


        else
        {
            // Values below 1000, including negatives, and values of 1e30 or more land here and
            // drop their fraction: 999.9 prints "999".
            str = ((long)num).ToString();
        }

        return str;
    }

    public override void OnHide()
    {
        base.OnHide();
    }
}
