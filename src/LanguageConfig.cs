/*
 * Stores localized strings as serializable key rows plus a lookup built from them. ReSet refills
 * list from a table whose header names languages; InitDic, run from OnEnable, builds keyDic from
 * list; GetString reads only keyDic, so ReSet changes show only after InitDic runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageConfig : BaseConfig
{
    public List<KeyUnit> list;

    private Dictionary<string, Dictionary<SystemLanguage, string>> keyDic;

    [Serializable]
    public class KeyUnit
    {
        public string key;

        public List<ValueUnit> values;
    }

    [Serializable]
    public class ValueUnit
    {
        public SystemLanguage language;

        public string value;
    }

    public void OnEnable()
    {
        InitDic();
    }

    internal void InitDic()
    {
        keyDic = new Dictionary<string, Dictionary<SystemLanguage, string>>();
        // When a key or a language repeats, the first occurrence is kept and later ones are
        // dropped.
        foreach (KeyUnit keyUnit in list)
        {
            if (!keyDic.ContainsKey(keyUnit.key))
            {
                Dictionary<SystemLanguage, string> valueDic = new Dictionary<SystemLanguage, string>();
                foreach (ValueUnit valueUnit in keyUnit.values)
                {
                    if (!valueDic.ContainsKey(valueUnit.language))
                    {
                        valueDic.Add(valueUnit.language, valueUnit.value);
                    }
                }
                keyDic.Add(keyUnit.key, valueDic);
            }
        }
    }

    internal override void ReSet(List<string> headContents, List<List<string>> data)
    {
        if (list == null)
        {
            list = new List<KeyUnit>();
        }
        list.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            KeyUnit unit = new KeyUnit();
            // Column 0 is the key; every further column j becomes a value whose language is the
            // enum member named by header cell j, so headContents[0] is never read.
            for (int j = 0; j < data[i].Count; j++)
            {
                if (j == 0)
                {
                    unit.key = data[i][j];
                }
                else
                {
                    if (unit.values == null)
                    {
                        unit.values = new List<ValueUnit>();
                    }
                    // Enum.Parse needs the header text to match a SystemLanguage name exactly and
                    // throws ArgumentException otherwise.
                    ValueUnit valueUnit = new ValueUnit
                    {
                        language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), headContents[j]),
                        value = data[i][j]
                    };
                    unit.values.Add(valueUnit);
                }
            }
            list.Add(unit);
        }
    }

    public string GetString(string key,SystemLanguage language)
    {
        // Returns null when the key or the language is absent.
        return keyDic.ContainsKey(key) && keyDic[key].ContainsKey(language) ? keyDic[key][language] : null;
    }
}
