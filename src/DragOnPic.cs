/*
 * Lets a plane icon in the airport grid be dragged to another slot, merged with an identical
 * plane, dropped on the delete area for coins, or dropped on the main airport area to select it,
 * and lets a click open a gift-box icon into a new plane. OnBeginDrag moves the icon under the
 * UIMgr object so it draws above the grid. It leaves a faded copy in the old slot and lights up
 * slots holding the same plane id. OnEndDrag removes that copy, branches on the tag of whatever
 * lies under the pointer, then saves the layout through AirportManager. The fields myParent and
 * placeholder carry state from the start of a drag to its end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragOnPic : BaseImage, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// On a gift-box icon, the plane id the opened box should give; -1 leaves the spawned prefab's
    /// own id in place.
    /// </summary>
    public int giftId = -1;
    [SerializeField]
    private Text _id;
    /// <summary>
    /// Read-only access to the serialized label that Refresh fills with the id.
    /// </summary>
    public Text _Id
    {
        get
        {
            return _id;
        }
    }
    /// <summary>
    /// Slot the icon sat in when the drag began; every "go back" branch in OnEndDrag reparents to
    /// it.
    /// </summary>
    private Transform myParent;
    /// <summary>
    /// Object found by the name "UIMgr" in Awake; the icon is parented here while it follows the
    /// pointer.
    /// </summary>
    private Transform tempParent;
    private CanvasGroup cg;
    private RectTransform rt;
    private Vector3 newPosition;
    /// <summary>
    /// Faded copy shown in the origin slot while dragging; OnEndDrag hides it and destroys it with
    /// the slot's other children.
    /// </summary>
    private DragOnPic placeholder;
    /// <summary>
    /// Last plane image tinted grey during the drag, kept so its tint can be reset when the pointer
    /// moves to another.
    /// </summary>
    GameObject targetObj;
    /// <summary>
    /// Per-id coin rate read from AppData when the plane is deleted; it is the exponent in the
    /// payout formula.
    /// </summary>
    int coinValue = 1;
    bool achieveValue;
    /// <summary>
    /// Reuses an existing CanvasGroup or adds one; its blocksRaycasts flag is turned off during a
    /// drag so the pointer hits what is under the icon, not the icon.
    /// </summary>
    void Awake()
    {
        if (gameObject.GetComponent<CanvasGroup>() == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
        }
        else
        {
            cg = gameObject.GetComponent<CanvasGroup>();
        }
        rt = GetComponent<RectTransform>();
        // GameObject.Find needs an object named "UIMgr" to exist when Awake runs, otherwise
        // reading .transform throws.
        tempParent = GameObject.Find("UIMgr").transform;
    }
    #region UnityEvent
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Id -1 marks a gift box, which can only be clicked, so all three drag handlers return
        // early for it.
        if (id == -1)
        {
            return;
        }
        myParent = transform.parent;
        cg.blocksRaycasts = false;

        // The icon leaves the slot before the clone is made, so Instantiate(this, myParent) puts
        // the clone in the emptied slot at 30% alpha.
        transform.SetParent(tempParent);
        placeholder = Instantiate(this, myParent);
        placeholder.transform.localPosition = Vector3.zero;
        placeholder.transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
        if (AirportManager.Instance.CanMergePlane() is not null)
        {
            foreach (var item in AirportManager.Instance.CanMergePlane())
            {
                // Highlights every other slot that holds a plane with the same id; myParent.parent
                // is the source box, so it is left out.
                if (item.IsNotEmpty() && item.PlaneID() == id && item.gameObject != myParent.parent.gameObject)
                {
                    item.bg.SetActive(true);
                }
            }
        }
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShowDel);
    }
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Because blocksRaycasts is off, pointerEnter is the object under the dragged icon, not
        // the icon.
        var target = eventData.pointerEnter;
        if (id == -1)
        {
            return;
        }
        // Only images whose parent is tagged "Box" (planes inside slots) get the grey hover tint;
        // the previous one is reset to white first.
        if (target != null && target.transform.parent.tag == "Box")
        {
            if (targetObj != null && targetObj != target)
            {
                targetObj.GetComponent<Image>().color = Color.white;
            }
            target.transform.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
            targetObj = target;
        }
        // Converts the mouse screen position to a world point on the icon's rectangle plane so the
        // icon follows the pointer.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, Input.mousePosition, eventData.enterEventCamera, out newPosition);
        transform.position = newPosition;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (id == -1)
        {
            return;
        }
        // Clears the origin slot, placeholder included; the dragged icon is not among these
        // children because it is under tempParent.
        if (myParent.childCount > 0)
        {
            for (int i = 0; i < myParent.childCount; i++)
            {
                Destroy(myParent.GetChild(i).gameObject);
            }
        }
        if (AirportManager.Instance.CanMergePlane() is not null)
        {
            foreach (var item in AirportManager.Instance.CanMergePlane())
            {
                // Turns off the highlight on all matching slots, the source included, since it was
                // never switched on.
                if (item.IsNotEmpty() && item.PlaneID() == id)
                {
                    item.bg.SetActive(false);
                }
            }
        }
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventHideDel);
        // Destroy only takes effect later in the frame, so the placeholder is also hidden right
        // away.
        placeholder.gameObject.SetActive(false);
        var target = eventData.pointerEnter;
        // Dropped over nothing: the icon goes back to its slot and the layout is saved without a
        // refresh.
        if (target == null)
        {
            transform.SetParent(myParent);
            transform.localPosition = Vector3.zero;
            AirportManager.Instance.SaveAirInfo();
            cg.blocksRaycasts = true;
            return;
        }
        // && binds tighter than ||, so this passes when the target is a slot tagged "Box" or an
        // icon whose parent is such a slot.
        if (target && target.tag == "Box" || target.transform.parent.tag == "Box")
        {
            if (target.tag == "Box")
            {
                // A bare slot accepts the icon only when it has no children; an occupied slot
                // sends the icon home.
                if (target.transform.childCount == 0 && target.tag == "Box")
                {
                    transform.SetParent(target.transform);
                    transform.localPosition = Vector3.zero;
                }
                else
                {
                    transform.SetParent(myParent);
                    transform.localPosition = Vector3.zero;
                }
            }
            else if (target.transform.parent.tag == "Box")
            {
                // Same id under the pointer means a merge; a different plane is swapped below, and
                // a gift box or empty icon (id below 1) sends the icon home.
                if (target.GetComponent<BaseImage>() && target.GetComponent<BaseImage>().id == id)
                {
                    // For id 30 the two icons just swap slots, and the method returns before the
                    // task, listing and main-layer refresh at the end.
                    if (id == 30)
                    {
                        transform.SetParent(target.transform.parent);
                        transform.localPosition = Vector3.zero;
                        target.transform.SetParent(myParent);
                        target.transform.localPosition = Vector3.zero;
                        AirportManager.Instance.SaveAirInfo();
                        cg.blocksRaycasts = true;
                        return;
                    }
                    // The target is hidden at once; its parent can still be read on the next lines
                    // because Destroy is deferred.
                    target.SetActive(false);
                    Destroy(target);
                    transform.SetParent(target.transform.parent);
                    transform.localPosition = Vector3.zero;
                    // Merge experience is 2^(id-2)*2, for example id 5 gives 2^3*2 = 16.
                    AppData.Instance.curLevelExp += (int)(Mathf.Pow(2, id - 2) * 2);
                    // Only when the merge passes the highest level reached so far does the max
                    // level rise by one, get recorded in planeIds and reported to SDKTool, and the
                    // sprite named "0" plus the id get loaded.
                    if (AppData.Instance.curMaxPlaneLevel < id + 1)
                    {
                        AppData.Instance.curMaxPlaneLevel++;
                        SDKTool.Instance.UMPlayerLevel(AppData.Instance.curMaxPlaneLevel);
                        AppData.Instance.planeIds.Add(AppData.Instance.curMaxPlaneLevel);
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgMerge, id);
                        UpdateId();
                        GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>($"0{id}");
                        AirportManager.Instance.SaveAirInfo();
                    }
                    else
                    {
                        // Otherwise the target slot's Box (grandparent of the target icon) runs
                        // ShowMerge with this icon.
                        target.transform.parent.parent.GetComponent<Box>().ShowMerge(gameObject);
                    }
                    achieveValue = false;
                    // Counts the merge in achieveDic only if the id is already a key, so += never
                    // meets a missing key.
                    foreach (var dic in AppData.Instance.achieveDic)
                    {
                        if (dic.Key == id)
                        {
                            achieveValue = true;
                        }
                    }
                    if (achieveValue)
                    {
                        AppData.Instance.achieveDic[id] += 1;
                        achieveValue = false;
                    }
                    // Task, listing and main-layer views are refreshed after every merge so their
                    // counters and red dots follow the new plane.
                    MonoSingleton<UIMgr>.Instance.GetDlg<TaskDlg>(Enums.DlgId.DlgTask).OnRefresh();
                    MonoSingleton<UIMgr>.Instance.GetDlg<ListingDlg>(Enums.DlgId.DlgListing).OnRefresh();
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowRedDot();
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
                }
                else if (target.GetComponent<BaseImage>() && target.GetComponent<BaseImage>().id < 1)
                {
                    transform.SetParent(myParent);
                    transform.localPosition = Vector3.zero;
                }
                else
                {
                    transform.SetParent(target.transform.parent);
                    transform.localPosition = Vector3.zero;
                    target.transform.SetParent(myParent);
                    target.transform.localPosition = Vector3.zero;
                }
            }
        }
        else if (target.tag == "DelArea")
        {
            // Deleting plays "CloudAnim" on the area's first child, hides the icon and destroys
            // only this component; the GameObject stays under the delete area.
            target.transform.GetChild(0).GetComponent<Animator>().Play("CloudAnim");
            transform.SetParent(target.transform);
            transform.localPosition = Vector3.zero;
            transform.gameObject.SetActive(false);
            Destroy(this);
            coinValue = AppData.Instance.coinRatesDic[id];
            // Payout is 3.1^(id-2)*1600*r^coinValue*0.02 with r 1.175 above id 1, else 1.07,
            // truncated to long; id 3 with rate 1 gives 3.1*1600*1.175*0.02 = 116.56, so 116.
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).DelAreaPlane((long)(Mathf.Pow(3.1f, id - 2) * 1600 * Mathf.Pow((id > 1 ? 1.175f : 1.07f), coinValue) * 0.02f));
        }
        else if (target.tag == "AirportMain")
        {
            transform.SetParent(myParent);
            transform.localPosition = Vector3.zero;
            // Dropping on the main airport leaves the plane in its slot but makes it the current
            // plane and rotates the view to it.
            AppData.Instance.curPlane = id;
            MonoSingleton<AirportMainView>.Instance.airPortRotate.SelectPlane(AppData.Instance.curPlane);
        }
        else
        {
            transform.SetParent(myParent);
            transform.localPosition = Vector3.zero;
        }
        // Shared tail for every branch that did not return: save, restore raycasts, refresh the
        // main layer.
        AirportManager.Instance.SaveAirInfo();
        cg.blocksRaycasts = true;
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        var target = eventData.pointerEnter;
        // Resets the hover tint when the pointer leaves a plane icon inside a slot.
        if (target.transform.parent.tag == "Box")
        {
            target.transform.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        var target = eventData.pointerEnter;
        // Only a gift box (id -1) reacts to a click; a new "Plane" prefab is spawned in the same
        // slot at scale zero until it is revealed.
        if (target.GetComponent<BaseImage>() && target.GetComponent<BaseImage>().id == -1)
        {
            GameObject go = Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("Plane"), target.transform.parent);
            go.transform.localScale = Vector3.zero;
            DragOnPic dragOnPic = go.GetComponent<DragOnPic>();
            if (target.GetComponent<DragOnPic>().giftId != -1)
            {
                dragOnPic.id = target.GetComponent<DragOnPic>().giftId;
            }
            // Random.Range with ints excludes the upper bound, so upgrade is 1 or 2; isAdvanced is
            // true about 10% of the time.
            int upgrade = Random.Range(1, 3);
            bool isAdvanced = Random.Range(0, 1f) < 0.1f;
            // Reveals the new plane, adding upgrade to its id only on success, then destroys the
            // gift box and saves.
            System.Action<bool> callback = delegate (bool isSuccess)
            {
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundOpenBox, false, null, 6);
                target.transform.parent.parent.transform.GetComponent<Box>()._particle.Play();
                if (isSuccess)
                {
                    dragOnPic.id = dragOnPic.id + upgrade;
                }
                Debug.Log(" dragOnPic.id:" + dragOnPic.id);
                dragOnPic.Refresh();
                dragOnPic.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>($"0{dragOnPic.id}");
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                target.gameObject.SetActive(false);
                Destroy(target.gameObject);
                AirportManager.Instance.SaveAirInfo();
            };
            // The advanced dialog is only offered once the max plane level is above 3; the box
            // coroutine is stopped and the dialog receives the id, upgrade and the callback to
            // run.
            if (isAdvanced && AppData.Instance.curMaxPlaneLevel > 3)
            {
                target.transform.parent.parent.transform.GetComponent<Box>().StopGiftBoxCoroutine();
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgAdvanced, new Dictionary<string, object>() { 
                    {"id", dragOnPic.id },
                    { "upgrade", upgrade },
                    { "callback", callback },
                });
            }
            else
            {
                // Without the dialog the callback runs at once with false, so the plane keeps its
                // base id.
                callback(false);
                go.transform.localScale = Vector3.one;
            }
        }
    }
    #endregion
    /// <summary>
    /// Mirrors the current id into the label when one is assigned.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        if (_id != null)
        {
            _id.text = id.ToString();
        }
    }
    /// <summary>
    /// Levels the player up by paying 2.2^(level-1)*6 experience, e.g. level 3 costs 4.84*6 =
    /// 29.04, stored as 29.
    /// </summary>
    void ShowUpLv()
    {
        AppData.Instance.curLevelExp -= (int)(Mathf.Pow(2.2f, AppData.Instance.playerLevel - 1) * 6);
        AppData.Instance.playerLevel += 1;
        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgUpgrade);
    }
}
