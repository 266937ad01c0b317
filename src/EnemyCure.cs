/*
 * This enemy heals damaged neighbours on a 0.16-second tick, but pauses for one second after a
 * bullet hits it. OnTriggerEnter sets hitCooldown on a bullet hit, Update counts it down and
 * derives isBeAtk from it, and LookupEnemy checks isBeAtk for each target. Each heal adds a share
 * of the healer's own maxHp, refreshes the target's hp bar, and attaches a visual link when the
 * target is not linked yet. DivisionEnemy splits the same way as the other enemy types.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Bson;
using Random = UnityEngine.Random;
public class EnemyCure : BaseEnemy
{
    [SerializeField] private EnemyLink linkObj;
    GameObject enemy;
    GameObject enemy2;
    GameObject effectDivision;

    private float elapse;
    /// <summary>
    /// Starts at 0; the first Update takes it below zero, so healing is allowed until a bullet
    /// hits.
    /// </summary>
    private float hitCooldown = 0;
    private bool isBeAtk;

    public override void Update()
    {
        base.Update();
        hitCooldown -= Time.deltaTime;
        // isBeAtk is true while hitCooldown is zero or above, that is, for one second after each
        // bullet hit.
        if (hitCooldown < 0)
        {
            isBeAtk = false;
        }
        else
        {
            isBeAtk = true;
        }
        elapse += Time.deltaTime;
        // Runs the search about six times a second; any extra time past 0.16 seconds is dropped.
        if (elapse > 0.16f)
        {
            elapse = 0;
            LookupEnemy();
        }
    }

    /// <summary>
    /// Heals every enemy within 1 unit that is not this enemy, is below its maxHp and is not a
    /// healer.
    /// </summary>
    public void LookupEnemy()
    {
        var enemies = MonoSingleton<EnemyManager>.Instance.GetDisEnemy(transform.position, 1);
        foreach (var itEnemy in enemies)
        {
            // 目标未满血、不是治疗敌人且自身未被攻击时进行治疗。
            if (itEnemy != this && itEnemy.hp < itEnemy.maxHp && itEnemy.GetComponent<EnemyCure>() == null && isBeAtk == false)
            {
                // Adds the ceiling of 2% of the healer's maxHp; for example, maxHp 120 gives 2.4,
                // rounded up to 3 per tick.
                itEnemy.hp += (int)System.Math.Ceiling(0.02f * maxHp);
                // 血量加
                itEnemy.blood.SetActive(true);
                // Pushes the new hp into the target's hp bar, which is found among its children.
                itEnemy.GetComponentInChildren<EnemyHp>().SetHp(itEnemy.hp);
                // 连接
                if (itEnemy.isLink == false)
                {
                    // The link is created as a child of the healer, only for targets whose isLink
                    // is false.
                    var link = Instantiate(linkObj.gameObject, transform);
                    var linkIt = link.GetComponent<EnemyLink>();
                    linkIt.LinkObjs(this, itEnemy);
                    linkIt.gameObject.SetActive(true);
                }
            }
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
            if(particle)
            {
                var settings = particle.main;
                settings.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }

        // One level below the parent; both children take size and speed from that level.
        var sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy,
            (item) => ((BaseEnemy)item).id == id).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        // Copies the first child's dir but negates ran so the two spread apart.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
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

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.gameObject.CompareTag("Bullet"))
        {
            // Each bullet hit restarts a one-second pause on healing.
            hitCooldown = 1;
        }
    }
}
