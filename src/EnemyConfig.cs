/*
 * Builds enemy entries from table rows, columns 0 to 6 by position, and finds them by id with a
 * linear search that yields the type's default value on no match.
 */
using LitJson;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EnemyConfig : BaseConfig
{
    public List<Constants.EnemyInfo> infos;

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.EnemyInfo>();
        }
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            // The enemy type cell is cast straight to the enum, so a number with no named member
            // is kept rather than rejected; float cells use the invariant culture.
            Constants.EnemyInfo info = new Constants.EnemyInfo
            {
                id = int.Parse(data[i][0]),
                name = data[i][1],
                enemyType = (Constants.EnemyType)int.Parse(data[i][2]),
                hp = int.Parse(data[i][3]),
                speed = float.Parse(data[i][4], CultureInfo.InvariantCulture),
                maxSpeed = float.Parse(data[i][5], CultureInfo.InvariantCulture),
                size = float.Parse(data[i][6], CultureInfo.InvariantCulture)
            };
            infos.Add(info);
        }
    }

    public Constants.EnemyInfo GetEnemyInfo(int id)
    {
        return infos.Find(
            delegate (Constants.EnemyInfo item)
            {
                return item.id == id;
            });
    }
}
