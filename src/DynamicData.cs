/*
 * Shared runtime flags and counters for the current play session, read and written through the
 * Singleton instance. No save logic is attached here.
 */
using UnityEngine;


public class DynamicData : Singleton<DynamicData> {
    public long coin;                       // 当前金币
    public bool isFire;                     // 判断是否开火
    public bool isShowUI;                   // 是否显示血条
    public bool isEnd = true;               // 当前关卡是否是结束关卡
    public bool isStart;                    // 是否开始游戏
    public int fireUp;                      // 开火等级
    public float bulletShellSpeed = 1;      // 弹壳速度
    public int bulletColor;                 // 子弹颜色
    public int propColor;                   // 道具颜色
    public int curEnemyCount;               // 计算当前关卡击杀数量
    public bool isPause;
    public bool isGoldCoin;
    public bool isCallPlayer;
    public bool isFirstPoint;
    public int tempBulletRow;
    public bool isAirportManager;
    public bool isCaseUp;
    public bool isGuidePlayGame;
    public bool isWingmanGuide;
    public bool isSuperweapon;
    public bool isRelive=true;
    /// <summary>
    /// Restores the per-round flags to their initial values. It leaves coin, isStart,
    /// bulletShellSpeed, curEnemyCount and the airport, case, guide and wingman-guide flags
    /// unchanged. Setting bulletColor and propColor to 0 selects the first entry in each effect's
    /// colors array.
    /// </summary>
    public void ReSet()
    {
        isFire = false;
        isShowUI = false;
        isEnd = true;
        fireUp = 0;
        bulletColor = 0;
        propColor = 0;
        isPause = false;
        isGoldCoin = false;
        isFirstPoint = false;
        isCallPlayer = false;
        isRelive = true;
        isSuperweapon = false;
        tempBulletRow = 0;
    }
}
