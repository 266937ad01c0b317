using System;
using System.Collections.Generic;

namespace Constants
{
    [Serializable]
    public class PlaneCost
    {
        public int diamonds;
        public int coin;
    }

    [Serializable]
    public class AirPlaneInfo
    {
        public int id;
        public string name;
        public float speed;
        public long atk;
        public float fireRate;
        public long profit;
        public List<PlaneCost> planeCost;
        public string imgPlane;
        public string uiPlane;
        public string prePlane;
    }

    [Serializable]
    public class WingmanInfo
    {
        public int id;
        public string name;
    }

    [Serializable]
    public class TaskInfo
    {
        public int taskId;
        public string taskName;
        public string taskTip;
        public int reward;
        public int target;
        public int type;
        public int limitType;
        public string completeness;
    }

    [Serializable]
    public class AchieveInfo
    {
        public int achieveId;
        public string achieveName;
        public string achieveTip;
        public int reward;
        public int target;
        public int type;
        public int limitType;
        public string completeness;
    }

    [Serializable]
    public class SkillInfo
    {
        public int id;
        public string frameBg;
        public string frame;
        public string skill;
        public string skillName;
    }

    /// <summary>
    /// 随机范围,配置格式 "min,max" 或 "[min,max]",单值时 min == max
    /// </summary>
    [Serializable]
    public class RandomInfo
    {
        public float min;
        public float max;

        public RandomInfo() { }

        public RandomInfo(string cell)
        {
            string[] values = cell.Trim('[', ']', ' ').Split(',');
            min = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
            max = float.Parse(values[values.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class BatchInfo
    {
        public int index;
        public double enemyHpCount;
        public double minHpCount;
        public double maxHpCount;
        public float propProbability;
        public RandomInfo intervalTime;
        public RandomInfo enemySpeed;
        public List<float> sizeProbability;

        public BatchInfo Clone()
        {
            return (BatchInfo)MemberwiseClone();
        }
    }

    [Serializable]
    public class LevelInfo
    {
        public int lv;
        public List<int> batchIds;

        public BatchInfo GetBatchInfo(int index)
        {
            return MonoSingleton<ConfigManager>.Instance.batchConfig.GetBatchInfo(batchIds[index]);
        }
    }

    [Serializable]
    public class EnemyInfo
    {
        public int id;
        public string name;
        public EnemyType enemyType;
        public int hp;
        public float speed;
        public float maxSpeed;
        public float size;
    }

    [Serializable]
    public class EnemyData
    {
        public double hp;
    }

    [Serializable]
    public class AttributeInfo
    {
        public int lv;
        public double value;
        public long coin;
    }

    [Serializable]
    public class UmengStatisticsInfo
    {
        public bool firstBeginGameUserCount;
        public bool firstClickLeftStrengthenCount;
        public bool firstWingmanUnLockBtnCount;
    }

    [Serializable]
    public class GratisInfo
    {
        public int day;
        public int count;
    }
}
