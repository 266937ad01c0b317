/*
 * Enemy that chases the player when within 1 unit of the player's position and otherwise moves
 * along its given direction. On DivisionEnemy it splits into two smaller pooled enemies, spawns a
 * burst effect and may drop a prop. Update runs the base update, advances its timers and then
 * calls Track, which sets the isTrack flag that Move reads. OnRestore clears isTrack so a reused
 * instance starts in plain movement.
 */
using DG.Tweening.Core.Easing;
using UnityEngine;
/// <summary>
/// 追踪型小怪
/// </summary>
public class EnemyTracked : BaseEnemy
{
    #region 属性
    private GameObject enemy;
    private GameObject enemy2;
    private GameObject effectDivision;
    /// 追踪玩家
    private bool isTrack;
    private float MaximumRotationSpeed = 120f;
    private float AcceleratedVelocity = 0.5f;
    private float MaximumVelocity = 1f;
    private float AccelerationPeriod = 0.5f;
    /// <summary>
    /// Scratch flag rebuilt on every Track call.
    /// </summary>
    private bool tmpTrackBuff;
    
    private Vector3 offset = Vector3.zero;
    private float CurrentVelocity;
    private float lifeTime;
    private float deltaTime;
    private float angle;
    //新移动数据
    private float needTime;
    private float elapseT;
    #endregion
    public override void Update()
    {
        base.Update();
        deltaTime = Time.deltaTime;
        // lifeTime and elapseT count up, and needTime counts down, by the frame time on each
        // Update.
        lifeTime += deltaTime;
        elapseT += Time.deltaTime;
        needTime -= Time.deltaTime;
        Track();
    }
    public override bool Move(float r, int d)
    {
        if (isTrack && !isFollowTarget)
        {
            // Chase step: a direction toward the player of length 0.5, times 0.8, so the enemy
            // moves at 0.4 of its buffed speed; bornSpeed is not applied on this path.
            offset = (MonoSingleton<Player>.Instance.pos - transform.position).normalized * 0.5f;
            transform.Translate(Time.deltaTime * enemySpeed * speedBuff * tmpSpeedBuff * offset * 0.8f);
            // Returns false while chasing and true on the normal path.
            return false;
        }
        // Normalizing (r, 0, d) keeps diagonal speed equal to straight speed: (1, 0, 1) becomes
        // about (0.707, 0, 0.707).
        transform.Translate(Time.deltaTime * enemySpeed * speedBuff * bornSpeed * tmpSpeedBuff * new Vector3(r, 0, d).normalized * 0.8f);
        return true;
    }

    private void Track()
    {
        tmpTrackBuff = false;
        // Tracking holds only while the enemy is strictly within 1 unit and is re-evaluated every
        // frame, so leaving that range turns it off at once.
        if (Vector3.Distance(transform.position, MonoSingleton<Player>.Instance.pos) < 1)
        {
            tmpTrackBuff = true;
        }
        isTrack = tmpTrackBuff;
    }


    /// 分裂
    public override void DivisionEnemy()
    {
        base.DivisionEnemy();
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);
        // Two children replace one, a net gain of one.
        MonoSingleton<EnemyManager>.Instance.enemyCount += 1;
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision, false, null, 6);
        //分裂效果
        effectDivision = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => { return ((BaseEffect)item).id == 7; }).gameObject;
        effectDivision.transform.position = transform.position;
        foreach (Transform tr in effectDivision.transform)
        {
            // E.g. size 2 multiplies each particle child's scale by 0.94.
            tr.transform.localScale = tr.transform.localScale * 0.47f * size;
            ParticleSystem ps = tr.GetComponent<ParticleSystem>();
            if (ps)
            {
                ParticleSystem.MainModule main = ps.main;
                main.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }

        // Children step down one size level for both size and speed.
        int sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
        //第一个
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, item => { return ((BaseEnemy)item).id == id; }).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        //第二个
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, item => { return ((BaseEnemy)item).id == id; }).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        // The second child shares the first's reversed dir and mirrors its ran.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        bool isContain;
        int propId;
        // Whether a prop drops depends on the parent's own level.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out isContain, out propId);
        if (isContain)
        {
            //生成道具
            GameObject tmpSkill = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill, item => { return ((BaseSkill)item).id == propId; }).gameObject;
            tmpSkill.transform.position = transform.position;
        }
    }
    public override void OnRestore()
    {
        base.OnRestore();
        isTrack = false;
    }
}
