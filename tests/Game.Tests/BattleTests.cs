using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shooter battle (J13-J21): started from the main layer, the pointer held through the Input stand-in.</summary>
public class BattleTests : IDisposable
{
    public void Dispose() { Input.pointerDown = false; }

    /// <summary>
    /// Static so that the helpers can reach the layer built by the latest Start or Play.ToMain; a
    /// second Start in the same test replaces it.
    /// </summary>
    static MainLayer main;
    static DynamicData Dyn => DynamicData.Instance;
    static EnemyManager Enemies => EnemyManager.Instance;
    /// <summary>
    /// Reads the GameObject field of that name from the current main layer.
    /// </summary>
    static GameObject UI(string field) => Host.Field<GameObject>(main, field);

    // A returning player's battle: the play guide done, the battle panel shown, StartBtn tapped and the pointer held on the player.
    static void Start(int level, int fireLevel = 1)
    {
        // Released first, since a second Start within one test comes with the pointer still held
        // from the first battle.
        Input.pointerDown = false;
        main = Play.ToMain();
        AppData.Instance.curLevel = level;
        AppData.Instance.planeDic[Constants.PlaneAttribute.AttributeFire] = fireLevel;
        AppData.Instance.completeGuids.Add(Constants.GuideId.PlayGame);
        main.OnBtnListener(Play.Btn("BattleBtn"));
        // A second between the taps lets the panel that BattleBtn opens come up before StartBtn is
        // pressed.
        Play.Seconds(1);
        main.OnBtnListener(Play.Btn("StartBtn"));
        // Measured once, right after StartBtn; every later Hold presses at this screen height, so
        // the pointer keeps to the player's row while x changes.
        holdY = Camera.main.WorldToScreenPoint(Player.Instance.transform.position).y;
        Hold(0.5f);
    }

    // Holds the pointer at a share of the screen's width, at the player's height when the battle started.
    static float holdY;
    static void Hold(float x)
    {
        // x is a share of the width: on a screen 1000 pixels wide, Hold(0.8f) presses at 800.
        Input.mousePosition = new Vector3(Screen.width * x, holdY, 0);
        Input.pointerDown = true;
    }

    // Fights, sweeping the held pointer across the screen, until the condition holds (or the time runs out).
    static bool Fight(float seconds, Func<bool> until)
    {
        // The condition is checked before each step, so one already met ends the fight at once;
        // the sweep 0.5 + 0.3·sin(2t) keeps the pointer between 0.2 and 0.8 of the width, one full
        // sweep every π seconds, about 31 steps of 0.1 s.
        for (float t = 0; t < seconds; t += 0.1f)
        {
            if (until()) return true;
            Hold(0.5f + 0.3f * Mathf.Sin(t * 2));
            Play.Seconds(0.1f);
        }
        // One last check after the final step, so a condition met during it still counts.
        return until();
    }

