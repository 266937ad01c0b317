/*
 * Shows one entry in a plane selection list. OnShow stores the plane info, marks the entry
 * selected if it is the current plane, and fills its image, level label and lock state. Clicking
 * plays a button sound. For an unlocked plane the click then makes it current, updates the airport
 * view's selection and refreshes the parent UpgradePlane.
 */
using UnityEngine.UI;
using UnityEngine;

public class PlaneChangeItem : MonoBehaviour
{
    [SerializeField]
    private Image planeImg;
    [SerializeField]
    private Text planeLv;
    [SerializeField]
    private Image select;
    [SerializeField]
    private Image lockImg;
    private Constants.AirPlaneInfo _info;
    private bool isLock;

    public void OnShow(Constants.AirPlaneInfo info)
    {
        _info = info;
        select.gameObject.SetActive(info.id == AppData.Instance.curPlane);
        OnRefresh();
    }

    public void OnRefresh()
    {
        // Sprites are looked up by "0" followed by the id, so id 3 loads "03".
        planeImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", _info.id));
        lockImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", _info.id));
        planeLv.text = "LV" + _info.id;

        // A plane is locked unless its id is in the owned planeIds list.
        isLock = !AppData.Instance.planeIds.Contains(_info.id);
        lockImg.gameObject.SetActive(isLock);
    }

    public void OnBtnListener()
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);

        // The sound plays even for a locked entry, but nothing else changes.
        if (isLock)
        {
            return;
        }

        OnSelect(_info.id);
        AppData.Instance.curPlane = _info.id;
        MonoSingleton<AirportMainView>.Instance.airPortRotate.SelectPlane(AppData.Instance.curPlane);
        GetComponentInParent<UpgradePlane>().OnRefresh();
    }


    /// <summary>
    /// The id arrives as object and is cast to int, so any other boxed type throws
    /// InvalidCastException.
    /// </summary>
    public void OnSelect(object id)
    {
        select.gameObject.SetActive((int)id == _info.id);
    }
}
