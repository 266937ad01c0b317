/*
 * On touching another enemy, this enemy reverses its own dir and ran, and also reverses the other
 * enemy's unless that one is also an EnemyCollision. Because Unity calls OnTriggerEnter on both
 * objects in a contact, two EnemyCollision enemies each flip only themselves, so neither is
 * flipped twice. DivisionEnemy splits into two pooled same-id enemies one size level smaller,
 * pools itself, and may drop a skill prop.
 */
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;
public class EnemyCollision : BaseEnemy
{
    GameObject enemy;
    GameObject enemy2;
    GameObject effectDivision;

    /// <summary>
    /// The base handling runs first; the reversal applies only to colliders tagged Enemy.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.CompareTag("Enemy"))
        {
            var otherEnemy = other.GetComponent<BaseEnemy>();
            // Another EnemyCollision is left alone here because its own trigger callback flips it.
            if (otherEnemy.GetComponent<EnemyCollision>() == null)
            {
                otherEnemy.dir = -otherEnemy.dir;
                otherEnemy.ran = -otherEnemy.ran;
            }
            // Negating both fields sends this enemy back along its path.
            dir = -dir;
            ran = -ran;
            
        }
    }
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
        // Computed once before spawning; for example, a level-2 parent gives two level-1 children
        // with size and speed from level 1.
        var sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        // Negates whatever dir the pooled instance already held.
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        // Same dir as the first child but negated ran, so the pair separate.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        // Pooled only after both children use its position and parent.
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        // The prop roll uses the parent's size level.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out var isProp, out var propId);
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
    }
}
