/*
 * Drives a pooled enemy that drifts across the screen, bounces off the left, right and top edges,
 * and either dies or splits when its hit points run out. The hp setter is the hub: every decrease
 * checks for death or division by size level, and every assignment refreshes the health bar and
 * tints the body through ColorChange. Update runs the per-frame timers, the healer-proximity
 * check, movement and edge handling. Move combines base speed with multipliers set by bullet hits,
 * broadcast prop events and the spawn burst. Subclasses override Update, OnTriggerEnter and
 * DivisionEnemy to add behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Overrides the UnitPool hooks OnStore and OnRestore to reset hit points, direction, colour band
/// and speed multipliers when the object is reused.
/// </summary>
public class BaseEnemy : UnitPool
{
    /// <summary>
    /// 敌人大小
    /// </summary>
    [HideInInspector]
    public float size = 4f;
    /// <summary>
    /// 敌人左右速率
    /// </summary>
    [HideInInspector]
    public float ran = 1;
    /// <summary>
    /// 敌人底层速度
    /// </summary>
    [HideInInspector]
    public float enemySpeed = 0.2f;

    [HideInInspector]
    public float tempSpeed = 0.2f;

    /// <summary>
    /// 敌人最大速度
    /// </summary>
    [HideInInspector]
    public float maxSpeed = 0.4f;

    /// <summary>
    /// 刷新速度
    /// </summary>
    [HideInInspector]
    public float bornSpeed = 1f;
    /// <summary>
    /// 敌人血量
    /// </summary>
    [HideInInspector]
    public double maxHp = 10;
    /// <summary>
    /// Backing store for hp; writing it directly skips the death, split and recolour logic, which
    /// OnStore relies on.
    /// </summary>
    [SerializeField]
    private double _hp;

    /// <summary>
    /// 敌人血量
    /// </summary>
    public double hp
    {
        get { return _hp; }
        set
        {
            // Only a decrease can end the enemy; increases such as healing just store the value.
            // Example: at size level 0, dropping to 0.5 destroys the enemy, while at level 2 it
            // splits only once hp reaches 0 or below.
            if (value < _hp)
            {
                _hp = value;
                int sizeLevel = EnemyManager.GetSizeLevel(size);
                if (_hp < 1 && sizeLevel <= 0)
                {
                    DestroyEnemy();
                }
                else if (_hp <= 0 && sizeLevel > 0)
                {
                    DivisionEnemy();
                }
            }
            else
            {
                _hp = value;
            }
            // Runs after either branch, even when the enemy has just been destroyed or split.
            ColorChange();
        }
    }
    /// <summary>
    /// 敌人的方向
    /// </summary>
    [HideInInspector]
    public int dir = -1;
    /// <summary>
    /// 敌人的血条
    /// </summary>
    public EnemyHp enemyHp
    {
        get
        {
            // Looked up with GetComponentInChildren on every access, not cached.
            return GetComponentInChildren<EnemyHp>();
        }
    }

    [HideInInspector]
    public bool isLink = false;

    /// <summary>
    /// 是否追击目标
    /// </summary>
    [HideInInspector]
    public bool isFollowTarget = false;

    /// <summary>
    /// 敌人ID
    /// </summary>
    public int id;

    /// <summary>
    /// 敌人数据
    /// </summary>
    [HideInInspector]
    public Constants.EnemyData enemyData;

    /// <summary>
    /// 显示信息
    /// </summary>
    [HideInInspector]
    public Constants.EnemyInfo enemyInfo;

    public Animation virus;
    [HideInInspector]
    public Vector3 pos = Vector3.zero;

    public Animation num;

    public GameObject blood;

    /// <summary>
    /// 敌人需要变色的物体
    /// </summary>
    public GameObject[] enemyMains;

    /// <summary>
    /// 敌人需要变色的物体
    /// </summary>
    public List<GameObject> enemySides;
    /// <summary>
    /// 敌人颜色
    /// </summary>
    public List<Color> colorMaterials;

    /// <summary>
    /// Side tints, indexed like colorMaterials; both lists need at least nine entries because
    /// ColorChange uses bands 0 to 8 and DestroyEnemy picks a random index in that range.
    /// </summary>
    public List<Color> colorSideMaterials;

    [HideInInspector]
    public Color curColor;

    /// <summary>
    /// -1 means no band applied yet, so the next ColorChange always starts a tween.
    /// </summary>
    [HideInInspector]
    public int nowColor = -1;
    [HideInInspector]
    public int curBombColor = -1;

    GameObject effectBoom;

    /// <summary>
    /// Replaced from AppData on every ColorChange call.
    /// </summary>
    public Dictionary<Constants.PlaneAttribute, Constants.AttributeInfo> planeAttribute = new Dictionary<Constants.PlaneAttribute, Constants.AttributeInfo>();

    GameObject skill;
    Coroutine slowEnemy;
    Coroutine quickEnemy;
    Coroutine largenEnemy;
    Coroutine follow;
    Coroutine bornEnemySpeed;

    //移动速度系数
    [HideInInspector]
    public float speedBuff = 1f;
    /// <summary>
    /// Hit slowdown multiplier: a bullet sets it to 0.33 and Update raises it by deltaTime each
    /// frame back to 1, which takes about 0.67 s.
    /// </summary>
    [HideInInspector]
    public float tmpSpeedBuff = 1f;
    /// <summary>
    /// Extra scale from the largen prop, added to size both for the local scale and for the
    /// screen-edge checks.
    /// </summary>
    [HideInInspector]
    public float sizeBuff;

    [HideInInspector]
    public float soundTime;
    /// <summary>
    /// Reset to 0.2 by each bullet hit; once it drops below zero Update returns the virus animation
    /// to Idle.
    /// </summary>
    [HideInInspector]
    public float attackedTimer = 0.2f;
    /// <summary>
    /// Damage unit derived from the player's fire power and firing rate, used by ColorChange to
    /// size the colour bands.
    /// </summary>
    [HideInInspector]
    public float x = -1;
    /// <summary>
    /// When set and active, Move pins the enemy beside this transform instead of moving it freely.
    /// </summary>
    [HideInInspector]
    public Transform target;

    private Vector3 leftScreenPos;
    private Vector3 RightScreenPos;
    private Vector3 TopScreenPos;
    private Vector3 BottomScreenPos;

    float bloodTime;

    public virtual void Update()
    {
        soundTime += Time.deltaTime;

        bloodTime += Time.deltaTime;
        // Every 0.5 s, re-check whether a healing enemy is nearby.
        if (bloodTime > 0.5f)
        {
            bloodTime = 0;
            AddBloodEnemy();
        }

        if (attackedTimer < 0 && !virus.IsPlaying("Idle"))
        {
            virus.Play("Idle");
        }
        attackedTimer -= Time.deltaTime;

        Move(ran, dir);
        // Recovered after Move, so the current frame still uses the slowed value.
        tmpSpeedBuff += Time.deltaTime;
        if (tmpSpeedBuff > 1)
        {
            tmpSpeedBuff = 1;
        }
        //左超出屏幕(反弹)
        leftScreenPos = Camera.main.WorldToScreenPoint(transform.position + 0.1f * (size + sizeBuff) * Vector3.left);
        // Each edge test projects a point 0.1·(size + sizeBuff) world units out from the centre,
        // e.g. 0.4 units for size 4, so larger enemies turn back earlier. Flipping only while ran
        // or dir still points outward stops it flipping back and forth while that point is off
        // screen.
        if (leftScreenPos.x < 0 && ran < 0)
        {
            ran = -ran;
        }
        //右超出屏幕(反弹)
        RightScreenPos = Camera.main.WorldToScreenPoint(transform.position + 0.1f * (size + sizeBuff) * Vector3.right);
        if (RightScreenPos.x > Screen.width && ran > 0)
        {
            ran = -ran;
        }
        //上超出屏幕(反弹)
        TopScreenPos = Camera.main.WorldToScreenPoint(transform.position + 0.1f * (size + sizeBuff) * Vector3.forward);
        // The top edge only forces dir to -1; the bottom edge is handled by repositioning instead.
        if (TopScreenPos.y > Screen.height && dir > 0)
        {
            dir = -1;
        }
        //下超出屏幕(回正)
        BottomScreenPos = Camera.main.WorldToScreenPoint(transform.position + 0.1f * (size + sizeBuff) * Vector3.back);
        // An enemy whose lower edge falls below the screen is put back at local height 0 and depth
        // -0.6, keeping its x.
        if (BottomScreenPos.y < 0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0, -0.6f);
        }
    }

    public void AddBloodEnemy()
    {
        // Shows the blood marker when this enemy has no EnemyCure of its own, is below maxHp, and
        // any returned neighbour has one. A match breaks the loop, so earlier non-matches cannot
        // hide it again; with an empty list nothing changes.
        var nearEnemies = MonoSingleton<EnemyManager>.Instance.GetDisEnemy(transform.position, 1);
        foreach (var item in nearEnemies)
        {
            if (!GetComponent<EnemyCure>() && item.GetComponent<EnemyCure>() && hp < maxHp)
            {
                blood.SetActive(true);
                break;
            }
            else
            {
                blood.SetActive(false);
                isLink = false;
            }
        }
    }

    /// <summary>
    /// 血条变化方法
    /// </summary>
    public void ColorChange()
    {
        // Skips the bar update at zero or below.
        if (hp > 0)
        {
            enemyHp.SetHp(hp);
        }

        planeAttribute = AppData.Instance.GetPlaneAttribute();

        // Example: fire 20 and firing rate 5 give ceil(20·5/10) = 10, so band 0 is hp below 30,
        // band 1 is 30 to 50, then steps of 30 up to band 8 at 230 and above; hp 45 lands in band
        // 1.
        x = Mathf.Ceil((float)(planeAttribute[Constants.PlaneAttribute.AttributeFire].value * planeAttribute[Constants.PlaneAttribute.AttributeFiringRate].value / 10));

        if (hp < x * 3)
        {
            // Each band returns early when it is already applied, so the 0.5 s tween starts only
            // when hp crosses a band boundary.
            if (nowColor == 0)
            {
                return;
            }
            else
            {
                nowColor = 0;
            }
        }
        else if (5 * x > hp && hp >= x * 3)
        {
            if (nowColor == 1)
            {
                return;
            }
            else
            {
                nowColor = 1;
            }
        }
        else if (8 * x > hp && hp >= 5 * x)
        {
            if (nowColor == 2)
            {
                return;
            }
            else
            {
                nowColor = 2;
            }
        }
        else if (11 * x > hp && hp >= 8 * x)
        {
            if (nowColor == 3)
            {
                return;
            }
            else
            {
                nowColor = 3;
            }
        }
        else if (14 * x > hp && hp >= 11 * x)
        {
            if (nowColor == 4)
            {
                return;
            }
            else
            {
                nowColor = 4;
            }
        }
        else if (17 * x > hp && hp >= 14 * x)
        {
            if (nowColor == 5)
            {
                return;
            }
            else
            {
                nowColor = 5;
            }
        }
        else if (20 * x > hp && hp >= 17 * x)
        {
            if (nowColor == 6)
            {
                return;
            }
            else
            {
                nowColor = 6;
            }
        }
        else if (23 * x > hp && hp >= 20 * x)
        {
            if (nowColor == 7)
            {
                return;
            }
            else
            {
                nowColor = 7;
            }
        }
        else if (hp >= 23 * x)
        {
            if (nowColor == 8)
            {
                return;
            }
            else
            {
                nowColor = 8;
            }
        }

        // Renderer.material gives each object its own material instance, so tweening it does not
        // recolour other enemies.
        for (int i = 0; i < enemyMains.Length; i++)
        {
            enemyMains[i].GetComponent<Renderer>().material.DOColor(colorMaterials[nowColor], 0.5f);
        }
        for (int i = 0; i < enemySides.Count; i++)
        {
            enemySides[i].GetComponent<Renderer>().material.DOColor(colorSideMaterials[nowColor], 0.5f);
        }
    }

    /// <summary>
    /// 移动方法
    /// </summary>
    public virtual bool Move(float r, int d)
    {
        // A target that has been deactivated is dropped and following ends, letting free movement
        // resume in the same call.
        if (target != null && !target.gameObject.activeSelf)
        {
            target = null;
            isFollowTarget = false;
        }
        // Pinned one unit along the target's local x axis; false means the enemy did not move by
        // itself this frame.
        if (target != null && target.gameObject.activeSelf)
        {
            Vector3 targetPos = target.TransformPoint(Vector3.right);
            transform.position = targetPos;
            return false;
        }
        // While following is flagged but no target is set yet, the enemy holds still.
        if (isFollowTarget)
        {
            return false;
        }
        // The direction is normalised, so ran and dir choose only the heading. Example: enemySpeed
        // 0.2 with every multiplier at 1 at 60 fps moves about 0.0033 units per frame along (0.71,
        // 0, -0.71) for ran 1, dir -1.
        transform.Translate(Time.deltaTime * enemySpeed * speedBuff * bornSpeed * tmpSpeedBuff * (new Vector3(r, 0, d).normalized));
        return true;
    }

    /// <summary>
    /// 碰撞方法
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        // This handler plays feedback, drops a coin and slows the enemy; it does not change hp.
        if (other.gameObject.CompareTag("Bullet"))
        {
            attackedTimer = 0.2f;
            // Limits the hit sound to once per 0.1 s however many bullets land.
            if (soundTime > 0.1f)
            {
                soundTime = 0;
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBullet, false, null, 6);
            }
            if (!virus.IsPlaying("Attacked"))
            {
                virus.Play("Attacked");
            }
            if (!num.IsPlaying("ShockNum"))
            {
                num.Play("ShockNum");
            }
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).GoldCoin(transform.position);
            // Slows to a third; Update ramps it back to full.
            tmpSpeedBuff = 0.33f;
        }
    }

    /// <summary>
    /// 销毁自身
    /// </summary>
    public virtual void DestroyEnemy()
    {
        // Kill sequence: feedback, pool return, coin and score, a pooled burst effect and adding
        // this enemy's maxHp to the manager's nowHp.
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        Singleton<DynamicData>.Instance.curEnemyCount++;
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBoom, false, null, 6);
        // The enemy goes back to the pool before the coin and effect steps, which still read its
        // position and size.
        MonoSingleton<PoolManager>.Instance.SetUnit(this);
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectCoin(transform.position);
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventScore);
        effectBoom = MonoSingleton<PoolManager>.Instance.
    GetUnit(PoolManager.PoolType.PoolEffect, (item) => (item as BaseEffect).id == 7).gameObject;
        effectBoom.transform.position = transform.position;
        // Scales every direct child of the pooled effect by 0.47·size, e.g. 1.88 times its current
        // scale for size 4.
        foreach (Transform item in effectBoom.transform)
        {
            item.transform.localScale = item.transform.localScale * 0.47f * size;
        }
        //特效颜色随机
        var particle = effectBoom.GetComponent<BaseEffect>().bombEffectChild.GetComponent<ParticleSystem>();
        var settings = particle.main;
        // With int bounds Random.Range excludes 9, so index is 0 to 8.
        int index = Random.Range(0, 9);
        settings.startColor = new ParticleSystem.MinMaxGradient(colorSideMaterials[index], colorMaterials[index]);

        // The cast truncates any fractional part of maxHp.
        MonoSingleton<EnemyManager>.Instance.nowHp += (int)maxHp;
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShock);
    }

    /// <summary>
    /// 分裂敌人
    /// </summary>
    public virtual void DivisionEnemy()
    {
        // Children each get ceil(maxHp/2), so an odd maxHp adds one point overall: 7 splits into 4
        // + 4 = 8, and hpCount is bumped in exactly that case.
        if (maxHp % 2 != 0)
        {
            MonoSingleton<EnemyManager>.Instance.hpCount++;
        }
    }

    public override void OnStore()
    {
        base.OnStore();
        // Zeroing _hp first makes the hp = maxHp assignment take the non-decreasing branch, so no
        // death or split check fires while the bar and tint refresh.
        _hp = 0;
        hp = maxHp;
        enemyHp.SetHp(hp);
        dir = -1;
        // Cleared after that refresh, so the next hp change always starts a new tint tween.
        nowColor = -1;
        bornSpeed = 1f;
        isLink = false;
    }

    public override void OnRestore()
    {
        // Stops any running slow, quick, largen, follow or spawn-burst coroutine, then restores
        // the multipliers those coroutines would otherwise have reset.
        StopAllCoroutines();
        speedBuff = 1;
        sizeBuff = 0;
        base.OnRestore();
    }

    /// <summary>
    /// 添加事件
    /// </summary>
    void OnEnable()
    {
        // Subscribes only while active, so inactive pooled enemies ignore prop broadcasts; the
        // check skips registration when no EventManager instance is available.
        if (MonoSingleton<EventManager>.Instance)
        {
            MonoSingleton<EventManager>.Instance.AddEvent<float>(EventKey.EventSlowEnemy, SlowEnemy);
            MonoSingleton<EventManager>.Instance.AddEvent<float>(EventKey.EventQuickEnemy, QuickEnemy);
            MonoSingleton<EventManager>.Instance.AddEvent<float>(EventKey.EventLargenEnemy, LargenEnemy);
        }
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    void OnDisable()
    {
        if (MonoSingleton<EventManager>.Instance)
        {
            // Must remove the same method groups OnEnable added.
            MonoSingleton<EventManager>.Instance.DelEvent<float>(EventKey.EventSlowEnemy, SlowEnemy);
            MonoSingleton<EventManager>.Instance.DelEvent<float>(EventKey.EventQuickEnemy, QuickEnemy);
            MonoSingleton<EventManager>.Instance.DelEvent<float>(EventKey.EventLargenEnemy, LargenEnemy);
        }
    }

    //增大敌人
    public virtual void LargenEnemy(float propTime)
    {
        // Inactive objects cannot start coroutines, so the event is ignored for them.
        if (!gameObject.activeSelf)
        {
            return;
        }
        // A new prop restarts the effect instead of stacking it.
        if (largenEnemy != null)
        {
            StopCoroutine(largenEnemy);
            largenEnemy = null;
        }

        largenEnemy = StartCoroutine(ILargenEnemy(propTime));
    }

    public virtual IEnumerator ILargenEnemy(float propTime)
    {
        yield return null;
        // Grows by 0.02 per frame to 0.5, about 25 frames, holds for propTime seconds, then
        // shrinks at the same rate.
        while (sizeBuff < 0.5)
        {
            sizeBuff += 0.02f;
            transform.localScale = new Vector3(size + sizeBuff, size + sizeBuff, size + sizeBuff);
            yield return null;
        }

        yield return new WaitForSeconds(propTime);
        while (sizeBuff > 0)
        {
            sizeBuff -= 0.02f;
            transform.localScale = new Vector3(size + sizeBuff, size + sizeBuff, size + sizeBuff);
            yield return null;
        }

        // Clears float drift left by the repeated 0.02 steps.
        sizeBuff = 0;
    }

    //加速敌人
    private void QuickEnemy(float propTime)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (quickEnemy != null)
        {
            StopCoroutine(quickEnemy);
            quickEnemy = null;
        }
        quickEnemy = StartCoroutine(IQuickEnemy(propTime));
    }

    private IEnumerator IQuickEnemy(float propTime)
    {
        yield return null;
        // speedBuff is shared with the slow prop, so the last coroutine to set it wins and the
        // first to finish puts it back to 1.
        speedBuff = 2f;
        yield return new WaitForSeconds(propTime);
        speedBuff = 1;
    }

    private IEnumerator IFollowTarget(Transform followTarget)
    {
        float timer = 0f;
        Vector3 nowPos = transform.position;
        // Glides from the starting position to the target's side point over 0.5 s, then hands over
        // to Move's per-frame pinning by setting target.
        while (timer < 0.5f)
        {
            timer += Time.deltaTime;
            Vector3 targetPos = followTarget.TransformPoint(Vector3.right);
            transform.position = Vector3.Lerp(nowPos, targetPos, timer / 0.5f);
            yield return null;
        }
        target = followTarget;
        follow = null;
    }

    /// <summary>
    /// 减速方法
    /// </summary>
    public virtual void SlowEnemy(float propTime)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (slowEnemy != null)
        {
            StopCoroutine(slowEnemy);
            slowEnemy = null;
        }
        slowEnemy = StartCoroutine(ISlowEnemy(propTime));
    }

    /// <summary>
    /// 减速协程
    /// </summary>
    /// <param name="propTime">减速时间</param>
    /// <returns></returns>
    private IEnumerator ISlowEnemy(float propTime)
    {
        yield return null;
        speedBuff = 0.2f;
        yield return new WaitForSeconds(propTime);
        speedBuff = 1;
    }

    /// <summary>
    /// 设置大小
    /// </summary>
    /// <param name="newSize"></param>
    public virtual void SetSize(float newSize)
    {
        // Keeps any active sizeBuff on top of the new base size.
        size = newSize;
        transform.localScale = new Vector3(size + sizeBuff, size + sizeBuff, size + sizeBuff);
    }

    /// <summary>
    /// 设置敌人血量并复原属性
    /// </summary>
    /// <param name="parentHp"></param>
    public virtual void SetNewHp(double parentHp)
    {
        // Halves the parent's hp rounding up, 7 gives 4 and 10 gives 5, then assigns hp through
        // the setter.
        maxHp = Mathf.CeilToInt((float)parentHp * 0.5f);
        hp = maxHp;
    }

    /// <summary>
    /// 刷新速度
    /// </summary>
    public virtual void BornSpeed()
    {
        if (bornEnemySpeed != null)
        {
            StopCoroutine(bornEnemySpeed);
            bornEnemySpeed = null;
        }
        // Each call restarts the 0.8 s spawn burst.
        bornEnemySpeed = StartCoroutine(IBornSpeedEnemy(0.8f));
    }

    private IEnumerator IBornSpeedEnemy(float propTime)
    {
        bornSpeed = 3f;
        yield return null;
        // Starts at triple speed and drops by 3/(0.8·60) = 0.0625 per frame, reaching 1 after 32
        // frames, about 0.53 s at 60 fps; the loop also ends once 0.8 s of frame time has passed.
        float step = bornSpeed / (propTime * 60f);
        while (propTime > 0)
        {
            propTime -= Time.deltaTime;
            bornSpeed -= step;
            if (bornSpeed <= 1f)
            {
                bornSpeed = 1f;
                break;
            }
            yield return null;
        }
        bornEnemySpeed = null;
    }
}
