/*
 * SetParam stores the value in param and then calls OnRefresh, which subclasses override to read
 * it.
 */
using UnityEngine;

public class BaseUpgrade : MonoBehaviour {

    protected object param;

   public virtual void OnRefresh() { }


    public virtual void SetParam(object _param)
    {
        param = _param;
        OnRefresh();
    }
}
