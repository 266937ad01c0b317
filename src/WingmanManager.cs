/*
 * Shows the model of the selected wingman. Ids are 1-based, so selectWingman 3 activates
 * wingmans[2] and deactivates the rest. With no selection (-1) nothing changes, and an id outside
 * the list hides every model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 僚机展示
/// </summary>
public class WingmanManager : MonoSingleton<WingmanManager> {
	[SerializeField]
	private Transform plane;
    [SerializeField]private List<GameObject> wingmans;

    // Use this for initialization
    void Start () {

	}

	public void OnSelectWingman() {
        if (AppData.Instance.selectWingman == -1) {
            return;
        }
        for (int i = 0; i < wingmans.Count; i++) {
            if (i == AppData.Instance.selectWingman - 1) {
                wingmans[i].SetActive(true);
            } else {
                wingmans[i].SetActive(false);
            }
        }
    }
}
