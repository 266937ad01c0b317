/*
 * Collects prefabs on an asset while keeping their names unique. SaveObj logs an error and refuses
 * a prefab whose name is already used by a different object, and ignores one already stored;
 * ListNewInfo empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrefabConfig : ScriptableObject
{
    public List<GameObject> list;

    public void SaveObj(GameObject obj)
    {
        if (list == null)
        {
            list = new List<GameObject>();
        }
        if(list.FindIndex(item =>
        {
            return item != obj && obj.name == item.name;
        })!=-1)
        {
            Debug.LogError("乱起名?预制名字相同了！！:" + obj.name);
            return;
        }
        if (!list.Contains(obj))
        {
            list.Add(obj);
        }
    }

    public void ListNewInfo()
    {
        list = new List<GameObject>();
    }
}
