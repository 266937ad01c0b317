/*
 * Every 10 seconds this enemy tries to absorb smaller enemies that touch it. Each absorbed enemy
 * is turned into a new enemy of its own kind and size, carrying the victim's hp. isFollowTarget
 * both pauses the timer and marks an absorption in progress, and IClone sets it and clears it
 * again. During an absorption the collider is off, the victim is pulled in and shrunk, then
 * returned to the pool, and a same-id enemy is spawned in its place. DivisionEnemy splits into two
 * smaller same-id enemies, the same way the other enemy types do.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
public class EnemyClone : BaseEnemy
{
    public override void Update()
    {
        base.Update();
        // While isFollowTarget is set, the timer does not advance, so no new absorption starts
        // while one is running.
        if (isFollowTarget)
        {
            return;
        }

        elapse += Time.deltaTime;
        // The timer resets to 0 rather than subtracting 10, so any time past the 10 seconds is
        // dropped.
        if (elapse > 10f)
        {
            elapse = 0;
            Clone();
        }
    }
    private float elapse;
    private Coroutine coroutineClone;
    /// <summary>
    /// Restarts IClone, stopping any run that is still going so only one coroutine is held at a
    /// time.
    /// </summary>
    void Clone()
    {
        if (coroutineClone != null)
        {
            StopCoroutine(coroutineClone);
            coroutineClone = null;
        }

        coroutineClone = StartCoroutine(IClone());
    }

    GameObject enemy;
    GameObject enemy2;
    GameObject effectDivision;
    IEnumerator IClone()
    {
        yield return null;
        // Only enemies within 0.1 of this one's position are candidates.
        var enemies = MonoSingleton<EnemyManager>.Instance.GetDisEnemy(transform.position, 0.1f);
        if (enemies.Length > 0)
        {
            foreach (var itEnemy in enemies)
            {
                // Skips itself, other clone enemies, and any enemy that is not strictly smaller.
                if (itEnemy != this && itEnemy.GetComponent<EnemyClone>() == null && size > itEnemy.size)
                {
                    isFollowTarget = true;
                    virus.Play("Clone");
                    // The collider stays off for the whole absorption and is re-enabled after the
                    // loop.
                    transform.GetComponent<SphereCollider>().enabled = false;
                    yield return new WaitForSeconds(1.5f);
                    // The pull and shrink tweens start 1.5 seconds after the Clone animation and
                    // take 1.5 seconds each.
                    itEnemy.transform.DOMove(this.transform.position, 1.5f);
                    itEnemy.transform.DOScale(0.01f, 1.5f);
                    // Waits 3 seconds, so the victim is pooled 4.5 seconds after the animation
                    // starts, 1.5 seconds after its tweens end.
                    yield return new WaitForSeconds(3);
                    MonoSingleton<PoolManager>.Instance.SetUnit(itEnemy);
                    // Resets the scale after pooling so the stored instance is not reused at 0.01.
                    itEnemy.transform.localScale = Vector3.one;
                    enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
                        (item) =>
                        {
                            Debug.Log(item);
                            return ((BaseEnemy)item).id == id;
                        }).gameObject;
                    enemy.transform.position = transform.position;
                    enemy.transform.parent = transform.parent;
                    enemy.transform.GetComponent<BaseEnemy>().dir =
                        -enemy.transform.GetComponent<BaseEnemy>().dir;
                    // Uses this clone's own size level, unlike division, which drops one level.
                    var sizeLevel = EnemyManager.GetSizeLevel(size);
                    enemy.transform.GetComponent<BaseEnemy>().SetSize(size);
                    // The new enemy's maxHp and hp are both set to the victim's current hp, not
                    // its maxHp.
                    enemy.transform.GetComponent<BaseEnemy>().maxHp = itEnemy.hp;
                    enemy.transform.GetComponent<BaseEnemy>().hp = itEnemy.hp;
                    enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
                }
            }

            // Reached only when the search found at least one enemy, which covers every path that
            // disabled the collider.
            transform.GetComponent<SphereCollider>().enabled = true;
            isFollowTarget = false;
        }

        // Clears the handle so the next Clone call has nothing to stop.
        coroutineClone = null;

    }

    /// <summary>
    /// Splits into two pooled same-id enemies one size level down, pools itself, and may drop a
    /// prop chosen by the parent's size level.
    /// </summary>
    public override void DivisionEnemy()
    {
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
                settings.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        var sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        // The second child copies the first child's dir and negates its ran, so the pair move
        // apart.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out var isProp, out var propId);
        if (isProp)
        {
            var skillProp = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill,
                (item) => ((BaseSkill)item).id == propId).gameObject;
            skillProp.transform.position = transform.position;
        }

    }
}
