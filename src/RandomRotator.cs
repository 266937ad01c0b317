using UnityEngine;

public class RandomRotator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        transform.Rotate(Vector3.left * Time.deltaTime * 100);
    }

}
