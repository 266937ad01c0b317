/*
 * Builds task entries from table rows and finds them by task id. Columns 0 to 7 map by position,
 * with columns 0 and 3 to 6 parsed as integers; an unparsable cell throws and leaves the list
 * partly filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskConfig : BaseConfig
{
    public List<Constants.TaskInfo> infos;

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.TaskInfo>();
        }
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.TaskInfo info = new Constants.TaskInfo()
            {
                taskId = int.Parse(data[i][0]),
                taskName = data[i][1],
                taskTip = data[i][2],
                reward = int.Parse(data[i][3]),
                target = int.Parse(data[i][4]),
                type = int.Parse(data[i][5]),
                limitType = int.Parse(data[i][6]),
                completeness = data[i][7]
            };
            infos.Add(info);
        }
    }

    /// <summary>
    /// Linear search returning the first match, or the type's default value when none matches.
    /// </summary>
    public Constants.TaskInfo GetTaskInfo(int id)
    {
        return infos.Find(
            delegate (Constants.TaskInfo item)
            {
                return item.taskId == id;
            });
    }
}
