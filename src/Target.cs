/*
 * Counts objects tagged Enemy entering its trigger. The count resets to zero whenever the
 * component is enabled or disabled.
 */
using Enums;
using UnityEngine;
public class Target : MonoBehaviour
{
    public int num;


    void OnTriggerEnter(Collider other)
    {
        //炸中目标对象
        if (other.CompareTag("Enemy"))
        {
            num++;
        }
    }

    private void OnDisable()
    {

        num = 0;
    }
    private void OnEnable()
    {

        num = 0;
    }

}
