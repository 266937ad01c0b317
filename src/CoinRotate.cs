/*
 * Spins its object about its local up axis at 500 degrees per unscaled second.
 */
using UnityEngine;


public class CoinRotate : MonoBehaviour
{
    private void Update()
    {
        transform.Rotate(Vector3.up * Time.unscaledDeltaTime * 500);
    }
}
