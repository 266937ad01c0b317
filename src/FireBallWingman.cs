/*
 * Fires pooled bullets with id 2 from two muzzle points, each on its own timer, while a level is
 * running and a wingman is selected. The interval comes from WingmanConfig.GetWingmanRate for
 * wingman 2 and is recomputed every frame. It uses level 33 during the selected wingman's free
 * trial and the stored rate level otherwise. Each muzzle fires once per twice that interval.
 */
using UnityEngine;
public class FireBallWingman : BaseWingman {
	private float elapse;
	private float timer;
	
	[SerializeField] private Transform bulletPoint1;
	[SerializeField] private Transform bulletPoint2;
	private GameObject bullet1;
	private GameObject bullet2;
	void Start () {
        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                fireInterval = WingmanConfig.GetWingmanRate(2, 33);
            } else {
                fireInterval = WingmanConfig.GetWingmanRate(2, AppData.Instance.wingmanDic[2][Constants.WingmanAttribute.AttributeRate]);
                
            }
        } else {
            fireInterval = WingmanConfig.GetWingmanRate(2, AppData.Instance.wingmanDic[2][Constants.WingmanAttribute.AttributeRate]);
        }
        
        // Starting elapse a full interval ahead of timer staggers the two muzzles by one interval.
        elapse = fireInterval;
	}

	// Update is called once per frame
	void Update () {
		Attack();
	}

    float fireInterval = 2;
    public override void Move() {
		base.Move();
	}

	public override void Attack() {
		base.Attack();
       

        // Outside a running level, or with no wingman selected, the timers are reset to the same
        // stagger. With an interval of 0.5 s, the first muzzle fires 0.5 s after play starts and
        // the second at 1.0 s, then each every 1.0 s.
        if (!Singleton<DynamicData>.Instance.isStart || Singleton<DynamicData>.Instance.isEnd || AppData.Instance.selectWingman == -1) {
            elapse = fireInterval;
            timer = 0;
            return;
        }

        
        elapse += Time.deltaTime;
        timer += Time.deltaTime;
        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                fireInterval = WingmanConfig.GetWingmanRate(2, 33);
            } else {
                fireInterval = WingmanConfig.GetWingmanRate(2, AppData.Instance.wingmanDic[2][Constants.WingmanAttribute.AttributeRate]);
            }
        } else {
            fireInterval = WingmanConfig.GetWingmanRate(2, AppData.Instance.wingmanDic[2][Constants.WingmanAttribute.AttributeRate]);
        }

        if (elapse > fireInterval * 2) {
            elapse = 0;
            bullet1 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, item => {
                return ((BaseBullet)item).id == 2;
            }).gameObject;

            
            bullet1.transform.position = bulletPoint1.position;
            bullet1.transform.rotation = bulletPoint1.rotation;

        }

        if (timer > fireInterval * 2) {
            timer = 0;
            bullet2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, item => {
                return ((BaseBullet)item).id == 2;
            }).gameObject;
            
            bullet2.transform.position = bulletPoint2.position;
            bullet2.transform.rotation = bulletPoint2.rotation;
        }


    }
}
