/*
 * Steers a pooled homing missile. For its first 0.5 s it turns toward world up, and after that
 * toward the enemy with the highest hp, re-chosen every 0.1 s. Speed grows from zero by 0.7 per
 * second up to 3, and the turn rate scales with speed. On contact with an enemy it plays a sound,
 * returns to the pool and spawns effect id 10 scaled by BulletSize; it does not change enemy hp
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackedBullet : BaseBullet {
	//最大旋转速度
	private float MaximumRotationSpeed = 120f;
	//加速度
	private float AcceleratedVelocity = 0.7f;
	//最大速度
	private float MaximumVelocity = 3f;
	//加速时间
	private float AccelerationPeriod = 0.5f;

	private float CurrentVelocity = 0;

	[HideInInspector]
	public Transform Target;
	Vector3 offset = Vector3.zero;


	#region 设置范围
	[Header("是否设置范围")]
	public bool isSetSize = false;

	[Header("范围")]
	public float size = 1;
    #endregion

    // Use this for initialization
    void Start() {

    }

	float lifeTime;
	private double maxHp = -1;

	float deltaTime;
	private float angle;
	private float needTime;

	private float elapseT;
    private BaseEnemy[] enemies;
    private BaseEnemy baseEnemy;
    private Transform targetTrans;
    // Update is called once per frame
    public override void Update() {

        deltaTime = Time.deltaTime;
		lifeTime += deltaTime;
        elapseT += Time.deltaTime;
        //敌人关卡已经结束
        if (Singleton<DynamicData>.Instance.isEnd) {
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }

        if (elapseT > 0.1f) {
            elapseT = 0;
            targetTrans = GetTarget();
            Target = targetTrans;
        }

        if (Target == null) {
			offset = Vector3.zero;
			// Without a target the missile keeps flying until the 0.5 s launch phase is over, and
			// is then pooled.
			if (lifeTime > AccelerationPeriod) {
				//销毁子弹
				MonoSingleton<PoolManager>.Instance.SetUnit(this);
			}
		} else {
			offset = (lifeTime < AccelerationPeriod && Target != null) ? Vector3.up : (Target.position - transform.position).normalized;
		}

		angle = Vector3.Angle(transform.forward, offset);
		// Turn time is the angle over 120 degrees per second scaled by speed over 3. At speed 1.5
		// the rate is 60 degrees per second, so a 30 degree error needs 0.5 s and a 0.02 s frame
		// covers 0.04 of it. At speed 0 the divisor is 0, needTime is infinite and the missile
		// does not turn.
		needTime = angle / (MaximumRotationSpeed * (CurrentVelocity / MaximumVelocity));
		if (needTime < 0.001f) {
			transform.forward = offset;
		} else {
			transform.forward = Vector3.Slerp(transform.forward, offset, (deltaTime / needTime)).normalized;
		}


		if (CurrentVelocity < MaximumVelocity) {
			// Speed reaches the cap of 3 after roughly 4.3 s and may overshoot it by one frame's
			// increment.
			CurrentVelocity += deltaTime * AcceleratedVelocity;
		}

		
		transform.position += transform.forward * CurrentVelocity * deltaTime;
	}

    
    /// <summary>
    /// Ties go to the earliest enemy in the array, and enemies with hp of 0 or less are never
    /// chosen, because the search starts from 0.
    /// </summary>
    private Transform GetTarget() {
        maxHp = 0;
        baseEnemy = null;
        enemies = MonoSingleton<EnemyManager>.Instance.GetDisEnemy();
        Debug.Log(enemies.Length);
        if (enemies.Length > 0) {
            for (int i = 0; i < enemies.Length; i++) {
                if (enemies[i].hp > maxHp) {
                    maxHp = enemies[i].hp;
                    baseEnemy = enemies[i];
                }
            }
        }

        if(baseEnemy == null) {
            Debug.LogError("敌人为空，目标丢失");
            return null;
        }

        return baseEnemy.transform;

    }

    public override void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Enemy")) {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundWingmanBullet4);
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
            effectBullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item=> {
                return ((BaseEffect)item).id == 10;
            }).gameObject;

            effectBullet.transform.position = transform.position;
            foreach (Transform trans in effectBullet.transform) {
                trans.transform.localScale = trans.transform.localScale * BulletSize();
            }
           
        }
    }

    public float BulletSize() {
        Dictionary<Constants.WingmanAttribute, Constants.AttributeInfo> attribute = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
        size = (float)attribute[Constants.WingmanAttribute.AttributeStrength].value;
        if (AppData.Instance.isFree) {
            if (AppData.Instance.curFreeWingman == AppData.Instance.selectWingman) {
                size = WingmanConfig.GetWingmanSize(AppData.Instance.selectWingman, 33);
            }
        }
        if (Singleton<DynamicData>.Instance.isSuperweapon) {
            size = WingmanConfig.GetWingmanSize(AppData.Instance.selectWingman, 33);
        }

        return size;
    }

    public override void OnRestore() {
		CurrentVelocity = 0;
		lifeTime = 0;
		base.OnRestore();
	}
}
