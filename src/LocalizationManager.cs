/*
 * Holds the current language, set from the system language on Awake, looks up strings for it in
 * languageConfig, and raises EventLanguageChange whenever the language is changed.
 */
using System.Xml.Serialization;
using UnityEngine;

public class LocalizationManager : MonoSingleton<LocalizationManager>
{
	public LanguageConfig languageConfig;
    public SystemLanguage language;
    
    public bool isEnglish=false;

    public override void Awake()
    {
        language = Application.systemLanguage;
        base.Awake();
    }
    public string GetString(string key)
    {
        return languageConfig.GetString(key, language);
    }
    public void ChangeLanguage(SystemLanguage _language) {
        language = _language;
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventLanguageChange);
    }
}
