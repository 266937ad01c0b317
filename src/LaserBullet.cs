/*
 * Controls a stationary pooled laser beam that damages enemies it touches and then removes itself.
 * OnStore prepares each use: it fixes the attack from GetAttack, re-enables the box collider and
 * sets the beam's width to BulletSize. A trigger contact deals clamped damage. Timed calls then
 * switch the collider off after 0.013 s and return the beam to the pool after 0.25 s. The beam is
 * also returned once the level has ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserBullet : BaseBullet {
    [Header("是否设置范围")]
    public bool isSetSize = false;
    [Header("范围")]
    public float size = 0.12f;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    public override void Update() {
        if (Singleton<DynamicData>.Instance.isEnd) {
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }

    /// <summary>
    /// A free trial of the selected wingman and the super weapon use wingman 3's fire at level 999;
    /// otherwise the selected wingman's configured fire attribute is used.
    /// </summary>
    public override long GetAttack() {
       
        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                return WingmanConfig.GetWingmanFire(3,999);
            }
        }
        if (Singleton<DynamicData>.Instance.isSuperweapon) {
            return WingmanConfig.GetWingmanFire(3, 999);
        }
        return (long)MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman)[Constants.WingmanAttribute.AttributeFire].value;
    }

    /// <summary>
    /// Later checks override earlier ones: first the strength attribute of the selected wingman,
    /// then the level-33 size during that wingman's free trial, then a fixed 0.6536 under the super
    /// weapon. With no wingman selected and neither override, the value already in size, initially
    /// 0.12, is returned.
    /// </summary>
    public float BulletSize() {
        if (AppData.Instance.selectWingman != -1) {
            Dictionary<Constants.WingmanAttribute, Constants.AttributeInfo> attribute = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
            size = (float)attribute[Constants.WingmanAttribute.AttributeStrength].value;
        }

        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                size = WingmanConfig.GetWingmanSize(AppData.Instance.selectWingman, 33);
            }
        }

        if (Singleton<DynamicData>.Instance.isSuperweapon) {
            size = 0.6536f;
        }

        return size;

    }

    
    public override void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Enemy")) {
            //敌人的hp--当前子弹的攻击力
            if (attack > other.gameObject.transform.GetComponent<BaseEnemy>().hp) {
                other.gameObject.transform.GetComponent<BaseEnemy>().hp = 0;
            } else {
                other.gameObject.transform.GetComponent<BaseEnemy>().hp -= attack;
            }
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBullet);
            effectBullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => {
                return ((BaseEffect)item).id == 9;
            }).gameObject;

            effectBullet.transform.position = other.transform.position + new Vector3(0, 0.1f,-.2f);
        }
        //屏蔽粒子碰撞器
        Invoke("HideCollision", 0.013f);
        Invoke("ReSetBullet", 0.25f);
       
    }


    private void HideCollision() {
        transform.GetComponent<BoxCollider>().enabled = false;
    }

    private void ReSetBullet() {
        MonoSingleton<PoolManager>.Instance.SetUnit(this);
    }


    public override void OnStore() {
        base.OnStore();
        attack = GetAttack();
        if (attack < 0) {
            attack = int.MaxValue;
        }
        transform.GetComponent<BoxCollider>().enabled = true;

        transform.localScale = new Vector3(BulletSize(), 4.20f, 0.1f);

    }
    
}
