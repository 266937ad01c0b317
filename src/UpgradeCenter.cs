/*
 * Coordinates the upgrade tabs. Each UpgradeInfo ties an UpgradeType to a tab toggle and a panel,
 * and only the chosen panel stays active. Choosing a tab through either SetSelect overload moves
 * the player forward, hides the main layer's slider tip, fires first-time guide events, swaps
 * panels and hides that tab's arrow; HideUpgrade reverses this and forgets the chosen tab.
 * lastSelect records the chosen tab, and SetParam relies on it to find the panel to update. The
 * wingman tab, expected at index 1 of infos, stays non-interactable behind a lock until the
 * current level passes 5.
 */
using UnityEngine;
using Enums;
using System.Collections.Generic;
using Constants;
using UnityEngine.UI;

public class UpgradeCenter : MonoBehaviour
{
    /// <summary>
    /// Each entry pairs a type, a tab toggle and a panel; index 1 must be the wingman tab because
    /// the lock logic addresses it by position.
    /// </summary>
    [SerializeField]
    private List<UpgradeInfo> infos;
    /// <summary>
    /// Indexed by (int)UpgradeType, as SetSelect uses it; ShowArrow takes the same index.
    /// </summary>
    [SerializeField]
    private List<GameObject> arrows;
    [SerializeField]
    private GameObject free;                    // 免费标签
    [SerializeField]
    private GameObject wingmanLock;
    ToggleSelect lastSelect;
    [SerializeField]
    private GameObject dot;

    public void OnRefresh()
    {

        // The dot shows whenever isFirstWingman holds any value other than -1.
        if (AppData.Instance.isFirstWingman != -1)
        {
            dot.SetActive(true);
        }
        else
        {
            dot.SetActive(false);
        }
        // 检查是否解锁僚机
        if (AppData.Instance.curLevel > 5)
        {
            wingmanLock.SetActive(false);
            infos[1].toggle.gameObject.GetComponent<Toggle>().interactable = true;
        }
        else
        {
            wingmanLock.SetActive(true);
            infos[1].toggle.gameObject.GetComponent<Toggle>().interactable = false;
        }

        // Refreshes every panel, including inactive ones.
        foreach (UpgradeInfo item in this.infos)
        {
            item.upgrade.OnRefresh();
        }
    }

    public void SetUpgrade(UpgradeType type)
    {
        // Activates and refreshes each panel whose type matches and deactivates all others, so
        // exactly the matching panels are visible afterwards.
        foreach(UpgradeInfo item in this.infos)
        {
            if(item.type == type)
            {
                item.upgrade.gameObject.SetActive(true);
                item.upgrade.OnRefresh();
                if (type == UpgradeType.UpgradeWingman)
                {
                    // 检查是否解锁僚机
                    if (AppData.Instance.curLevel > 5)
                    {
                        wingmanLock.SetActive(false);
                        infos[1].toggle.gameObject.GetComponent<Toggle>().interactable = true;
                    }
                    else
                    {
                        wingmanLock.SetActive(true);
                        infos[1].toggle.gameObject.GetComponent<Toggle>().interactable = false;
                    }
                }
            }
            else
            {
                item.upgrade.gameObject.SetActive(false);
            }
        }
    }

    public void HideUpgrade()
    {
        // In airport manager mode the player is not moved back.
        if(!Singleton<DynamicData>.Instance.isAirportManager)
        {
            MonoSingleton<Player>.Instance.Approach();
        }
        

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain)._sliderTip.SetActive(true);

        foreach (UpgradeInfo item in this.infos)
        {
            item.upgrade.gameObject.SetActive(false);
            item.toggle.SetSelect(false);
        }
        this.lastSelect = null;
      
    }

    public void SetSelect(ToggleSelect select)
    {
        MonoSingleton<Player>.Instance.GoAhead();
        Singleton<DynamicData>.Instance.isShowUI = false;

        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(LayerId.LayerMain)._sliderTip.SetActive(false);

        // Reselecting the current tab still moves the player and hides the tip, but skips the
        // panel switch, guides and sound.
        if (this.lastSelect == select)
            return;

        if (this.lastSelect != null)
        {
            this.lastSelect.SetSelect(false);
        }

        UpgradeInfo info = this.infos.Find(item => item.toggle == select);

        // The plane guide fires on every plane-tab selection until that guide is recorded as
        // complete.
        if(info.type == UpgradeType.UpgradePlane && !AppData.Instance.completeGuids.Contains(GuideId.PlaneUpFireBtn))
        {
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuidePlaneUpFireBtn);
            // SDK埋点
            SDKTool.Instance.UMStatistics(1, "第一次点击左下角引导强化");
        }
        // Fires only at level 7 and only once, whichever tab was chosen: the flag is cleared and
        // saved at once.
        if(!AppData.Instance.completeGuids.Contains(GuideId.PlaneRateUpBtn) && AppData.Instance.isFirstUpPlaneRate && AppData.Instance.curLevel == 7)
        {
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuidePlaneUpRateBtn);
            AppData.Instance.isFirstUpPlaneRate = false;
            AppData.Instance.SaveData();
        }
        if(info.type == UpgradeType.UpgradeWingman && !AppData.Instance.completeGuids.Contains(GuideId.WingmanBtn))
        {
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideWingmanBtn);
        }

        this.SetUpgrade(info.type);

        this.lastSelect = select;
        select.SetSelect(true);
        // Selecting a tab clears its arrow; ShowArrow turns it back on.
        this.arrows[(int)info.type].SetActive(false);


        MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundToggleBtn);
        
    }

    public void SetSelect(UpgradeType type)
    {
        UpgradeInfo info = this.infos.Find(item => item.type == type);
        // Turns the Unity Toggle on so its own state matches, then runs the same path as a tab
        // click.
        info.toggle.GetComponent<Toggle>().isOn = true;
        this.SetSelect(info.toggle);
    }

    public void SetParam(object param)
    {
        // Works on whichever tab SetSelect last recorded, so a tab must have been chosen first.
        UpgradeInfo info = this.infos.Find(item => item.toggle == this.lastSelect);
        info.upgrade.SetParam(param);
        info.upgrade.OnRefresh();
        
    }

    public void SetWingman()
    {
        // Refreshes the wingman panel only while a wingman is selected, that is, while
        // selectWingman is not -1.
        if(AppData.Instance.selectWingman != -1)
        {
            UpgradeInfo info = this.infos.Find(item => item.type == UpgradeType.UpgradeWingman);
            info.upgrade.OnRefresh();
        }
    }

    public void OnBtnListener(GameObject obj)
    {
        switch (obj.name)
        {
            case "WingmanLockBtn":
                // Buttons are dispatched by GameObject name; the lock button opens the notice
                // dialog with the argument "2".
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgNotice,"2");
                break;
        }
    }

    public void ShowArrow(int i)
    {
        this.arrows[i].SetActive(true);
    }

    public void ShowArrow(int i,bool isUp)
    {
        this.arrows[i].SetActive(isUp);
    }



}
