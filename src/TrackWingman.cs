/*
 * Launches homing bullets with id 4 from two points on staggered timers while a level runs and a
 * wingman is selected. After each launch the matching tracked object is hidden and shown again 1.5
 * s later through Invoke. The interval for wingman 4 is recomputed each frame, using level 33
 * during the selected wingman's free trial. Each point fires once per twice that interval.
 */
using UnityEngine;

public class TrackWingman : BaseWingman {
	private float elapse;
	private float timer;

	[SerializeField] private Transform bulletPoint1;
	[SerializeField] private Transform bulletPoint2;

	private GameObject bullet1;
	private GameObject bullet2;

	[SerializeField]
	private GameObject tracked1;
	[SerializeField]
	private GameObject tracked2;

	private float fireInterval = 1;
	// Use this for initialization
	void Start () {
        if (AppData.Instance.isFree) {
            // Here any active free trial picks level 33, whichever wingman is on trial.
            fireInterval = WingmanConfig.GetWingmanRate(4, 33);
        } else {
            fireInterval = WingmanConfig.GetWingmanRate(4, AppData.Instance.wingmanDic[4][Constants.WingmanAttribute.AttributeRate]);
        }

        timer = fireInterval;
        // With an interval of 1 s, the first point fires on the first active frame and the second
        // 1 s later, then each every 2 s.
        elapse = fireInterval * 2;
    }
	
	// Update is called once per frame
	void Update () {
		Attack();
	}

	public override void Move() {
		base.Move();
	}

	public override void Attack() {
		base.Attack();

        if (!Singleton<DynamicData>.Instance.isStart || Singleton<DynamicData>.Instance.isEnd || AppData.Instance.selectWingman == -1) {
            return;
        }

        elapse += Time.deltaTime;
		timer += Time.deltaTime;
        if (AppData.Instance.isFree && AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
            fireInterval = WingmanConfig.GetWingmanRate(4, 33);
        } else {
            fireInterval = WingmanConfig.GetWingmanRate(4, AppData.Instance.wingmanDic[4][Constants.WingmanAttribute.AttributeRate]);
        }

        if (elapse > fireInterval * 2) {
			
			elapse = 0;

            bullet1 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, item=> {
                return ((BaseBullet)item).id == 4;
            }).gameObject;
			bullet1.transform.position = bulletPoint1.position;
			bullet1.transform.rotation = bulletPoint1.rotation;

			tracked1.SetActive(false);
			Invoke("ShowBullet1", 1.5f);

        }
		
		if (timer > fireInterval * 2) {
			timer = 0;
            bullet2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, item=> {
                return ((BaseBullet)item).id == 4;
            }).gameObject;
         
            bullet2.transform.position = bulletPoint2.position;
			bullet2.transform.rotation = bulletPoint2.rotation;

			tracked2.SetActive(false);
			Invoke("ShowBullet2", 1.5f);
		}


	}

	public void ShowBullet1 () {
		tracked1.SetActive(true);
	}
	public void ShowBullet2() {
		tracked2.SetActive(true);
	}
}
