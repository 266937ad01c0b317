/*
 * Instead of vanishing at once when destroyed, this enemy flashes and then explodes. DestroyEnemy
 * starts DelayBomb only once: isBoom blocks further starts until OnStore clears it. DelayBomb
 * flashes the main renderer for one second, then vibrates, counts, plays a sound, and returns the
 * unit to the pool. It then grants a coin and score, places a tinted explosion effect scaled to
 * size, and may drop a skill prop. DivisionEnemy replaces the enemy with two pooled enemies of the
 * same id, one size level smaller, and also may drop a prop.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;


public class EnemyBomb : BaseEnemy
{
    /// <summary>
    /// Holds the running DelayBomb coroutine so it can be stopped before another one is started.
    /// </summary>
    private Coroutine bomb;
    private GameObject effectboom;
    private GameObject skillProp;
    private GameObject enemy;
    private GameObject enemy2;
    private GameObject effectDivision;
    /// <summary>
    /// Set on the first DestroyEnemy call and kept until OnStore, so later destroy calls on the
    /// same live instance do nothing.
    /// </summary>
    private bool isBoom = false;

    IEnumerator DelayBomb()
    {
        int propId;
        // Waits one frame before any of the explosion steps run.
        yield return null;
        // Zeroes dir and ran, the same fields other enemies negate when they reverse, so the
        // flashing bomb holds still.
        this.dir = 0;
        this.ran = 0;
        // The flash runs colorMaterials[8], then [0], then [8], with waits of 0.3, 0.3 and 0.4
        // seconds, so the explosion comes 1.0 second after the frame wait.
        enemyMains[0].GetComponent<Renderer>().material.color = colorMaterials[8];
        yield return new WaitForSeconds(0.3f);
        enemyMains[0].GetComponent<Renderer>().material.color = colorMaterials[0];
        yield return new WaitForSeconds(0.3f);
        enemyMains[0].GetComponent<Renderer>().material.color = colorMaterials[8];
        yield return new WaitForSeconds(0.4f);
        // 暂时震动
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);

        // 当前产生的敌人数量+1
        Singleton<DynamicData>.Instance.curEnemyCount += 1;

        // 播放销毁音乐
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBoom);

        // The unit goes back to the pool here, but its transform.position is still read by every
        // step below.
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        //增加金币
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CollectCoin(transform.position);
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventScore);

        // Effect id 7 is the same pooled effect that DivisionEnemy uses.
        effectboom = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect,
            (item) => ((BaseEffect)item).id == 7).gameObject;
        effectboom.transform.position = transform.position;
        foreach (Transform child in effectboom.transform)
        {
            // Each child's current local scale is multiplied by 0.47 times size; for example, size
            // 2 gives 0.94 times its present scale.
            child.transform.localScale = child.transform.localScale * 0.47f * size;
        }

        var particle = effectboom.GetComponent<BaseEffect>().bombEffectChild.GetComponent<ParticleSystem>();
        var settings = particle.main;
        // The particles start with a random colour between the side colour and the main colour for
        // the enemy's current nowColor index.
        settings.startColor = new ParticleSystem.MinMaxGradient(colorSideMaterials[nowColor], colorMaterials[nowColor]);
        // The size level decides whether this explosion drops a prop and which skill id it uses.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out var isProp, out propId);
        if (isProp)
        {
            var skillProp = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill,
                (item) => ((BaseSkill)item).id == propId).gameObject;
            skillProp.transform.position = transform.position;
        }

        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShock);
    }


    /// <summary>
    /// Starts the delayed explosion. Any coroutine still held in bomb is stopped first, and the
    /// flag then blocks restarts.
    /// </summary>
    public override void DestroyEnemy()
    {
        if (isBoom == false)
        {
            if (this.bomb != null)
            {
                StopCoroutine(this.bomb);
                this.bomb = null;
            }

            this.bomb = StartCoroutine(DelayBomb());
        }

        this.isBoom = true;
    }

    /// <summary>
    /// Splits into two pooled enemies one size level down, tints the effect, pools itself, and then
    /// rolls for a prop.
    /// </summary>
    public override void DivisionEnemy()
    {
        int propId;

        base.DivisionEnemy();
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);

        MonoSingleton<EnemyManager>.Instance.enemyCount += 1; // 敌人数量+1

        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision); // 播放分裂的音乐
        effectDivision = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect,
            (item) => ((BaseEffect)item).id == 7).gameObject;
        effectDivision.transform.position = transform.position;
        foreach (Transform child in effectDivision.transform)
        {
            child.transform.localScale = child.transform.localScale * 0.47f * size;
            var particle = child.GetComponent<ParticleSystem>();
            if (particle)
            {
                var settings = particle.main;
                // Only children that have a ParticleSystem are tinted, to the single main colour;
                // the other children are just scaled.
                settings.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }
        // Takes a pooled enemy with the same id as this one, so the children are of the same kind.
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        // Negates whatever dir the pooled instance already held.
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        // One level below the parent; for example, a level-3 parent gives two level-2 children
        // with size and speed taken from level 2.
        var sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        // Both children are passed the parent's maxHp.
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        // The second child copies the first child's dir but takes the negated ran, so the two move
        // apart.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        // Pooled after both children are placed; transform.position is still used below for the
        // prop.
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        // The prop roll uses the parent's own size level, not the children's smaller one.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out var isProp, out propId);
        if (isProp)
        {
            var skillProp = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill,
                (item) => ((BaseSkill)item).id == propId).gameObject;
            skillProp.transform.position = transform.position;
        }

    }

    public override void OnStore()
    {
        base.OnStore();

        // Clears the flag so a reused instance can explode again.
        this.isBoom = false;
    }

}
