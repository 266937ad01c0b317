/*
 * Coin-income upgrade panel. It shows level, value and price for coin value and daily income from
 * GetCoinDailyAttribute, colouring each price white with a dot when sliderCoin exceeds it and red
 * otherwise. A press buys one level by subtracting the current price from sliderCoin, incrementing
 * coinDailyDic and playing the main layer's coin effect. When coins fall short it opens the coin
 * dialog instead. Every press, matched or not, ends in OnRefresh, which redraws the rows,
 * refreshes the main layer and shows its arrow 2.
 */
using UnityEngine;
using System.Collections.Generic;
using Constants;
using UnityEngine.UI;
using Enums;

public class UpgradeProfit : BaseUpgrade
{
    /// <summary>
    /// The firingRate fields display the AttributeCoinValues row; the firLv, firPower and
    /// firingCost fields display the AttributeDailyIncome row.
    /// </summary>
    [SerializeField]
    private Text firingRatelv;
    [SerializeField]
    private Text firingRatePower;
    [SerializeField]
    private Text firingRateCost;
    [SerializeField]
    private Text firLv;
    [SerializeField]
    private Text firPower;
    [SerializeField]
    private Text firingCost;

    /// <summary>
    /// Dots mark affordable upgrades: FiringRateDot for coin value and FiringDot for daily income.
    /// </summary>
    [SerializeField]
    private GameObject FiringRateDot;
    [SerializeField]
    private GameObject FiringDot;


    public override void OnRefresh()
    {
        base.OnRefresh();
        Dictionary<CoinDailyAttribute, AttributeInfo> dic = AppData.Instance.GetCoinDailyAttribute();
        foreach (KeyValuePair<CoinDailyAttribute, AttributeInfo> item in dic)
        {
            switch (item.Key)
            {
                case CoinDailyAttribute.AttributeCoinValues:
                    this.firingRatelv.text = "(LV" + item.Value.lv + ")";
                    // Values are truncated to whole numbers before formatting.
                    this.firingRatePower.text = SetNumGUI((long)item.Value.value);
                    this.firingRateCost.text = SetNumGUI(item.Value.coin);
                    // Strict less-than: with sliderCoin equal to the price the row shows red and
                    // no dot, matching the purchase check below.
                    if (item.Value.coin < AppData.Instance.sliderCoin)
                    {
                        this.firingRateCost.GetComponent<Text>().color = Color.white;
                        this.FiringRateDot.SetActive(true);
                    }
                    else
                    {
                        this.firingRateCost.GetComponent<Text>().color = Color.red;
                        this.FiringRateDot.SetActive(false);
                    }
                    break;
                case CoinDailyAttribute.AttributeDailyIncome:
                    this.firLv.text = "(LV" + item.Value.lv + ")";
                    // Daily income uses the same formatting and affordability rule as the
                    // coin-value row.
                    this.firPower.text = SetNumGUI((long)item.Value.value);
                    this.firingCost.text = SetNumGUI(item.Value.coin);
                    if (item.Value.coin < AppData.Instance.sliderCoin)
                    {
                        this.firingCost.GetComponent<Text>().color = Color.white;
                        this.FiringDot.SetActive(true);
                    }
                    else
                    {
                        this.firingCost.GetComponent<Text>().color = Color.red;
                        this.FiringDot.SetActive(false);
                    }
                    break;

            }
        }

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).OnRefresh();
        // Arrow index 2 on the main layer belongs to this panel, whereas the plane panel shows
        // arrow 0.
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).ShowArrow(2);
    }

    public void OnBtnLisitener(GameObject obj)
    {
        if (obj.name == "FiringRateBtn")
        {
            // GetCoinDailyAttribute is read before the increment, so the price charged is the one
            // for the level being bought.
            if (AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].coin < AppData.Instance.sliderCoin)
            {
                AppData.Instance.sliderCoin -= AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].coin;
                AppData.Instance.coinDailyDic[CoinDailyAttribute.AttributeCoinValues]++;
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn);
                // Unlike the plane panel, this purchase plays no player TakeCoinUp; the main
                // layer's coin effect is used instead.
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).CoinUpEffect();
            }
            else
            {
                // With too few coins the coin dialog opens and no state changes.
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin);
            }
        }
        else if (obj.name == "FiringBtn")
        {
            if (AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].coin < AppData.Instance.sliderCoin)
            {
                // Daily income follows the same purchase steps and price rule as coin value.
                AppData.Instance.sliderCoin -= AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].coin;
                AppData.Instance.coinDailyDic[CoinDailyAttribute.AttributeDailyIncome]++;
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn);
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).CoinUpEffect();

            }
            else
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin);
            }
        }

        // Runs for every press, including names that match neither button.
        OnRefresh();
    }

    /// <summary>
    /// Follows the same rules as UpgradePlane.SetNumGUI. For example, 1050 becomes 1.05 and then
    /// "1.0K", and 1000000000 becomes "1B".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = string.Empty;
        if (num >= 1000 && num < 1000000)
        {
            double scaled = num / 1000;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double scaled = num / 1000000;

            bool isPoint = false;
            // Stops after the first digit past '.', so 12.3456 becomes "12.3".
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double scaled = num / 1000000000;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            // Branches after B reuse the pattern with their own bounds and letters, and the first
            // matching range wins.
            double scaled = num / 1e12f;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;

            bool isPoint = false;
            foreach (var item in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                numText += item;
            }

            numText += 'S';
        }
        else
        {
            // Below 1000 or past the last range, num is printed as a whole number.
            numText = ((long)num).ToString();
        }

        return numText;
    }
}
