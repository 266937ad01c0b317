/*
 * Records the click statistic only when the button is active and a video is available, then always
 * hides the button.
 */
using UnityEngine;

public class FreeBtn : MonoBehaviour {
       public void OnBtn() {
        if (this.gameObject.activeSelf)
        {
            if (SDKTool.Instance.isVideo)
            {
                SDKTool.Instance.UMStatistics(40, "满级试用UI入口点击次数");
            }
        }

        gameObject.SetActive(false);
    }
}
