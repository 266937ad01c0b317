/*
 * Drives the wingman that flies beside the player. While firing is on and a wingman is selected,
 * FixedUpdate eases it toward a point 0.4 units behind the player. Once the call flag is set,
 * Update spawns pooled bullets from its fire point on a timer. The recall, restart, advance and
 * show methods tween or snap it to fixed positions, and the event manager calls the recall
 * handler, which is registered in Start and removed in OnDestroy. TakeCoinUp restarts a short
 * coroutine that flashes the coin effect.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;


public class CallPlayer : MonoSingleton<CallPlayer>
{
    [SerializeField]
    private GameObject bulletEffect;
    [SerializeField]
    private GameObject firePoint;
    [SerializeField]
    private GameObject coinUpEffect;
    private Coroutine takeCoinUp;
    private GameObject bullet;
    private Vector3 offset;
    /// <summary>
    /// Starts above the firing interval, so the first firing frame shoots at once instead of
    /// waiting 0.11 seconds.
    /// </summary>
    private float elapse = 1.0f;

    /// <summary>
    /// Multiplies the 0.11-second firing interval: values below 1 fire faster and values above 1
    /// fire slower.
    /// </summary>
    private float speedBulletBuff = 1f;

    public void Start()
    {
        if (MonoSingleton<EventManager>.Instance)
        {
            MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventCallPlayer, OffCall);
        }
    }

    private void OnDestroy()
    {
        if (MonoSingleton<EventManager>.Instance)
        {
            MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventCallPlayer, OffCall);
        }
    }

    void FixedUpdate()
    {
        if (!Singleton<DynamicData>.Instance.isFire)
        {
            // The bullet effect is hidden whenever firing stops, even when no wingman is selected.
            bulletEffect.SetActive(false);
            return;
        }

        if (AppData.Instance.selectWingman == -1)
        {
            return;
        }

        offset = MonoSingleton<Player>.Instance._player.transform.forward * -0.4f;
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 step the wingman
        // covers 20% of the remaining gap each step.
        transform.position = Vector3.Lerp(transform.position, MonoSingleton<Player>.Instance._player.transform.position + offset, Time.deltaTime * 10f);

    }

    void Update()
    {
        if (Singleton<DynamicData>.Instance.isCallPlayer)
        {
            PlayerAttack();
        }
    }

    public void PlayerAttack()
    {
        if (!Singleton<DynamicData>.Instance.isFire)
        {
            return;
        }


        if (!Singleton<DynamicData>.Instance.isStart)
        {
            return;
        }
        if (AppData.Instance.selectWingman == -1)
        {
            return;
        }
        bulletEffect.SetActive(true);
        elapse += Time.deltaTime;
        // Shooting waits until the accumulated time passes the interval, and elapse is then reset
        // to 0.
        if (elapse > 0.11f * speedBulletBuff)
        {
            // Fires one bullet per row, counting the permanent bulletRow plus the temporary
            // tempBulletRow.
            for (int i = 0; i < AppData.Instance.bulletRow + Singleton<DynamicData>.Instance.tempBulletRow; i++)
            {
                elapse = 0;
                // Takes from the bullet pool only a unit whose BaseBullet id is 0.
                bullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, (UnitPool item) => { return ((BaseBullet)item).id == 0; }).gameObject;
                bullet.transform.position = firePoint.transform.position;
                bullet.GetComponent<NormalBullet>().ChangeBulletColor(0);
                // Centers the rows around zero. With 3 rows, i = 0, 1, 2 gives (0 - 1.5 + 0.5) *
                // 0.05 = -0.05, then 0, then 0.05. With 2 rows it gives -0.025 and 0.025.
                bullet.GetComponent<BaseBullet>().offsetX = (i - 0.5f * (AppData.Instance.bulletRow + Singleton<DynamicData>.Instance.tempBulletRow) + 0.5f) * 0.05F;
                bullet.transform.rotation = firePoint.transform.rotation;
            }
        }
    }

    //召回
    public void OffCall()
    {
        if (AppData.Instance.selectWingman == -1)
        {
            return;
        }
        // Tweens back to the recall position over one second, while ReStart snaps to the same
        // point instantly.
        transform.DOMove(new Vector3(-0.4f, 0, -2.5f), 1f);
    }


    //召回
    public void ReStart()
    {
        transform.position = new Vector3(-0.4f, 0, -2.5f);
    }

    //向前伸展
    public void GoAhead()
    {
        if (AppData.Instance.selectWingman == -1)
        {
            return;
        }
        // Moves forward to z = 0 over 0.8 seconds, while ShowWingman stops at z = -0.68.
        transform.DOMove(new Vector3(-0.4f, 0, 0f), 0.8f);
    }

    public void ShowWingman()
    {
        if (AppData.Instance.selectWingman == -1)
        {
            return;
        }
        transform.DOMove(new Vector3(-0.4f, 0, -0.68F), 0.8f);
    }

    public void TakeCoinUp()
    {
        // Stopping the running flash first lets repeated pickups restart it, so an older run
        // cannot hide the effect early.
        if (takeCoinUp != null)
        {
            StopCoroutine(takeCoinUp);
            takeCoinUp = null;
        }
        takeCoinUp = StartCoroutine(ITakeCoinUp());
    }

    IEnumerator ITakeCoinUp()
    {
        // Waiting one frame, hiding the effect, then waiting another frame before showing it
        // reactivates an effect that is already visible.
        yield return null;
        coinUpEffect.SetActive(false);
        yield return null;
        coinUpEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        coinUpEffect.SetActive(false);
    }
}
