/*
 * Enemy that splits when a bullet trigger leaves hp at or below 0 and size above 1. It spawns two
 * pooled enemies of the same id one size level smaller, places effect 3 at its position and passes
 * itself to the pool manager. Update and Move only defer to the base class.
 */
using UnityEngine;
/// <summary>
/// 降攻击
/// </summary>
public class EnemySucker : BaseEnemy
{
    private GameObject enemy;
    private GameObject enemy2;
    private GameObject effectDivision;
    public override void Update()
    {
        base.Update();
    }

    private void Fission()
    {

    }
    public override bool Move(float r, int d)
    {
        return base.Move(r, d);
    }
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // The base handler runs first, so this check sees hp after the hit; sizes of 1 or less do
        // not split.
        if (other.CompareTag("Bullet") && hp <= 0 && size > 1)
        {
            // Children take size and speed from the level below, e.g. level 2 maps to level 1.
            int sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
            //分裂效果
            effectDivision = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => { Debug.Log(item); return ((BaseEffect)item).id == 3; }).gameObject;
            effectDivision.transform.position = transform.position;
            enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, item => { Debug.Log(item); return ((BaseEnemy)item).id == id; }).gameObject;
            enemy.transform.position = transform.position;
            enemy.transform.parent = transform.parent;
            // Reverses whatever direction the pooled unit held.
            enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
            enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
            enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
            enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
            enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, item => { Debug.Log(item); return ((BaseEnemy)item).id == id; }).gameObject;
            enemy2.transform.position = transform.position;
            enemy2.transform.parent = transform.parent;
            enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
            // Mirrors ran so the two children, which share one direction, spread apart.
            enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
            enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
            enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
            enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }
}
