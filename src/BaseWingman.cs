using UnityEngine;

public class BaseWingman : MonoBehaviour
{
    public float attack;
    public float rate;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void Move()
    {

    }

    public virtual void Attack()
    {

    }
}
