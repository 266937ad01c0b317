/*
 * Runs a horizontal carousel for choosing a plane, with items 258 units apart. OnShow builds or
 * reuses one SwitchPlaneItem per configured plane and scrolls to the equipped plane. Drag handlers
 * snap the content to the nearest slot. ScrollToValue moves the content, sets selectIndex from
 * where it stops and then calls OnRefresh. selectIndex is zero-based, while AppData.curPlane and
 * curMaxPlaneLevel are compared as one-based (selectIndex + 1).
 */
using DG.Tweening.Plugins;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwitchPlaneDlg : BaseDlg
{

    /// <summary>
    /// Template item; OnShow clones it under the same parent.
    /// </summary>
    [SerializeField] SwitchPlaneItem item;
    /// <summary>
    /// Pool of created items, reused on later OnShow calls so items are not instantiated twice.
    /// </summary>
    private List<SwitchPlaneItem> items = new List<SwitchPlaneItem>();
    /// <summary>
    /// Zero-based slot index of the plane at the carousel's centre; ScrollToValue updates it when a
    /// scroll ends.
    /// </summary>
    private int selectIndex=1;

    [SerializeField] public ScrollRect mapScroller;
    [SerializeField] private Text planeName;
    [SerializeField] private Text fire;
    [SerializeField] private Button selectBtn;
    [SerializeField] private Image aft;

    [SerializeField] private Image tip;
    [SerializeField] private Sprite sprite;
    [SerializeField] private Image tip1;
    [SerializeField] private Image tip2;
    [SerializeField] private Image tip3;

    [SerializeField] private Text choose;

    #region 改变image和文字
    private void Start()
    {
        // In English, the tip sprite is swapped, and tip1 and tip3 become transparent with their
        // first child shown. tip2 is hidden and the choose text is shown.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            tip.sprite = sprite;
            tip.SetNativeSize();
            tip1.color = new Color(1, 1, 1, 0);
            tip1.transform.GetChild(0).gameObject.SetActive(true);
            tip2.gameObject.SetActive(false);
            choose.gameObject.SetActive(true);

            tip3.color = new Color(1, 1, 1, 0);
            tip3.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    #endregion

    #region 文本长度调节
    /// <summary>
    /// Uses the same abbreviation as AchieveItem.SetNumGUI: for example, 2500000 gives 2.5 and then
    /// "2.5M".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string result = string.Empty;

        if (num >= 1000 && num < 1000000)
        {
            double thousands = num / 1000;
            bool isDot = false;
            foreach (char c in thousands.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double millions = num / 1000000;
            bool isDot = false;
            foreach (char c in millions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double billions = num / 1000000000;
            bool isDot = false;
            foreach (char c in billions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'B';

        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double trillions = num / 1e12f;
            bool isDot = false;
            foreach (char c in trillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double quadrillions = num / 1e15f;
            bool isDot = false;
            foreach (char c in quadrillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double quintillions = num / 1e18f;
            bool isDot = false;
            foreach (char c in quintillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double sextillions = num / 1e21f;
            bool isDot = false;
            foreach (char c in sextillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double septillions = num / 1e24f;
            bool isDot = false;
            foreach (char c in septillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double octillions = num / 1e27f;
            bool isDot = false;
            foreach (char c in octillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'S';
        }
        else
        {
            // Below 1000 the fraction is dropped by the cast to long.
            result = ((long)(num)).ToString();
        }

        return result;
    }
    #endregion


    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        List<Constants.AirPlaneInfo> planeInfos = MonoSingleton<ConfigManager>.Instance.planeConfig.infos;
        for (int i = 0; i < planeInfos.Count; i++)
        {
            // Existing pool entries are refreshed; the loop only instantiates for indices past the
            // pool's end.
            if (items.Count > i)
            {
                items[i].OnShow(planeInfos[i], i);
            }
            else
            {
                SwitchPlaneItem itemUI = Instantiate(item.gameObject, item.transform.parent).GetComponent<SwitchPlaneItem>();
                itemUI.OnShow(planeInfos[i],i);
                items.Add(itemUI);
                itemUI.gameObject.SetActive(true);
            }
        }
        // Puts aft after the template and the plane items in sibling order.
        aft.transform.SetSiblingIndex(planeInfos.Count + 5);
        // curPlane is one-based, so plane 3 scrolls to slot 2, which is at x = -516.
        OnMapSelect(AppData.Instance.curPlane-1);
        Debug.Log((AppData.Instance.curPlane-1)+"..."+selectIndex);
        OnRefresh();
    }

    /// <summary>
    /// Sets the select button from selectIndex. The button is greyed out when the plane is above
    /// curMaxPlaneLevel, or when it is already equipped, in which case the first child (the
    /// equipped mark) is shown.
    /// </summary>
    public void OnRefresh()
    {
        //按钮状态
        if (AppData.Instance.curMaxPlaneLevel < selectIndex + 1)
        {
            selectBtn.interactable = false;
            selectBtn.transform.GetChild(1).transform.GetComponent<Image>().color = Color.gray;
            choose.color = Color.gray;
        }
        else
        {
            selectBtn.interactable = true;
            selectBtn.transform.GetChild(1).transform.GetComponent<Image>().color = Color.white;
            choose.color = Color.white;
        }

        //是否穿着装备
        if(AppData.Instance.curPlane ==selectIndex+1)
        {
            // This runs after the lock check, so an equipped plane stays disabled even if it is
            // unlocked.
            selectBtn.transform.GetChild(0).gameObject.SetActive(true);
            selectBtn.interactable = false;
            selectBtn.transform.GetChild(1).transform.GetComponent<Image>().color = Color.gray;
            choose.color = Color.gray;
        }
        else
        {
            selectBtn.transform.GetChild(0).gameObject.SetActive(false);
        }

        //文本
        planeName.text = MonoSingleton<ConfigManager>.Instance.planeConfig.infos[selectIndex].name;
        // The plane's config id is formatted with SetNumGUI as its level.
        fire.text = "LV " + SetNumGUI(MonoSingleton<ConfigManager>.Instance.planeConfig.infos[selectIndex].id);
    }

    public void OnBtnListener(GameObject btn)
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);
        // Buttons are told apart by their GameObject name, so renaming them in the scene stops
        // them working.
        if (btn.name == "HideBtn")
        {
            OnHide();
        }
        else if (btn.name == "SelectBtn")
        {
            // Stores the plane one-based and tells the airport view to show it.
            AppData.Instance.curPlane = selectIndex + 1;
            MonoSingleton<AirportMainView>.Instance.airPortRotate.SelectPlane(AppData.Instance.curPlane);
            Debug.Log(selectIndex);
            OnRefresh();
        }
    }

    #region 滑动
    public void OnScrollListener(Vector2 normalizedPos)
    {
        // Passes the horizontal normalized position to every item so each can scale itself by its
        // distance from centre.
        foreach (SwitchPlaneItem item in items)
        {
            item.UpdateRate(normalizedPos.x);
        }

    }

    public void OnStopScroll(GameObject obj)
    {
        Debug.Log("-----------");
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        // Snaps to the nearest slot. For example, x = -600 gives 600/258 ≈ 2.33, which rounds to
        // 2, so the target is -516.
        float targetPos = mapScroller.content.localPosition.x;
        mapScroller.StopMovement();

        targetPos = -Mathf.Round(Mathf.Abs(targetPos) / 258) * 258;
        scrollCoroutine = StartCoroutine(ScrollToValue(targetPos, scrollSpeed));
        // selectIndex is not updated until ScrollToValue finishes, and it calls OnRefresh again at
        // that point.
        OnRefresh();
    }

    /// 拖动方向
    /// <param name="eventData"></param>
    public void OnDrag(BaseEventData eventData)
    {
        // Speed is the change in verticalNormalizedPosition per second since the last drag event.
        // scrollPos and lastScrollTimer are the baseline set by OnStartDrag.
        float offsetTime = Time.realtimeSinceStartup - lastScrollTimer;
        scrollSpeed = (mapScroller.verticalNormalizedPosition - scrollPos) / offsetTime;
        lastScrollTimer = Time.realtimeSinceStartup;
        scrollPos = mapScroller.verticalNormalizedPosition;
    }

    /// 拖动时的方向
    /// <param name="eventData"></param>
    public void OnStartDrag(BaseEventData eventData)
    {
        lastScrollTimer = Time.realtimeSinceStartup;
        scrollPos = mapScroller.verticalNormalizedPosition;
        // Stops any running snap so it does not move the content while the player drags.
        if (scrollCoroutine != null)
        {
            StopCoroutine(scrollCoroutine);
            scrollCoroutine = null;
        }
    }

    #region 滑动
    private float scrollSpeed;
    private float scrollPos;
    private float lastScrollTimer;
    private Coroutine scrollCoroutine;
    /// 滚动到指定值
    /// <param name="value"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public IEnumerator ScrollToValue(float value, float speed = 2)
    {
        // Waits one frame, so the start position is read on the next frame.
        yield return null;
        float timer = 0;
        Vector3 startPos = mapScroller.content.localPosition;
        while (timer < 1f)
        {
            // The step is 5 times deltaTime, so the move takes about 0.2 seconds. The speed
            // argument does not change it.
            timer += Time.deltaTime * 5f;
            // Vector3.Lerp clamps t to 1, so the last step lands exactly on the target.
            mapScroller.content.localPosition = Vector3.Lerp(startPos, new Vector3(value, startPos.y, startPos.z), timer);
            yield return null;
        }
        float posX = mapScroller.content.localPosition.x;

        // Turns the stopped position back into a slot index: x = -516 gives index 2.
        selectIndex = Mathf.RoundToInt(Mathf.Abs(posX) / 258);
        OnRefresh();
        scrollCoroutine = null;
    }

    /// 显示地图
    /// <param name="value"></param>
    public void OnMapSelect(float value)
    {
        // value is a zero-based slot index; any running scroll is stopped first so two coroutines
        // never move the content at once.
        if (scrollCoroutine != null)
        {
            StopCoroutine(scrollCoroutine);
            scrollCoroutine = null;
        }
        scrollCoroutine = StartCoroutine(ScrollToValue(-value * 258, 2));
    }
    #endregion
    #endregion
}
