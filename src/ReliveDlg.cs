/*
 * Shows a relive prompt that stops play by clearing DynamicData.isStart and, unless the restart
 * button is pressed within three seconds, switches the main layer to its game-over view; either
 * way the dialog ends in OnHide.
 */
using UnityEngine;

public class ReliveDlg : BaseDlg
{
    Coroutine coroutine;
    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        DynamicData.Instance.isStart = false;
        Timer();
    }

    public void OnBtnListener(string name)//点击事件
    {
        if (name == "ReStartBtn")//重新游戏按钮 
        {
            MonoSingleton<Player>.Instance.Relive();

            OnHide();
        }
    }

    void Timer()
    {
        coroutine = StartCoroutine(BackTimer());
    }

    System.Collections.IEnumerator BackTimer()
    {
        yield return new WaitForSeconds(3f);

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowGameOver();

        OnHide();
    }

    public override void OnHide()
    { 
        // Stopping the countdown here keeps a relive from being followed by the game-over screen
        // when the three seconds run out.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        base.OnHide();
    }
}
