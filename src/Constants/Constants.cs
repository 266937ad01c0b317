using System.Collections.Generic;
using UnityEngine;

namespace Constants
{
    public enum CoinDailyAttribute
    {
        AttributeCoinValues,
        AttributeDailyIncome
    }
}
public enum CommodityType
{
    Weapon,
    Gold,
}
namespace Constants
{
    public enum WingmanAttribute
    {
        AttributeRate,
        AttributeSize,
        AttributeStrength,
        AttributeFire,
        AttributeSpace,
    }
}

/// <summary>
/// 配置防止写错,应该初始化数据
/// </summary>
public interface IConfig
{
    void ReSetData(List<string> headContents, List<List<string>> data);
}

namespace Constants
{
    public enum PlaneAttribute
    {
        AttributeFiringRate,
        AttributeFire,
    }
    public enum EnemyType
    {
        EnemyNormal,
        EnemyQuickly,
        EnemyTracked,
        EnemyFission,
        EnemyClone,
        EnemySucker,
        EnemySlowed,
        EnemyCure,
        EnemyBomb,
        EnemyCollision,
        EnemyScale,
        EnemySplitThree,
        EnemyAutotherapy,
        EnemyShield,
    }
}
public enum AdType
{
    /// <summary>
    /// 横幅
    /// </summary>
    Banner = 0,
    /// <summary>
    /// 插屏
    /// </summary>
    Interstitial = 1,
    /// <summary>
    /// 激励视频
    /// </summary>
    Video = 2,
    /// <summary>
    /// 开屏
    /// </summary>
    ScreenVideo = 3,
    /// <summary>
    /// 信息流
    /// </summary>
    Inffeed = 4,
}
public enum PayType
{
    /// <summary>
    /// 华夏
    /// </summary>
    HX,
    /// <summary>
    /// 应用宝
    /// </summary>
    YYB
}
namespace Constants
{
    public enum UpgradeType
    {
        UpgradePlane, UpgradeWingman, UpgradeProfit
    }
}
public enum PrivacyType
{
    /// <summary>
    /// 华夏
    /// </summary>
    HX,
    /// <summary>
    /// 应用宝
    /// </summary>
    YYB
}
namespace Enums
{
    public enum LayerId
    {
        LayerNone = 0,
        LayerSplash,
        LayerMain,
        LayerGame,
    }
    public enum DlgId
    {
        DlgNone = 0,
        DlgExit,
        DlgRank,
        DlgNotice,
        DlgPause,
        DlgRelive,
        DlgSettlement,
        DlgCoin,
        DlgEnergy,
        DlgSet,
        DlgEveryDayCoin,
        DlgMerge,
        DlgPlaneShop,
        DlgSign,
        DlgQuicken,
        DlgSwitchPlane,
        DlgListing,
        DlgTurntable,
        DlgDiamonds,
        DlgAirdrop,
        DlgOffline,
        DlgTask,
        DlgUpgrade,
        DlgLaBa,
        DlgTip,
        DlgEnergyUp,
        DlgNextTip,
        DlgAdvanced,
        DlgGetCoin,
        DlgRedeemCode,
        DlgPrivacy,
    }

    public enum SoundType
    {
        SoundMusic,
        SoundEffect,
    }
    public enum SoundId
    {
        SoundMain,//save
        SoundBullet,//save
        SoundBoom,//save
        SoundBuff,//save
        SoundDeBuff,//save
        SoundDead,//save
        SoundLevelUpBtn,//save
        SoundToggleBtn,//save
        SoundDivision,//save
        SoundLaser,//save
        SoundCoin,//save
        SoundBtn,//save
        SoundPlaneBoom,//save
        SoundBoss,//save
        SoundBackTime,//save
        SoundWingman,//save
        SoundMain2,
        SoundWingmanBullet1,
        SoundWingmanBullet2,
        SoundWingmanBullet4,
        SoundNewPlane,
        SoundAddCoin,
        SoundAddStore,
        SoundOpenBox, 
        SoundPlaneUIBtn, 
        SoundMergePlane, 
        SoundBuyPlane, 
        SoundRibbon, 
        SoundTurntable, 
        SoundPlayerLevelUp, 
        SoundMain3, 
        SoundMain4, 
    }
}

namespace Net
{
    public enum RPC
    {
        RPCLogin = 100,
        RPCUpLoadSelfRank = 101,
        RPCRank = 102,
    }
}
namespace Constants
{
    public enum GuideId
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 开始游戏
        /// </summary>
        StartBtn,
        /// <summary>
        /// 对战按钮
        /// </summary>
        PlayGame,
        /// <summary>
        /// 飞机选择
        /// </summary>
        PlaneSelect,
        /// <summary>
        /// 提升飞机火力
        /// </summary>
        PlaneUpFireBtn,
        /// <summary>
        /// 飞机合成
        /// </summary>
        SynthesisBtn,
        /// <summary>
        /// 购买
        /// </summary>
        BuyPlaneBtn,
        /// <summary>
        /// 合成
        /// </summary>
        SynthesisPlane,
        /// <summary>
        /// 召唤僚机
        /// </summary>
        WingmanLockBtn,
        /// <summary>
        /// 僚机选择
        /// </summary>
        WingmanBtn,
        /// <summary>
        /// 提升僚机火力
        /// </summary>
        WingmanUpBtn,
        /// <summary>
        /// 飞机倍率解锁
        /// </summary>
        PlaneRateBtn,
        /// <summary>
        /// 提升倍率
        /// </summary>
        PlaneRateUpBtn,
        /// <summary>
        /// 进入战斗
        /// </summary>
        Battle,
    }
}
public interface IBasePlayer
{
    void PlayerAttack();
}

public static class Macros
{
    public const string version = "";
}
public enum EventKey
{
    EventNone = 0,
    //语言变化
    EventLanguageChange,
    //设置分数
    EventScore,
    //减速敌机
    EventSlowEnemy,
    //加速敌机
    EventQuickEnemy,
    //放大敌机
    EventLargenEnemy,
    //设置玩家射击等级
    EventShootingUp,
    //重置震动状态
    EventShock,
    //设置玩家射击颜色
    EventBulletColorChange,
    //触发技能
    EventSkill,
    //震动效果
    EventShockBig,
    /// <summary>
    /// 召唤僚机
    /// </summary>
    EventCallPlayer,
    /// <summary>
    /// 展示删除区
    /// </summary>
    EventShowDel,
    /// <summary>
    /// 关闭删除区
    /// </summary>
    EventHideDel,
    GuidePlayGame,
    GuidePlaneSelect,
    GuidePlaneUpFireBtn,
    GuideSynthesisBtn,
    GuideBuyPlaneBtn,
    GuideSynthesisPlane,
    GuideWingmanLockBtn,
    GuideWingmanBtn,
    GuideWingmanUpFireBtn,
    GuidePlaneRateBtn,
    GuidePlaneUpRateBtn,
    GuideWingmanItemBtn,
    GuideBattle,
    GuideStartBtn,
}
