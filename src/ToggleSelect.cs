/*
 * Switches a tab between its selected and unselected look by keeping exactly one of two objects
 * active.
 */
using UnityEngine;

public class ToggleSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject selectObj;
    [SerializeField]
    private GameObject unSelectObj;

    public void SetSelect(bool isSelect)
    {
        this.selectObj.SetActive(isSelect);
        this.unSelectObj.SetActive(!isSelect);
    }
}
