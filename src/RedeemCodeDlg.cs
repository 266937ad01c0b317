/*
 * Lets the player type a gift code and sends it to SDKTool.RedeemCode. The text field is copied
 * into code every frame. The callback adds 20 diamonds and 30000 to both coinCount and sliderCoin.
 */
using System;
using Enums;
using UnityEngine;
using UnityEngine.UI;

public class RedeemCodeDlg : BaseDlg
{
    [SerializeField]
    private InputField inputField;

    private static Action redeemCallback;
    
    private string code = string.Empty;

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
    }

    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="btn"></param>
    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "RedeemCodeBtn":
                SDKTool.Instance.RedeemCode(code, () =>
                {
                    // These grants run only when SDKTool invokes the callback; the dialog is not
                    // hidden either way.
                    AppData.Instance.diamonds += 20;
                    AppData.Instance.coinCount += 30000;
                    AppData.Instance.sliderCoin += 30000;
                });
                break;
            // Only buttons other than these two play the click sound.
            default:
                SoundManager.Instance.Play(SoundId.SoundPlaneUIBtn);
                break;
        }
    }
    
    private void Update()
    {
        code = inputField.text;
    }

    public override void OnHide()
    {
        base.OnHide();
    }
}
