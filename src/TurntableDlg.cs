/*
 * Runs a daily lucky-wheel dialog in which a free ticket spins an eight-slot wheel, and the slot
 * picked by weighted random decides the reward. The click handler spends a ticket and calls
 * RotateTurntable, which picks index and tweens the wheel. When the tween ends, ShowReward
 * computes temProfit from plane or daily income, or shows a box slot offering an ad. ConfirmBtn
 * then pays temProfit through CollectCoin, whose flying coins add it to AppData one share at a
 * time. The fields lastIndex, index and temProfit carry state between these steps, and AppData
 * holds tickets, balances and the ad bonus flag.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TurntableDlg : BaseDlg
{
    /// <summary>
    /// Slot of the previous spin, or -1 before any spin. RotateTurntable will not pick it again,
    /// and a value of 2 or 5 forces the next pick to 0. ShowReward reads it to apply the box
    /// multiplier.
    /// </summary>
    private int lastIndex = -1;  // 上一次位置

    /// <summary>
    /// Weights per slot in wheel order, summing to 1. The cumulative bounds are 0.15, 0.19, 0.59,
    /// 0.60, 0.75, 0.95, 0.99 and 1.00, so for example rand 0.5 falls in slot 2.
    /// </summary>
    private float[] probabilities = new float[8] { 0.15f, 0.04f, 0.40f, 0.01f, 0.15f, 0.20f, 0.04f, 0.01f };

    [SerializeField] private RectTransform turntable;
    [SerializeField] private Text second;

    [SerializeField] private GameObject showReward;
    [SerializeField] private Image img;
    [SerializeField] private Text coin;
    [SerializeField] private Button freeBtn;
    [SerializeField] private Text coinCount;
    [SerializeField] private Text sliderCoin;
    [SerializeField] private Text diamonds;
    [SerializeField] private GameObject coinObj;
    [SerializeField] private GameObject sliderCoinObj;
    [SerializeField] private Image coinImg;
    [SerializeField] private Image sliderCoinImg;

    [SerializeField] private Image boxTip;
    [SerializeField] private Image boxTip2;

    [SerializeField] private GameObject conBtn;
    [SerializeField] private GameObject adFreeBtn;  //看视频按钮
    [SerializeField] private GameObject showGratis; //免费次数不足
    [SerializeField] private GameObject redBoxTip;  //是否点击红宝箱奖励
    [SerializeField] private GameObject usend; //已使用
    [SerializeField] private GameObject adGratisBtn; //获取更多免费
    [SerializeField] private GameObject gratisTip; //奖券不足

    /// <summary>
    /// Read only at fixed positions in this class, so the inspector order must match those
    /// positions.
    /// </summary>
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Image tableImg;
    [SerializeField] private Image fewCoinImg;
    [SerializeField] private Image midCoinImg;
    [SerializeField] private Image giftBox3Img;
    [SerializeField] private Image largeCoinImg;
    [SerializeField] private Image fewSilverCoinImg;
    [SerializeField] private Image giftBox5Img;
    [SerializeField] private Image midSilverCoinImg;
    [SerializeField] private Image largeSilverCoinImg;

    [SerializeField] private Image imageFree;
    [SerializeField] private Image tipReward;
    [SerializeField] private Image conImg;
    [SerializeField] private Image adFrImg;
    [SerializeField] private Image gratisImg;
    [SerializeField] private Image boxesTip;
    [SerializeField] private Image ticketImg;
    [SerializeField] private Image startImg;
    [SerializeField] private Image usedImg;

    /// <summary>
    /// Slot chosen by the latest RotateTurntable, read by ShowReward and ConfirmBtn.
    /// </summary>
    private int index;
    /// <summary>
    /// Amount computed by ShowReward and paid by ConfirmBtn. Box slots 2 and 5 leave it holding the
    /// earlier spin's value.
    /// </summary>
    private long temProfit;

    /// <summary>
    /// In English mode each listed image is made fully transparent and its first child is
    /// activated, so the child shows in place of the image's sprite. usedImg gets a different
    /// sprite and is resized to fit it. Because this runs only in Start, a later language change is
    /// not applied.
    /// </summary>
    void Start()
    {
        if (LocalizationManager.Instance.isEnglish)
        {
            tableImg.color = new Color(1, 1, 1, 0);
            tableImg.transform.GetChild(0).gameObject.SetActive(true);

            fewCoinImg.color = new Color(1, 1, 1, 0);
            fewCoinImg.transform.GetChild(0).gameObject.SetActive(true);
            midCoinImg.color = new Color(1, 1, 1, 0);
            midCoinImg.transform.GetChild(0).gameObject.SetActive(true);
            giftBox3Img.color = new Color(1, 1, 1, 0);
            giftBox3Img.transform.GetChild(0).gameObject.SetActive(true);
            largeCoinImg.color = new Color(1, 1, 1, 0);
            largeCoinImg.transform.GetChild(0).gameObject.SetActive(true);
            fewSilverCoinImg.color = new Color(1, 1, 1, 0);
            fewSilverCoinImg.transform.GetChild(0).gameObject.SetActive(true);
            giftBox5Img.color = new Color(1, 1, 1, 0);
            giftBox5Img.transform.GetChild(0).gameObject.SetActive(true);
            midSilverCoinImg.color = new Color(1, 1, 1, 0);
            midSilverCoinImg.transform.GetChild(0).gameObject.SetActive(true);
            largeSilverCoinImg.color = new Color(1, 1, 1, 0);
            largeSilverCoinImg.transform.GetChild(0).gameObject.SetActive(true);

            imageFree.color = new Color(1, 1, 1, 0);
            imageFree.transform.GetChild(0).gameObject.SetActive(true);
            tipReward.color = new Color(1, 1, 1, 0);
            tipReward.transform.GetChild(0).gameObject.SetActive(true);
            conImg.color = new Color(1, 1, 1, 0);
            conImg.transform.GetChild(0).gameObject.SetActive(true);
            adFrImg.color = new Color(1, 1, 1, 0);
            adFrImg.transform.GetChild(0).gameObject.SetActive(true);
            gratisImg.color = new Color(1, 1, 1, 0);
            gratisImg.transform.GetChild(0).gameObject.SetActive(true);
            boxesTip.color = new Color(1, 1, 1, 0);
            boxesTip.transform.GetChild(0).gameObject.SetActive(true);
            ticketImg.color = new Color(1, 1, 1, 0);
            ticketImg.transform.GetChild(0).gameObject.SetActive(true);
            startImg.color = new Color(1, 1, 1, 0);
            startImg.transform.GetChild(0).gameObject.SetActive(true);

            usedImg.sprite = sprites[15];
            usedImg.SetNativeSize();
        }
    }

    /// <summary>
    /// Hides any reward panel still open from an earlier visit before updating the labels.
    /// </summary>
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        showReward.SetActive(false);
        OnRefresh();
    }

    /// <summary>
    /// Copies the ticket count and balances from AppData into the labels. It is called after every
    /// change made here.
    /// </summary>
    public void OnRefresh()
    {
        second.text = AppData.Instance.gratisCount.ToString();
        coinCount.text = SetNumGUI(AppData.Instance.coinCount);
        sliderCoin.text = SetNumGUI(AppData.Instance.sliderCoin);
        diamonds.text = SetNumGUI(AppData.Instance.diamonds);
    }

    /// <summary>
    /// Checked every frame while the dialog is active. When the stored day-of-year differs from
    /// today, tickets are reset to 5 (not added) and the ad-ticket offer is made available again.
    /// </summary>
    void Update()
    {
        if (AppData.Instance.gratisInfo.day != Utils.today.DayOfYear)
        {
            AppData.Instance.gratisCount = 5;
            AppData.Instance.gratisInfo.day = Utils.today.DayOfYear;
            AppData.Instance.isAdGratis = false;//广告复位
        }
    }

    /// <summary>
    /// Buttons are routed by their GameObject name, so a renamed button falls through to default
    /// and does nothing.
    /// </summary>
    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "AdGratisBtn":
                // The offline block applies only outside English mode.
                if (Application.internetReachability == NetworkReachability.NotReachable && !LocalizationManager.Instance.isEnglish)
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                    return;
                }
                // The reward is granted only inside the callback, after the SDK invokes it.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () =>
                {
                    SDKTool.Instance.UMStatistics(16, "视频点击领取奖券次数");
                    SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");
                    showGratis.SetActive(false);
                    freeBtn.GetComponent<Image>().raycastTarget = true;
                    AppData.Instance.gratisCount += 5;
                    OnRefresh();
                });
                break;
            case "HideShowBtn":
                SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");
                showReward.SetActive(false);
                showGratis.SetActive(false);
                freeBtn.GetComponent<Image>().raycastTarget = true;
                break;

            case "AdFreeBtn":
                if (Application.internetReachability == NetworkReachability.NotReachable && !LocalizationManager.Instance.isEnglish)
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                    return;
                }
                // The videoCount limit is checked only in English mode.
                if (AppData.Instance.videoCount <= 0 && LocalizationManager.Instance.isEnglish)
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }

                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () =>
                {
                    AppData.Instance.videoCount--;
                    showReward.SetActive(false);
                    freeBtn.GetComponent<Image>().raycastTarget = true;
                    // Consumed by the next ShowReward that pays an amount, which multiplies it and
                    // clears the flag.
                    AppData.Instance.isTurntableDouble = true;

                    // ShowReward has already stored the box slot in lastIndex, so this picks the
                    // x3 tip for slot 2 or the x5 tip for slot 5.
                    if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                    {
                        boxTip.sprite = sprites[7];
                        boxTip.gameObject.SetActive(true);

                        SDKTool.Instance.UMStatistics(12, "幸运转盘3倍视频点击次数");
                        if (LocalizationManager.Instance.isEnglish)
                        {
                            boxTip.sprite = sprites[11];
                            boxTip.SetNativeSize();
                        }
                    }
                    else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                    {
                        boxTip.sprite = sprites[8];
                        boxTip.gameObject.SetActive(true);

                        SDKTool.Instance.UMStatistics(14, "幸运转盘5倍视频点击次数");
                        if (LocalizationManager.Instance.isEnglish)
                        {
                            boxTip.sprite = sprites[12];
                            boxTip.SetNativeSize();
                        }
                    }
                });
                break;
            case "AddSilverCoinBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgCoin, null);
                break;
            case "AddDiamondsBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgDiamonds, null);
                break;
            case "ConfirmBtn":
                if (Application.internetReachability == NetworkReachability.NotReachable && !LocalizationManager.Instance.isEnglish)
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgNextTip, "0");
                    return;
                }
                showReward.SetActive(false);
                freeBtn.GetComponent<Image>().raycastTarget = true;
                // Slots 0, 1 and 3 pay coinCount (type 1), and slots 4, 6 and 7 pay sliderCoin.
                // The box slots pay nothing here, and ten flying coins each carry a tenth of
                // temProfit.
                if (index == 0 || index == 1 || index == 3)
                    CollectCoin(coinObj, Vector3.zero, coinImg.gameObject, 10, temProfit, 1);
                else if (index == 4 || index == 6 || index == 7)
                    CollectCoin(sliderCoinObj, Vector3.zero, sliderCoinImg.gameObject, 10, temProfit, 2);
                break;
            case "FreeBtn":
                // Blocks repeat taps while the wheel turns. HideShowBtn, ConfirmBtn, and the
                // AdFreeBtn and AdGratisBtn callbacks turn it back on.
                freeBtn.GetComponent<Image>().raycastTarget = false;
                if (AppData.Instance.gratisCount < 1)
                {
                    SDKTool.Instance.UMStatistics(15, "奖券不足页面展示次数");
                    SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);
                    showGratis.SetActive(true);
                    if (!SDKTool.Instance.isVideo)
                    {
                        usend.SetActive(true);
                        adGratisBtn.SetActive(false);
                        gratisTip.SetActive(false);
                    }
                    else
                    {
                        // The flag is set when the panel is first shown rather than after
                        // watching, so the first empty panel of the day offers the ad and later
                        // ones show the used state.
                        if (AppData.Instance.isAdGratis)
                        {
                            usend.SetActive(true);
                            adGratisBtn.SetActive(false);
                            gratisTip.SetActive(false);
                        }
                        AppData.Instance.isAdGratis = true;
                    }
                }
                else
                {
                    // The ticket is spent before the spin starts.
                    AppData.Instance.gratisCount--;
                    RotateTurntable();
                }
                OnRefresh();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the spin sound, chooses index from the cumulative weights, then tweens the wheel so it
    /// stops on that slot.
    /// </summary>
    public void RotateTurntable()
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundTurntable, false, null, 6);
        float rand = UnityEngine.Random.Range(0f, 1f);
        index = 0;
        float y = 0;
        if (SDKTool.Instance.isVideo)
        {
            for (int i = 0, count = probabilities.Length; i < count; i++)
            {
                y += probabilities[i];
                // The first slot whose cumulative bound exceeds rand wins. If rand falls in
                // lastIndex's range, the next slot wins instead, since its bound is higher too.
                // When lastIndex is 2 or 5 no slot qualifies and index stays 0, and the same
                // happens if lastIndex is 7 and rand is at least 0.99.
                if (rand < y && lastIndex != 2 && lastIndex != 5 && i != lastIndex)
                {
                    index = i;
                    break;
                }
            }
        }
        else
        {
            // Without video the box slots are remapped, 2 to 0 and 5 to 4, so boxes, which need an
            // ad, never appear.
            for (int i = 0, count = probabilities.Length; i < count; i++)
            {
                y += probabilities[i];
                if (rand < y && lastIndex != 2 && lastIndex != 5 && i != lastIndex)
                {
                    if (i == 2)
                    {
                        index = 0;
                    }
                    else if (i == 5)
                    {
                        index = 4;
                    }
                    else
                    {
                        index = i;
                    }
                    break;
                }
            }
        }
        // Target is index*45 plus a 5–40 degree offset, minus the current rotation. For example
        // index 3, offset 20 and current z 100 give 55, so the wheel ends at 100+55+2160 = 2315,
        // which is 155 degrees, inside slot 3.
        float angle = UnityEngine.Random.Range(5f, 40f) + index * 45f - turntable.localRotation.eulerAngles.z;

        while (angle < 0f)
        {
            angle = angle + 360f;
        }
        // After the loop the angle is non-negative, and this reduces it to the range 0–360.
        angle = Mathf.Abs(angle - (int)(angle / 360) * 360);
        // Adds six full turns so the spin is visible without changing where it stops.
        angle = angle + 360 * 6;
        // LocalAxisAdd rotates by the angle relative to the current pose, and ShowReward runs once
        // the 3-second tween ends.
        turntable.DOLocalRotate(new Vector3(0, 0, angle), 3, RotateMode.LocalAxisAdd).OnComplete(ShowReward);
    }

    /// <summary>
    /// Sums a profit term for every positive plane id. Each term is truncated to a whole number
    /// before it is added.
    /// </summary>
    public float AverageProfit()
    {
        List<int> curPlaneIds = new List<int>();
        float tempProfit = 0;
        curPlaneIds.Clear();
        for (int i = 0; i < AppData.Instance.airIds.Count; i++)
        {
            if (AppData.Instance.airIds[i] > 0)
            {
                curPlaneIds.Add(AppData.Instance.airIds[i]);
            }
        }
        if (curPlaneIds.Count > 0)
        {
            for (int i = 0; i < curPlaneIds.Count; i++)
            {
                // With id 1 and rate 1 the term is 25 / (50.4/9.6 + 1) = 25 / 6.25 = 4.
                tempProfit = (tempProfit + ((long)((Mathf.Pow(2, curPlaneIds[i] - 1) * 25.0f) * AppData.Instance.planeProfitRate / ((50.4f / (curPlaneIds[i] + 8.6f)) + 1.0f))));
            }
            // Stored only when at least one positive id exists. Otherwise 0 is returned and the
            // stored average is left unchanged.
            AppData.Instance.averageProfit = (long)tempProfit;
        }
        return tempProfit;
    }

    private void ShowReward()
    {
        // Resets every tip and the ad button, then the switch turns on the ones this slot needs.
        boxTip2.gameObject.SetActive(false);
        adFreeBtn.SetActive(false);
        showReward.SetActive(true);
        redBoxTip.SetActive(index == 2 || index == 5);
        boxTip.gameObject.SetActive(false);
        switch (index)
        {
            case 0:
                // Gold slots pay average profit times 60, 360 or 1800. Silver slots pay daily
                // income times 30, 180 or 900.
                temProfit = ((long)AverageProfit()) * 60;
                if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                {
                    // After a box slot and a watched ad, the next paid result is multiplied by 3
                    // or 5 and the flag is cleared so it applies once.
                    temProfit = temProfit * 3;
                    AppData.Instance.isTurntableDouble = false;
                }
                else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 5;
                    AppData.Instance.isTurntableDouble = false;
                }
                img.sprite = sprites[0];
                coin.text = SetNumGUI(temProfit);
                break;
            case 1:
                temProfit = ((long)AverageProfit()) * 360;
                if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 3;
                    AppData.Instance.isTurntableDouble = false;
                }
                else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 5;
                    AppData.Instance.isTurntableDouble = false;
                }
                img.sprite = sprites[1];
                coin.text = SetNumGUI(temProfit);
                break;
            case 2:
                SDKTool.Instance.UMStatistics(11, "幸运转盘3倍宝箱展示次数");
                img.sprite = sprites[6];
                // Box slots show no amount and only offer the ad button that arms the multiplier
                // for the next spin.
                coin.text = string.Empty;
                boxTip2.sprite = sprites[9];
                boxTip2.gameObject.SetActive(true);
                if (LocalizationManager.Instance.isEnglish)
                {
                    boxTip2.sprite = sprites[13];
                    boxTip2.SetNativeSize();
                }
                adFreeBtn.SetActive(true);
                break;
            case 3:
                temProfit = ((long)AverageProfit()) * 1800;
                if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 3;
                    AppData.Instance.isTurntableDouble = false;
                }
                else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 5;
                    AppData.Instance.isTurntableDouble = false;
                }
                img.sprite = sprites[2];
                coin.text = SetNumGUI(temProfit);
                break;
            case 4:
                // Casts after multiplying, so fractional daily income still counts here.
                temProfit = (long)(AppData.Instance.GetCoinDailyAttribute()[Constants.CoinDailyAttribute.AttributeDailyIncome].value * 30);
                if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 3;
                    AppData.Instance.isTurntableDouble = false;
                }
                else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 5;
                    AppData.Instance.isTurntableDouble = false;
                }
                img.sprite = sprites[3];
                coin.text = SetNumGUI(temProfit);
                break;
            case 5:
                SDKTool.Instance.UMStatistics(13, "幸运转盘5倍宝箱展示次数");
                img.sprite = sprites[6];
                coin.text = string.Empty;
                boxTip2.sprite = sprites[10];
                boxTip2.gameObject.SetActive(true);
                if (LocalizationManager.Instance.isEnglish)
                {
                    boxTip2.sprite = sprites[14];
                    boxTip2.SetNativeSize();
                }
                adFreeBtn.SetActive(true);
                break;
            case 6:
                // The cast binds to the value before the multiply, so any fraction of daily income
                // is dropped first.
                temProfit = (long)AppData.Instance.GetCoinDailyAttribute()[Constants.CoinDailyAttribute.AttributeDailyIncome].value * 180;
                if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 3;
                    AppData.Instance.isTurntableDouble = false;
                }
                else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 5;
                    AppData.Instance.isTurntableDouble = false;
                }
                img.sprite = sprites[4];
                coin.text = SetNumGUI(temProfit);
                break;
            case 7:
                temProfit = (long)AppData.Instance.GetCoinDailyAttribute()[Constants.CoinDailyAttribute.AttributeDailyIncome].value * 900;
                if (lastIndex == 2 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 3;
                    AppData.Instance.isTurntableDouble = false;
                }
                else if (lastIndex == 5 && AppData.Instance.isTurntableDouble)
                {
                    temProfit = temProfit * 5;
                    AppData.Instance.isTurntableDouble = false;
                }
                img.sprite = sprites[5];
                coin.text = SetNumGUI(temProfit);
                break;
            default:
                break;
        }
        // Stored last so the next spin and the AdFreeBtn callback see this result.
        lastIndex = index;
    }

    /// <summary>
    /// Scales the number into a band with a suffix and keeps at most one digit after the decimal
    /// point by truncation, not rounding. For example 12345 becomes 12.345 and shows "12.3K", and
    /// 5000 becomes "5K".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = string.Empty;

        if (num >= 1000 && num < 1000000)
        {
            double k = num / 1000;
            bool ifPoint = false;
            // Copies characters up to the decimal point and then one more before stopping.
            foreach (char c in k.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double m = num / 1000000;
            bool ifPoint = false;
            foreach (char c in m.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }

                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double b = num / 1000000000;
            bool ifPoint = false;
            foreach (char c in b.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            // These band bounds are float literals, so they are compared at float precision after
            // widening to double.
            double t = num / 1e12f;
            bool ifPoint = false;
            foreach (char c in t.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double p = num / 1e15f;
            bool ifPoint = false;
            foreach (char c in p.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double e = num / 1e18f;
            bool ifPoint = false;
            foreach (char c in e.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double z = num / 1e21f;
            bool ifPoint = false;
            foreach (char c in z.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double y = num / 1e24f;
            bool ifPoint = false;
            foreach (char c in y.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double s = num / 1e27f;
            bool ifPoint = false;
            foreach (char c in s.ToString())
            {
                if (ifPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.') ifPoint = true;

                numText += c;
            }
            numText += 'S';
        }
        else
            numText = ((long)num).ToString();

        return numText;
    }

    /// <summary>
    /// Set while the target icon is pulsing, so coins arriving in the meantime do not start
    /// overlapping pulses.
    /// </summary>
    bool isScaleCoin = false;
    /// <summary>
    /// Clones obj count times. Each clone bursts outward, then flies to endObj, where it is
    /// destroyed and credits its share of coin. The full amount is credited only after every clone
    /// arrives.
    /// </summary>
    public void CollectCoin(GameObject obj, Vector3 startPos, GameObject endObj, int count, long coin, int typeCoin)
    {
        float offset = 0f;
        // Splits a full circle into count equal angles, so the burst directions spread evenly.
        float interval = Mathf.PI * 2 / count;
        for (int i = 0; i < count; i++)
        {
            GameObject flyingCoin = Instantiate(obj, obj.transform.parent);
            // Pushes the clone forward in depth (z -100) relative to the start point.
            flyingCoin.transform.localPosition = startPos + new Vector3(0, 0, -100);
            flyingCoin.SetActive(true);
            float r = UnityEngine.Random.Range(0.2f, 1f);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(flyingCoin.transform.DOScale(390, 0.5f));
            sequence.Append(flyingCoin.transform.DOScale(300, 0.5f));
            // Loops forever, until the clone is destroyed on arrival.
            flyingCoin.transform.DORotate(new Vector3(0, 180, 0), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);
            Sequence sequence1 = DOTween.Sequence();
            // The burst goes a random 0.2–1 units in this clone's direction before the flight to
            // the target.
            sequence1.Append(flyingCoin.transform.DOMove(flyingCoin.transform.position + new Vector3(r * (float)Math.Sin(offset + interval * i), r * (float)Math.Cos(offset + interval * i), 0), 0.33f));
            sequence1.Append(flyingCoin.transform.DOMove(endObj.transform.position, UnityEngine.Random.Range(0.55f, 1.05f), false).SetEase(Ease.InSine));
            sequence1.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence sequence2 = DOTween.Sequence();
                    sequence2.Append(endObj.transform.DOScale(1.1f, 0.1f));
                    sequence2.Append(endObj.transform.DOScale(1, 0.1f));
                    sequence2.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }
                Destroy(flyingCoin);
                // Each arrival adds coin/count. With coin 1000 and count 10, ten arrivals add 100
                // each. Type 1 credits coinCount, and any other type credits sliderCoin.
                if (typeCoin == 1)
                    AppData.Instance.coinCount += (double)coin / count;
                else
                    AppData.Instance.sliderCoin += (double)coin / count;

                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundCoin, false, null, -1);

                OnRefresh();
            });
        }
    }
}
