/*
 * Enemy that cycles a defensive shield on a timer, can attach itself to a target transform, and
 * splits into two smaller pooled enemies when DivisionEnemy is called. The split also spawns a
 * burst effect and may drop a prop. Update advances the timer every frame before the base update,
 * and Move replaces the base movement. OnStore clears the timer and the shield so a reused
 * instance starts unshielded.
 */
using UnityEngine;
/// <summary>
/// 战车型
/// </summary>
public class EnemyShield : BaseEnemy
{
    //分裂后的小怪
    private GameObject enemy;
    private GameObject enemy2;
    //分裂特效
    private GameObject effectDivision;
    [SerializeField]
    private Animation shieldAnim;


    /// 防御护盾
    private bool isShield;
    /// <summary>
    /// Read-only view of the shield state for other code.
    /// </summary>
    public bool _isShield => isShield;
    private float timer;
    /// <summary>
    /// One cycle lasts about 6 seconds: unshielded for the first 3, shielded from 3 to 6, then the
    /// timer resets and the Hide animation plays.
    /// </summary>
    public override void Update()
    {
        timer += Time.deltaTime;
        if (timer > 3 && timer <= 6)
        {
            isShield = true;
            // The IsPlaying check stops the Show clip from restarting on every frame of the
            // shielded window.
            if (!shieldAnim.IsPlaying("Show")) { shieldAnim.Play("Show"); }
        }
        else if (timer > 6)
        {
            // After this reset the timer is below 3, so the next frames skip both branches until
            // the next shield window.
            timer = 0;
            isShield = false;
            if (!shieldAnim.IsPlaying("Hide"))
            {
                shieldAnim.Play("Hide");
            }
        }
        base.Update();
    }
    public override bool Move(float r, int d)
    {
        // A target that has been deactivated is dropped so the enemy returns to its own movement.
        if (target != null && !target.gameObject.activeSelf)
        {
            target = null;
        }
        if (target != null && target.gameObject.activeSelf)
        {
            // Snaps to one unit along the target's local right axis, so the target's rotation and
            // scale move the attach point; returns false to report that the enemy did not move by
            // itself.
            var nextPos = target.TransformPoint(Vector3.right);
            transform.position = nextPos;
            return false;
        }
        // Free movement in local space along (r, 0, d), scaled by base speed and both speed buffs.
        transform.Translate(Time.deltaTime * enemySpeed * speedBuff * tmpSpeedBuff * new Vector3(r, 0, d));
        return true;
    }

    /// 分裂
    public override void DivisionEnemy()
    {
        base.DivisionEnemy();
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);
        // Net one more enemy: two children replace this one.
        MonoSingleton<EnemyManager>.Instance.enemyCount += 1;
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision, false, null, 6);
        //分裂效果
        effectDivision = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => { return ((BaseEffect)item).id == 7; }).gameObject;
        effectDivision.transform.position = transform.position;
        foreach (Transform tr in effectDivision.transform)
        {
            // E.g. size 2 scales each particle child to 0.94 of its current scale.
            tr.transform.localScale = tr.transform.localScale * 0.47f * size;
            ParticleSystem ps = tr.GetComponent<ParticleSystem>();
            if (ps)
            {
                ParticleSystem.MainModule main = ps.main;
                main.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }

        // Children use the level one below the parent's for both size and speed.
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
        // Shares the first child's reversed direction; only ran is mirrored.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        MonoSingleton<PoolManager>.Instance.SetUnit(this);
        bool isContain;
        int propId;
        // Whether a prop drops is decided from the parent's level.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out isContain, out propId);
        if (isContain)
        {
            //生成道具
            GameObject tmpSkill = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill, item => { return ((BaseSkill)item).id == propId; }).gameObject;
            tmpSkill.transform.position = transform.position;
        }
    }
    public override void OnStore()
    {
        base.OnStore();
        timer = 0;
        isShield = false;
    }
}
