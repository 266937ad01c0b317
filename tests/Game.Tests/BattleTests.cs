using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shooter battle (J13-J21): started from the main layer, the pointer held through the Input stand-in.</summary>
public class BattleTests : IDisposable
{
    public void Dispose() { Input.pointerDown = false; }

    static MainLayer main;
    static DynamicData Dyn => DynamicData.Instance;
    static EnemyManager Enemies => EnemyManager.Instance;
    static GameObject UI(string field) => Host.Field<GameObject>(main, field);

    // A returning player's battle: the play guide done, the battle panel shown, StartBtn tapped and the pointer held on the player.
    static void Start(int level, int fireLevel = 1)
    {
        Input.pointerDown = false;
        main = Play.ToMain();
        AppData.Instance.curLevel = level;
        AppData.Instance.planeDic[Constants.PlaneAttribute.AttributeFire] = fireLevel;
        AppData.Instance.completeGuids.Add(Constants.GuideId.PlayGame);
        main.OnBtnListener(Play.Btn("BattleBtn"));
        Play.Seconds(1);
        main.OnBtnListener(Play.Btn("StartBtn"));
        holdY = Camera.main.WorldToScreenPoint(Player.Instance.transform.position).y;
        Hold(0.5f);
    }

    // Holds the pointer at a share of the screen's width, at the player's height when the battle started.
    static float holdY;
    static void Hold(float x)
    {
        Input.mousePosition = new Vector3(Screen.width * x, holdY, 0);
        Input.pointerDown = true;
    }

    // Fights, sweeping the held pointer across the screen, until the condition holds (or the time runs out).
    static bool Fight(float seconds, Func<bool> until)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            if (until()) return true;
            Hold(0.5f + 0.3f * Mathf.Sin(t * 2));
            Play.Seconds(0.1f);
        }
        return until();
    }

    // An enemy of the given kind put on the battlefield the way EnemyManager spawns one.
    static BaseEnemy Spawn(Constants.EnemyType type, Vector3 at, double hp, int sizeLevel = 2)
    {
        var e = (BaseEnemy)PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, u => ((BaseEnemy)u).id == (int)type);
        e.transform.SetParent(Enemies.transform);
        e.SetSize(EnemyManager.GetSize(sizeLevel));
        e.maxHp = hp;
        e.hp = hp;
        e.enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        e.transform.position = at;
        return e;
    }

    [Fact]
    public void StartBtnSpendsFiveEnergyAndLoadsTheLevelAndWithoutEnergyOffersMore()
    {
        main = Play.ToMain();
        var data = AppData.Instance;
        data.curEnergy = 4;
        main.OnBtnListener(Play.Btn("StartBtn"));
        Assert.True(UIMgr.Instance.GetDlg<EnergyDlg>(Enums.DlgId.DlgEnergy).gameObject.activeSelf);
        main.OnDragListener(null);
        Assert.True(UIMgr.Instance.GetDlg<EnergyUpDlg>(Enums.DlgId.DlgEnergyUp).gameObject.activeSelf);
        Assert.False(Dyn.isStart);

        data.curEnergy = 20;
        main.OnBtnListener(Play.Btn("StartBtn"));
        Assert.Equal(15, data.curEnergy);
        Assert.True(Dyn.isStart);
        Play.Seconds(1);
        Assert.NotEmpty(Enemies.GetDisEnemy());
    }

    [Fact]
    public void HeldPointerMovesAndFiresBulletsSplitAndKillEnemiesCoinsAndProgressRise()
    {
        Start(3);
        float x = Player.Instance.transform.position.x;
        Play.Seconds(0.5f);
        Hold(0.8f);
        Play.Seconds(1);
        Assert.True(Player.Instance.transform.position.x > x + 0.3f);
        Assert.Contains(PoolManager.Instance.GetComponentsInChildren<NormalBullet>(), b => b.gameObject.activeSelf);

        var big = Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position + new Vector3(0, 0, 0.8f), 20);
        Assert.True(Fight(5, () => !big.gameObject.activeSelf));
        Assert.True(Enemies.GetDisEnemy().Count(e => e.size == Enemies.sizeArray[1] && e.maxHp == 10) >= 2);
        Assert.True(Fight(10, () => Dyn.curEnemyCount > 0 && Dyn.coin > 0));
        Assert.True(Enemies.rate > 0);
        Assert.True(Host.Field<Slider>(main, "slider").value < 1);
    }

    [Fact]
    public void LevelTwoBringsTheBoss()
    {
        Start(2, 30);
        Assert.True(Fight(60, () => UI("boss").activeSelf));
        Play.Frames(1);
        Assert.Contains(Enemies.GetDisEnemy(), e => e.size == Enemies.sizeArray[4]);
    }

    [Fact]
    public void ClearingLevelFiveSettlesCoinsOpensLevelSixAndUnlocksTheFirstWingman()
    {
        Start(5, 30);
        Assert.True(Fight(90, () => AppData.Instance.curLevel == 6));
        Assert.True(Dyn.isCaseUp);
        Assert.Contains(3, AppData.Instance.wingmanDatas);
        Play.Seconds(4);
        long coin = Dyn.coin;
        double slider = AppData.Instance.sliderCoin;
        Assert.True(coin > 0);
        main.OnBtnListener(Play.Btn("ReStartBtn"));
        Assert.Equal(slider + coin, AppData.Instance.sliderCoin);
        Assert.Equal(0, Dyn.coin);
        Play.Seconds(1);
        Assert.Equal("6", Host.Field<Text>(main, "curLevel").text);
        Assert.False(Dyn.isStart);
    }

    [Fact]
    public void AnEnemyOnThePlayerOffersReliveAVideoRevivesWithShieldAndSuperWeaponThenASecondHitEndsTheGame()
    {
        Start(3);
        float p = AppData.Instance.propProbability;
        Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position, 1000);
        Play.Frames(3);
        Assert.False(Dyn.isStart);
        Assert.True(UI("relive").activeSelf);
        main.OnBtnListener(Play.Btn("ReliveBtn"));
        Play.Seconds(1);
        Assert.True(Dyn.isStart);
        Assert.True(Dyn.isSuperweapon);
        Assert.True(Host.Field<GameObject>(Player.Instance, "cap").activeSelf);
        Assert.False(Player.Instance.GetComponent<BoxCollider>().enabled);
        Fight(3, () => false);
        Assert.True(Player.Instance.GetComponent<BoxCollider>().enabled);
        Assert.Contains(PoolManager.Instance.GetComponentsInChildren<LaserBullet>(true), b => b.gameObject.activeSelf);

        Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position, 1000);
        Play.Frames(3);
        Assert.False(UI("relive").activeSelf);
        Play.Seconds(5);
        Assert.False(Dyn.isStart);
        Assert.False(Player.Instance._player.activeSelf);
        Assert.Equal(Mathf.Min(Enemies.maxPropProbability, p + Enemies.propProbabilityStep), AppData.Instance.propProbability, 3);
    }
}
