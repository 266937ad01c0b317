/*
 * Resumes play on StartBtn by setting Time.timeScale back to 1 and closing the dialog; other names
 * do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseDlg : BaseDlg
{
    public PauseDlg()
    {
    }

    /// <summary>
    /// 按钮监听
    /// </summary>
    /// <param name="name"></param>
    public void OnBtnListener(string name)
    {
        if (name=="StartBtn")
        {
            Time.timeScale = 1;
            OnHide();
        }
    }
}
