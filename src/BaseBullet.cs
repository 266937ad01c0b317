using UnityEngine;

public class BaseBullet : UnitPool
{
    public int id;
    public float speed = 4f;
    [HideInInspector]
    public float offsetX;
    [HideInInspector]
    public long attack;
    [HideInInspector]
    public GameObject effectBullet;

    // 向前飞行,飞出屏幕或关卡结束时回收
    public virtual void Update()
    {
        transform.Translate(offsetX, 0, speed * GetBulletSpeed() * Time.deltaTime);
        offsetX = 0;
        if (Camera.main.WorldToScreenPoint(transform.position).y > Screen.height || Singleton<DynamicData>.Instance.isEnd)
        {
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }

    public virtual long GetAttack()
    {
        return attack;
    }

    public virtual float GetBulletSpeed()
    {
        return 1;
    }

    // 击中敌人扣血并回收(护盾开启时只回收)
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            BaseEnemy enemy = other.GetComponent<BaseEnemy>();
            if (!(enemy is EnemyShield shield && shield._isShield))
            {
                enemy.hp -= System.Math.Min(attack, enemy.hp);
            }
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }
}
