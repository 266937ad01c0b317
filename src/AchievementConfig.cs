/*
 * Fills a list of achievement entries from table rows and finds entries by id. ReSet, called
 * through BaseConfig.ReSetData, maps columns 0 to 7 of each row by position, parsing columns 0 and
 * 3 to 6 as integers.
 */
using System.Collections.Generic;
using UnityEngine;
public class AchievementConfig : BaseConfig
{
    public List<Constants.AchieveInfo> infos;

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.AchieveInfo>();
        }
        // Clearing makes a reload replace old entries; an unparsable integer cell throws and
        // leaves the list partly filled.
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.AchieveInfo info = new Constants.AchieveInfo
            {
                achieveId = int.Parse(data[i][0]),
                achieveName = data[i][1],
                achieveTip = data[i][2],
                reward = int.Parse(data[i][3]),
                target = int.Parse(data[i][4]),
                type = int.Parse(data[i][5]),
                limitType = int.Parse(data[i][6]),
                completeness = data[i][7]
            };
            infos.Add(info);
        }
    }

    public Constants.AchieveInfo GetAchieveInfo(int id)
    {
        return infos.Find(
            delegate (Constants.AchieveInfo item)
            {
                return item.achieveId == id;
            });
    }
}
