/*
 * Text component whose authored text is a template: each #key# span is replaced by the
 * LocalizationManager string for that key, and the text is rebuilt whenever EventLanguageChange
 * fires while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : Text
{
    /// <summary>
    /// The untranslated template, captured from text on the first refresh so later refreshes
    /// translate the original and not the already translated output.
    /// </summary>
    private string keyStr;

    protected override void OnEnable()
    {
        // Without an EventManager the text is neither subscribed nor translated.
        if (MonoSingleton<EventManager>.Instance != null)
        {
            MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventLanguageChange, RefreshText);
            RefreshText();
        }
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        if (MonoSingleton<EventManager>.Instance != null)
        {
            MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventLanguageChange, RefreshText);

        }
        base.OnDisable();
    }
    protected void RefreshText()
    {
        if (string.IsNullOrEmpty(keyStr))
        {
            keyStr = text;
        }

        string finalStr = string.Empty;

        //默认没有替换字段#
        var keyValue = "-1";

        // Example: "Lv #lvl# up" yields "Lv " + GetString("lvl") + " up". An empty ## pair keeps
        // the span open, and a key left unclosed at the end is dropped.
        foreach (var item in keyStr)
        {
            //如果检测到#并且上一次的keyValue没有被替换,正常表示替换字段的开头
            if (item == '#' && keyValue == "-1")
            {
                keyValue = string.Empty;
            }
            //如果检测到#且keyvalue已经被替换了,表示这是替换字段的结尾，根据key直接替换为文本返回
            else if (item == '#' && keyValue != "-1")
            {
                //如果key为空,什么都不会做，进入下一次运算
                if (keyValue != string.Empty)
                {
                    finalStr += MonoSingleton<LocalizationManager>.Instance.GetString(keyValue);
                    keyValue = "-1";
                }
            }
            //如果检测到不是#且keyvalue已经被替换了,表示这是替换字段里面的文本，追加到key中
            else if (item != '#' && keyValue != "-1")
            {
                keyValue += item;
            }
            else
            {
                finalStr += item;
            }
        }
        text = finalStr;
    }

    public void SetText(string str) {
        keyStr = str;
        RefreshText();
    }
}
