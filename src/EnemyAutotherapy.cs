/*
 * An enemy that regenerates hit points unless recently shot and, on splitting, replaces itself
 * with two half-strength copies of the same id one size smaller. Update adds healing on top of
 * base movement, and OnTriggerEnter arms a one-second pause on each bullet hit. DivisionEnemy runs
 * from the hp setter once hp reaches zero above the smallest size level, and spawns effects, the
 * children and possibly a skill.
 */
using UnityEngine;

public class EnemyAutotherapy : BaseEnemy
{
    GameObject enemy;
    GameObject enemy2;
    GameObject effectDivision;
    float elapse;

    /// <summary>
    /// Seconds until regeneration may resume; each bullet sets it to 1.
    /// </summary>
    float hitCooldown;

    public override void Update()
    {
        base.Update();
        
        hitCooldown -= Time.deltaTime;

        elapse += Time.deltaTime;
        // Heals in 0.16 s ticks. Example: curLevel 3, hp 8 and maxHp 10 give min(11, 10) = 10.
        if (elapse > 0.16f)
        {
            elapse = 0f;

            if (hitCooldown < 0 && hp < maxHp)
            {
                if (!blood.activeSelf)
                {
                    blood.SetActive(true);
                }
                hp = System.Math.Min(hp + AppData.Instance.curLevel, maxHp);
                enemyHp.SetHp(hp);
            }
            else
            {
                // Hidden while paused or full; the base AddBloodEnemy may also toggle this marker
                // every 0.5 s.
                blood.SetActive(false);
            }
        }

    }

    //碰到子弹暂停回血
    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Bullet"))
        {
            // Set before the base handler, so the pause covers this hit.
            hitCooldown = 1f;
        }
        base.OnTriggerEnter(other);
    }

    //分裂
    public override void DivisionEnemy()
    {
        base.DivisionEnemy();
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);
        MonoSingleton<EnemyManager>.Instance.enemyCount++;
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision, false, null, 6);
        effectDivision = MonoSingleton<PoolManager>.Instance.
              GetUnit(PoolManager.PoolType.PoolEffect, (item) => (item as BaseEffect).id == 7).gameObject;
        effectDivision.transform.position = transform.position;
        foreach (Transform item in effectDivision.transform)
        {
            item.transform.localScale = item.transform.localScale * 0.47f * size;
            var particle = item.GetComponent<ParticleSystem>();
            if (particle)
            {
                var settings = particle.main;
                // nowColor must already hold 0 to 8 from an earlier ColorChange, since the hp
                // setter calls DivisionEnemy before recolouring.
                settings.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }

        enemy = MonoSingleton<PoolManager>.Instance.
            GetUnit(PoolManager.PoolType.PoolEnemy, (item) => (item as BaseEnemy).id == id).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        // The first child reverses whatever dir it had; the second copies that dir but mirrors the
        // first child's ran, so the pair spread out left and right.
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;

        // Children drop one size level and take that level's speed, and SetNewHp gives each
        // ceil(maxHp/2).
        var index = EnemyManager.GetSizeLevel(size) - 1;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(index));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(index);

        enemy2 = MonoSingleton<PoolManager>.Instance.
            GetUnit(PoolManager.PoolType.PoolEnemy, (item) => (item as BaseEnemy).id == id).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(index));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(index);

        // Returned to the pool only after both children are set up; its size and position are
        // still read below for the skill.
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        bool hasSkill;
        int skillId;
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out hasSkill, out skillId);

        if (hasSkill)
        {
            GameObject skill = MonoSingleton<PoolManager>.Instance.
                GetUnit(PoolManager.PoolType.PoolSkill, (item) => (item as BaseSkill).id == skillId).gameObject;
            skill.transform.position = transform.position;
        }
    }
}
