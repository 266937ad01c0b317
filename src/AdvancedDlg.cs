/*
 * Dialog that offers a plane upgrade in exchange for a rewarded video. OnShow reads the plane id,
 * an upgrade offset and a result callback from a dictionary, shows a banner ad, and displays the
 * current and target plane sprites. The close button appears only after a one-second delay. The
 * callback receives false when the dialog is closed and true after the video completes, and OnHide
 * removes the banner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class AdvancedDlg : BaseDlg
{
    [SerializeField] private Image nextPlane;
    [SerializeField] private Image curPlane;
    [SerializeField] private GameObject hideBtn;
    /// <summary>
    /// Caller's result handler; it may be null, so each call site checks it before invoking.
    /// </summary>
    private Action<bool> callback;
    private int planeId = 1;
    private int tempId = 1;

    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1", null);
        var map = obj as Dictionary<string, object>;
        // The dictionary must hold "id", "upgrade" and "callback"; a missing key throws, and the
        // unboxing casts need boxed ints.
        planeId = (int) map["id"];
        tempId =(int ) map["upgrade"];
        callback = map["callback"] as Action<bool>;
        hideBtn.SetActive(false);
        // Invoke finds the method by its name string, so renaming ShowBtn would silently stop the
        // button from appearing.
        Invoke("ShowBtn", 1);
        curPlane.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>($"0{planeId}");
        // tempId becomes the target plane id: id 3 with upgrade 2 gives 5, which loads sprite
        // "05".
        tempId += planeId;
        nextPlane.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>($"0{tempId}");
    }

    private void ShowBtn()
    {
        hideBtn.SetActive(true);
    }
    
    public override void OnHide()
    {
        base.OnHide();

        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");
    }


    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                if (callback != null)
                {
                    callback(false);
                }

                break;
            case "AdReceiveBtn":
                // Offline players outside English mode get a tip dialog instead of a video.
                if (Application.internetReachability == NetworkReachability.NotReachable&& !MonoSingleton<LocalizationManager>.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNextTip,"0");
                    break;
                }
                // Only in English mode does the video counter limit how many videos can be
                // watched.
                if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice,"ad");
                    Debug.Log("视频测试次数用完...");
                    break;
                }

                // The counter decrement, the true result and the hide all run inside the
                // completion action handed to the SDK.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", ()=>
                {
                    AppData.Instance.videoCount--;
                    if (callback != null)
                    {
                        callback(true);
                    }

                    OnHide();
                });
                break;
            default:
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);
                break;
        }
    }
}
