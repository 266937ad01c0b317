/*
 * Offers up to five rewarded video ads when energy runs short, shows the count as "(n/5)", and
 * grants 20 energy for each ad watched.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 体力不足对话框类
/// </summary>
public class EnergyUpDlg : BaseDlg
{
    /// <summary>
    /// 当前广告次数
    /// </summary>
    [SerializeField]
    private Text curAdCount;
    [SerializeField]
    private Image tip;
    [SerializeField]
    private Sprite sprite;
    private void Start()
    {
        // In English mode the tip image takes the alternate sprite.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
        {
            tip.sprite = sprite;
        }
    }
    #region 方法

    /// <summary>
    /// 显示方法
    /// </summary>
    /// <param name="obj"></param>
    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        SDKTool.Instance.UMStatistics(44, "体力不足页面展示次数");

        // Order 3 while shown; OnHide sets it back to 2.
        transform.GetComponent<Canvas>().sortingOrder = 3;

        curAdCount.text = "(" + AppData.Instance.energyAdCount + "/5)";
    }

    public override void OnHide()
    {
        base.OnHide();
        transform.GetComponent<Canvas>().sortingOrder = 2;
    }

    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="obj">游戏对象</param>
    public void OnBtnLisitener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);

        if (obj.name == "HideBtn")
        {
            OnHide();
        }
        else if (obj.name == "AdBtn")
        {
            // The limit of five is checked before the ad starts. The count, the energy and the
            // label change only inside the ad callback.
            if (AppData.Instance.energyAdCount >= 5)
                return;

            SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () =>
            {
                AppData.Instance.energyAdCount += 1;
                AppData.Instance.curEnergy += 20;
                curAdCount.text = "(" + AppData.Instance.energyAdCount + "/5)";
                SDKTool.Instance.UMStatistics(45, "体力不足时点击视频次数");
            });
        }
    }
    #endregion
}
