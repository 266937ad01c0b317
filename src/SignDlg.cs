/*
 * Runs a seven-day sign-in cycle stored in AppData. On show, each DailyItem compares the stored
 * last sign-in day-of-year with today to mask claimed days, highlight the claimable one or reset
 * the cycle, and then the claim buttons are enabled or greyed. A plain or video-doubled claim
 * records today, advances lastDailyAwardIndex through 1 to 7, grants diamonds for the 0-based
 * dailyCount in ChestOpen and saves. Hiding then refreshes the listing dialog and the main layer's
 * red dot, and SetNumGUI abbreviates the coin and diamond totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Descriptor for one day slot; SignDlg fills in only index, numbered 1 to 7 like
/// lastDailyAwardIndex.
/// </summary>
public class DailyInfo
{
    public int index;

    public string sp;
    public string tip;
}

/// <summary>
/// One cell of the sign-in strip: mask marks a day already claimed and select marks the day that
/// can be claimed now.
/// </summary>
public class DailyItem : MonoBehaviour
{
    [SerializeField] GameObject mask;
    [SerializeField] GameObject select;

    /// <summary>
    /// Besides setting visuals, this writes to AppData (counter resets and the red-dot flag), so
    /// drawing the strip changes saved state. Only the day-of-year is compared, not the year.
    /// </summary>
    public void OnShow(DailyInfo info)
    {
        // Already claimed today: every day up to the stored index is masked and none is selected,
        // since nothing is claimable until the next day.
        if(AppData.Instance.lastDailyDay == Utils.today.DayOfYear)//今天签到过)
        {
            if (info.index <= AppData.Instance.lastDailyAwardIndex)
            {
                mask.SetActive(true);
                select.SetActive(false);
            }
            else
            {
                mask.SetActive(false);
                select.SetActive(false);
            }
        }
        else if (AppData.Instance.lastDailyDay == Utils.today.AddDays(-1).DayOfYear)//昨天签到过
        {
            // Example: a stored index of 3 masks days 1 to 3 and selects day 4; an index of 7
            // wraps to 0, so nothing is masked and day 1 is selected.
            int last = AppData.Instance.lastDailyAwardIndex % 7;//满7天后从第1天重新开始
            if(info.index <= last)
            {
                mask.SetActive(true);
                select.SetActive(false);
            }
            else if (info.index > last + 1)
            {
                mask.SetActive(false);
                select.SetActive(false);
            }
            else
            {
                mask.SetActive(false);
                select.SetActive(true);

                // Raised only on the single selected item; OnRefresh then calls ShowBtn, which
                // leaves the flag set.
                AppData.Instance.isSignDot = true;//有签到红点 
            }
        }
        else//大于一天
        {
            mask.SetActive(false);

            // A gap of more than one day restarts the cycle, so the next claim pays the day-1
            // amount. Every one of the seven items repeats this same reset while drawing.
            AppData.Instance.lastDailyAwardIndex = 0;
            AppData.Instance.dailyCount = 0;

            if (info.index != 1)
            {
                select.SetActive(false);
            }
            else
            {
                select.SetActive(true);
                AppData.Instance.isSignDot = true;//有签到红点
            }
        }
    }
}

/// <summary>
/// Dialog with the day strip and the plain and double claim buttons. OnRefresh pairs items with
/// infos by position, so items should hold at most seven entries.
/// </summary>
public class SignDlg : BaseDlg
{
    [SerializeField] List<DailyItem> items;

    [SerializeField] [Header("签到按钮")] GameObject signBtn;
    [SerializeField] Text signText;

    [SerializeField] [Header("双倍签到按钮")] GameObject doubleBtn;
    [SerializeField] Text doubleImg;

    [SerializeField] Text coinCount;
    [SerializeField] Text diamonds;

    /// <summary>
    /// Objects shown in the default language and their English counterparts; Start swaps their
    /// visibility once when LocalizationManager reports English.
    /// </summary>
    [SerializeField] List<GameObject> objs;
    [SerializeField] List<GameObject> objsE;

    /// <summary>
    /// Set only in the video-reward callback right before ChestOpen, which reads it to choose the
    /// doubled amounts and then clears it.
    /// </summary>
    bool isDouble;

    readonly List<DailyInfo> infos = new List<DailyInfo>()
    {
        new DailyInfo()
        {
           index = 1,
        },
        new DailyInfo()
        {
           index = 2,
        },
        new DailyInfo()
        {
           index = 3,
        },
        new DailyInfo()
        {
           index = 4,
        },
        new DailyInfo()
        {
           index = 5,
        },
        new DailyInfo()
        {
           index = 6,
        },
        new DailyInfo()
        {
           index = 7,
        },
    };

    private void Start()
    {
        if (LocalizationManager.Instance.isEnglish)
        {
            foreach (var item in objs)
            {
                item.SetActive(false);
            }
            foreach (var item in objsE)
            {
                item.SetActive(true);
            }
        }
        // Without video support, the double button is hidden and the plain button is moved to a
        // fixed local position at y -302.
        if (!SDKTool.Instance.isVideo)
        {
            signBtn.transform.localPosition = new Vector3(0, -302, 0);

            doubleBtn.SetActive(false);
        }
    }

    private void Update()
    {
    }
    /// <summary>
    /// Items are drawn first because their OnShow may reset counters or raise isSignDot. The
    /// buttons are decided afterwards: greyed and disabled if today's day-of-year is already
    /// stored, otherwise active. The coin and diamond totals are written last, in abbreviated form.
    /// </summary>
    public void OnRefresh()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].OnShow(infos[i]);
        }

        if (AppData.Instance.lastDailyDay == Utils.today.DayOfYear)
        {
            HideBtn();
        }
        else
        {
            ShowBtn();
        }

        coinCount.text = SetNumGUI(AppData.Instance.coinCount); 
        diamonds.text = SetNumGUI(AppData.Instance.diamonds);
    }

    /// <summary>
    /// Tints both buttons' first image child, the double button's second child and both labels
    /// grey, then disables them. Clearing isSignDot here removes the red dot for a day already
    /// claimed.
    /// </summary>
    void HideBtn()
    {
        signBtn.transform.GetChild(0).GetComponent<Image>().color = Color.gray;
        signText.color = Color.gray;

        doubleBtn.transform.GetChild(0).GetComponent<Image>().color = Color.gray;
        doubleBtn.transform.GetChild(1).GetComponent<Image>().color = Color.gray;
        doubleImg.color = Color.gray;

        signBtn.GetComponent<Button>().interactable = false;
        doubleBtn.GetComponent<Button>().interactable = false;

        AppData.Instance.isSignDot = false;//取消签到红点
    }
    /// <summary>
    /// Undoes HideBtn's tint and interactivity, but leaves isSignDot as the items set it.
    /// </summary>
    void ShowBtn()
    {
        signBtn.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        signText.color = Color.white;

        doubleBtn.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        doubleBtn.transform.GetChild(1).GetComponent<Image>().color = Color.white;
        doubleImg.color = Color.white;

        signBtn.GetComponent<Button>().interactable = true;
        doubleBtn.GetComponent<Button>().interactable = true;
    }

    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false);

        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "AddDiamondsBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgDiamonds);
                break;
            case "DoubleBtn":

                // Both claim paths stop here when offline outside English mode and show DlgNextTip
                // with "0"; in English mode the network check is skipped.
                if (Application.internetReachability == NetworkReachability.NotReachable && !LocalizationManager.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                }
                else
                {
                    // The videoCount limit is checked only in English mode; when it is spent, the
                    // notice is shown and no ad is requested.
                    if (AppData.Instance.videoCount <= 0 && LocalizationManager.Instance.isEnglish)
                    {
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");

                        Debug.Log("视频测试次数用完...");
                        return;
                    }

                    // All claim bookkeeping runs inside the ad callback, so nothing is recorded or
                    // granted unless the SDK invokes it. isDouble must be set before ChestOpen
                    // runs so the doubled table is used.
                    SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () =>
                    {
                        AppData.Instance.videoCount--;
                        SDKTool.Instance.UMStatistics(23, "签到页面双倍签到点击次数");
                        AppData.Instance.lastDailyDay = Utils.today.DayOfYear;
                        // Cycles the claimed-day index through 1 to 7: 6 becomes 7, 7 becomes 1 (7
                        // % 7 + 1), and 0 after a reset becomes 1.
                        AppData.Instance.lastDailyAwardIndex = AppData.Instance.lastDailyAwardIndex % 7 + 1;
                        isDouble = true;

                        ChestOpen();

                        AppData.Instance.isSignDot = false;//取消签到红点
                        OnHide();
                        // OnHide above has already asked the listing dialog to refresh; after a
                        // successful claim, it is then closed as well.
                        MonoSingleton<UIMgr>.Instance.GetDlg<ListingDlg>(Enums.DlgId.DlgListing).OnHide();
                    });
                }
                break;
            case "SignBtn":
                if (Application.internetReachability == NetworkReachability.NotReachable && !LocalizationManager.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                }
                else
                {
                    // The plain claim does the same bookkeeping right away, with no ad step and no
                    // change to videoCount.
                    SDKTool.Instance.UMStatistics(22, "签到页面普通签到点击次数");
                    AppData.Instance.lastDailyDay = Utils.today.DayOfYear;
                    AppData.Instance.lastDailyAwardIndex = AppData.Instance.lastDailyAwardIndex % 7 + 1;

                    ChestOpen();
                    AppData.Instance.isSignDot = false;//取消签到红点
                    OnHide();
                    MonoSingleton<UIMgr>.Instance.GetDlg<ListingDlg>(Enums.DlgId.DlgListing).OnHide();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Grants the diamonds for slot dailyCount (0 to 6) through MainLayer.CollectDiamonds. The loop
    /// only matches i against dailyCount, so at most one call is made, and none if items has fewer
    /// than dailyCount + 1 entries. The second argument rises by 10 per day in the plain table (20
    /// to 80) and by 20 in the doubled one (40 to 160), always twice the plain amount; the first
    /// argument is 20 in every case.
    /// </summary>
    void ChestOpen()
    {
        if (isDouble)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (i == AppData.Instance.dailyCount)
                {
                    switch (i)
                    {
                        case 0:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 40);
                            break;
                        case 1:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 60);
                            break;
                        case 2:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 80);
                            break;
                        case 3:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 100);
                            break;
                        case 4:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 120);
                            break;
                        case 5:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 140);
                            break;
                        case 6:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 160);
                            break;
                        default:
                            break;
                    }
                }
            }
            isDouble = false;
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (i == AppData.Instance.dailyCount)
                {
                    switch (i)
                    {
                        case 0:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 20);
                            break;
                        case 1:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 30);
                            break;
                        case 2:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 40);
                            break;
                        case 3:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 50);
                            break;
                        case 4:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 60);
                            break;
                        case 5:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 70);
                            break;
                        case 6:
                            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectDiamonds(20, 80);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        // Advances the reward slot and wraps it at 7, so slot 6 is followed by 0. It stays in step
        // with lastDailyAwardIndex: after three claims, the index is 3 and dailyCount is 3, so the
        // next claim pays slot 3 (day 4). SaveData also stores the lastDaily fields set by the
        // caller.
        AppData.Instance.dailyCount++;
        AppData.Instance.dailyCount = AppData.Instance.dailyCount % 7;

        AppData.Instance.SaveData();
    }

    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        // Raised while open so the dialog draws above order-2 canvases; OnHide restores 2.
        transform.GetComponent<Canvas>().sortingOrder = 3;

        OnRefresh();
    }

    /// <summary>
    /// Every hide refreshes the listing dialog and the main layer's red dot, so both pick up the
    /// isSignDot and counter changes made here, including when the dialog is closed without a
    /// claim.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        transform.GetComponent<Canvas>().sortingOrder = 2;

        MonoSingleton<UIMgr>.Instance.GetDlg<ListingDlg>(Enums.DlgId.DlgListing).OnRefresh();

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowRedDot();
    }

    /// <summary>
    /// Divides by the power of 1000 for the value's range and appends K, M, B, T, P, E, Z, Y or S.
    /// From the scaled value's default string, it keeps everything up to the decimal point plus one
    /// digit after it, cutting off the rest rather than rounding. Example: 1234567 becomes
    /// 1.234567, shown as "1.2M"; 25000 becomes 25, which has no point, shown as "25K".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = string.Empty;
        char c;
        if (num >= 1000 && num < 1000000)
        {
            double scaled = num / 1000;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                // Once the point has been copied, one more character is appended and the loop
                // stops, giving at most one decimal digit.
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;

            }

            numText = numText + 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double scaled = num / 1000000;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double scaled = num / 1000000000;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;

            bool isPoint = false;
            String digits = scaled.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                c = digits[i];
                if (isPoint)
                {
                    numText = numText + c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText = numText + c;
            }
            numText = numText + 'S';
        }
        else
        {
            // Values below 1000, including negatives, fall through to here, as do values from 1e30
            // up. The fraction is cut off, so 999.9 is shown as "999".
            numText = ((long)num).ToString();
        }

        return numText;
    }
}
