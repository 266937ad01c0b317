/*
 * Base dialog: OnShow stores the parameter in _param and activates the object; OnHide deactivates
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseDlg : MonoBehaviour
{
    public Enums.DlgId id;

    protected object _param;

    public virtual void OnShow(object obj)
    {
        _param = obj;
        this.gameObject.SetActive(true);
    }

    public virtual void OnHide()
    {
        this.gameObject.SetActive(false);
    }
}
