/*
 * Lets the player convert diamonds into silver coins at a per-diamond rate taken from the daily
 * coin attribute. OnShow raises the canvas sorting order, shows a banner ad and preselects one
 * diamond when any are owned. The Down and Up buttons step the selection between zero and the
 * owned total and recompute the coin amount. Exchange moves both amounts into AppData, asks the
 * main layer to collect and refresh, and closes the dialog. The selection lives only in
 * tempdiamonds and tempCoin: OnRefresh formats them with SetNumGUI, and Update reads them every
 * frame to toggle the button image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 银币对话框类
/// </summary>
public class CoinDlg : BaseDlg
{
    /// <summary>
    /// 银币对象文本
    /// </summary>
    [SerializeField]
    private Text coin;

    /// <summary>
    /// 钻石对象文本
    /// </summary>
    [SerializeField]
    private Text diamonds;

    /// <summary>
    /// 按钮图像
    /// </summary>
    [SerializeField]
    private Image img;

    /// <summary>
    /// 按钮图像
    /// </summary>
    [SerializeField]
    private Sprite[] sprites;

    /// <summary>
    /// 提示图像
    /// </summary>
    [SerializeField]
    private Image tip;

    /// <summary>
    /// 提示图像
    /// </summary>
    [SerializeField]
    private Image coinTip;

    /// <summary>
    /// 提示图像
    /// </summary>
    [SerializeField]
    private Image extip;

    /// <summary>
    /// 提示图像
    /// </summary>
    [SerializeField]
    private Image eptip;

    /// <summary>
    /// 临时钻石
    /// </summary>
    private double tempdiamonds;

    /// <summary>
    /// 临时银币
    /// </summary>
    private double tempCoin;
    /// <summary>
    /// 开始时调用
    /// </summary>
    private void Start()

    {
        // In English mode each of the four tip images gets alpha 0 instead of being disabled, and
        // its first child is switched on. Because the image's GameObject stays active, the child
        // is still drawn while the image graphic itself is not.
        if(MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
        {
            tip.color = new Color(1, 1, 1, 0);

            tip.transform.GetChild(0).gameObject.SetActive(true);

            coinTip.color = new Color(1, 1, 1, 0);

            coinTip.transform.GetChild(0).gameObject.SetActive(true);

            extip.color = new Color(1, 1, 1, 0);
            extip.transform.GetChild(0).gameObject.SetActive(true);
            eptip.color = new Color(1, 1, 1, 0);
            eptip.transform.GetChild(0).gameObject.SetActive(true);
        }
       
    }

    #region 方法

    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        // A higher sorting order draws this canvas over canvases with a lower order; OnHide puts
        // it back to 2.
        transform.GetComponent<Canvas>().sortingOrder = 4;
        // With at least one diamond the selection starts at one. With none, both amounts start at
        // zero, which also makes Update turn off clicks on the button image.
        if(AppData.Instance.diamonds > 0)
        {
            tempdiamonds = 1;
            // The per-diamond rate is truncated to a whole number before it is multiplied. An
            // attribute value of 2.5 gives 1250, so one diamond shows 1250 coins and three would
            // show 3750. A value of 1.003 gives 501.5, which is cut to 501.
            tempCoin = (long)(500 * AppData.Instance.GetCoinDailyAttribute()[Constants.CoinDailyAttribute.AttributeCoinValues].value) * tempdiamonds;
        }
        else
        {
            tempdiamonds = 0;
            tempCoin = 0;
        }

        // The banner opened here is closed in OnHide, and both the HideBtn and the ExchangeBtn
        // paths end there.
        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);

        OnRefresh();
    }

    /// <summary>
    /// Reads only the two selection fields, so it has to run after they change; each branch that
    /// changes them calls it.
    /// </summary>
    public void OnRefresh()
    {
        diamonds.text = SetNumGUI(tempdiamonds);
        coin.text = SetNumGUI(tempCoin);
    }

    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="name">按钮游戏对象</param>
    public void OnBtnListener(string name)
    {
        // The click sound plays for every name, including names that match no branch.
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);

        if (name == "HideBtn")
        {

            OnHide();
        }
        else if(name == "DownBtn")
        {
            // Stepping down clamps at zero: from 0 the value goes to -1 and is set back to 0.
            tempdiamonds -= 1; 
            if (tempdiamonds <= 0)
            {
                tempdiamonds = 0;
            }
            tempCoin = (long)(500 * AppData.Instance.GetCoinDailyAttribute()[Constants.CoinDailyAttribute.AttributeCoinValues].value) * tempdiamonds;

            OnRefresh();
        }
        else if (name == "UpBtn")
        {
            // Stepping up clamps at the owned total. For example, owning 3 with 3 selected, Up
            // gives 4, which is pulled back to 3.
            tempdiamonds += 1;
            if (tempdiamonds >= AppData.Instance.diamonds)
            {
                tempdiamonds = AppData.Instance.diamonds;
            }
            // The same formula as in OnShow is used, so the coin amount keeps matching the
            // selected count.
            tempCoin = (long)(500 * AppData.Instance.GetCoinDailyAttribute()[Constants.CoinDailyAttribute.AttributeCoinValues].value) * tempdiamonds;
            OnRefresh();
        }
        else if(name == "ExchangeBtn")
        {
            SDKTool.Instance.UMStatistics(7, "消耗红钻兑换银币次数");

            // Both AppData totals are updated first, so the main layer calls that follow run after
            // the new totals are in place.
            AppData.Instance.diamonds -= tempdiamonds;

            AppData.Instance.sliderCoin += tempCoin;

            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectSliderCoin();

            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).UpgradeCenterOnRefresh();

            OnHide();
        }
    }

    /// <summary>
    /// Formats a count with a suffix for each power of 1000 (K, M, B, T, P, E, Z, Y, S). It keeps
    /// at most one digit after the decimal point and truncates rather than rounds. For example,
    /// 1234 scales to 1.234 and becomes "1.2K", 1990 gives "1.9K", and 2000 gives "2K" because the
    /// scaled value has no point.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = String.Empty;
        if (num >= 1000 && num < 1000 * 1000)
        {
            double scaled = num / 1000;

            bool isPoint = false;

            // Characters are copied up to and including the point. Once the point has been seen,
            // exactly one more character is copied and the loop stops.
            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'K';
        }
        else if (num >= 1000 * 1000 && num < 1000 * 1000 * 1000)
        {
            double scaled = num / 1000000;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'M';
        }
        else if (num >= 1000 * 1000 * 1000 && num < 1000 * 1000 * 1000 * 1000L)
        {
            double scaled = num / 1000000000;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;

            bool isPoint = false;

            foreach (char c in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += c;
                    break;
                }
                if (c == '.')
                {
                    isPoint = true;
                }
                numText += c;
            }
            numText += 'S';
        }
        else
        {
            // Values below 1000, including negatives, are cast to long, which drops the fraction:
            // 999.7 shows "999".
            numText = ((long)num).ToString();
        }

        return numText;
    }

    public override void OnHide()
    {
        // Closes the banner opened in OnShow, hides the dialog, then restores the normal sorting
        // order.
        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");

        base.OnHide();
        transform.GetComponent<Canvas>().sortingOrder = 2;
    }
    #endregion
    private void Update()
    {
        // Runs every frame. With nothing selected, the image stops receiving raycasts, so it
        // cannot be clicked, and it shows sprites[1]. Otherwise it takes clicks and shows
        // sprites[0], so the array needs at least two entries.
        if (tempdiamonds == 0)
        {
            img.raycastTarget = false;
            img.sprite = sprites[1];
        }
        else
        {
            img.raycastTarget = true;
            img.sprite = sprites[0];
        }
    }
}
