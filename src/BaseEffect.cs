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
        foreach (Transform chirldTrans in transform)
        {
            if (scaleDic.ContainsKey(chirldTrans))
            {
                scaleDic[chirldTrans] = chirldTrans.localScale;
            }
            else
            {
                scaleDic.Add(chirldTrans, chirldTrans.localScale);
            }
        }
    }
    public override void OnStore()
    {
        base.OnStore();
        Invoke("ReBulletEffect", 1);
    }

    void ReBulletEffect()
    {
        PoolManager.Instance.SetUnit(this);
    }
    public override void OnRestore()
    {
        foreach (Transform chirldTrans in transform)
        {
            if (scaleDic.ContainsKey(chirldTrans))
            {
                chirldTrans.localScale = scaleDic[chirldTrans];
            }
        }
        base.OnRestore();
    }
}
