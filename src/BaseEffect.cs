/*
 * Pooled effect that restores its children's scales each time it is reused and returns itself to
 * PoolManager one second after being stored.
 */
using UnityEngine;
using System.Collections.Generic;
public class BaseEffect : UnitPool
{

    public int id;
    [HideInInspector]
    public GameObject bombEffectChild;

    private Dictionary<Transform, Vector3> scaleDic = new Dictionary<Transform, Vector3>();

    public void Awake()
    {
        // The loop covers only direct children, and it records their scale as first loaded.
        foreach (Transform childTrans in transform)
        {
            if (scaleDic.ContainsKey(childTrans))
            {
                scaleDic[childTrans] = childTrans.localScale;
            }
            else
            {
                scaleDic.Add(childTrans, childTrans.localScale);
            }
        }
    }
    public override void OnStore()
    {
        base.OnStore();
        // Invoke looks up the method by its name string, so renaming ReBulletEffect would silently
        // stop the return to the pool.
        Invoke("ReBulletEffect", 1);
    }

    void ReBulletEffect()
    {
        PoolManager.Instance.SetUnit(this);
    }
    public override void OnRestore()
    {
        foreach (Transform childTrans in transform)
        {
            if (scaleDic.ContainsKey(childTrans))
            {
                childTrans.localScale = scaleDic[childTrans];
            }
        }
        base.OnRestore();
    }
}
