/*
 * Keeps the player's profile, settings, upgrade levels, currencies and timers in one lazily built
 * singleton stored in Unity PlayerPrefs. The first read of Instance loads the "AppData" JSON with
 * JsonUtility, then fills the six private dictionaries from their own keys with Json.NET, because
 * JsonUtility serializes neither Dictionary nor private fields without SerializeField. With no
 * stored JSON it uses the constructor's defaults instead. Either path then runs Init, which
 * charges the time spent away against the timers, using the outTime stamp that SaveData writes
 * just before saving. The Get…Attribute methods turn stored levels into display values and coin
 * costs through two level curves.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
public class AppData
{
    /// <summary>
    /// Cached singleton; it stays null until Instance is first read, and Instance never replaces it
    /// afterwards.
    /// </summary>
    protected static AppData _sInstance = null;

    public string id;               // 玩家ID
    public string nickName;         // 昵称
    public string avatarUrl;        // 头像url

    public float volume;            // 音效
    public bool isEffectOn;         // 是否开启音效
    public bool isMusicOn;          // 是否开启背景音乐
    public bool isShock;            // 是否开启震动
    public bool isFirstSign;        // 是否是第一次签到
    public int videoCount;
    public Constants.UmengStatisticsInfo umengStatisticsInfo;

    public float speed;             // 飞机速度

    public int attackLv;            // 攻击等级
    public int bulletSpeedLv;       // 射速等级
    public int bulletRow;           // 子弹行数
    public float bulletBornSpeed;
    /// <summary>
    /// Upgrade level per plane attribute, with both attributes starting at 1. It is saved under
    /// "PlaneData", not inside the "AppData" JSON.
    /// </summary>
    private Dictionary<Constants.PlaneAttribute, int> _planeDic;
    public List<int> airIds;
    public List<int> planeIds;

    public int curMaxPlaneLevel;
    public int curMinPlaneLevel;
    public int curPlane;
    public long averageProfit;
    public bool isFirstUpPlaneRate;
    public List<int> wingmanDatas;
    public int selectWingman;
    public int curFreeWingman;
    public int isFirstWingman;
    /// <summary>
    /// Attribute levels per wingman, keyed 1 to 4 by default, all starting at level 1. Wingmen 1, 3
    /// and 4 have three attributes and wingman 2 has two. Saved under "WingmanData".
    /// </summary>
    private Dictionary<int, Dictionary<Constants.WingmanAttribute, int>> _wingmanDic;
    public int collisionBulletAtk;
    public float collisionBulletSize;
    public int fireballBulletAtk;
    public float fireballBulletRate;
    public int laterBulletAtk;
    public float laterBulletSize;
    public int trackBulletAtk;
    public float trackBulletSize;
    public int playerLevel;
    public double curPlaneExp;      // 飞机经验
    public double curLevelExp;      // 升级需要经验 
    public long highestScore;       // 最高分
    public int curLevel;            // 当前关卡
    public double coinCount;        // 金币数量
    public double sliderCoin;       // 金币吸血
    public double diamonds;
    public int curEnergy;           // 加速充能
    public double everyDayCoin;     // 累计在线收入
    public float totalTime;         // 累计剩余时间
    public ulong curTime;           // 当前时间
    /// <summary>
    /// SaveData writes this just before saving. The constructor never sets it, so a fresh profile
    /// has 0 here and Init skips the offline adjustment.
    /// </summary>
    public ulong outTime;           // 离开时间
    public ulong outSpanTime;       // 离线时长
    public ulong beginSwitchTime;   // 开始切换时间
    public ulong endSwitchTime;     // 结束切换时间
    public ulong switchTime;        // 切换时长
    public TimeSpan taskSpan;
    public float curEveryDayCoinTime;
    // 排行榜
    public int selfIndex;           // 自己的玩家index
    public int rankStart;           // 活动排行索引
    public int rankCount;           // 排行人数
    //任务
    public int lastDailyDay;
    public int lastDailyAwardIndex;
    public int dailyCount;
    public bool isSignDot;
    // 加速倍率
    public float quickTotalTime;
    public float curQuickTime;
    public int quickRate;
    public List<int> completeTasks;
    public int EverySynthetiseCount;
    public int SeeAdCount;
    public bool isTaskComplete;
    // 成就
    public List<int> completeAchieves;
    /// <summary>
    /// Progress counter per achievement id: thirteen ids, all starting at 0, saved under
    /// "AchieveData".
    /// </summary>
    private Dictionary<int, int> _achieveDic;
    private Dictionary<Constants.CoinDailyAttribute, int> _coinDailyDic;
    public List<int> killEnemies;
    /// <summary>
    /// Counters for ids 1 to 40, all starting at 0, saved under "CoinRatesData".
    /// </summary>
    private Dictionary<int, int> _coinRatesDic;
    /// <summary>
    /// Counters for ids 1 to 7, all starting at 0, saved under "DiamondsRateData".
    /// </summary>
    private Dictionary<int, int> _diamondsRateDic;
    // 卡牌宝箱
    public float propTime;
    public bool isFree;
    public int airdropCount;
    public int planeProfitRate;
    public float ProfitRateTime;
    public int gratisCount;
    public bool isAdGratis;
    public bool isTurntableDouble;
    public float propProbability;
    public Constants.GratisInfo gratisInfo;
    public int energyAdCount;
    public List<Constants.GuideId> completeGuids;

    /// <summary>
    /// Defaults for a brand-new profile. Instance calls this only when the "AppData" string is
    /// missing or empty. A loaded profile reads its fields from the stored JSON instead.
    /// </summary>
    private AppData()
    {
        // Init compares the id against "-1" to decide whether to pick a random local avatar.
        id = "-1";
        volume = 1f;
        isEffectOn = true;
        isMusicOn = true;
        isShock = true;
        isFirstSign = true;
        videoCount = 10;
        umengStatisticsInfo = new Constants.UmengStatisticsInfo()
        {
            firstBeginGameUserCount = true,
            firstClickLeftStrengthenCount = true,
            firstWingmanUnLockBtnCount = true
        };

        speed = 30;
        attackLv = 1;
        bulletSpeedLv = 1;
        bulletRow = 1;
        bulletBornSpeed = 0.1f;
        _planeDic = new Dictionary<Constants.PlaneAttribute, int>()
        {
            { Constants.PlaneAttribute.AttributeFiringRate, 1 },
            { Constants.PlaneAttribute.AttributeFire, 1 }
        };
        airIds = new List<int> { 1, -2, -2, -2 };
        planeIds = new List<int> { 1 };
        curMaxPlaneLevel = 1;
        curMinPlaneLevel = 1;
        curPlane = 1;
        averageProfit = 1;
        isFirstUpPlaneRate = true;
        wingmanDatas = new List<int>();
        selectWingman = -1;
        curFreeWingman = -1;
        isFirstWingman = -1;
        _wingmanDic = new Dictionary<int, Dictionary<Constants.WingmanAttribute, int>>()
        {
            { 1,
                new Dictionary<Constants.WingmanAttribute, int>
                {
                    { Constants.WingmanAttribute.AttributeSize, 1 },
                    { Constants.WingmanAttribute.AttributeFire, 1 },
                    { Constants.WingmanAttribute.AttributeRate, 1 },
                }
            },
            { 2,
                new Dictionary<Constants.WingmanAttribute, int>
                {
                    { Constants.WingmanAttribute.AttributeRate, 1 },
                    { Constants.WingmanAttribute.AttributeFire, 1 },
                }
            },
             { 3,
                new Dictionary<Constants.WingmanAttribute, int>
                {
                    { Constants.WingmanAttribute.AttributeStrength, 1 },
                    { Constants.WingmanAttribute.AttributeRate, 1 },
                    { Constants.WingmanAttribute.AttributeFire, 1 },
                }
            },
             { 4,
                new Dictionary<Constants.WingmanAttribute, int>
                {
                    { Constants.WingmanAttribute.AttributeStrength, 1 },
                    { Constants.WingmanAttribute.AttributeRate, 1 },
                    { Constants.WingmanAttribute.AttributeFire, 1 },
                }
            }
        };
        collisionBulletAtk = 10;
        collisionBulletSize = 0.5f;
        fireballBulletAtk = 10;
        fireballBulletRate = 1f;
        laterBulletAtk = 10;
        laterBulletSize = 1f;
        trackBulletAtk = 10;
        trackBulletSize = 1f;
        playerLevel = 1;
        curPlaneExp = 1;
        curLevelExp = 1;
        curLevel = 1;
        coinCount = 20000;
        sliderCoin = 235;
        curEnergy = 80;
        totalTime = 86400;
        selfIndex = 2;
        rankCount = 20;
        lastDailyDay = -1;
        lastDailyAwardIndex = -1;
        quickTotalTime = 1800;
        quickRate = 1;
        completeTasks = new List<int> { };
        completeAchieves = new List<int> { };
        _achieveDic = new Dictionary<int, int>()
             {
                 { 4, 0 },
                 { 7, 0 },
                 { 11, 0 },
                 { 15, 0 },
                 { 19, 0 },
                 { 23, 0 },
                 { 27, 0 },
                 { 30, 0 },
                 { 34, 0 },
                 { 38, 0 },
                 { 42, 0 },
                 { 46, 0 },
                 { 50, 0 }
             };
        _coinDailyDic = new Dictionary<Constants.CoinDailyAttribute, int>()
             {
                 { Constants.CoinDailyAttribute.AttributeCoinValues, 1 },
                 { Constants.CoinDailyAttribute.AttributeDailyIncome, 1 }
            };
        killEnemies = new List<int>()
             {
                 0
             };
        _coinRatesDic = new Dictionary<int, int>()
             {
                 { 1, 0 },
                 { 2, 0 },
                 { 3, 0 },
                 { 4, 0 },
                 { 5, 0 },
                 { 6, 0 },
                 { 7, 0 },
                 { 8, 0 },
                 { 9, 0 },
                 { 10, 0 },
                 { 11, 0 },
                 { 12, 0 },
                 { 13, 0 },
                 { 14, 0 },
                 { 15, 0 },
                 { 16, 0 },
                 { 17, 0 },
                 { 18, 0 },
                 { 19, 0 },
                 { 20, 0 },
                 { 21, 0 },
                 { 22, 0 },
                 { 23, 0 },
                 { 24, 0 },
                 { 25, 0 },
                 { 26, 0 },
                 { 27, 0 },
                 { 28, 0 },
                 { 29, 0 },
                 { 30, 0 },
                 { 31, 0 },
                 { 32, 0 },
                 { 33, 0 },
                 { 34, 0 },
                 { 35, 0 },
                 { 36, 0 },
                 { 37, 0 },
                 { 38, 0 },
                 { 39, 0 },
                 { 40, 0 }
             };
        _diamondsRateDic = new Dictionary<int, int>()
             {
                 { 1, 0 },
                 { 2, 0 },
                 { 3, 0 },
                 { 4, 0 },
                 { 5, 0 },
                 { 6, 0 },
                 { 7, 0 },
             };
        propTime = 8;
        planeProfitRate = 1;
        gratisCount = 5;
        propProbability = 0.5f;
        // Records today's day-of-year, so a later load on a different day triggers the daily reset
        // in Instance.
        gratisInfo = new Constants.GratisInfo()
        {
            day = Utils.today.DayOfYear,
            count = 10
        };
        completeGuids = new List<Constants.GuideId>()
        {
            Constants.GuideId.None
        };
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so edits made by callers change what SaveData
    /// writes. The accessors below behave the same way.
    /// </summary>
    public Dictionary<Constants.PlaneAttribute, int> planeDic
    {
        get { return _planeDic; }
    }

    /// <summary>
    /// Builds a fresh AttributeInfo for each stored plane attribute from its level. For
    /// AttributeFiringRate the value is level + 9 and the cost is 0.33 of the fire cost curve,
    /// truncated: at level 1 that gives value 10 and cost (long)(235 × 0.33) = 77. For
    /// AttributeFire, the value comes from GetPlaneFire and the cost from GetPlaneFireConst. Any
    /// other attribute gets only its level.
    /// </summary>
    public Dictionary<Constants.PlaneAttribute, Constants.AttributeInfo> GetPlaneAttribute()
    {
        Dictionary<Constants.PlaneAttribute, Constants.AttributeInfo> tempDic = new Dictionary<Constants.PlaneAttribute, Constants.AttributeInfo>();
        foreach (KeyValuePair<Constants.PlaneAttribute, int> d in planeDic)
        {
            Constants.AttributeInfo info = new Constants.AttributeInfo();
            info.lv = d.Value;
            switch (d.Key)
            {
               case Constants.PlaneAttribute.AttributeFiringRate:
                    info.value = d.Value + 9;
                    info.coin = (long)(GetPlaneFireConst(d.Value) * 0.33f);
                    break;
               case Constants.PlaneAttribute.AttributeFire:
                    info.value = GetPlaneFire(d.Value);
                    info.coin = GetPlaneFireConst(d.Value);
                    break;
                default:
                    break;
            }

            if (tempDic.ContainsKey(d.Key))
            {
                tempDic[d.Key] = info;
            }
            else
            {

                tempDic.Add(d.Key, info);
            }
        }
        return tempDic;
    }

    /// <summary>
    /// Computes 0.925 × (1 + 1.052 + … + 1.052^(level−1)) as a closed-form geometric sum and rounds
    /// it up. Level 1 gives 1, and level 2 gives ceil(1.898) = 2.
    /// </summary>
    public long GetPlaneFire(int level = 999)
    {
        return (long)Mathf.Ceil((1 - Mathf.Pow(1.052f, level)) * 0.925f / (1 - 1.052f));
    }

    /// <summary>
    /// Cost curve with three bands. Levels 1–90 cost 211.5 × (1 + 1.07 + … + 1.07^(level−1)) +
    /// 23.5, so level 1 costs 235. Levels 91–210 rise by 42250 per level, from 1,372,250 at 91 to
    /// 6,400,000 at 210. Every other level, including 0 and negatives, costs 30000 × level +
    /// 100000, so level 211 costs 6,430,000 and level 0 costs 100,000.
    /// </summary>
    public long GetPlaneFireConst(int level = 999)
    {
        if (1 <= level && level <= 90)
        {
            return (long)(211.50f * (1 - Mathf.Pow(1.070f, level)) / (1 - 1.070f) + 23.50f);
        }
        else if (91 <= level && level <= 210)
        {
            return (long)(42250 * level - 2472500);
        }
        else
        {
            return 30000 * level + 100000;
        }
    }

    public Dictionary<int, Dictionary<Constants.WingmanAttribute, int>> wingmanDic
    {
        get { return _wingmanDic; }
    }
    public Dictionary<int, int> achieveDic
    {
        get { return _achieveDic; }
    }
    public Dictionary<Constants.CoinDailyAttribute, int> coinDailyDic
    {
        get { return _coinDailyDic; }
    }
    /// <summary>
    /// Same pattern as GetPlaneAttribute, but for the coin-daily upgrades. AttributeCoinValues
    /// shows level × 6 and AttributeDailyIncome shows level × 21, and both are priced by
    /// GetPlaneFireConst. At level 3 that gives 18 and 63, each costing 703.
    /// </summary>
    public Dictionary<Constants.CoinDailyAttribute, Constants.AttributeInfo> GetCoinDailyAttribute()
    {
        Dictionary<Constants.CoinDailyAttribute, Constants.AttributeInfo> tempDic = new Dictionary<Constants.CoinDailyAttribute, Constants.AttributeInfo>();
        foreach (KeyValuePair<Constants.CoinDailyAttribute, int> d in coinDailyDic)
        {
            Constants.AttributeInfo info = new Constants.AttributeInfo();
            info.lv = d.Value;
            switch (d.Key)
            {
                case Constants.CoinDailyAttribute.AttributeCoinValues:
                    info.value = d.Value * 6;
                    info.coin = (GetPlaneFireConst(d.Value));
                    break;
                case Constants.CoinDailyAttribute.AttributeDailyIncome:
                    info.value = d.Value * 21;
                    info.coin = GetPlaneFireConst(d.Value);
                    break;
            }

            if (tempDic.ContainsKey(d.Key))
            {
                tempDic[d.Key] = info;
            }
            else
            {

                tempDic.Add(d.Key, info);
            }
        }
        return tempDic;
    }
    public Dictionary<int, int> coinRatesDic
    {
        get { return _coinRatesDic; }
    }
    public Dictionary<int, int> diamondsRateDic
    {
        get { return _diamondsRateDic; }
    }

    /// <summary>
    /// Runs once per load, right after Instance creates or deserializes the object, to bring
    /// time-based state up to date.
    /// </summary>
    void Init()
    {
        if (id == "-1")
        { //玩家头像本地随机选择
            // Random.Range with int bounds excludes the upper bound, so the name ends in 0 through
            // 7.
            avatarUrl = string.Format("touxiang_{0}", UnityEngine.Random.Range(0, 8));
        }
        curTime = Utils.GetDateTime(DateTime.Now); // 先获得时间戳
        beginSwitchTime = Utils.GetDateTime(DateTime.Now); //把当前作为开始切换时间
        if (outTime != 0)
        {
            // If the clock reads earlier than the saved leave time, the absence counts as zero
            // rather than wrapping around in the unsigned subtraction.
            outSpanTime = curTime > outTime ? curTime - outTime : 0;
            // Unlike curQuickTime and ProfitRateTime, totalTime is not clamped here, so it can go
            // negative.
            totalTime -= outSpanTime;        // 剩余结束时间 = 原来的剩余时间 - 离开时长
            curQuickTime -= outSpanTime;     // 当前加速剩余时间 = 原来的剩余加速时间 - 离开时长
            curEveryDayCoinTime += outSpanTime;    //每日金币计时累积 增加时长
            if (curQuickTime <= 0)           // 不能小于0
            {
                curQuickTime = 0;
            }
            if (ProfitRateTime > outSpanTime)
            {
                ProfitRateTime -= outSpanTime;        // 翻倍结束时间 = 原来的翻倍时间 - 离开时长
            }
            else
            {
                ProfitRateTime = 0;
            }
            // Adds one energy point per 360 units of absence, using integer division. For example,
            // an outSpanTime of 3600 adds 10, and anything under 360 adds nothing.
            curEnergy += (int)(outSpanTime / 6 / 60);
        }
    }
    /// <summary>
    /// The first read builds or loads the profile and runs Init; later reads return the cached
    /// object.
    /// </summary>
    public static AppData Instance
    {
        get
        {
            if (_sInstance == null)
            {
                string json = PlayerPrefs.GetString("AppData");
                if (!string.IsNullOrEmpty(json))
                {
                    // JsonUtility restores only the serializable public fields, so the private
                    // dictionaries are read from their own keys next.
                    _sInstance = JsonUtility.FromJson<AppData>(json);
                    _sInstance._wingmanDic = JsonConvert.DeserializeObject<Dictionary<int, Dictionary<Constants.WingmanAttribute, int>>>(PlayerPrefs.GetString("WingmanData"));
                    _sInstance._planeDic = JsonConvert.DeserializeObject<Dictionary<Constants.PlaneAttribute, int>>(PlayerPrefs.GetString("PlaneData"));
                    _sInstance._coinDailyDic = JsonConvert.DeserializeObject<Dictionary<Constants.CoinDailyAttribute, int>>(PlayerPrefs.GetString("CoinDailyData"));
                    _sInstance._coinRatesDic = JsonConvert.DeserializeObject<Dictionary<int, int>>(PlayerPrefs.GetString("CoinRatesData"));
                    _sInstance._achieveDic = JsonConvert.DeserializeObject<Dictionary<int, int>>(PlayerPrefs.GetString("AchieveData"));
                    _sInstance._diamondsRateDic = JsonConvert.DeserializeObject<Dictionary<int, int>>(PlayerPrefs.GetString("DiamondsRateData"));
                    // When the stored day-of-year differs from today, this resets the daily state:
                    // gift count, completed tasks, synthesis and ad counters, sign-in dot, ad gift
                    // flag and video count.
                    if (_sInstance.gratisInfo.day != Utils.today.DayOfYear)
                    {
                        _sInstance.gratisInfo.count = 10;
                        _sInstance.completeTasks.Clear();
                        _sInstance.EverySynthetiseCount = 0;
                        _sInstance.SeeAdCount = 0;
                        _sInstance.isSignDot = true;
                        _sInstance.isAdGratis = false;
                        _sInstance.videoCount = 10;
                    }
                }
                else
                {
                    _sInstance = new AppData();
                }
                // Runs on both the loaded and the new path, so offline time and the avatar choice
                // are applied before the first caller sees the data.
                _sInstance.Init();
            }
            return _sInstance;
        }
    }

    /// <summary>
    /// Stamps outTime before serializing this object, so the "AppData" blob carries the leave time
    /// that Init needs on the next launch. The dictionaries go to their own keys, and
    /// PlayerPrefs.Save flushes everything to disk.
    /// </summary>
    public void SaveData()
    {
        Instance.outTime = Utils.GetDateTime(DateTime.Now);
        PlayerPrefs.SetString("WingmanData", JsonConvert.SerializeObject(_wingmanDic));
        PlayerPrefs.SetString("PlaneData", JsonConvert.SerializeObject(_planeDic));
        PlayerPrefs.SetString("CoinDailyData", JsonConvert.SerializeObject(_coinDailyDic));
        PlayerPrefs.SetString("CoinRatesData", JsonConvert.SerializeObject(_coinRatesDic));
        PlayerPrefs.SetString("AchieveData", JsonConvert.SerializeObject(_achieveDic));
        PlayerPrefs.SetString("DiamondsRateData", JsonConvert.SerializeObject(_diamondsRateDic));
        PlayerPrefs.SetString("AppData", JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }
}
