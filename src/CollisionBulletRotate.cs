using UnityEngine;

public class CollisionBulletRotate : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward *Time.unscaledDeltaTime* 600* -1);
    }
}
