/*
 * Sends pooled-object requests to one BasePool per PoolType. Awake builds poolDic from the
 * inspector list infos. GetUnit passes a request to the pool for the given type, and SetUnit
 * returns a unit to the pool named by the unit's own poolType.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PoolManager : MonoSingleton<PoolManager>
{
    [Serializable]
    public class PoolInfo
    {
        public PoolType type = PoolType.PoolNone;  
        public BasePool pool;  
    }

    public enum PoolType  
    {  
        PoolNone,  
        PoolBullet,  
        PoolEnemy,  
        PoolEffect,
        PoolSkill,
        PoolCoin,
    }  

    /// <summary>
    /// 所有对象池信息类
    /// </summary>
    public List<PoolInfo> infos;

    private Dictionary<PoolType, BasePool> poolDic = new Dictionary<PoolType, BasePool>();
  

    // 初始化
    public override void Awake()
    {
        base.Awake();
        InitPool();
    }

    private void InitPool()
    {
        foreach(PoolInfo info in infos)
        {
            // A type listed twice keeps the later entry: [{PoolEnemy, A}, {PoolEnemy, B}] maps
            // PoolEnemy to B.
            if(poolDic.ContainsKey(info.type))
                poolDic[info.type] = info.pool;
            else
                poolDic.Add(info.type, info.pool);
        }
    }

    public UnitPool GetUnit(PoolType type, Predicate<UnitPool> compare = null)
    {
        if (poolDic.ContainsKey(type))
        {
            return poolDic[type].GetUnit(compare);
        }

        // A type with no registered pool gives null, so callers must check the result.
        return null;
    }

    public void SetUnit(UnitPool unit)
    {
        if (unit == null)
            return;

        // A unit whose poolType has no pool is not stored anywhere; only a log line is written.
        if (poolDic.ContainsKey(unit.poolType))
        {
            poolDic[unit.poolType].SetUnit(unit);
        }
        else
        {
            Debug.Log("-------------");
        }
    }
}
