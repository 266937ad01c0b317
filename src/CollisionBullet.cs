/*
 * Drives a slow bullet from the collision wingman that can strike up to four enemies, pushing each
 * one back, before the bullet returns itself to the pool. Its damage and size come from the
 * selected wingman's config. Fixed levels override them while that wingman is free or the
 * superweapon is on. The pool hooks recompute damage and reset the hit count. One hook sets the
 * scale to 0.05 and the other tweens it up to BulletSize over 1.5 seconds.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class CollisionBullet : BaseBullet
{
    [Header("是否设置范围")]
    public bool isSetSize;

    [Header("范围")]
    public float size = 0.5f;

    private float speedDeBuff=0.2f;

    Vector3 TopScreenPos;
    /// <summary>
    /// Hits left before the bullet is pooled; reset to 4 in OnStore.
    /// </summary>
    int hitsLeft = 4;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    public override void Update()
    {
        // Moves at a fifth of the base speed.
        transform.Translate(Vector3.forward* speed* speedDeBuff * Time.deltaTime);
        // The test point sits BulletSize units behind the bullet, so the bullet is pooled only
        // once its trailing edge has passed the top of the screen.
        TopScreenPos = Camera.main.WorldToScreenPoint(transform.position + Vector3.back *BulletSize());
        if (TopScreenPos.y > Screen.height)
        {
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }

        if (Singleton<DynamicData>.Instance.isEnd)
        {
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }

    public override long GetAttack()
    {
        // Checked in order: a free selected wingman gives the largest int, then the superweapon's
        // fixed-level fire, then the configured fire attribute.
        if (AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman)
        {
            return int.MaxValue;
        }

        if (Singleton<DynamicData>.Instance.isSuperweapon)
        {
            return WingmanConfig.GetWingmanFire(AppData.Instance.selectWingman, 999);
        }

        return (long)MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman)[Constants.WingmanAttribute.AttributeFire].value;
    }

    public override float GetBulletSpeed()
    {
        return 1;
    }

    public float BulletSize()
    {
        Dictionary<Constants.WingmanAttribute, Constants.AttributeInfo> attributes = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
        size = (float)attributes[Constants.WingmanAttribute.AttributeSize].value;
        // The free-wingman and superweapon cases both replace the configured size with the
        // level-33 size; the later check wins only by giving the same value.
        if (AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman)
        {
            size = WingmanConfig.GetWingmanSize(AppData.Instance.selectWingman,33);
        }

        if (Singleton<DynamicData>.Instance.isSuperweapon)
        {
            size = WingmanConfig.GetWingmanSize(AppData.Instance.selectWingman, 33);
        }

        return size;
    }

    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            // Reversing the enemy's dir knocks it back along its path; every overlap with an enemy
            // uses one of the four hits.
            other.gameObject.transform.GetComponent<BaseEnemy>().dir = -other.gameObject.transform.GetComponent<BaseEnemy>().dir;
            other.gameObject.transform.GetComponent<BaseEnemy>().hp -= attack;
            hitsLeft--;
            if (hitsLeft <= 0)
            {
                MonoSingleton<PoolManager>.Instance.SetUnit(this);
                // After the fourth hit, the effect with id 0 is placed where the bullet was.
                effectBullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, (item) => ((BaseEffect)item).id == 0).gameObject;
                effectBullet.transform.position =this.transform.position;
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundWingmanBullet1);
            }
        }
    }

    public override void OnStore()
    {
        base.OnStore();
        attack = GetAttack();
        // A negative damage value is replaced by int.MaxValue.
        if (attack < 0)
        {
            attack = int.MaxValue;
        }
        transform.DOScale(new Vector3(BulletSize(), BulletSize(), BulletSize()), 1.5f);
        hitsLeft = 4;
    }

    public override void OnRestore()
    {
        // Starting small lets the tween in OnStore grow the bullet to full size.
        transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        attack = GetAttack();
        if (attack < 0)
        {
            attack = int.MaxValue;
        }
        base.OnRestore();
    }
}
