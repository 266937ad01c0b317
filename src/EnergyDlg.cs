/*
 * Lets the player trade diamonds for energy at five energy per diamond, up to a cap of 80. OnShow
 * raises the sorting order, shows a banner ad and preselects one diamond when any are owned. Down
 * and Up step the selection between zero and the owned total. Exchange spends only as many
 * diamonds as are needed to fill energy to 80. The selection lives in tempdiamonds and tempEnergy:
 * OnRefresh draws them as plain numbers, and Update reads them each frame to toggle the button
 * image. OnHide closes the ad, resets the sorting order and refreshes the main layer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 体力对话框类
/// </summary>
public class EnergyDlg : BaseDlg
{
    /// <summary>
    /// 体力对象文本
    /// </summary>
    [SerializeField]
    private Text energy;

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
    /// 临时体力
    /// </summary>
    private double tempEnergy;

    /// <summary>
    /// 开始时调用
    /// </summary>
    private void Start()
    {

        // In English mode each tip image gets alpha 0 but keeps its GameObject active, so its
        // first child, switched on here, stays visible.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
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

    /// <summary>
    /// 显示方法
    /// </summary>
    /// <param name="obj"></param>
    public override void OnShow(object obj)
    {
        // This text is replaced by the OnRefresh call at the end of OnShow.
        energy.text = "20";

        base.OnShow(obj);

        // Order 3 while shown; OnHide sets it back to 2.
        transform.GetComponent<Canvas>().sortingOrder = 3;

        // One diamond gives 5 energy; with no diamonds both amounts start at zero.
        if (AppData.Instance.diamonds > 0)
        {
            tempdiamonds = 1;
            tempEnergy = 5;
        }
        else
        {
            tempdiamonds = 0;
            tempEnergy = 0;
        }

        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);

        OnRefresh();
    }

    /// <summary>
    /// 刷新方法
    /// </summary>
    public void OnRefresh()
    {
        // Uses plain ToString rather than SetNumGUI, so values show unabbreviated.
        diamonds.text = tempdiamonds.ToString();
        energy.text = tempEnergy.ToString();
    }

    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="name">按钮游戏对象</param>
    public void OnBtnListener(string name)
    {
        // Plays for every name, including an Exchange press that returns early because energy is
        // full.
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);

        if (name == "HideBtn")
        {
            OnHide();
        }
        else if (name == "DownBtn")
        {
            // Clamps at zero: from 0 the value goes to -1 and back to 0.
            tempdiamonds -= 1;
            if (tempdiamonds <= 0)
            {
                tempdiamonds = 0;
            }
            tempEnergy = tempdiamonds * 5;

            OnRefresh();
        }
        else if (name == "UpBtn")
        {
            // Clamps at the owned total, and energy follows at five per diamond.
            tempdiamonds += 1;

            if (tempdiamonds >= AppData.Instance.diamonds)
            {
                tempdiamonds = AppData.Instance.diamonds;
            }
            tempEnergy = tempdiamonds * 5;
            OnRefresh();
        }
        else if (name == "ExchangeBtn")
        {
            // At or above the cap nothing is spent, no statistic is sent, and the dialog stays
            // open.
            if (AppData.Instance.curEnergy >= 80)
            {
                return;
            }

            SDKTool.Instance.UMStatistics(8, "消耗红钻兑换体力次数");

            // For example, with energy 67 the gap is 13, and 13 / 5 = 2.6, rounded up to 3.
            // Selecting 5 then spends 3 diamonds for 15 energy, reaching 82, which the clamp below
            // brings to 80. Selecting 2 spends 2 diamonds and reaches 77.
            tempdiamonds = Math.Min(tempdiamonds, Math.Ceiling((80 - AppData.Instance.curEnergy) / 5d));//只扣补满体力所需的钻石
            tempEnergy = tempdiamonds * 5;
            AppData.Instance.diamonds -= tempdiamonds;

            AppData.Instance.curEnergy += (int)tempEnergy;

            // Rounding up the diamond count can push energy past 80, so it is clamped here.
            if (AppData.Instance.curEnergy >= 80)
            {
                AppData.Instance.curEnergy = 80;
            }
            OnHide();
        }
    }

    /// <summary>
    /// Closes the banner, hides the dialog and restores the sorting order. The main layer refresh
    /// comes last, after any change to energy and diamonds.
    /// </summary>
    public override void OnHide()
    {
        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");

        base.OnHide();
        transform.GetComponent<Canvas>().sortingOrder = 2;
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
    }
    private void Update()
    {
        // Runs every frame. With nothing selected, the image takes no raycasts and shows
        // sprites[1]; otherwise it takes clicks and shows sprites[0].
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
    /// <summary>
    /// Divides by the matching power of 1000 and appends K through S, keeping one digit after the
    /// point without rounding: 45000 shows "45K", and 999999 scales to 999.999 and shows "999.9K".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = String.Empty;
        if (num >= 1000 && num < 1000 * 1000)
        {
            double scaled = num / 1000;

            bool isPoint = false;

            // Copies characters up to and including the point, then one more, then stops.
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
            // Below 1000 the value is printed as is, fraction included, so 12.5 shows "12.5".
            numText = num.ToString();
        }

        return numText;
    }
}
