/*
 * Runs a wingman that fires the pooled bullet with id 1 from two muzzles, each on its own
 * eight-second cycle. Until the game starts, or while no wingman is chosen (selectWingman is -1),
 * it holds all four animators in idle states on unscaled time and stops counting. Otherwise the
 * left timer starts at 9 and fires on the first counted frame. The right timer starts at 4, so the
 * two sides alternate about four seconds apart.
 */
using UnityEngine;

public class CollisionWingman : BaseWingman
{
    [SerializeField]
    private Transform bulletPoint1;
    [SerializeField]
    private Transform bulletPoint2;

    [SerializeField]
    private Animator bulletL;
    [SerializeField]
    private Animator LightL;
    [SerializeField]
    private Animator bulletR;
    [SerializeField]
    private Animator LightR;

    private GameObject bullet1;
    private GameObject bullet2;
    /// <summary>
    /// Starting above 8 makes the left muzzle fire on the first counted frame.
    /// </summary>
    private float elapse = 9f;
    private float timer = 4f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Attack();
    }

    public override void Move()
    {
        base.Move();
    }

    public override void Attack()
    {
        base.Attack();
        if (!Singleton<DynamicData>.Instance.isStart || AppData.Instance.selectWingman == -1)
        {
            // Play is called only when the state differs, so the idle clip is not restarted every
            // frame; unscaled time keeps it moving while timeScale is lowered.
            if (!bulletL.GetCurrentAnimatorStateInfo(0).IsName("CollisionWingmanIdle2"))
            {
                bulletL.updateMode = AnimatorUpdateMode.UnscaledTime;
                bulletL.Play("CollisionWingmanIdle2");
            }

            if (!LightL.GetCurrentAnimatorStateInfo(0).IsName("DengL2"))
            {
                LightL.updateMode = AnimatorUpdateMode.UnscaledTime;
                LightL.Play("DengL2");
            }

            if (!bulletR.GetCurrentAnimatorStateInfo(0).IsName("CollisionWingmanIdleR2"))
            {
                bulletR.updateMode = AnimatorUpdateMode.UnscaledTime;
                bulletR.Play("CollisionWingmanIdleR2");
            }

            if (!LightR.GetCurrentAnimatorStateInfo(0).IsName("DengR2"))
            {
                LightR.updateMode = AnimatorUpdateMode.UnscaledTime;
                LightR.Play("DengR2");
            }

            return;
        }
        // Both counters use scaled time, so the cycle stretches when the game slows.
        elapse += Time.deltaTime;
        timer += Time.deltaTime;
        if (elapse > 8f)
        {
            elapse = 0;
            bullet1 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, (item) => ((BaseBullet)item).id == 1).gameObject;
            bullet1.transform.position = bulletPoint1.position;
            // A yaw of -6 degrees angles the left shot outward; the right one uses +6.
            bullet1.transform.rotation = Quaternion.Euler(0, -6, 0);

            // Back to normal update mode so the firing clips follow game time.
            bulletL.updateMode = AnimatorUpdateMode.Normal;
            LightL.updateMode = AnimatorUpdateMode.Normal;

            bulletL.Play("CollisionWingmanIdle");
            LightL.Play("DengL1");
        }

        if (timer > 8f)
        {
            timer = 0;
            bullet2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, (item) => ((BaseBullet)item).id == 1).gameObject;
            bullet2.transform.position = bulletPoint2.position;
            bullet2.transform.rotation = Quaternion.Euler(0, 6, 0);

            bulletR.updateMode = AnimatorUpdateMode.Normal;
            LightR.updateMode = AnimatorUpdateMode.Normal;

            bulletR.Play("CollisionWingmanIdleR1");
            LightR.Play("DengR1");
        }

    }
}
