/*
 * Builds plane entries from table rows and finds them by id. Columns 0 to 5 and 7 to 9 map
 * directly by position, while column 6 holds a JSON array of cost objects read in a second step.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
public class PlaneConfig : BaseConfig
{
    public List<Constants.AirPlaneInfo> infos;

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.AirPlaneInfo>();
        }
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.AirPlaneInfo info = new Constants.AirPlaneInfo
            {
                id = int.Parse(data[i][0]),
                name = data[i][1],
                speed = float.Parse(data[i][2], CultureInfo.InvariantCulture),
                atk = long.Parse(data[i][3]),
                fireRate = float.Parse(data[i][4], CultureInfo.InvariantCulture),
                profit = long.Parse(data[i][5]),
                imgPlane = data[i][7],
                uiPlane = data[i][8],
                prePlane = data[i][9],
            };
            // E.g. an array of two objects, each with diamonds and coin keys, adds two PlaneCost
            // items in order; each object needs both keys, and an empty array leaves planeCost
            // null.
            JsonData jds = JsonMapper.ToObject(data[i][6]);

            foreach (JsonData jd in jds)
            {
                Constants.PlaneCost cost = new Constants.PlaneCost
                {
                    diamonds = int.Parse(jd["diamonds"].ToString()),
                    coin = int.Parse(jd["coin"].ToString())
                };
                if (info.planeCost == null)
                {
                    info.planeCost = new List<Constants.PlaneCost>();
                }
                info.planeCost.Add(cost);
            }

            infos.Add(info);
        }
    }

    public Constants.AirPlaneInfo GetAirPlaneInfo(int id)
    {
        // Linear search; the type's default value comes back when no id matches.
        return infos.Find(
            delegate (Constants.AirPlaneInfo item)
            {
                return item.id == id;
            });
    }
}
