/*
 * Spins its object about the local Z axis at 300 degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 光圈
/// </summary>
public class Aperture : MonoBehaviour
{
    private void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * 300.0f);
    }
}
