/*
 * Shows the current plane model on a turntable and spins it about the vertical axis at 15 degrees
 * per second.
 */
using System.Collections.Generic;
using UnityEngine;
public class AirPortRotate : MonoBehaviour
{
    [SerializeField] private List<GameObject> planes;
    
    void Start()
    {
        SelectPlane(AppData.Instance.curPlane);
    }

    public void SelectPlane(int id)
    {
        for (int i = 0; i < planes.Count; i++)
        {
            // Ids are 1-based: id 3 shows planes[2], and an id of 0 or past the end of the list
            // hides every model.
            if (i == id - 1)
            {
                planes[i].SetActive(true);
                
            }
            else
            {
                planes[i].SetActive(false);
            }
        }
        if (MonoSingleton<PlayerManager>.Instance)
        {
            // PlayerManager, when present, is told AppData.curPlane rather than the id argument.
            MonoSingleton<PlayerManager>.Instance.SelectPlane(AppData.Instance.curPlane);
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(-Vector3.up * Time.deltaTime * 15);
    }
}
