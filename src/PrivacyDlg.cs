/*
 * Shows a privacy-terms panel. Its visible body, hx or bb, is chosen once in Start from the string
 * SDKTool.Privacy() returns. The scrolled content is clamped every frame so its Y stays between
 * -150 and 17000.
 */
using DG.Tweening;
using Enums;
using UnityEngine;

public class PrivacyDlg : BaseDlg
{
    [SerializeField]
    private GameObject content;

    [SerializeField]
    private GameObject hx;

    [SerializeField]
    private GameObject bb;
    
    #region UnityFunc


    private void Start()
    {
        // The SDK string is compared with the enum names through ToString, so it must match HX or
        // YYB exactly; any other value hides both bodies.
        if (SDKTool.Instance.Privacy() == PrivacyType.HX.ToString())
        {
            hx.SetActive(true);
            bb.SetActive(false);
        }
        else if (SDKTool.Instance.Privacy() == PrivacyType.YYB.ToString())
        {
            hx.SetActive(false);
            bb.SetActive(true);
        }
        else
        {
            hx.SetActive(false);
            bb.SetActive(false);
        }



        Debug.Log("隐私条款：" + SDKTool.Instance.Privacy());
    }

    #endregion

    #region ButtonListener & Method

    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="obj"></param>
    public void OnBtnListener(GameObject obj)
    {

        SoundManager.Instance.Play(SoundId.SoundBtn);
        // Both buttons only close the panel; agreeing records nothing here.
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "AgreeBtn":
                OnHide();
                break;
        }
    }



    #endregion

    private void Update()
    {
        // Applied each frame after any drag; when clamping, X and Z are also reset to 0.
        if (content.transform.localPosition.y < -150)
        {
            content.transform.localPosition = new Vector3(0, -150, 0);
        }
        else if(content.transform.localPosition.y > 17000)
        {
            content.transform.localPosition = new Vector3(0, 17000, 0);
        }
    }
}
