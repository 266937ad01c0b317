/*
 * Spins the object about its forward axis, starting at 90 degrees per second and slowing by one
 * each second; disabling resets both.
 */
using UnityEngine;

public class TrackedBulletRotate : MonoBehaviour{
    private float timer = 90;
    void Update(){
        timer -= Time.deltaTime;
        transform.Rotate(Vector3.forward * Time.deltaTime * timer);
    }
 
    void OnDisable(){
        transform.rotation=Quaternion.identity;
        timer = 90;
    }
}
