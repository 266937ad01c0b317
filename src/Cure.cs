/*
 * Heals enemies that stay inside this trigger by one hit point per physics step, up to each
 * enemy's enemyData.hp, and logs touches by bullets and the player.
 */
using UnityEngine;

public class Cure : MonoBehaviour {
    
    /// <summary>
    /// 碰撞时间
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerStay(Collider other)
    {

        if (other.transform.CompareTag("Enemy"))
        {
			// The raise goes through the BaseEnemy hp setter's increase branch, so no death check
			// runs.
			if (other.transform.GetComponent<BaseEnemy>().hp < other.transform.GetComponent<BaseEnemy>().enemyData.hp) 
			{
				other.transform.GetComponent<BaseEnemy>().hp += 1;
			
			}
			Debug.Log ("cure...");
			
        }
        else if (other.transform.CompareTag("Player"))
        {
            Debug.Log("Cure:碰到了玩家");
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("Bullet"))
        {
            Debug.Log("Cure:碰到了子弹");
        }
        else if (other.transform.CompareTag("Player"))
        {
            Debug.Log("Cure:碰到了玩家");
        }
    }
}
