using Enums;
using UnityEngine;
public class BaseEnv : MonoBehaviour
{
    private float temp;
    private float speed = 5;
    private Vector3 pos = new Vector3(1.7f, -10, 57);
    private Vector3 dir = new Vector3(1.7f, -10, -455.5f);
   

   
    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
       

        transform.Translate(-Vector3.forward * speed * Time.deltaTime);
        temp = Vector3.Distance(transform.position, dir);

        if (temp < 1)
        {
            transform.position =pos;
        }

    }


}
