/*
 * Controls the player ship as a singleton, reading the pointer in FixedUpdate. While the pointer
 * is held, the ship is dragged toward a raycast point on layer 9, keeping its grab offset, and
 * bullets are spawned from the pool. On release, the time scale winds down and the main layer's
 * animation pauses. A new press restores full speed. Timed power-ups run as coroutines that
 * restart when triggered again, each held in its own Coroutine field. They write DynamicData flags
 * and the buff multipliers that movement and firing read. Touching an enemy ends the run, leading
 * to a relive offer or to game over.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoSingleton<Player>
{
    [SerializeField]
    private GameObject player;

    [SerializeField]
    private GameObject firePoint;
    [SerializeField]
    private GameObject cap;
    [SerializeField]
    private Animator playerMove;
    [SerializeField] private GameObject bulletEffect;
    [SerializeField]
    private GameObject skillEffect;

    [SerializeField]
    private GameObject coinUpEffect;

    public GameObject _player { get { return player; } }

    [SerializeField]
    private GameObject planeBody;

    [SerializeField] private GameObject coinObj;
    /// <summary>
    /// The plane currently active in PlayerManager, so color changes follow whichever plane was
    /// selected.
    /// </summary>
    public GameObject _planeBody { get { return MonoSingleton<PlayerManager>.Instance.GetPlaneBody(); } }

    private Texture tex;
    private float speed = 4f;

    /// <summary>
    /// Cached body color that StopDanger, IDanger and ReStartPos restore after red flashes.
    /// </summary>
    private Color texColor = new Color(0.73f, 0.73f, 0.73f);
    private Ray ray;
    private RaycastHit hitInfo;
    private GameObject bullet;


    private Vector3 lastPos = Vector3.zero;
    private Vector3 dir = Vector3.zero;
    private Vector2 playerPoint = Vector2.zero;
    /// <summary>
    /// Starts at 1 so the first volley can fire as soon as firing begins, if the spawn interval is
    /// below 1.
    /// </summary>
    private float elapse = 1f;
    private float trackTimer = 0;
    private float tmpSpeed = 1;
    /// <summary>
    /// Move multipliers: speedBuff comes from SlowPlayer and skillSpeedBuff from Track; both scale
    /// the drag speed.
    /// </summary>
    private float speedBuff = 1f;
    private float skillSpeedBuff = 1f;
    /// <summary>
    /// Multiplies the spawn interval, so 0.5 doubles the fire rate.
    /// </summary>
    private float speedBulletBuff = 1f;
    private float tmpSpeedBuff = 1f; //速度buff缓存
    private float rota;
    private Coroutine takeSkill;
    private Coroutine takeCoinUp;
    private Coroutine slowPlayer;
    private Coroutine shootingUp;
    private Coroutine firingUp;
    private Coroutine goldCoin;
    private Coroutine dangerCor;
    private Coroutine callPlayer;
    public bool IsPointerOverUIObject(int fingerID)
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(fingerID);
    }
    void Start()
    {
        // Taken from the active plane at start so later flashes return to the plane's own color.
        texColor = _planeBody.GetComponent<Renderer>().material.color;
    }

    public virtual void FixedUpdate()
    {
        pos = transform.position;

        
        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so Track runs about once per
        // second while any enemy exists.
        trackTimer += Time.deltaTime;
        if (trackTimer > 1f && MonoSingleton<EnemyManager>.Instance.enemyCount>0)
        {
            trackTimer = 0;
            Track();
        }


        playerPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Speed rises with screen height: with speed 4, the bottom edge gives 4, mid-screen 7.6
        // and the top edge 11.2.
        tmpSpeed = (1.8f*playerPoint.y/Screen.height + 1) * speed;


        if (Input.GetMouseButton(0) && Singleton<DynamicData>.Instance.isStart)
        {
            // During the play guide a press does nothing here and isFire is left as it was.
            if (!Singleton<DynamicData>.Instance.isStart || Singleton<DynamicData>.Instance.isGuidePlayGame)
            {
                return;
            }

            Singleton<DynamicData>.Instance.isFire = true;

            PlayerMove();
            PlayerAttack();

            if (Singleton<DynamicData>.Instance.isFire && Singleton<DynamicData>.Instance.isStart)
            {
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).UnPauseAnim();
                Singleton<DynamicData>.Instance.isFirstPoint = true;
                // Any press with play started puts time back to normal speed and marks that a
                // first press happened, which the slow-down branch requires.
                Time.timeScale = 1f;
            }
        }
        else
        {
            if (Mathf.Abs(rotate) > 0.02f)
            {
                // Eases the bank value toward zero by 0.02 per step and stops once it is within
                // 0.02, so 0.05 goes to 0.03, then 0.01, and stays.
                rotate += 0.02f *(rotate>0?-1:1);
                playerMove.SetFloat("Move", rotate);
            }

            // Clearing the offset makes the next press capture a fresh grab offset in PlayerMove.
            offset = Vector3.zero;
            Singleton<DynamicData>.Instance.isFire = false;
            bulletEffect.SetActive(false);
            //不射击暂停get
            if (!Singleton<DynamicData>.Instance.isFire && Singleton<DynamicData>.Instance.isStart && Singleton<DynamicData>.Instance.isFirstPoint && !Singleton<DynamicData>.Instance.isEnd)
            {
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).PauseAnim();
                // Each released step lowers timeScale by 0.1, and a value under 0.2 is raised to
                // 0.2, so from 1 it falls 0.9, 0.8 and so on, then moves between about 0.1 and
                // 0.2.
                if (Time.timeScale < 0.2f)
                {
                    Time.timeScale = 0.2f;
                }
                else
                {
                    Time.timeScale -= 0.1f;
                }
            }
        }
    }

    float rotate = 0;
    protected virtual void PlayerMove()
    {
        Singleton<DynamicData>.Instance.isFire = true;
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only colliders on layer 9 within 100 units count; with no hit the ship stays put this
        // step.
        if (Physics.Raycast(ray, out hitInfo, 100, 1 << 9))
        {
            // The offset is captured only while it is near zero, so the ship keeps its distance
            // from the finger instead of jumping under it.
            if (Vector3.Distance(offset, Vector3.zero) < 0.1f)
            {
                offset = transform.position - hitInfo.point;
            }
            Vector2 screenPoint = Camera.main.WorldToScreenPoint(hitInfo.point+offset);
            // If the target point would be off any screen edge, the whole move is skipped for this
            // step.
            if (screenPoint.x < 0)
            {
                screenPoint.x = 0;
                return;
            }
            else if (screenPoint.x > Screen.width)
            {
                screenPoint.x = Screen.width;
                return;
            }
            else if (screenPoint.y < 0)
            {
                screenPoint.y = 0;
                return;

            }
            else if (screenPoint.y > Screen.height)
            {
                screenPoint.y = Screen.height;
                return;

            }

            // Flattened so the ship moves only in the horizontal plane.
            lastPos = (hitInfo.point - transform.position+offset);
            lastPos.y = 0;
            // Within 0.1 units the ship snaps to the target; farther away it moves along the
            // direction at the scaled speed and buffs.
            if (Vector3.SqrMagnitude(lastPos) < 0.01f)
            {
                transform.position = hitInfo.point + offset;
            }
            else
            {
                dir = Vector3.Normalize(lastPos);
                transform.Translate(dir * tmpSpeed * Time.deltaTime * speedBuff*skillSpeedBuff);
            }

            // The last 20 x deltas are averaged and scaled by 10 for the bank animation; twenty
            // entries of 0.05 give a Move value of 0.5.
            recentMoveX.Enqueue(lastPos.x);
            if (recentMoveX.Count > 20)
            {
                recentMoveX.Dequeue();
            }

            float moveSum = 0;
            foreach (var item in recentMoveX)
            {
                moveSum += item;
            }
                                             
            rotate = moveSum / recentMoveX.Count*10;
            playerMove.SetFloat("Move",rotate);
        }
    }

    public void Approach()
    {
        // Both overloads tween to the same point in half a second; the int version also refreshes
        // texColor from the active plane.
        transform.DOMove(new Vector3(0, 0, -0.68f), 0.5f);
        MonoSingleton<CallPlayer>.Instance.ShowWingman();
    }
    public void Approach(int i)
    {
        transform.DOMove(new Vector3(0, 0, -0.68f), 0.5f);
        texColor = _planeBody.GetComponent<Renderer>().material.color;
        MonoSingleton<CallPlayer>.Instance.ShowWingman();
    }

    public void GoAhead()
    {
        transform.DOMove(new Vector3(0, 0, 0), 0.5f);
        MonoSingleton<CallPlayer>.Instance.GoAhead();
    }

    public void GameOver()
    {
        // The path goes from the current spot to 0.3 units farther along +z, then to z = 3 at the
        // same x, along a Catmull-Rom curve over 2 seconds.
        Vector3[] path = { transform.position, transform.position - new Vector3(0, 0, -0.3f), new Vector3(transform.position.x, 0, 3) };
        transform.DOPath(path, 2, PathType.CatmullRom).SetEase(Ease.InOutBack);
        MonoSingleton<CallPlayer>.Instance.OffCall();
        MonoSingleton<SupperWeapon>.Instance.OffCall();
    }
    Vector3 offset = Vector3.zero;

    [HideInInspector]
    public Vector3 pos = Vector3.zero;
    private Queue<float> recentMoveX = new Queue<float>();

    public void ReStartPos()
    {

        transform.position = new Vector3(0, 0, -2.5f);
        // The collider is disabled on death, so it is re-enabled here along with the body color.
        GetComponent<BoxCollider>().enabled = true;
        _planeBody.GetComponent<Renderer>().material.color = texColor;
        MonoSingleton<CallPlayer>.Instance.ReStart();
        coinObj.SetActive(false);
    }

    public virtual void PlayerAttack()
    {
        if (Singleton<DynamicData>.Instance.isFire)
        {
            bulletEffect.SetActive(true);

            elapse += Time.deltaTime;

            // Fires a volley once elapse passes the spawn interval scaled by speedBulletBuff; with
            // a row count of zero nothing spawns and elapse keeps growing.
            if (elapse > AppData.Instance.bulletBornSpeed*speedBulletBuff)
            {
                for (int i = 0; i < AppData.Instance.bulletRow + Singleton<DynamicData>.Instance.tempBulletRow; i++)
                {
                    elapse = 0;
                    bullet = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolBullet, (item) => ((BaseBullet)item).id==0).gameObject;
                    bullet.transform.position = firePoint.transform.position;
                    // Centers the row at 0.05 spacing: with 3 bullets the offsets are -0.05, 0 and
                    // 0.05; with 2 they are -0.025 and 0.025.
                    bullet.GetComponent<BaseBullet>().offsetX = (i - 0.5f * (AppData.Instance.bulletRow + Singleton<DynamicData>.Instance.tempBulletRow) + 0.5f) * 0.05f;
                    bullet.transform.rotation = firePoint.transform.rotation;
                }
            }
        }

    }


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Sphere")
        {
            Debug.Log("Player碰到了Sphere");
        }
        else if (other.CompareTag("Enemy"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDead);
            // Disabling the collider prevents repeat hits. A zero time scale also halts
            // FixedUpdate, so pointer handling stops.
            GetComponent<BoxCollider>().enabled = false;
            Singleton<DynamicData>.Instance.isStart = false;
            Time.timeScale = 0;
            // When SDKTool.isVideo is false the run goes straight to game over with no relive
            // offer.
            if (!SDKTool.Instance.isVideo)
            {
                Danger();
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OverGame();
                return;
            }
            if (Singleton<DynamicData>.Instance.isRelive)
            {
                Danger();
                SDKTool.Instance.UMStatistics(32, "复活页面展示次数");
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).Relive();
                // The relive offer is shown once; clearing the flag sends the next death to game
                // over.
                Singleton<DynamicData>.Instance.isRelive = false;
            }
            else
            {
                Danger();
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OverGame();
            }

        }
    }

    public virtual void SlowPlayer(float prTime)
    {
        // Stopping the old coroutine lets a new call restart the full duration, so an earlier run
        // cannot reset speedBuff early.
        if (slowPlayer != null)
        {
            StopCoroutine(slowPlayer);
            slowPlayer = null;
        }
        slowPlayer = StartCoroutine(ISlowPlayer(prTime));
    }

    IEnumerator ISlowPlayer(float prTime)
    {
        yield return null;
        speedBuff = 0.3f;
        // WaitForSeconds counts scaled time, so the slow lasts longer while time is slowed.
        yield return new WaitForSeconds(prTime);
        Debug.Log("恢复速度");
        speedBuff = 1f;
    }

    public void TakeSkill()
    {
        if (takeSkill != null)
        {
            StopCoroutine(takeSkill);
            takeSkill = null;
        }
        takeSkill = StartCoroutine(ITakeSkill());
    }

    IEnumerator ITakeSkill()
    {
        yield return null;
        // An effect that is already showing is turned off for a frame, then shown again for one
        // second.
        skillEffect.SetActive(false);
        yield return null;
        skillEffect.SetActive(true);
        yield return new WaitForSeconds(1);
        skillEffect.SetActive(false);
    }

    public void TakeCoinUp()
    {
        if (takeCoinUp != null)
        {
            StopCoroutine(takeCoinUp);
            takeCoinUp = null;
        }
        takeCoinUp = StartCoroutine(ITakeCoinUp());
    }

    IEnumerator ITakeCoinUp()
    {
        yield return null;
        coinUpEffect.SetActive(false);
        yield return null;
        coinUpEffect.SetActive(true);
        yield return new WaitForSeconds(1);
        coinUpEffect.SetActive(false);
    }

    public void GoldCoin(float propTime)
    {
        if (goldCoin != null)
        {
            StopCoroutine(goldCoin);
            goldCoin = null;
        }
        goldCoin = StartCoroutine(IGoldCoin(propTime));
    }
    IEnumerator IGoldCoin(float propTime)
    {
        yield return null;
        // bulletColor tracks both effects: 1 coin, 2 fire, 3 both. If fire is on (2), coin makes
        // it 3; when fire ends it becomes 1, and when coin ends it becomes 0.
        Singleton<DynamicData>.Instance.bulletColor = Singleton<DynamicData>.Instance.bulletColor==2? 3: 1;
        Singleton<DynamicData>.Instance.isGoldCoin = true;
        coinObj.SetActive(Singleton<DynamicData>.Instance.isGoldCoin);
        yield return new WaitForSeconds(propTime);
        Singleton<DynamicData>.Instance.isGoldCoin = false;
        coinObj.SetActive(Singleton<DynamicData>.Instance.isGoldCoin);
        Singleton<DynamicData>.Instance.bulletColor = Singleton<DynamicData>.Instance.bulletColor==3? 2: 0;
    }

    public void CallPlayer(float propTime)
    {
        if (callPlayer != null)
        {
            StopCoroutine(callPlayer);
            callPlayer = null;
        }
        callPlayer = StartCoroutine(ICallPlayer(propTime));
    }
    IEnumerator ICallPlayer(float propTime)
    {
        yield return null;
        Singleton<DynamicData>.Instance.isCallPlayer = true;
        yield return new WaitForSeconds(propTime);
        Singleton<DynamicData>.Instance.isCallPlayer = false;
    }

    public void ShootingUp(float propTime)
    {
        if (shootingUp != null)
        {
            StopCoroutine(shootingUp);
            shootingUp = null;
        }
        shootingUp = StartCoroutine(IShootingUp(propTime));
    }

    IEnumerator IShootingUp(float propTime)
    {
        yield return null;
        // Adds six bullets per volley and halves the spawn interval; with a bulletRow of 2 each
        // volley has 8 bullets.
        Singleton<DynamicData>.Instance.tempBulletRow = 6;
        speedBulletBuff = 0.5f;
        Singleton<DynamicData>.Instance.bulletShellSpeed = 2;
        yield return new WaitForSeconds(propTime);
        Singleton<DynamicData>.Instance.tempBulletRow = 0;
        Singleton<DynamicData>.Instance.bulletShellSpeed = 1;
        speedBulletBuff = 1f;
    }

    public void FiringUp(float propTime)
    {
        if (firingUp != null)
        {
            StopCoroutine(firingUp);
            firingUp = null;
        }
        firingUp = StartCoroutine(IFiringUp(propTime));
    }

    IEnumerator IFiringUp(float propTime)
    {
        yield return null;
        Singleton<DynamicData>.Instance.fireUp = 5;
        // Same pairing as IGoldCoin: 1 becomes 3 on start, and 3 drops back to 1 on expiry.
        Singleton<DynamicData>.Instance.bulletColor = Singleton<DynamicData>.Instance.bulletColor==1? 3: 2;
        yield return new WaitForSeconds(propTime);
        Singleton<DynamicData>.Instance.fireUp = 0;
        Singleton<DynamicData>.Instance.bulletColor = Singleton<DynamicData>.Instance.bulletColor==3? 1: 0;
    }

    //复活无敌
    public void Relive()
    {
        Singleton<DynamicData>.Instance.isStart = true;
        // Stops the red flashing and restores the color before the shield shows.
        StopDanger();
        StartCoroutine(Twinkle());
    }

    IEnumerator Twinkle()
    {
        yield return null;
        cap.SetActive(true);
        // The collider stays off until the shield is hidden, giving three seconds without hits,
        // counted in scaled time.
        yield return new WaitForSeconds(3f);
        cap.SetActive(false);
        GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// 危机警报
    /// </summary>
    public void Danger()
    {
        if (dangerCor != null)
        {
            StopCoroutine(dangerCor);
            dangerCor = null;
        }
        // Restarting cancels any flash sequence still running.
        dangerCor = StartCoroutine(IDanger());
    }

    public void StopDanger()
    {
        if (dangerCor != null)
        {
            StopCoroutine(dangerCor);
            dangerCor = null;
        }
        _planeBody.GetComponent<Renderer>().material.color = texColor;
    }
    IEnumerator IDanger()
    {
        yield return null;
        _planeBody.GetComponent<Renderer>().material.color = Color.red;
        // Realtime waits let the four red flashes (0.2 s red, 0.8 s normal) play while timeScale
        // is 0 after death.
        yield return new WaitForSecondsRealtime(0.2f);
        _planeBody.GetComponent<Renderer>().material.color = texColor;
        yield return new WaitForSecondsRealtime(0.8f);
        _planeBody.GetComponent<Renderer>().material.color = Color.red;
        yield return new WaitForSecondsRealtime(0.2f);
        _planeBody.GetComponent<Renderer>().material.color = texColor;
        yield return new WaitForSecondsRealtime(0.8f);
        _planeBody.GetComponent<Renderer>().material.color = Color.red;
        yield return new WaitForSecondsRealtime(0.2f);
        _planeBody.GetComponent<Renderer>().material.color = texColor;
        yield return new WaitForSecondsRealtime(0.8f);
        _planeBody.GetComponent<Renderer>().material.color = Color.red;
        yield return new WaitForSecondsRealtime(0.2f);
        _planeBody.GetComponent<Renderer>().material.color = texColor;
    }

    private void Track()
    {
        // Each slowing enemy returned for this position multiplies speed by 0.8, so two give 0.64
        // and none leave it at 1.
        BaseEnemy[] baseEnemies = MonoSingleton<EnemyManager>.Instance.GetDisEnemy((transform.position), 1f);
        tmpSpeedBuff = 1;
        foreach (var item in baseEnemies)
        {
            if (item.id == (int)Constants.EnemyType.EnemySlowed)
            {
                tmpSpeedBuff *= 0.8f;
               if (!item.isLink)
               {
                   // A link object is created only for an enemy not yet linked.
                   EnemyLink link = Instantiate(linkObj.gameObject, transform).GetComponent<EnemyLink>();
                   link.LinkObjs(this, item, 1);
                   link.gameObject.SetActive(true);
                   Debug.Log("减速病毒减速中....");
               }
            }
        }

        // Replaces rather than compounds the previous value, so slowing lasts only while such
        // enemies are still returned.
        skillSpeedBuff = tmpSpeedBuff;
    }

    [HideInInspector]
    public bool isLink = false;

    [SerializeField]
    private EnemyLink linkObj;

    public void ReStart()
    {
        player.SetActive(true);
        GetComponent<BoxCollider>().enabled = true;
        // Unlike ReStartPos, this places the ship at z = -3 and leaves the color and coin object
        // unchanged.
        transform.position = new Vector3(0, 0, -3);
    }
}
