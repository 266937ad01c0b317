/*
 * Plane upgrade panel. It lists the plane models from config and shows level, value and price for
 * fire rate and firepower, with each price white plus a dot when affordable and red otherwise. A
 * press buys a level by subtracting the current price from sliderCoin and incrementing the level
 * in planeDic; a fire-rate purchase also recomputes bulletRow. Every press ends in OnRefresh,
 * which redraws the panel, refreshes the main layer and recomputes bulletBornSpeed from the
 * fire-rate level. SetNumGUI shortens large numbers with a unit letter for display.
 */
using UnityEngine;
using System.Collections.Generic;
using Constants;
using UnityEngine.UI;
using Enums;

public class UpgradePlane : BaseUpgrade
{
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

    [SerializeField]
    private GameObject FiringRateDot;
    [SerializeField]
    private GameObject FiringDot;

    /// <summary>
    /// Template row; copies are made under its parent, one per plane entry.
    /// </summary>
    [SerializeField]
    private PlaneChangeItem item;

    [SerializeField]
    private Text fireUp;

    /// <summary>
    /// Rows created so far, reused by index on later refreshes; the list only grows.
    /// </summary>
    List<PlaneChangeItem> items = new List<PlaneChangeItem>();
    

    public override void OnRefresh()
    {
        base.OnRefresh();
        List<AirPlaneInfo> infos = MonoSingleton<ConfigManager>.Instance.planeConfig.infos;
        // Row i shows config entry i. Existing rows are reused and missing ones cloned, so rows
        // beyond the current config count keep their old content.
        for (int i = 0; i < infos.Count; i++)
        {
            if(this.items.Count > i)
            {
                this.items[i].OnShow(infos[i]);
            }
            else
            {
                PlaneChangeItem newItem = GameObject.Instantiate(this.item.gameObject, this.item.transform.parent).GetComponent<PlaneChangeItem>();
                newItem.OnShow(infos[i]);
                this.items.Add(newItem);
                // The clone copies the template's active state, so it is switched on explicitly.
                newItem.gameObject.SetActive(true);
            }
        }

        Dictionary<PlaneAttribute, AttributeInfo> dic = AppData.Instance.GetPlaneAttribute();
        foreach (KeyValuePair<PlaneAttribute, AttributeInfo> item in dic)
        {
            switch (item.Key)
            {
                case PlaneAttribute.AttributeFiringRate:
                    this.firingRatelv.text = "(LV" + item.Value.lv +")";
                    // Math.Floor drops any fraction before formatting.
                    this.firingRatePower.text = SetNumGUI(System.Math.Floor(item.Value.value));
                    this.firingRateCost.text = SetNumGUI(item.Value.coin);
                    // Strict comparison: a price equal to sliderCoin counts as unaffordable, so a
                    // price of 500 with 500 coins shows red and no dot. This matches the purchase
                    // check in OnBtnLisitener.
                    if(item.Value.coin < AppData.Instance.sliderCoin )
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
                case PlaneAttribute.AttributeFire:
                    this.firLv.text = "(LV" + item.Value.lv + ")";
                    this.firPower.text = SetNumGUI(System.Math.Floor(item.Value.value));
                    // The firepower row uses the same formatting and the same affordability rule
                    // as the fire-rate row.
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
        // The bonus is 0.5% per max plane level above 1: curMaxPlaneLevel 4 gives "+1.5%", and
        // level 1 gives "+0%".
        this.fireUp.text = "+" + (0.5f * (AppData.Instance.curMaxPlaneLevel - 1)) + "%";
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).OnRefresh();
        // The closing statement sets bulletBornSpeed to 1/(r+9) × (floor((r+9)/30)+1), with r the
        // fire-rate level. For example, r=1 gives 0.1, r=20 gives 1/29 and r=21 gives 2/30. The
        // multiplier steps up each time r+9 reaches a multiple of 30, and because it runs on every
        // refresh it follows each purchase.
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).ShowArrow(0);

        // 初始化子弹时间
        AppData.Instance.bulletBornSpeed = 1.0f / (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] + 9) * ((int)((AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] + 9) / 30.0f) + 1);
    }

    public void OnBtnLisitener(GameObject obj)
    {
        if(obj.name == "FiringRateBtn")
        {
            // Pressing the fire-rate button clears the first-time flag whether or not the purchase
            // succeeds; the flag is not saved here.
            AppData.Instance.isFirstUpPlaneRate = false;
            if ( AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFiringRate].coin < AppData.Instance.sliderCoin)
            {
                MonoSingleton<Player>.Instance.TakeCoinUp();
                // The price is read before the level is incremented, so the coins charged are
                // those of the level being bought.
                AppData.Instance.sliderCoin -= AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFiringRate].coin;
                AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] ++;
                // 修改火力倍率
                if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 4)
                {
                    // Rows by the new fire-rate level: 1–4 gives 1, 5–9 gives 2, 10–19 gives 3,
                    // 20–34 gives 4, 35–54 gives 5, 55–79 gives 6, 80–109 gives 7, 110–139 gives
                    // 8, 140–169 gives 9 and 170–199 gives 10.
                    AppData.Instance.bulletRow = 1;
                }
                else if(AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 9 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 5)
                {
                    AppData.Instance.bulletRow = 2;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 19 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 10)
                {
                    AppData.Instance.bulletRow = 3;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 34 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 20)
                {
                    AppData.Instance.bulletRow = 4;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 54 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 35)
                {
                    AppData.Instance.bulletRow = 5;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 79 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 55)
                {
                    AppData.Instance.bulletRow = 6;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 109 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 80)
                {
                    AppData.Instance.bulletRow = 7;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 139 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 110)
                {
                    AppData.Instance.bulletRow = 8;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 169 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 140)
                {
                    AppData.Instance.bulletRow = 9;
                }
                else if (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] <= 199 && AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] >= 170)
                {
                    AppData.Instance.bulletRow = 10;
                }
                else
                {
                    // From 200 on, integer division adds one row per 30 levels: 200 and 229 give
                    // 11, 230 gives 12, and 260 gives 13.
                    AppData.Instance.bulletRow = 11 + (AppData.Instance.planeDic[PlaneAttribute.AttributeFiringRate] - 200) / 30;
                }


                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn);
            }
            else
            {
                // With too few coins the coin dialog opens and nothing is changed; the panel still
                // refreshes below.
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin);
            }

            OnRefresh();
        }
        else if(obj.name == "FiringBtn")
        {
            // The synthesis guide is triggered on every firepower press until that guide is marked
            // complete, whether or not the purchase goes through.
            if(!AppData.Instance.completeGuids.Contains(GuideId.SynthesisBtn))
            {
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideSynthesisBtn);
            }

            if (AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFire].coin < AppData.Instance.sliderCoin)
            {
                MonoSingleton<Player>.Instance.TakeCoinUp();
                AppData.Instance.sliderCoin -= AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFire].coin;
                // A firepower purchase changes only its level; unlike fire rate, no bullet values
                // are recomputed here.
                AppData.Instance.planeDic[PlaneAttribute.AttributeFire] ++;
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn);
            }
            else
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin);
            }
            OnRefresh();
        }
        
    }

    /// <summary>
    /// Picks a unit by range, divides num by it and keeps the quotient's default text up to one
    /// digit past '.', so digits are cut, not rounded. For example, 1234 gives "1.2K", 1999 gives
    /// "1.9K" and 5000 gives "5K". Ranges are tested in order, so the first range that holds num
    /// applies.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = string.Empty;
        if (num >= 1000 && num < 1000000)
        {
            double scaled = num / 1000;

            bool isPoint = false;
            // Copies characters until one character after the point has been appended; a whole
            // quotient has no point and is copied in full.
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
            // 2500000 divided by 1000000 gives 2.5, which becomes "2.5M".
            double scaled = num / 1000000;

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
            // Units after B follow the same divide-and-truncate pattern with their own bounds and
            // letters.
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
            // Anything below 1000, negatives included, or past the last range is printed as a
            // whole number with the fraction dropped: 999 gives "999".
            numText = ((long)num).ToString();
        }

        return numText;
    }
}
