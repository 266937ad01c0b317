/*
 * Shared base for table-driven configs: the public ReSetData hands the header cells and data rows
 * to each subclass's ReSet.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseConfig : ScriptableObject, IConfig
{
    public void ReSetData(List<string> headContents, List<List<string>> data)
    {
        ReSet(headContents,data);
    }

    internal abstract void ReSet(List<string> headContents, List<List<string>> data);
}
