/*
 * Base for images keyed by an id: UpdateId increments the id, then calls the overridable Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseImage : MonoBehaviour
{
    public int id;



    public virtual void UpdateId()
    {
        id++;
        Refresh();
    }


    public virtual void Refresh()
    {
    }
}
