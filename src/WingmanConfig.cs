/*
 * Holds wingman entries from table rows plus level-based formulas for wingman stats and upgrade
 * costs. GetWingmanAttribute walks the attribute levels AppData.Instance.wingmanDic holds for a
 * wingman id, pricing each from the constructor's fixed level cost table or from AppData's fire
 * cost, and computing its value with the static formulas.
 */
using System.Collections.Generic;
using UnityEngine;

public class WingmanConfig : BaseConfig
{
    public List<Constants.WingmanInfo> infos;

    /// <summary>
    /// Coin cost per attribute level, levels 1 to 34 only; looking up any other level throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, int> wingmanRateCost;

    public WingmanConfig():base()
    {
        Dictionary<int, int> wingmanRateCost = new Dictionary<int, int>();
        wingmanRateCost.Add(1, 2700);
        wingmanRateCost.Add(2, 13100);
        wingmanRateCost.Add(3, 33600);
        wingmanRateCost.Add(4, 69400);
        wingmanRateCost.Add(5, 152900);
        wingmanRateCost.Add(6, 288300);
        wingmanRateCost.Add(7, 589000);
        wingmanRateCost.Add(8, 833000);
        wingmanRateCost.Add(9, 1100000);
        wingmanRateCost.Add(10, 1500000);
        wingmanRateCost.Add(11, 2100000);
        wingmanRateCost.Add(12, 2500000);
        wingmanRateCost.Add(13, 2900000);
        wingmanRateCost.Add(14, 3300000);
        wingmanRateCost.Add(15, 3800000);
        wingmanRateCost.Add(16, 4300000);
        wingmanRateCost.Add(17, 4800000);
        wingmanRateCost.Add(18, 5400000);
        wingmanRateCost.Add(19, 6000000);
        wingmanRateCost.Add(20, 6600000);
        wingmanRateCost.Add(21, 7000000);
        wingmanRateCost.Add(22, 7300000);
        wingmanRateCost.Add(23, 7600000);
        wingmanRateCost.Add(24, 8000000);
        wingmanRateCost.Add(25, 8300000);
        wingmanRateCost.Add(26, 8600000);
        wingmanRateCost.Add(27, 9000000);
        wingmanRateCost.Add(28, 9300000);
        wingmanRateCost.Add(29, 9600000);
        wingmanRateCost.Add(30, 9900000);
        wingmanRateCost.Add(31, 10300000);
        wingmanRateCost.Add(32, 10600000);
        wingmanRateCost.Add(33, 11000000);
        wingmanRateCost.Add(34, 11300000);
        this.wingmanRateCost = wingmanRateCost;
    }


    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.WingmanInfo>();
        }
        // Only columns 0 and 1 are read; the cleared list means a reload replaces earlier entries.
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.WingmanInfo info = new Constants.WingmanInfo
            {
                id = int.Parse(data[i][0]),
                name = data[i][1]
            };
            infos.Add(info);
        }
    }

    public Constants.WingmanInfo GetWingmanInfo(int id)
    {
        return infos.Find(
            delegate (Constants.WingmanInfo item)
            {
                return item.id == id;
            });
    }

    public Dictionary<Constants.WingmanAttribute, Constants.AttributeInfo> GetWingmanAttribute(int id)
    {
        Dictionary<Constants.WingmanAttribute, Constants.AttributeInfo> attributeDic = new Dictionary<Constants.WingmanAttribute, Constants.AttributeInfo>();
        foreach (KeyValuePair<Constants.WingmanAttribute,int> item in AppData.Instance.wingmanDic[id])
        {
            Constants.AttributeInfo info = new Constants.AttributeInfo();
            info.lv = item.Value;
            switch (item.Key)
            {
                // Rate, Size and Strength share the level cost table, so their level must lie in 1
                // to 34.
                case Constants.WingmanAttribute.AttributeRate:
                    info.value = GetWingmanRate(id, item.Value);
                    info.coin = wingmanRateCost[item.Value];
                    break;
                case Constants.WingmanAttribute.AttributeSize:
                    info.value = GetWingmanSize(id, item.Value);
                    info.coin = wingmanRateCost[item.Value];
                    break;
                case Constants.WingmanAttribute.AttributeStrength:
                    info.value = GetWingmanSize(id, item.Value);
                    info.coin = wingmanRateCost[item.Value];
                    break;
                // Fire cost is 20 percent of AppData's fire cost for the level, truncated to a
                // whole number; e.g. 1234 gives 246.
                case Constants.WingmanAttribute.AttributeFire:
                    info.value = GetWingmanFire(id, item.Value);
                    info.coin = (long)(AppData.Instance.GetPlaneFireConst(item.Value) * 0.2f);
                    break;
                // Any other attribute keeps only its level, with value and coin left at their
                // defaults.
                default:
                    break;
            }
            if (attributeDic.ContainsKey(item.Key))
            {
                attributeDic[item.Key] = info;
            }
            else
            {
                attributeDic.Add(item.Key, info);
            }
        }
        return attributeDic;
    }

    //僚机
    public static long GetWingmanFire(int id, int level = 999)
    {
        // Each branch is a geometric series plus a constant, a * (1 + r + ... + r^(level-1)) + b;
        // e.g. id 1 gives 550 at level 1 and 728 at level 2 after truncation. Ids other than 1 to
        // 4 use the last formula; id 3 adds no constant.
        if (id == 1)
        {
            return (long)((1f - Mathf.Pow(1.05142f, level)) * 170f / (1f - 1.05142f) + 380f);
        }
        else if (id == 2)
        {
            return (long)((1f - Mathf.Pow(1.05242f, level)) * 3f / (1f - 1.05242f) + 14f);
        }
        else if (id == 3)
        {
            return (long)((1f - Mathf.Pow(1.05295f, level)) * 50f / (1f - 1.05295f));
        }
        else if (id==4)
        {
            return (long)((1f - Mathf.Pow(1.05055f, level)) * 1350f / (1f - 1.05055f) + 3350f);
        }
        else
        {
            return (long)((1f - Mathf.Pow(1.0494f, level)) * 165f / (1f - 1.0494f) + 395f);
        }

    }

    public static float GetWingmanSize(int id, int level = 33)
    {
        // Linear in level: id 1 starts at 0.13 at level 1 and adds 0.007 per level; id 3 gives
        // 0.0152 * (level + 10), 0.1672 at level 1; every other id starts at 1.15 and adds 0.058,
        // reaching 3.006 at level 33.
        if (id == 1)
        {
            return 0.007f * (level - 1) + 0.13f;
        }
        else if (id == 3)
        {
            return 0.0152f * (level + 10);
        }
        else
        {
            return 0.058f * (level-1) + 1.15f;
        }
    }

    public static float GetWingmanRate(int id, int level = 33)
    {
        // Id 2 uses the reciprocal of a geometric series, 1 / (0.07 * (1 + 1.083 + ...) + 2.49),
        // e.g. 1 / 2.56 = 0.390625 at level 1; other ids fall linearly from 4 at level 1 by
        // 0.05875 per level, to 2.12 at level 33.
        if (id == 2)
        {
            return 1f / (0.07f * (1f - Mathf.Pow(1.083f, level)) / (1f - 1.083f) + 2.49f);
        }
        else
        {
            return (float)(4 - 0.05875 * (level - 1));
        }
    }
}
