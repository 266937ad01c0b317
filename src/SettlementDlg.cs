/*
 * Post-game dialog whose restart button returns to the main layer, clears enemies, restarts the
 * player, restores normal time scale, resets dynamic data and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettlementDlg : BaseDlg
{
    public void OnBtnListener(string name)//点击事件
    {
        if (name == "ReStartBtn")//再玩一次按钮
        {
            MonoSingleton<UIMgr>.Instance.ShowLayer(Enums.LayerId.LayerMain);

            MonoSingleton<EnemyManager>.Instance.HideEnemy();
            MonoSingleton<Player>.Instance.ReStart();

            Time.timeScale = 1;

            Singleton<DynamicData>.Instance.ReSet();

            OnHide();
        }
    }
}
