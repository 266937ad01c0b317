/*
 * Spins the object about its local up axis at 100 degrees per second.
 */
using UnityEngine;

/// <summary>
/// 关卡光环特效
/// </summary>
public class Halo : MonoBehaviour
{
    private void Update()
    {
        this.transform.Rotate(Vector3.up * Time.deltaTime * 100);
    }
}
