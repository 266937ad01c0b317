/*
 * Builds level entries from table rows and finds them by level number, returning the type's
 * default value when no entry matches.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class LevelConfig : BaseConfig
{
    public List<Constants.LevelInfo> infos;

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.LevelInfo>();
        }
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.LevelInfo info = new Constants.LevelInfo
            {
                lv = int.Parse(data[i][0])
            };
            // Column 1 is a JSON array of integers; e.g. [3,1,2] becomes batchIds 3, 1, 2 in that
            // order, each parsed from the element's text.
            JsonData batchJson = JsonMapper.ToObject(data[i][1]);
            List<int> batchIds = new List<int>();
            foreach (JsonData item in batchJson)
            {
                batchIds.Add(int.Parse(item.ToString()));
            }
            info.batchIds = batchIds;
            infos.Add(info);
        }
    }

    public Constants.LevelInfo GetLevelInfo(int lv)
    {
        return infos.Find(
            delegate (Constants.LevelInfo info)
            {
                return info.lv == lv;
            });
    }
}