    // An enemy of the given kind put on the battlefield the way EnemyManager spawns one.
    static BaseEnemy Spawn(Constants.EnemyType type, Vector3 at, double hp, int sizeLevel = 2)
    {
        // The predicate picks a pooled enemy whose id is the enemy type's number.
        var e = (BaseEnemy)PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, u => ((BaseEnemy)u).id == (int)type);
        // Parented under the EnemyManager, where Calm and Live look for enemies among its
        // children.
        e.transform.SetParent(Enemies.transform);
        // Size and speed both come from the same size level through EnemyManager's lookups; the
        // level is 2 unless one is given.
        e.SetSize(EnemyManager.GetSize(sizeLevel));
        e.maxHp = hp;
        e.hp = hp;
        e.enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        e.ran = 0;
        e.transform.position = at;
        return e;
    }

    [Fact]
    public void StartBtnSpendsFiveEnergyAndLoadsTheLevelAndWithoutEnergyOffersMore()
    {
        main = Play.ToMain();
        var data = AppData.Instance;
        // 4 is under the five that StartBtn costs (20 falls to 15 below), so the tap opens the
        // energy dialog and starts nothing.
        data.curEnergy = 4;
        main.OnBtnListener(Play.Btn("StartBtn"));
        Assert.True(UIMgr.Instance.GetDlg<EnergyDlg>(Enums.DlgId.DlgEnergy).gameObject.activeSelf);
        // A drag on the main layer while the energy dialog is open is expected to bring up the
        // energy-up dialog.
        main.OnDragListener(null);
        Assert.True(UIMgr.Instance.GetDlg<EnergyUpDlg>(Enums.DlgId.DlgEnergyUp).gameObject.activeSelf);
        Assert.False(Dyn.isStart);

        data.curEnergy = 20;
        main.OnBtnListener(Play.Btn("StartBtn"));
        Assert.Equal(15, data.curEnergy);
        Assert.True(Dyn.isStart);
        // A second after the start, the level's first enemies are expected on the field.
        Play.Seconds(1);
        Assert.NotEmpty(Enemies.GetDisEnemy());
    }

    [Fact]
    public void HeldPointerMovesAndFiresBulletsSplitAndKillEnemiesCoinsAndProgressRise()
    {
        Start(3, 10);
        float x = Player.Instance.transform.position.x;
        Play.Seconds(0.5f);
        // Pressed at 0.8 of the width after starting at the centre, the player should move right
        // by more than 0.3 units within a second, firing as it goes.
        Hold(0.8f);
        Play.Seconds(1);
        Assert.True(Player.Instance.transform.position.x > x + 0.3f);
        Assert.Contains(PoolManager.Instance.GetComponentsInChildren<NormalBullet>(), b => b.gameObject.activeSelf);

        // 20 hp at size level 2, placed 0.9 ahead of the player in z; up to 30 steps of 0.1 s,
        // that is 3 s, are allowed for the kill.
        var big = Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position + new Vector3(0, 0, 0.9f), 20);
        for (int i = 0; i < 30 && big.gameObject.activeSelf; i++) Play.Seconds(0.1f);
        Assert.False(big.gameObject.activeSelf);
        // Killed, it is expected to split into at least two enemies of the size at sizeArray[1],
        // each with maxHp 10, half of its 20.
        Assert.True(Enemies.GetDisEnemy().Count(e => e.size == Enemies.sizeArray[1] && e.maxHp == 10) >= 2);
        // Fighting then goes on until at least one kill is counted and coins have been earned.
        Assert.True(Fight(10, () => Dyn.curEnemyCount > 0 && Dyn.coin > 0));
        Assert.True(Enemies.rate > 0);
        Assert.True(Host.Field<Slider>(main, "slider").value < 1);
    }

    [Fact]
    public void LevelTwoBringsTheBoss()
    {
        Start(2, 30);
        // The boss panel is expected within 60 s of fighting, and one frame later an enemy of size
        // sizeArray[4] is on the field.
        Assert.True(Fight(60, () => UI("boss").activeSelf));
        Play.Frames(1);
        Assert.Contains(Enemies.GetDisEnemy(), e => e.size == Enemies.sizeArray[4]);
    }

    [Fact]
    public void ClearingLevelFiveSettlesCoinsOpensLevelSixAndUnlocksTheFirstWingman()
    {
        Start(5, 30);
        // Fought until the level counter moves to 6, for up to 90 s; the clear also sets isCaseUp
        // and adds wingman 3 to the unlocked list.
        Assert.True(Fight(90, () => AppData.Instance.curLevel == 6));
        Assert.True(Dyn.isCaseUp);
        Assert.Contains(3, AppData.Instance.wingmanDatas);
        Play.Seconds(4);
        // The coins are read after four more seconds; ReStartBtn must then add exactly that amount
        // to sliderCoin and set the battle's coins to zero.
        long coin = Dyn.coin;
        double slider = AppData.Instance.sliderCoin;
        Assert.True(coin > 0);
        main.OnBtnListener(Play.Btn("ReStartBtn"));
        Assert.Equal(slider + coin, AppData.Instance.sliderCoin);
        Assert.Equal(0, Dyn.coin);
        // A second later the main layer shows level 6 and no battle is running.
        Play.Seconds(1);
        Assert.Equal("6", Host.Field<Text>(main, "curLevel").text);
        Assert.False(Dyn.isStart);
    }

    [Fact]
    public void AnEnemyOnThePlayerOffersReliveAVideoRevivesWithShieldAndSuperWeaponThenASecondHitEndsTheGame()
    {
        Start(3);
        // Wingman 3 is unlocked but not selected, which the laser check below depends on.
        AppData.Instance.wingmanDatas.Add(3);
        float p = AppData.Instance.propProbability;
        // 1000 hp on the player's own spot: within three frames the battle stops and the relive
        // panel shows.
        Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position, 1000);
        Play.Frames(3);
        Assert.False(Dyn.isStart);
        Assert.True(UI("relive").activeSelf);
        // ReliveBtn restarts the battle with the super weapon, the shield cap shown and the
        // player's BoxCollider off, so no trigger reaches it until, three fighting seconds later,
        // the collider is on again.
        main.OnBtnListener(Play.Btn("ReliveBtn"));
        Play.Seconds(1);
        Assert.True(Dyn.isStart);
        Assert.True(Dyn.isSuperweapon);
        Assert.True(Host.Field<GameObject>(Player.Instance, "cap").activeSelf);
        Assert.False(Player.Instance.GetComponent<BoxCollider>().enabled);
        Fight(3, () => false);
        Assert.True(Player.Instance.GetComponent<BoxCollider>().enabled);
        // The super weapon's laser, wide as its class sets it, though a wingman is unlocked and none selected.
        var laser = SupperWeapon.Instance.GetComponentsInChildren<LaserBullet>(true).Concat(PoolManager.Instance.GetComponentsInChildren<LaserBullet>(true)).First();
        Assert.Equal(0.6536f, laser.transform.localScale.x, 3);

        // A second hit brings no relive offer; five seconds later the game is over and
        // propProbability has risen one step, capped: with p at 0.2 and a step of 0.1 it reads
        // 0.3, unless the maximum is lower.
        Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position, 1000);
        Play.Frames(3);
        Assert.False(UI("relive").activeSelf);
        Play.Seconds(5);
        Assert.False(Dyn.isStart);
        Assert.Equal(Mathf.Min(Enemies.maxPropProbability, p + Enemies.propProbabilityStep), AppData.Instance.propProbability, 3);

        // A relive offer left to run out ends the game with the same step.
        Start(3);
        // p is read again, since the first game over has already raised it.
        p = AppData.Instance.propProbability;
        Spawn(Constants.EnemyType.EnemyNormal, Player.Instance.transform.position, 1000);
        Play.Seconds(7);
        Assert.False(UI("relive").activeSelf);
        Assert.Equal(Mathf.Min(Enemies.maxPropProbability, p + Enemies.propProbabilityStep), AppData.Instance.propProbability, 3);
    }

    [Fact]
    public void AFullLuckGaugeRollsTheSlotAndSettlesAndLuckBtnTriplesTheCoinsByAVideo()
    {
        Start(1, 30);
        var gauge = Host.Field<Image>(main, "luckRate");
        Assert.Equal(0, gauge.fillAmount);
        gauge.fillAmount = 0.7f; // two games over before this one
        // 0.7 plus this cleared level is expected to fill the gauge, so the button's second child
        // stays hidden and the tap opens the slot dialog.
        Assert.True(Fight(90, () => AppData.Instance.curLevel == 2));
        Play.Seconds(4);
        var luck = UI("luckBtn");
        Assert.False(luck.transform.GetChild(1).gameObject.activeSelf);
        double slider = AppData.Instance.sliderCoin;
        long coin = Dyn.coin;
        main.OnBtnListener(luck);
        Play.Frames(2);
        var laba = UIMgr.Instance.GetDlg<LaBaDlg>(Enums.DlgId.DlgLaBa);
        Assert.True(laba.gameObject.activeSelf);
        // FreeBtn rolls the slot; within six seconds the dialog closes after paying the coins
        // times its multiple, which lies between 3 and 10: 40 coins at a multiple of 5 add 200 to
        // sliderCoin.
        laba.OnBtnListener(Play.Btn("FreeBtn"));
        Play.Seconds(6);
        Assert.False(laba.gameObject.activeSelf);
        int multiple = Host.Field<int>(laba, "multiple");
        Assert.InRange(multiple, 3, 10);
        Assert.Equal(slider + coin * multiple, AppData.Instance.sliderCoin);

        // With the gauge not full the button's second child shows, and its tap triples the coins by a video.
        slider = AppData.Instance.sliderCoin;
        // 10 coins tripled, so sliderCoin gains exactly 30 a second after the tap.
        Dyn.coin = 10;
        luck.transform.GetChild(1).gameObject.SetActive(true);
        main.OnBtnListener(luck);
        Play.Seconds(1);
        Assert.Equal(slider + 30, AppData.Instance.sliderCoin);
    }

    // The player held still without firing (as the play guide holds it), the level's own enemies gone and no more coming.
    static void Calm()
    {
        Dyn.isGuidePlayGame = true;
        // batchInfo is cleared by name through Host.Set so that no further batch comes, and the
        // loop then returns every enemy under the manager to the pool.
        Host.Set(Enemies, "batchInfo", null);
        foreach (var e in Enemies.GetComponentsInChildren<BaseEnemy>()) PoolManager.Instance.SetUnit(e);
    }
    static BaseEnemy Still(Constants.EnemyType type, float x, float z, double hp, int sizeLevel = 2)
    {
        // Placed relative to the EnemyManager's own position rather than the player's, with x and
        // z as offsets on the field.
        var e = Spawn(type, Enemies.transform.position + new Vector3(x, 0, z), hp, sizeLevel);
        e.enemySpeed = 0;
        return e;
    }
    static T[] Live<T>() where T : BaseEnemy => Enemies.GetComponentsInChildren<T>();

    [Fact]
    public void QuicklyBurstsTrackedHomesOnThePlayerScaleGrowsAndShrinks()
    {
        Start(3);
        Calm();
        var normal = Spawn(Constants.EnemyType.EnemyNormal, Enemies.transform.position + new Vector3(-0.4f, 0, 0), 50);
        var quick = Spawn(Constants.EnemyType.EnemyQuickly, Enemies.transform.position + new Vector3(0.4f, 0, 0), 50);
        // Placed 0.6 to the right of and 0.6 ahead of the player; with dir and ran set like this,
        // it is expected to home in on the player, its x falling.
        var tracked = Spawn(Constants.EnemyType.EnemyTracked, Player.Instance.transform.position + new Vector3(0.6f, 0, 0.6f), 50);
        tracked.dir = 0;
        tracked.ran = 1;
        var scale = Still(Constants.EnemyType.EnemyScale, 0, 0.3f, 50);
        float trackedX = tracked.transform.position.x;
        // Row 0 holds the normal enemy's and row 1 the quick one's z travel per 0.25 s sample,
        // over 18 samples or 4.5 s; scales records the scale enemy's size at each sample.
        var steps = new float[2, 18];
        var scales = new float[18];
        for (int i = 0; i < 18; i++)
        {
            float n = normal.transform.position.z, q = quick.transform.position.z;
            Play.Seconds(0.25f);
            steps[0, i] = n - normal.transform.position.z;
            steps[1, i] = q - quick.transform.position.z;
            scales[i] = scale.transform.localScale.x;
        }
        // After the first second (speeding up after birth) the normal keeps its pace, the quick one bursts by half.
        var ns = Enumerable.Range(4, 14).Select(i => steps[0, i]).ToList();
        var qs = Enumerable.Range(4, 14).Select(i => steps[1, i]).ToList();
        // Samples 4 to 17 leave out the first second; the normal's largest step stays within 10%
        // of its smallest, while the quick one's must exceed 1.4 times it, as a burst of half
        // again (0.15 against 0.10) would.
        Assert.True(ns.Max() < ns.Min() * 1.1f);
        Assert.True(qs.Max() > qs.Min() * 1.4f);
        Assert.True(tracked.transform.position.x < trackedX);
        // At least one sample up and one down by more than 0.01 show it growing and shrinking.
        Assert.Contains(Enumerable.Range(1, 17), i => scales[i] > scales[i - 1] + 0.01f);
        Assert.Contains(Enumerable.Range(1, 17), i => scales[i] < scales[i - 1] - 0.01f);

        // Taken again from the pool at the same size, it still grows and shrinks.
        PoolManager.Instance.SetUnit(scale);
        var again = Still(Constants.EnemyType.EnemyScale, 0, 0.3f, 50);
        // Play.Seconds runs as the loop's step, after each sample: 8 samples over 2 s, whose
        // spread must exceed 0.3.
        for (int i = 0; i < 8; i++, Play.Seconds(0.25f)) scales[i] = again.transform.localScale.x;
        Assert.True(scales.Take(8).Max() > scales.Take(8).Min() + 0.3f);
    }

    [Fact]
    public void FissionSpawnsMinionsCloneAbsorbsAndClonesSplitThreeSuckerAndSlowedSplit()
    {
        Start(3);
        Calm();
        Still(Constants.EnemyType.EnemyFission, -0.5f, 0, 300);
        // The clone is at size level 3, and on its spot sits a size-1 prey left with 7 of its 20
        // hp, which the copy later takes as its own.
        var clone = Still(Constants.EnemyType.EnemyClone, 0.5f, 0, 500, 3);
        var prey = Still(Constants.EnemyType.EnemyNormal, 0.5f, 0, 20, 1);
        prey.hp = 7;
        var split = Still(Constants.EnemyType.EnemySplitThree, 0, 0.3f, 40);
        int count = Enemies.enemyCount;
        // Setting hp to 0 divides it at once, without a frame: three size-1 pieces of 20 hp each,
        // half of 40, and enemyCount up by 2 (one gone, three new).
        split.hp = 0;
        Assert.Equal(3, Live<EnemySplitThree>().Count(e => e.size == Enemies.sizeArray[1] && e.maxHp == 20));
        Assert.Equal(count + 2, Enemies.enemyCount);
        // After 11 s the fission enemy has made size-1 minions of 3 hp, each of them counted in
        // enemyCount.
        Play.Seconds(11);
        var minions = Live<EnemyFission>().Where(e => e.size == 1).ToList();
        Assert.NotEmpty(minions);
        Assert.Equal(count + 2 + minions.Count, Enemies.enemyCount);
        Assert.All(minions, m => Assert.Equal((3, 3d), (m.maxHp, m.hp)));
        // Four seconds more: the prey is gone, and exactly one new clone exists with the clone's
        // size and the prey's 7 hp as both its max and current hp.
        Play.Seconds(4);
        Assert.False(prey.gameObject.activeSelf);
        var copy = Live<EnemyClone>().Single(e => e != clone);
        Assert.Equal((clone.size, 7d, 7d), (copy.size, copy.maxHp, copy.hp));

        // Sucker and Slowed split in two when a bullet brings them down.
        Dyn.isGuidePlayGame = false;
        // With the guide flag off the player fires again, and pressing at the player's own screen
        // x keeps it in place, with each target 0.6 ahead of it.
        Hold(Camera.main.WorldToScreenPoint(Player.Instance.transform.position).x / Screen.width);
        foreach (var type in new[] { Constants.EnemyType.EnemySucker, Constants.EnemyType.EnemySlowed })
        {
            Spawn(type, Player.Instance.transform.position + new Vector3(0, 0, 0.6f), 2).enemySpeed = 0;
            int most = 0;
            // Over 180 frames, the most size-1 pieces of that type seen at one time must be
            // exactly 2; Play.Frames runs as the loop's step, after each count.
            for (int i = 0; i < 180; i++, Play.Frames(1)) most = Math.Max(most, Enemies.GetDisEnemy().Count(x => x.id == (int)type && x.size == Enemies.sizeArray[1]));
            Assert.Equal(2, most);
        }
    }

    [Fact]
    public void CureHealsItsNeighbourByALinkAutotherapyHealsItselfShieldComesAndGoesAndStopsBulletsSlowedSlowsThePlayer()
    {
        Start(3);
        Play.Seconds(1); // the level's first enemies come
        Calm();
        float SpeedBuff() => Host.Field<float>(Player.Instance, "skillSpeedBuff");
        var near = Player.Instance.transform.position + new Vector3(0.5f, 0, 0.5f);
        // Slowed is held still 0.5 to the right of and ahead of the player: after 1.1 s the
        // player's skillSpeedBuff reads 0.8, and with a clone in its place it is back to 1, so the
        // slowing comes from the Slowed kind alone.
        var slowed = Spawn(Constants.EnemyType.EnemySlowed, near, 40);
        slowed.enemySpeed = 0;
        Play.Seconds(1.1f);
        Assert.Equal(0.8f, SpeedBuff());
        PoolManager.Instance.SetUnit(slowed);
        Spawn(Constants.EnemyType.EnemyClone, near, 40).enemySpeed = 0;
        Play.Seconds(1.1f);
        Assert.Equal(1f, SpeedBuff());

        var cure = Still(Constants.EnemyType.EnemyCure, -0.5f, 0, 40);
        // 0.4 from the cure and missing 30 of its 40 hp.
        var hurt = Still(Constants.EnemyType.EnemyNormal, -0.1f, 0, 40);
        hurt.hp = 10;
        var auto = Still(Constants.EnemyType.EnemyAutotherapy, 0.6f, 0.3f, 40);
        auto.hp = 5;
        var shield = (EnemyShield)Still(Constants.EnemyType.EnemyShield, 0.6f, -0.3f, 40);
        Play.Seconds(1);
        // The message gives hp, maxHp, distance to the cure, the cure's state and the number of
        // enemies on the field, for a failed run.
        Assert.True(hurt.hp > 10, $"{hurt.hp} {hurt.maxHp} {Vector3.Distance(cure.transform.position, hurt.transform.position)} {cure.gameObject.activeSelf} {Enemies.GetDisEnemy().Length}");
        // A link from the cure, active and stretched with a z scale above 0, shows the heal.
        Assert.Contains(cure.GetComponentsInChildren<EnemyLink>(), l => l.gameObject.activeSelf && l.transform.localScale.z > 0);
        Assert.True(auto.hp > 5);
        Assert.False(shield._isShield);
        // A bullet that reaches the shield is spent on it; with the shield down it takes hp.
        void Shoot() => PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolBullet, u => ((BaseBullet)u).id == 0).transform.position = shield.transform.position;
        // Checked at about 1, 3.5, 6.5 and 9.5 s after it appeared, the shield reads down, up,
        // down, up; while it is up, the bullet leaves hp at 40.
        Play.Seconds(2.5f);
        Assert.True(shield._isShield);
        Shoot();
        Play.Frames(2);
        Assert.Equal(40, shield.hp);
        Play.Seconds(3);
        Assert.False(shield._isShield);
        Shoot();
        Play.Frames(2);
        Assert.True(shield.hp < 40);
        // Divided with its shield up, it comes back from the pool unshielded.
        Play.Seconds(3);
        Assert.True(shield._isShield);
        // hp 0 sends it to the pool at once, so GetUnit asked for that very object hands it back
        // with the shield down.
        shield.hp = 0;
        Assert.Same(shield, PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, u => u == shield));
        Assert.False(shield._isShield);
    }

    [Fact]
    public void BombFlashesThenExplodesCollisionBouncesOffAnEnemy()
    {
        Start(3);
        Calm();
        var bomb = Still(Constants.EnemyType.EnemyBomb, -0.5f, 0, 5, 0);
        int killed = Dyn.curEnemyCount;
        // Brought down by hand: half a second later it is still there with dir and ran zeroed, and
        // by 1.2 s it is gone and counted as exactly one kill.
        bomb.hp = 0;
        Play.Seconds(0.5f);
        Assert.True(bomb.gameObject.activeSelf);
        Assert.Equal((0, 0f), (bomb.dir, bomb.ran));
        Play.Seconds(0.7f);
        Assert.False(bomb.gameObject.activeSelf);
        Assert.Equal(killed + 1, Dyn.curEnemyCount);

        // 0.2 apart with ran 1 and -1; three frames later both dir values read 1 and each ran has
        // flipped sign.
        var hit = Spawn(Constants.EnemyType.EnemyCollision, Enemies.transform.position + new Vector3(0.6f, 0, 0), 50);
        hit.ran = 1;
        var other = Spawn(Constants.EnemyType.EnemyNormal, Enemies.transform.position + new Vector3(0.4f, 0, 0), 50);
        other.ran = -1;
        Play.Frames(3);
        Assert.Equal((1, -1f, 1, 1f), (hit.dir, hit.ran, other.dir, other.ran));

        // Two of the kind bounce off each other too.
        PoolManager.Instance.SetUnit(hit);
        PoolManager.Instance.SetUnit(other);
        hit = Spawn(Constants.EnemyType.EnemyCollision, Enemies.transform.position + new Vector3(0.6f, 0, 0), 50);
        hit.ran = 1;
        other = Spawn(Constants.EnemyType.EnemyCollision, Enemies.transform.position + new Vector3(0.4f, 0, 0), 50);
        other.ran = -1;
        Play.Frames(3);
        Assert.Equal((1, -1f, 1, 1f), (hit.dir, hit.ran, other.dir, other.ran));
    }

    [Fact]
    public void EachPropTouchedFiresItsSkillTakesEffectForPropTimeAndShowsItsIcon()
    {
        Start(3);
        Calm();
        // With propTime 1, each effect is checked present 0.3 s after its pickup and gone 1.7 s
        // after that, 2 s in all.
        AppData.Instance.propTime = 1;
        var fired = new System.Collections.Generic.List<int>();
        // Every EventSkill id raised is recorded, so that both the latest id and the full order
        // can be checked.
        EventManager.Instance.AddEvent<int>(EventKey.EventSkill, fired.Add);
        var e = Still(Constants.EnemyType.EnemyNormal, 0.5f, 0.3f, 50);
        Func<bool>[] effect =
        {
            () => Dyn.tempBulletRow == 6, () => Dyn.fireUp == 5, () => Dyn.isGoldCoin,
            () => Dyn.isCallPlayer && UnityEngine.Object.FindObjectsOfType<NormalBullet>().Length > 0, // CallPlayer fires, the player held by the guide
            () => e.speedBuff == 0.2f, () => e.sizeBuff > 0, () => e.speedBuff == 2, () => Host.Field<float>(Player.Instance, "speedBuff") == 0.3f,
        };
        for (int i = 0; i < 8; i++)
        {
            if (i == 3) { AppData.Instance.selectWingman = 1; Dyn.isFire = true; } // CallPlayer fires beside a selected wingman while the finger is down
            // A pooled skill of id i placed on the player is picked up by touch.
            PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolSkill, u => ((BaseSkill)u).id == i).transform.position = Player.Instance.transform.position;
            Play.Seconds(0.3f);
            Assert.Equal(i, fired.Last());
            Assert.True(effect[i]());
            Assert.Contains(main.GetComponentsInChildren<SkillItem>(), s => s.id == i && s.gameObject.activeSelf);
            Play.Seconds(1.7f);
            Assert.False(effect[i]());
            Assert.DoesNotContain(main.GetComponentsInChildren<SkillItem>(), s => s.id == i && s.gameObject.activeSelf);
        }
        // Exactly the ids 0 to 7, once each and in order, so no pickup raised the event twice.
        Assert.Equal(Enumerable.Range(0, 8), fired);
    }

    [Fact]
    public void EachSelectedWingmanFiresItsOwnBulletThatDamagesEnemies()
    {
        Start(3);
        Calm();
        // Indexed by wingman number minus one, for wingmen 1 to 4.
        var bullets = new[] { typeof(CollisionBullet), typeof(FireBallBullet), typeof(LaserBullet), typeof(TrackedBullet) };
        for (int w = 1; w <= 4; w++)
        {
            foreach (var b in UnityEngine.Object.FindObjectsOfType<BaseBullet>()) PoolManager.Instance.SetUnit(b); // the last wingman's shots
            AppData.Instance.selectWingman = w;
            WingmanManager.Instance.OnSelectWingman();
            // 100000 hp at size level 4, 0.7 ahead of CallPlayer, so no single hit kills it and
            // any loss of hp shows damage.
            var e = Spawn(Constants.EnemyType.EnemyNormal, CallPlayer.Instance.transform.position + new Vector3(0, 0, 0.7f), 100000, 4);
            e.enemySpeed = 0;
            bool seen = false; // the laser fires every 4 s at level 1
            // Up to 300 frames, stopping early once that wingman's bullet kind has been seen
            // active and the enemy has lost hp.
            for (int i = 0; i < 300 && !(seen && e.hp < 100000); i++, Play.Frames(1)) seen |= UnityEngine.Object.FindObjectsOfType<BaseBullet>().Any(b => b.GetType() == bullets[w - 1] && b.gameObject.activeInHierarchy);
            Assert.True(seen, $"wingman {w}");
            Assert.True(e.hp < 100000, $"wingman {w}");
            PoolManager.Instance.SetUnit(e);
        }
        // A tracked shot that found its target loses it once no enemy is left, and goes back to the pool.
        AppData.Instance.selectWingman = -1;
        var last = Spawn(Constants.EnemyType.EnemyNormal, CallPlayer.Instance.transform.position + new Vector3(0, 0, 0.7f), 100000, 4);
        last.enemySpeed = 0;
        var shot = (TrackedBullet)PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolBullet, u => ((BaseBullet)u).id == 4);
        shot.transform.position = CallPlayer.Instance.transform.position;
        // 0.3 s after being placed at CallPlayer, its Target is the one enemy present.
        Play.Seconds(0.3f);
        Assert.Equal(last.transform, shot.Target);
        PoolManager.Instance.SetUnit(last);
        Play.Seconds(1);
        Assert.False(shot.gameObject.activeSelf);
        // Fired again, it takes off anew and finds the next target.
        last = Spawn(Constants.EnemyType.EnemyNormal, CallPlayer.Instance.transform.position + new Vector3(0, 0, 0.7f), 100000, 4);
        // GetUnit asked for that same object takes it out of the pool again.
        Assert.Same(shot, PoolManager.Instance.GetUnit(PoolManager.PoolType.PoolBullet, u => u == shot));
        Play.Seconds(0.3f);
        Assert.Equal(last.transform, shot.Target);
    }
}
