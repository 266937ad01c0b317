/*
 * Builds batch entries from table rows and finds them by column 0. Column 2 is parsed with the
 * invariant culture, so '.' is the decimal point under any locale.
 */
using LitJson;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BatchConfig : BaseConfig
{
    public List<Constants.BatchInfo> infos;

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.BatchInfo>();
        }
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.BatchInfo info = new Constants.BatchInfo
            {
                index = int.Parse(data[i][0]),
                enemyHpCount = int.Parse(data[i][1]),
                propProbability = float.Parse(data[i][2], CultureInfo.InvariantCulture),
                intervalTime = new Constants.RandomInfo(data[i][3]),
                enemySpeed = new Constants.RandomInfo(data[i][4])
            };
            // Column 5 holds a JSON array; e.g. [0.5,0.3,0.2] yields a sizeProbability of three
            // floats in the same order, each parsed from the element's text.
            JsonData sizeJson = JsonMapper.ToObject(data[i][5]);
            info.sizeProbability = new List<float>();
            foreach (JsonData item in sizeJson)
            {
                info.sizeProbability.Add(float.Parse(item.ToString()));
            }
            infos.Add(info);
        }
    }

    public Constants.BatchInfo GetBatchInfo(int id)
    {
        // Returns the first entry whose index equals id, or the type's default value when none
        // does.
        return infos.Find(
            delegate (Constants.BatchInfo item)
            {
                return item.index == id;
            });
    }
}
