/*
 * Keeps the player's plane models and makes one of them active; the active plane serves as the
 * body whose color Player flashes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoSingleton<PlayerManager>
{
    [SerializeField]
    private List<GameObject> planes;

    public void SelectPlane(int id)
    {
        for (int i = 0; i < planes.Count; i++)
        {
            // Ids start at 1: id 1 shows planes[0]. An id of 0, or one above the count, hides
            // every plane.
            if (i == id - 1)
            {
                planes[i].SetActive(true);
            }
            else
            {
                planes[i].SetActive(false);
            }
        }
    }
        
    public GameObject GetPlaneBody()
    {
      GameObject plane = null;
        // Returns the last active plane, or null when none is active.
        foreach (var item in planes)
        {
            if (item.activeSelf)
            {
                plane= item;
            }
        }
        return plane;
    }
}
