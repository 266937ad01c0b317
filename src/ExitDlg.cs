/*
 * Confirms quitting the app: the hide button only closes the dialog, and any other button wired to
 * OnBtnLisitener calls Application.Quit. In English mode Start makes both images transparent and
 * shows their first children instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDlg : BaseDlg
{
    [SerializeField] private Image con;
    [SerializeField] private Image exit;
    void Start()
    {
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            con.color = new Color(1f, 1f, 1f, 0f);
            con.transform.GetChild(0).gameObject.SetActive(true);
            exit.color = new Color(1f, 1f, 1f, 0f);
            exit.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 点击监听
    /// </summary>
    /// <param name="obj"></param>
    public void OnBtnLisitener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn);
        if (obj.name == "HideBtn")
        {
            OnHide();
        }
        else
        {
            Application.Quit();
        }
    }
}
