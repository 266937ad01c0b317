/*
 * Builds skill entries from table rows and finds them by id. Column 0 is parsed as an integer and
 * columns 1 to 4 are kept as text; ReSet clears the reused list first, so a reload replaces
 * earlier entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillConfig : BaseConfig
{
    public List<Constants.SkillInfo> infos;
    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.SkillInfo>();
        }
        infos.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            Constants.SkillInfo info = new Constants.SkillInfo
            {
                id = int.Parse(data[i][0]),
                frameBg = data[i][1],
                frame = data[i][2],
                skill = data[i][3],
                skillName = data[i][4]
            };
            infos.Add(info);
        }
    }

    public Constants.SkillInfo GetSkillInfo(int id)
    {
        // Returns the type's default value when no id matches.
        return infos.Find(
            delegate (Constants.SkillInfo item)
            {
                return item.id == id;
            });
    }
}
