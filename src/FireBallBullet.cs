/*
 * Drives a pooled wingman bullet that flies straight along its own forward axis. It deals clamped
 * damage to an enemy it touches, or bursts by itself after 0.8 seconds of flight. Either way it
 * spawns effect id 10 at its position, plays a sound and hands itself back to the PoolManager.
 * OnStore fixes the attack once through GetAttack, and OnRestore clears the flight timer.
 */
using UnityEngine;
/// <summary>
/// 子弹
/// </summary>
public class FireBallBullet : BaseBullet {
    private float elapse;
    //子弹的速度
    private float speedDeBuff = 2.5f;

    private void Start() {
       
    }

    // Update is called once per frame
    public override void Update() {
        //从自身坐标前方移动
        transform.Translate(Vector3.forward * speed * speedDeBuff * Time.deltaTime);
        elapse += Time.deltaTime;
        // Flight timeout: past 0.8 s the bullet bursts in place even without a hit.
        if (elapse > 0.8f) {
            elapse = 0;
            effectBullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item=> {
                return ((BaseEffect)item).id == 10;
            }).gameObject;

            effectBullet.transform.position = transform.position;
            foreach (Transform trans in effectBullet.transform) {
                trans.transform.localScale = trans.transform.localScale * 1;
            }

            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundWingmanBullet2);
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }

    /// <summary>
    /// A free trial of the selected wingman and the super weapon both use the fire value at level
    /// 999; otherwise the selected wingman's configured fire attribute is used.
    /// </summary>
    public override long GetAttack() {
        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                return WingmanConfig.GetWingmanFire(AppData.Instance.selectWingman,999);
            }
        }
        if (Singleton<DynamicData>.Instance.isSuperweapon) {
            return WingmanConfig.GetWingmanFire(AppData.Instance.selectWingman,999);
        }

        return (long)MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman)[Constants.WingmanAttribute.AttributeFire].value;
    }

    public override float GetBulletSpeed() {
        return 1;
    }

   

    public override void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Enemy")) {
            //敌机的ide减去当前子弹的伤害
            if (attack > other.gameObject.transform.GetComponent<BaseEnemy>().hp) {
                other.gameObject.transform.GetComponent<BaseEnemy>().hp = 0;
            } else {
                other.gameObject.transform.GetComponent<BaseEnemy>().hp -= attack;
            }
            
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundWingmanBullet2);
            MonoSingleton<PoolManager>.Instance.SetUnit(this);

            effectBullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => {
                return ((BaseEffect)item).id == 10;
            }).gameObject;
            
            effectBullet.transform.position = transform.position;

            foreach (Transform trans in effectBullet.transform) {
                trans.transform.localScale = trans.transform.localScale * 1;
            }

        }
    }


    public override void OnStore() {
        base.OnStore();
        attack = GetAttack();
        // A negative result from GetAttack is treated as unlimited and replaced with int.MaxValue,
        // so such a hit empties any enemy whose hp is below that.
        if (attack < 0) {
            attack = int.MaxValue;
        }
    }

    public override void OnRestore() {
        base.OnRestore();
        elapse = 0;
    }
}
