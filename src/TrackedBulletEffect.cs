/*
 * Deals damage from an effect's sphere trigger: any enemy entering it loses GetAttack worth of hp,
 * clamped at 0. Any trigger contact switches the sphere collider off 0.013 s later, and OnStore
 * re-enables it for the next use.
 */
using UnityEngine;

public class TrackedBulletEffect : BaseEffect {

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Enemy")) {
            //敌人的hp--当前子弹的攻击力
            if (GetAttack() > other.gameObject.transform.GetComponent<BaseEnemy>().hp) {
                other.gameObject.transform.GetComponent<BaseEnemy>().hp = 0;
            } else {
                other.gameObject.transform.GetComponent<BaseEnemy>().hp -= GetAttack();
            }
            
        }

        //屏蔽粒子碰撞器
        Invoke("HideCollision", 0.013f);
       
    }

    private void HideCollision () {
        transform.GetComponent<SphereCollider>().enabled = false;
    }

    /// <summary>
    /// During the selected wingman's free trial or under the super weapon the attack is
    /// int.MaxValue, which zeroes any enemy with less hp.
    /// </summary>
    public long GetAttack() {
        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                return int.MaxValue;
            }
        }
        if (Singleton<DynamicData>.Instance.isSuperweapon) {
            return int.MaxValue;
        }
        return (long)MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman)[Constants.WingmanAttribute.AttributeFire].value;
    }

    public override void OnStore() {
        base.OnStore();
        
        transform.GetComponent<SphereCollider>().enabled = true;

    }

}
