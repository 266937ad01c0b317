/*
 * Drives the wingman upgrade panel. OnRefresh reads the selected wingman's attribute entries from
 * the wingman config and fills two rows with level, value and cost text, then syncs a pooled list
 * of WingmanItem entries with the config list. Button presses arrive through OnBtnLisitener, which
 * spends AppData.sliderCoin and raises levels in AppData.wingmanDic. It then calls OnRefresh, so
 * the texts, the red cost colour and the availability dots follow the new balance. SetNumGUI
 * shortens every shown number with a unit letter.
 */
using Enums;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeWingman : BaseUpgrade
{
    /// <summary>
    /// Texts of the first row. The rate, size and strength attributes all write here, so the
    /// attribute that OnRefresh enumerates last is the one that stays visible.
    /// </summary>
    [SerializeField] private Text firingRatelv;
    [SerializeField] private Text firingRatePower;
    [SerializeField] private Text firingRateCost;
    /// <summary>
    /// Texts of the second row, written only for the fire attribute, whose cap is 999 instead of
    /// 33.
    /// </summary>
    [SerializeField] private Text firLv;
    [SerializeField] private Text firPower;
    [SerializeField] private Text firingCost;
    /// <summary>
    /// Template that is cloned under its own parent to make list entries; the clones are switched
    /// on after creation and go into items.
    /// </summary>
    [SerializeField] private WingmanItem item;
    /// <summary>
    /// Icon whose sprite is set from sprites: index 0 for rate and index 2 for size and strength,
    /// so the array needs at least three entries.
    /// </summary>
    [SerializeField] private Image wingmanFireAtk;
    [SerializeField] private Sprite[] sprites;
    /// <summary>
    /// Availability dots, shown only while the matching cost is strictly below the coin balance.
    /// </summary>
    [SerializeField] private GameObject FiringRateDot;
    [SerializeField] private GameObject FiringDot;
    /// <summary>
    /// Pool of list entries. It only grows; entries past the current config count are hidden, not
    /// destroyed.
    /// </summary>
    List<WingmanItem> items = new List<WingmanItem>();
    /// <summary>
    /// Config list cached by OnRefresh; its order decides which pooled entry shows which wingman.
    /// </summary>
    List<Constants.WingmanInfo> infos;
    /// <summary>
    /// Rebuilds the panel from the current config and AppData. It must run after any change to the
    /// balance or to levels, which is why both button paths end by calling it.
    /// </summary>
    public override void OnRefresh()
    {
        base.OnRefresh();
        infos = MonoSingleton<ConfigManager>.Instance.wingmanConfig.infos;
        // i is declared outside the loop so that, when the loop ends, it equals infos.Count and
        // the hiding loop below starts from there.
        int i = 0;
        for(i = 0; i < infos.Count; i++)
        {
            // Only the entry that matches the selected wingman fills the upgrade rows; every entry
            // still refreshes its list item below.
            if (infos[i].id == AppData.Instance.selectWingman)
            {
                // Each pair maps an attribute to its level, displayed value and upgrade cost. The
                // rows shown here come from these config values, not from wingmanDic.
                var pairs = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
                foreach (var item in pairs)
                {
                    switch (item.Key)
                    {
                        case Constants.WingmanAttribute.AttributeRate:
                            wingmanFireAtk.sprite = sprites[0];
                            // A free wingman currently in use, or a level of 33 or more, shows as
                            // maxed. The texts are fixed to "(LV33)" and "Max", the cost turns
                            // white, and the button stops taking clicks because its parent image
                            // no longer receives raycasts.
                            if ((AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) || item.Value.lv >= 33)
                            {
                                firingRatelv.text = "(LV" + 33 + ")";
                                firingRatePower.text = "Max";
                                firingRateCost.text = "Max";
                                firingRateCost.transform.parent.GetComponent<Image>().raycastTarget = false;
                                firingRateCost.GetComponent<Text>().color = Color.white;
                                FiringRateDot.SetActive(false);
                            }
                            else
                            {
                                firingRatelv.text = "(LV" + item.Value.lv.ToString() + ")";
                                firingRatePower.text = SetNumGUI(item.Value.value);
                                firingRateCost.text = SetNumGUI(item.Value.coin);
                                // Raycasts are switched back on because a reused panel may have
                                // been left maxed by an earlier refresh.
                                firingRateCost.transform.parent.GetComponent<Image>().raycastTarget = true;
                                // Affordable means the cost is strictly below the balance. For
                                // example, a cost of 500 with 500 coins shows red and hides the
                                // dot; with 501 coins it shows white and shows the dot.
                                if (item.Value.coin < AppData.Instance.sliderCoin)
                                {
                                    firingRateCost.GetComponent<Text>().color = Color.white;
                                    FiringRateDot.SetActive(true);
                                }
                                else
                                {
                                    firingRateCost.GetComponent<Text>().color = Color.red;
                                    FiringRateDot.SetActive(false);
                                }
                            }
                            break;
                        // Same layout as rate, written into the same first-row fields and the same
                        // dot.
                        case Constants.WingmanAttribute.AttributeSize:
                            wingmanFireAtk.sprite = sprites[2];
                            if ((AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) || item.Value.lv >= 33)
                            {
                                firingRatelv.text = "(LV" + 33 + ")";
                                firingRatePower.text = "Max";
                                firingRateCost.text = "Max";
                                firingRateCost.transform.parent.GetComponent<Image>().raycastTarget = false;
                                firingRateCost.GetComponent<Text>().color = Color.white;
                                FiringRateDot.SetActive(false);
                            }
                            else
                            {
                                firingRatelv.text = "(LV" + item.Value.lv.ToString() + ")";
                                firingRatePower.text = SetNumGUI(item.Value.value);
                                firingRateCost.text = SetNumGUI(item.Value.coin);
                                firingRateCost.transform.parent.GetComponent<Image>().raycastTarget = true;
                                if (item.Value.coin < AppData.Instance.sliderCoin)
                                {
                                    firingRateCost.GetComponent<Text>().color = Color.white;
                                    FiringRateDot.SetActive(true);
                                }
                                else
                                {
                                    firingRateCost.GetComponent<Text>().color = Color.red;
                                    FiringRateDot.SetActive(false);
                                }
                            }
                            break;
                        // Also written into the first row, so it overwrites any rate or size text
                        // set earlier in this loop.
                        case Constants.WingmanAttribute.AttributeStrength:
                            wingmanFireAtk.sprite = sprites[2];
                            if ((AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) || item.Value.lv >= 33)
                            {
                                firingRatelv.text = "(LV" + 33 + ")";
                                firingRatePower.text = "Max";
                                firingRateCost.text = "Max";
                                firingRateCost.transform.parent.GetComponent<Image>().raycastTarget = false;
                                firingRateCost.GetComponent<Text>().color = Color.white;
                                FiringRateDot.SetActive(false);
                            }
                            else
                            {
                                firingRatelv.text = "(LV" + item.Value.lv.ToString() + ")";
                                firingRatePower.text = SetNumGUI(item.Value.value);
                                firingRateCost.text = SetNumGUI(item.Value.coin);
                                firingRateCost.transform.parent.GetComponent<Image>().raycastTarget = true;
                                if (item.Value.coin < AppData.Instance.sliderCoin)
                                {
                                    firingRateCost.GetComponent<Text>().color = Color.white;
                                    FiringRateDot.SetActive(true);
                                }
                                else
                                {
                                    firingRateCost.GetComponent<Text>().color = Color.red;
                                    FiringRateDot.SetActive(false);
                                }
                            }
                            break;
                        // Fire uses the second row and a cap of 999 instead of 33; the
                        // free-wingman rule still forces Max.
                        case Constants.WingmanAttribute.AttributeFire:
                            if ((AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) || item.Value.lv >= 999)
                            {
                                firLv.text = "(LV" + 999 + ")";
                                firPower.text = "Max";
                                firingCost.text = "Max";
                                firingCost.transform.parent.GetComponent<Image>().raycastTarget = false;
                                firingCost.GetComponent<Text>().color = Color.white;
                                FiringDot.SetActive(false);
                            }
                            else
                            {
                                firLv.text = "(LV" + item.Value.lv.ToString() + ")";
                                firPower.text = SetNumGUI(item.Value.value);
                                firingCost.text = SetNumGUI(item.Value.coin);
                                firingCost.transform.parent.GetComponent<Image>().raycastTarget = true;
                                if (item.Value.coin < AppData.Instance.sliderCoin)
                                {
                                    firingCost.GetComponent<Text>().color = Color.white;
                                    FiringDot.SetActive(true);
                                }
                                else
                                {
                                    firingCost.GetComponent<Text>().color = Color.red;
                                    FiringDot.SetActive(false);
                                }
                            }
                            break;
                    }
                }
            }
            // Reuse the pooled entry at this index when one exists; otherwise clone the template.
            if (items.Count > i)
            {
                items[i].OnShow(infos[i]);
            }
            else
            {
                // item here is the serialized template field, not the attribute loop variable,
                // which is out of scope at this point.
                var wingmanItem = Instantiate(item.gameObject, item.transform.parent).GetComponent<WingmanItem>();
                wingmanItem.OnShow(infos[i]);
                items.Add(wingmanItem);
                wingmanItem.gameObject.SetActive(true);
            }
        }
        // Hides leftover entries: with 5 config entries and 7 pooled ones, entries 5 and 6 are
        // switched off.
        for (; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
        // Every panel refresh also refreshes the main layer and calls its ShowArrow with 1, so the
        // main layer follows each upgrade.
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).OnRefresh();
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain).ShowArrow(1);
    }
    /// <summary>
    /// Routes clicks by the clicked object's name, so the buttons must be named exactly
    /// "FiringRateBtn" and "FiringBtn". Any other name only triggers a refresh.
    /// </summary>
    public void OnBtnLisitener(GameObject obj)
    {
        if (obj.name == "FiringRateBtn")
        {
            // Buys rate, size and strength in one press; see UpLvWingman.
            UpLvWingman();

        }
        else if (obj.name == "FiringBtn")
        {
            // The fire cost comes from config, while the level checks below read
            // AppData.wingmanDic.
            var pair = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
            // Needs a cost strictly below the balance and a current level under 999. Failing
            // either check opens the coin dialog, so an already maxed fire level also lands there.
            if (pair[Constants.WingmanAttribute.AttributeFire].coin < AppData.Instance.sliderCoin && AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeFire] < 999)
            {
                // The wingman's fire level must stay below the main plane's fire level. With the
                // plane at 10 and the wingman at 10, the notice dialog opens instead of an
                // upgrade.
                if (AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeFire] < AppData.Instance.planeDic[Constants.PlaneAttribute.AttributeFire])
                {
                    // TakeCoinUp runs before the balance is reduced and the level is raised.
                    MonoSingleton<CallPlayer>.Instance.TakeCoinUp();
                    AppData.Instance.sliderCoin -= pair[Constants.WingmanAttribute.AttributeFire].coin;
                    AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeFire]++;
                    MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn, false, null, (int)MusicType.Btn);
                }
                else
                {
                    Debug.Log("副武器火力等级不能超过主机等级");
                    MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgNotice, "1");
                }
            }
            else
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin, null);
            }

        }
        // Runs on every press, including the coin and notice dialog paths; the rate path also
        // refreshes inside UpLvWingman.
        OnRefresh();
    }

    /// <summary>
    /// Tries to upgrade each rate, size and strength entry in one pass. Each payment reduces
    /// sliderCoin before the next entry is checked. With 1000 coins and three costs of 400, the
    /// first two succeed (1000 to 600 to 200) and the third opens the coin dialog.
    /// </summary>
    void UpLvWingman()
    {
        var pairs = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
        foreach (var item in pairs)
        {
            switch (item.Key)
            {
                case Constants.WingmanAttribute.AttributeRate:
                    if (item.Value.coin < AppData.Instance.sliderCoin)
                    {
                        // A level already at 33 is skipped silently, with no coin dialog; only a
                        // short balance opens the dialog.
                        if (AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeRate] < 33)
                        {
                            MonoSingleton<CallPlayer>.Instance.TakeCoinUp();
                            AppData.Instance.sliderCoin -= item.Value.coin;
                            AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeRate]++;
                            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn, false, null, (int)MusicType.Btn);
                        }
                    }
                    else
                    {
                        // The dialog can open once for each unaffordable attribute in the same
                        // press.
                        MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin, null);
                    }
                    break;
                case Constants.WingmanAttribute.AttributeSize:
                    if (item.Value.coin < AppData.Instance.sliderCoin)
                    {
                        if (AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeSize] < 33)
                        {
                            MonoSingleton<CallPlayer>.Instance.TakeCoinUp();
                            AppData.Instance.sliderCoin -= item.Value.coin;
                            AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeSize]++;
                            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn, false, null, (int)MusicType.Btn);
                        }
                    }
                    else
                    {
                        MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin, null);
                    }

                    break;
                case Constants.WingmanAttribute.AttributeStrength:
                    if (item.Value.coin < AppData.Instance.sliderCoin)
                    {
                        if (AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeStrength] < 33)
                        {
                            MonoSingleton<CallPlayer>.Instance.TakeCoinUp();
                            AppData.Instance.sliderCoin -= item.Value.coin;
                            AppData.Instance.wingmanDic[AppData.Instance.selectWingman][Constants.WingmanAttribute.AttributeStrength]++;
                            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundLevelUpBtn, false, null, (int)MusicType.Btn);
                        }
                    }
                    else
                    {
                        MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin, null);
                    }
                    break;
            }
        }
        // Refresh so the new costs and colours reflect the reduced balance.
        OnRefresh();
    }
    /// <summary>
    /// Shortens a value to at most one decimal digit plus a unit letter. It picks a band by
    /// magnitude, divides by the band's lower bound, and copies the quotient's text up to and
    /// including the first digit after the point. For example, 1500 gives 1.5, shown as "1.5K";
    /// 12345 gives 12.345, shown as "12.3K" (cut, not rounded); 2000 gives "2K" because 2 has no
    /// point.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string str = string.Empty;
        // Thousands band: from 1000 up to, but not including, 1000000.
        if (num >= 1000 && num < 1000000)
        {
            var scaled = num / 1000;
            var isPoint = false;
            // isPoint turns on at the decimal point; the next character is appended and the loop
            // stops, which keeps exactly one decimal digit.
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'K';
        }
        else if(num >= 1000000 && num < 1000000000)
        {
            // Millions band: 2500000 / 1000000 = 2.5, shown as "2.5M".
            var scaled = num / 1000000;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'M';
        }
        else if(num >= 1000000000 && num < 1000000000000)
        {
            // Billions band below 1e12, suffix B.
            var scaled = num / 1000000000;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'B';
        }
        else if(num >= 1e12f && num < 1e15f)
        {
            // From here on, each band divides by its own literal lower bound and appends the next
            // letter in turn: T, P, E, Z, Y, then S.
            var scaled = num / 1e12f;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'T';
        }
        else if(num >= 1e15f && num < 1e18f)
        {
            var scaled = num / 1e15f;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'P';
        }
        else if(num >= 1e18f && num < 1e21f)
        {
            var scaled = num / 1e18f;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'E';
        }
        else if(num >= 1e21f && num < 1e24f)
        {
            var scaled = num / 1e21f;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'Z';
        }
        else if(num >= 1e24f && num < 1e27f)
        {
            var scaled = num / 1e24f;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'Y';
        }
        else if(num >= 1e27f && num < 1e30f)
        {
            var scaled = num / 1e27f;
            var isPoint = false;
            foreach (char item in scaled.ToString())
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }

                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'S';
        }
        else
        {
            // Values below 1000 and negative values land here. The cast drops the fraction, so
            // 999.9 shows "999" and -5.7 shows "-5".
            str = ((long)num).ToString();
        }

        return str;
    }
}
