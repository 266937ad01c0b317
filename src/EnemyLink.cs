using UnityEngine;

public class EnemyLink : MonoBehaviour {
    /// <summary>
    /// Marks whether endpoints have been set. Update does nothing until a LinkObjs overload sets
    /// it.
    /// </summary>
    private bool isLink = false;

    [SerializeField]
    private MonoBehaviour startObj;
    [SerializeField]
    private MonoBehaviour endObj;

    /// <summary>
    /// Distance beyond which the link breaks; each LinkObjs overload defaults it to 3.
    /// </summary>
    private float breakDis;

    /// <summary>
    /// Link two objs.
    /// </summary>
    public void LinkObjs(BaseEnemy startEnemy, BaseEnemy endEnemy, float dis = 3) {
        // Flags both ends as linked, so each overload must be paired with the clearing done in
        // Update.
        isLink = true;
        // The link stays invisible until the first Update stretches it to the real distance.
        transform.localScale = Vector3.zero;
        startEnemy.isLink = true;
        endEnemy.isLink = true;
        this.startObj = startEnemy;
        this.endObj = endEnemy;
        this.breakDis = dis;
    }

    /// <summary>
    /// Link two objs.
    /// </summary>
    public void LinkObjs(BaseEnemy startEnemy, Player endPlayer, float dis = 3) {
        isLink = true;
        transform.localScale = Vector3.zero;
        startEnemy.isLink = true;
        endPlayer.isLink = true;
        this.startObj = startEnemy;
        this.endObj = endPlayer;
        this.breakDis = dis;
    }

    /// <summary>
    /// Link two objs.
    /// </summary>
    public void LinkObjs(Player startPlayer, BaseEnemy endEnemy, float dis = 3) {
        isLink = true;
        transform.localScale = Vector3.zero;
        startPlayer.isLink = true;
        endEnemy.isLink = true;
        this.startObj = startPlayer;
        this.endObj = endEnemy;
        this.breakDis = dis;
    }

    // Update is called once per frame
    void Update () {
		if (isLink) {
            // The link breaks when the ends are more than breakDis apart or the end object is
            // inactive. It then clears isLink on whichever BaseEnemy or Player component each end
            // has, and destroys itself.
            float dis = (endObj.transform.position - startObj.transform.position).magnitude;
            if (dis > breakDis || !endObj.gameObject.activeSelf) {
                BaseEnemy startEnemy = startObj.GetComponent<BaseEnemy>();
                Player startPlayer = startObj.GetComponent<Player>();
                if (startPlayer) {
                    startPlayer.isLink = false;
                }
                if (startEnemy) {
                    startEnemy.isLink = false;
                }
                BaseEnemy endEnemy = endObj.GetComponent<BaseEnemy>();
                Player endPlayer = endObj.GetComponent<Player>();
                if (endEnemy) {
                    endEnemy.isLink = false;
                }
                if (endPlayer) {
                    endPlayer.isLink = false;
                }
                Destroy(this.gameObject);
                return;
            }
            // Points the link's forward axis at the end object.
            transform.LookAt(endObj.transform, Vector3.zero);
            var startScale = startObj.transform.localScale;
            // Stretches z to the distance and fixes thickness at 0.08, each divided by the start
            // object's scale: a distance of 2 with start scale z 0.5 gives z 4.
            transform.localScale = new Vector3(0.08f / startScale.x, 0.08f / startScale.y, (dis / startScale.z));
        }
	}
}
