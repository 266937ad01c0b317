/*
 * Drives one entry in the wingman selection list. OnShow fills it from a WingmanInfo and current
 * AppData: icon, lock overlay when the id is not owned, selection marker, first-run dot and
 * free-trial badge. OnBtnListener handles a tap. It clears the first-run flag, ignores locked
 * entries and offers a rewarded video for the free-trial wingman. It then selects this wingman and
 * refreshes WingmanManager, the main layer and the selected icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class WingmanItem : MonoBehaviour {
    [SerializeField]
    private Image wingmanImg;
    [SerializeField]
    private GameObject selectObj;
    [SerializeField]
    private GameObject lockObj;
    [SerializeField]
    private Image curSelect;
    [SerializeField]
    private GameObject free;

    [SerializeField]
    private GameObject dot;

    private Constants.WingmanInfo _info;
    private bool isLock;

    private GameObject wingmanObj;
   

    public void OnShow(Constants.WingmanInfo info) {
        _info = info;
        isLock = !AppData.Instance.wingmanDatas.Contains(info.id);
        
        wingmanImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(info.name);
        lockObj.SetActive(isLock);
        
        selectObj.SetActive(info.id == AppData.Instance.selectWingman);

        dot.SetActive(AppData.Instance.isFirstWingman == _info.id);
        free.SetActive(false);
        // The free badge appears only on the free-trial wingman while no trial is active and a
        // video is available; the English build also needs videoCount above 0.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish) {
            if (AppData.Instance.curFreeWingman != -1 && AppData.Instance.isFree == false && AppData.Instance.videoCount > 0 && SDKTool.Instance.isVideo) {
                free.SetActive(info.id == AppData.Instance.curFreeWingman);
            }
        } else {
            if (AppData.Instance.curFreeWingman != -1 && AppData.Instance.isFree == false && SDKTool.Instance.isVideo) {
                free.SetActive(info.id == AppData.Instance.curFreeWingman);
            }
        }
        // For the already selected entry this also restores the large selected icon and the shown
        // model.
        if (info.id == AppData.Instance.selectWingman) {
            curSelect.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(_info.name);
            MonoSingleton<WingmanManager>.Instance.OnSelectWingman();
            
        }
    }

    public void OnBtnListener() {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundWingman);
        //关闭首次运行红点
        if (AppData.Instance.isFirstWingman == _info.id) {
            AppData.Instance.isFirstWingman = -1;
        }
        if (isLock) {
            return;
        }
        //点击关闭按钮埋点
        if (AppData.Instance.umengStatisticsInfo.firstWingmanUnLockBtnCount) {
            AppData.Instance.umengStatisticsInfo.firstWingmanUnLockBtnCount = false;
            SDKTool.Instance.UMStatistics(2, "第一台战机解锁点击关闭按钮");
        }

        if (Singleton<DynamicData>.Instance.isWingmanGuide && !AppData.Instance.completeGuids.Contains(Constants.GuideId.WingmanBtn)) {
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideWingmanItemBtn);
        }

        Debug.Log("AppData.Instance.curFreeWingman" + AppData.Instance.curFreeWingman);
        // The ad callback only sets isFree later; the selection below goes ahead at once, whether
        // or not the video is watched.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish) {
            if (_info.id == AppData.Instance.curFreeWingman) {
                if (AppData.Instance.videoCount > 0) {
                    SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () => {
                        //最后一台战机
                        AppData.Instance.isFree = true;
                        //埋点  点击确定试用战机按钮
                        SDKTool.Instance.UMStatistics(41, "满级战机免费试用点击次数");
                    });
                }
            }
        } else {
            if (_info.id == AppData.Instance.curFreeWingman) {
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () => {
                    //最后一台战机
                    AppData.Instance.isFree = true;
                    //埋点  点击确定试用战机按钮
                    SDKTool.Instance.UMStatistics(41, "满级战机免费试用点击次数");
                });
            }
        }
        
        free.SetActive(false);
        AppData.Instance.selectWingman = _info.id;
        MonoSingleton<WingmanManager>.Instance.OnSelectWingman();
        OnSelect(_info.id);

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).UpgradeCenterOnRefresh();
        
        curSelect.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(_info.name);
        MonoSingleton<CallPlayer>.Instance.GoAhead();
    }

    public void OnSelect(object id) {
        // id is unboxed straight to int, so anything but a boxed int throws InvalidCastException.
        selectObj.SetActive((int)id == _info.id);
    }



    
}
