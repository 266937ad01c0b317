/*
 * Every half second, shows the dot only while AppData has at least one free ticket.
 */
using UnityEngine;

public class TurntableDot : MonoBehaviour
{
    [SerializeField] private GameObject dot;
    private float timer;
    void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (timer > 0.5f)
        {
            timer = 0;
            dot.SetActive(AppData.Instance.gratisCount > 0);
        }
    }
}
