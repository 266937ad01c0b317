/*
 * Keeps idle pooled objects for reuse and makes new ones from templates when none fit. GetUnit
 * takes a matching idle unit out of unitPools, or clones a matching template if none is found,
 * then activates it through OnStore. SetUnit moves a unit under this pool's transform, deactivates
 * it through OnRestore and adds it back to unitPools for the next GetUnit.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class BasePool : MonoBehaviour
{
	public List<GameObject> templateObjs;
	
	/// <summary>
	/// Idle units waiting to be reused; GetUnit removes from this list and SetUnit adds to it.
	/// </summary>
	private List<UnitPool> unitPools = new List<UnitPool>();

	public void Init()
    {

    }

	/// <summary>
	/// 对象池，创建和回收都来源于此对象池中
	/// </summary>
	public UnitPool GetUnit(Predicate<UnitPool> compare = null)
    {
		UnitPool unit = null;

        //如果当前对象池中不为空，那么就从对象池中取出来
        if (unitPools.Count != 0)
        {
            // With no predicate the first idle unit is taken: a list of [u1, u2] gives u1 and
            // leaves [u2].
            if (compare != null)
                unit = unitPools.Find(compare);
            else
                unit = unitPools[0];
        }

        //如果当前对象池中为空，那么创建新对象
        if (unit == null && templateObjs.Count > 0)
        {
            if (compare != null)
            {
                // The predicate is tested against each template's UnitPool component, and the
                // first matching template is cloned; the clone joins unitPools only once SetUnit
                // returns it.
                GameObject itemObj = templateObjs.Find(item => compare(item.GetComponent<UnitPool>()));
                if (itemObj != null)
                {
                    unit = Instantiate(itemObj).GetComponent<UnitPool>();
                }
            }
            else
            {
                unit = Instantiate(templateObjs[0]).GetComponent<UnitPool>();
            }
        }
        else
        {
            unitPools.Remove(unit);
        }

        //初始化对象
        if (unit != null)
        {
            unit.OnStore();
        }

        return unit;
	}

	/// <summary>
	/// 重新放入对象池
	/// </summary>
	public void SetUnit(UnitPool unit)
    {
        unit.transform.SetParent(transform);
        unit.OnRestore();
        unitPools.Add(unit);
    }

    /// <summary>
    /// 添加一种新的对象池
    /// </summary>
    public void SetTemplate(GameObject obj)
    {
        // Templates are kept unique by reference, so adding the same prefab twice keeps a single
        // entry.
        if (!templateObjs.Contains(obj))
            templateObjs.Add(obj);
    }

    public void SetTemplate(List<GameObject> objs)
    {
        foreach (var item in objs)
        {
            SetTemplate(item);
        }
    }

}
