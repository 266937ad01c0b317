/*
 * Every frame, shows obj when tip's number is 2 or a multiple of 5; non-numeric text throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ellipsis2: MonoBehaviour
{
    [SerializeField] GameObject obj;
    [SerializeField] Text tip;
    void Update()
    {
       obj.SetActive(int.Parse(tip.text) == 2 || int.Parse(tip.text) % 5 == 0);
    }
}
