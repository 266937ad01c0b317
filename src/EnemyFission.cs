/*
 * Runs a splitting enemy with two ways of multiplying. While it is not following a target, a timer
 * in Update fires Fission every ten seconds. Fission restarts the IFission coroutine, which pulls
 * one to three tiny copies from the enemy pool, one per second. When DivisionEnemy is called, this
 * enemy returns itself to the pool and is replaced by two copies one size level smaller, heading
 * in mirrored directions. It also plays feedback, a tinted effect and, if EnemyManager says so, a
 * skill. Both paths update EnemyManager's shared enemyCount.
 */
using System;
using UnityEngine;
using System.Collections;

public class EnemyFission : BaseEnemy {
    // Enemies.
    private GameObject enemy;
    /// <summary>
    /// Each copy spawned by DivisionEnemy or IFission is stored in enemy or enemy2 while it is set
    /// up; each new spawn overwrites them.
    /// </summary>
    private GameObject enemy2;

    // Skill.
    private GameObject effectDivision;

    // Time elapsed.
    private float elapse;

    // Coroutine Fission.
    private Coroutine coroutineFission;

    // GameObject Fission.
    [SerializeField]
    private GameObject fissionEnemy;

    /// <summary>
    /// Update.
    /// </summary>
    public override void Update() {
        // The timer below only advances when isFollowTarget is false, so an enemy chasing a target
        // never spawns fission copies.
        base.Update();
        // Turns the fissionEnemy visual to face along the movement offset (ran sideways, dir
        // forward) from the current position.
        fissionEnemy.transform.LookAt(new Vector3(ran, 0, dir) + transform.position);
        if (isFollowTarget) {
            return;
        }

        // Every frame adds to elapse; after more than 10 seconds it resets to 0 and calls Fission,
        // so this repeats about every ten seconds.
        elapse += Time.deltaTime;
        if (elapse > 10) {
            elapse = 0;
            Fission();
        }
    }

    /// <summary>
    /// Fission.
    /// </summary>
    private void Fission() {
        // Enemies at size 1 or below never fission, so the size-1 copies made by IFission cannot
        // multiply further.
        if (size <= 1) {
            return;
        }

        // Stops any fission run still in progress, so at most one IFission coroutine is active for
        // this enemy.
        if (coroutineFission != null) {
            StopCoroutine(coroutineFission);
            coroutineFission = null;
        }

        coroutineFission = StartCoroutine(IFission());
    }

    /// <summary>
    /// IFission.
    /// </summary>
    /// <returns></returns>
    IEnumerator IFission() {
        // Waits one frame before the first spawn.
        yield return null;
        // Possibility, fission 1~3.
        int fissionCount = UnityEngine.Random.Range(1, 4);
        // The int overload of Random.Range excludes its maximum, so fissionCount is 1, 2 or 3.
        for (int i = 0; i < fissionCount; i++) {
            // Takes a pooled enemy with the same id as this one and places it at this position
            // under the same parent.
            enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
                 (item) => { 
                    Debug.Log(item);
                    return ((BaseEnemy)item).id == this.id; 
                }).gameObject;
            enemy.transform.position = transform.position;
            enemy.transform.parent = transform.parent;
            // dir & ran.
            enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
            // Chooses the sign of the sideways drift. The float Range includes both ends, so ran
            // lands in -1.1 to 1.1.
            int side = UnityEngine.Random.Range(0, 2);
            if (side == 1) {
                enemy.transform.GetComponent<BaseEnemy>().ran = UnityEngine.Random.Range(0, 1.1f);
            } else {
                enemy.transform.GetComponent<BaseEnemy>().ran = -UnityEngine.Random.Range(0, 1.1f);
            }
            
            // Size.
            enemy.transform.GetComponent<BaseEnemy>().SetSize(1);
            // Copies get 1% of this enemy's maxHp, rounded up, and start at full hp: for maxHp
            // 250, 2.5 becomes 3; for maxHp 50, 0.5 becomes 1.
            enemy.transform.GetComponent<BaseEnemy>().maxHp = (int)Math.Ceiling(0.01f * maxHp);
            enemy.transform.GetComponent<BaseEnemy>().hp = enemy.transform.GetComponent<BaseEnemy>().maxHp;
            // Counts each fission copy as one more enemy. The one-second wait below spaces the
            // spawns, so three copies take about three seconds.
            MonoSingleton<EnemyManager>.Instance.enemyCount++;

            // Wait sec.
            yield return new WaitForSeconds(1.0f);
        }
        yield return null;
    }

    /// <summary>
    /// Division.
    /// </summary>
    public override void DivisionEnemy() {
        // Gives player feedback first: a vibration, if AppData's isShock allows it, a screen
        // effect, and the big shock event.
        base.DivisionEnemy();

       // Vibration.
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);

        // Shake.
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        // One enemy becomes two, so the count grows by one net.
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);
        // Count.
        MonoSingleton<EnemyManager>.Instance.enemyCount++;

        // Music.
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision);

        // Effect.
        effectDivision = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect,
               (item) => {
                   return ((BaseEffect)item).id == 7;
               }
               ).gameObject;

        // Each child of the pooled effect with id 7 is scaled by 0.47 times this enemy's size. Its
        // particle start color is set to this enemy's current colorMaterials entry.
        effectDivision.transform.position = transform.position;
        foreach (Transform item in effectDivision.transform) {
            item.transform.localScale = item.transform.localScale * 0.47f * size;
            ParticleSystem ps = item.transform.GetComponent<ParticleSystem>();
            if (ps) {
                var settings = ps.main;
                settings.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }

        // Next smaller size level.
        int sizeLevel = EnemyManager.GetSizeLevel(size) - 1;

        //  First enemy.
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
                (item) => { return ((BaseEnemy)item).id == id; }).gameObject;
        // The two children use the size level one below this enemy's, and EnemyManager maps that
        // level to both the new size and the speed.
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;

        // dir & ran.
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        // Size.
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        // SetNewHp receives this enemy's maxHp; how the child's hp is derived from it is decided
        // inside BaseEnemy.
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);

        //  Second enemy.
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
                (item) => { return ((BaseEnemy)item).id == id; }).gameObject;
        // The second child copies the first child's already negated dir but takes the opposite
        // ran, so the two move apart sideways.
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;

        // dir & ran.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        // Size.
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);

        // Hands this enemy back to the pool once both children exist.
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        bool isHaveSkill;
        int skillId;
        // The skill decision uses the size level worked out from size as it reads after
        // SetUnit(this).
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out isHaveSkill, out skillId);

        if (isHaveSkill) {
            GameObject skill = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill,
                 (item) => {
                     return ((BaseSkill)item).id == skillId;
                 }
                ).gameObject;
            // When a skill applies, a pooled skill with the matching id is placed where the
            // divided enemy stood.
            skill.transform.position = transform.position;
        }
    }
}
