using Enums;
using UnityEngine;
public class BaseEnv : MonoBehaviour
{
    private float distance;
    private float speed = 5;
    private Vector3 startPos = new Vector3(1.7f, -10, 57);
    private Vector3 endPos = new Vector3(1.7f, -10, -455.5f);
   

   
    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
       

        transform.Translate(-Vector3.forward * speed * Time.deltaTime);
        distance = Vector3.Distance(transform.position, endPos);

        if (distance < 1)
        {
            transform.position =startPos;
        }

    }


}
