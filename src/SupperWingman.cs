/*
 * Runs the super weapon laser. It is active only while a level is running, the super weapon is on
 * and no wingman is selected, which is the opposite selection condition to the regular wingmen.
 * While active it fires pooled id 3 beams at wingman 3's level-33 rate.
 */
using UnityEngine;
public class SupperWingman : BaseWingman {
    private float elapse;
    private float fireInterval = 4;
    private GameObject bullet;
    //创建开火位置
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private GameObject jiguangL;
    [SerializeField]
    private GameObject jiguangR;
    [SerializeField]
    private Transform firePoint;

    // Update is called once per frame
    void Update() {
        Attack();
    }

    public override void Move() {
        base.Move();
    }

    public override void Attack() {
        base.Attack();

        if (!Singleton<DynamicData>.Instance.isStart || Singleton<DynamicData>.Instance.isEnd || Singleton<DynamicData>.Instance.isSuperweapon == false || AppData.Instance.selectWingman != -1) {
            particle.gameObject.SetActive(false);
            jiguangL.SetActive(false);
            jiguangR.SetActive(false);
            return;
        }

        particle.gameObject.SetActive(true);
        jiguangL.SetActive(true);
        jiguangR.SetActive(true);

        elapse += Time.deltaTime;

        // The rate is fixed at level 33 regardless of stored upgrades.
        fireInterval = WingmanConfig.GetWingmanRate(3, 33);

        if (elapse > fireInterval) {

            elapse = 0;

            particle.Clear();
            particle.Play();
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundLaser);
            bullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, item=> {
                return ((BaseBullet)item).id == 3;
            }).gameObject;
            
            // Parenting to the fire point makes the beam follow this ship after it spawns, rather
            // than staying where it was placed.
            bullet.transform.SetParent(firePoint.transform);
            bullet.transform.position = firePoint.transform.position;
        }
    }

}
