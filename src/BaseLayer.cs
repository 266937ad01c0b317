/*
 * Base screen layer: OnShow keeps the parameter in _param and activates the object. OnHide
 * deactivates it, then runs an optional callback, and OnRefresh does nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseLayer : MonoBehaviour
{
    public Enums.LayerId id;

    protected object _param;

    public virtual void OnShow(object obj)
    {
        _param = obj;
        this.gameObject.SetActive(true);
    }

    public virtual void OnHide(System.Action callback = null)
    {
        this.gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 重置界面布局
    /// </summary>
    public virtual void OnRefresh()
    {
    }
}
