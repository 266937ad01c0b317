/*
 * Shows one plane in the carousel, blacked out and locked if the plane is above curMaxPlaneLevel,
 * and scales it by its distance from the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchPlaneItem : MonoBehaviour
{

    [SerializeField] private Image planeImg;
    [SerializeField] private GameObject lockImg;
    private int selfIndex;
    private float scrollRange;
    public void OnShow(Constants.AirPlaneInfo info, int index)
    {
        // With 5 planes this is 180*7 + 78*6 - 720 = 1008.
        scrollRange = 180 * (MonoSingleton<ConfigManager>.Instance.planeConfig.infos.Count + 2) + 78 * (MonoSingleton<ConfigManager>.Instance.planeConfig.infos.Count + 1)-720;
        planeImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", info.imgPlane));
        lockImg.SetActive(false);
        if (AppData.Instance.curMaxPlaneLevel < info.id)
        {
            planeImg.color = new Color(0, 0, 0, 1);
            lockImg.SetActive(true);
        }
        else
        {
            planeImg.color = Color.white;
            lockImg.SetActive(false);
        }
        selfIndex = index;
    }

    public void OnRefresh()
    {
    }

    /// <summary>
    /// The scale is 1.8 when the item is centred and falls to 1 at 258 units or more away.
    /// </summary>
    public void UpdateRate(float rate)
    {
        //check offset
        transform.localScale = Vector3.one * Mathf.Lerp(1.8f, 1f, Mathf.Abs(GetOffset()-rate)*scrollRange/258);
    }

    /// <summary>
    /// Returns the normalized scroll position at which this item is centred.
    /// </summary>
    public float GetOffset()
    {
        return selfIndex * 258f/scrollRange;
    }
}
