/*
 * Base for pooled objects: OnStore activates on checkout, OnRestore deactivates on return and
 * destruction, and poolType selects the owning pool.
 */
using UnityEngine;

public class UnitPool : MonoBehaviour
{
    /// <summary>
    /// PoolManager.SetUnit reads this to choose which BasePool the unit goes back to.
    /// </summary>
    public PoolManager.PoolType poolType;

    // 恢复
    public virtual void OnRestore()
    {
        gameObject.SetActive(false);
    }

    // 销毁
    public virtual void OnDestroy()
    {
        // Unity calls OnDestroy when the object is destroyed; routing it through OnRestore means a
        // subclass override of OnRestore runs then as well.
        OnRestore();
    }

    // 重新使用
    public virtual void OnStore()
    {
        gameObject.SetActive(true);
    }

}
