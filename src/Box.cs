/*
 * A single board cell in a plane-merging game: it holds items as children of airPort, pays out
 * coins on a timer while a plane sits there, and spawns planes or dropping gift boxes. Update adds
 * to timer scaled by AppData.quickRate, and once the interval for the plane's id passes,
 * ShowCoinPlane adds profit to AppData.coinCount and refreshes the main layer. SetId, SetAirdropId
 * and SetBuyPlaneId drop a box along a tween path, and its onComplete starts a coroutine that
 * replaces the box with a plane 5.5 seconds later and saves through AirportManager. ShowMerge
 * raises a plane's id, checks for a player level-up and may offer a bonus upgrade dialog. Placing,
 * merging and opening reset timer, so each new plane waits a full payout interval.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Box : MonoBehaviour
{
    /// <summary>
    /// 格子背景
    /// </summary>
    public GameObject bg;
    /// <summary>
    /// 对象
    /// </summary>
    public GameObject airPort;
    /// <summary>
    /// Coin label; it carries a Text showing "+profit", is switched on for each payout and switched
    /// off after its clip length or when the cell holds no plane.
    /// </summary>
    public Animation planeCoin;
    /// <summary>
    /// img1 and img2 are copies of the merged plane, shown only while the merge animation plays and
    /// hidden in its completion callback.
    /// </summary>
    [SerializeField] private Image img1;
    [SerializeField] private Image img2;
    [SerializeField] private ParticleSystem particle;
    /// <summary>
    /// Set while a merge's sprite update and scale pulse run, and cleared when the pulse ends; a
    /// merge that finishes while it is set skips the sprite refresh and the bonus roll.
    /// </summary>
    private bool isScale;
    public ParticleSystem _particle { get { return particle; } }
    /// <summary>
    /// Template that is cloned for each merge; the clone flies from this cell to the main layer's
    /// planeMergePoint.
    /// </summary>
    [SerializeField] private GameObject mergePlanePartic;

    /// <summary>
    /// Handles so a new landing stops a pending opening on this cell; gift and airdrop boxes share
    /// giftBoxCoroutine, bought-plane boxes use buyPlaneCoroutine, so those two kinds don't cancel
    /// each other.
    /// </summary>
    private Coroutine giftBoxCoroutine;
    private Coroutine buyPlaneCoroutine;
    /// <summary>
    /// Scaled seconds since the last payout or reset; placing, merging and box opening set it back
    /// to zero.
    /// </summary>
    private float timer;
    private float coinCheckTimer;
    private double planeProfit;
    private GameObject partic;
    private void Update()
    {
        // The payout timer follows quickRate, so a boost shortens the real wait; the 0.5 s label
        // check uses plain time.
        timer += Time.deltaTime * AppData.Instance.quickRate;
        coinCheckTimer += Time.deltaTime;
        if (coinCheckTimer > 0.5f)
        {
            coinCheckTimer = 0;
            // Hides the coin label once the plane is gone, even if its clip is still playing.
            if (airPort.GetComponentInChildren<DragOnPic>() == null)
            {
                planeCoin.gameObject.SetActive(false);
            }
        }
        // Interval is 50.4 / (id + 8.6) + 1 scaled seconds, so higher ids pay more often: id 1
        // gives 5.25 + 1 = 6.25 s, id 10 gives about 2.71 + 1 = 3.71 s. A gift box (id -1) reaches
        // about 7.63 s, but ShowCoinPlane pays nothing for it.
        if (airPort.GetComponentInChildren<DragOnPic>() != null && timer > (50.4f / (airPort.GetComponentInChildren<DragOnPic>().id + 8.6f)) + 1)
        {
            timer = 0;
            ShowCoinPlane();
        }
    }

    private void ShowCoinPlane()
    {
        // No payout for an empty cell (-2) or a gift box (-1); the label is hidden instead.
        if (airPort.GetComponentInChildren<DragOnPic>() == null || GetId() == -2 || GetId() == -1)
        {
            planeCoin.gameObject.SetActive(false);
            return;
        }
        planeCoin.gameObject.SetActive(true);
        if (airPort.GetComponentInChildren<DragOnPic>())
        {
            // Profit doubles per level: floor(2^(id-1) * 25 * planeProfitRate). With id 3 and a
            // rate of 1: 4 * 25 = 100.
            planeProfit = Math.Floor(Math.Pow(2, airPort.GetComponentInChildren<DragOnPic>().id - 1) * 25 * AppData.Instance.planeProfitRate);
            planeCoin.GetComponent<Text>().text = "+" + SetNumGUI(planeProfit);
            AppData.Instance.coinCount += planeProfit;
            // The main layer is refreshed first so the new coin total is shown, then its coin
            // counter is animated.
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).CoinBeat();
        }
        planeCoin.Play("PlaneCoin");
        // The label is switched off after the clip's length has passed.
        StartCoroutine(WaitForAnimationPlayOver(planeCoin, "PlaneCoin"));
    }

    private IEnumerator WaitForAnimationPlayOver(Animation objWithAnimation, string animationName)
    {
        // The length comes from the named AnimationState; the object hidden is always planeCoin,
        // whatever object is passed.
        yield return new WaitForSeconds(objWithAnimation[animationName].length);
        planeCoin.gameObject.SetActive(false);
    }
    /// <summary>
    /// 判断格子是否为空
    /// </summary>
    /// <returns></returns>
    public bool IsEmpty()
    {
        // Any child counts as occupied, including a gift box or a child with no DragOnPic, unlike
        // GetId, which looks for a DragOnPic.
        return airPort.transform.childCount == 0;
    }

    public bool IsNotEmpty()
    {
        return airPort.transform.childCount != 0;
    }

    /// <summary>
    /// 获取格子中物体的id 若为空则返回-2
    /// </summary>
    /// <returns></returns>
    public int GetId()
    {
        // GetComponentInChildren searches airPort and its active descendants only, so an item that
        // has been switched off reads as empty (-2); a gift box returns -1 through its own
        // DragOnPic id.
        DragOnPic dragOnPic = airPort.GetComponentInChildren<DragOnPic>();
        if (dragOnPic == null)
        {
            return -2;
        }
        return dragOnPic.id;
    }
    /// <summary>
    /// 删除原有物体 放入新的物体
    /// </summary>
    /// <param name="id"></param>
    public void SetId(int id)
    {
        //-1为礼物盒 -2 为请空
        foreach (Transform child in airPort.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        if (id == -1)
        {
            GameObject giftBoxGo = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("GiftBox"), airPort.transform);
            var dragOnPicScript = giftBoxGo.GetComponent<DragOnPic>();
            dragOnPicScript.id = id;
            // Gift level follows player level: levels up to 4 give 1; even levels give level/2 -
            // 1; odd levels add a random 0 or 1. Level 6 gives 2, level 7 gives 2 or 3.
            if (AppData.Instance.playerLevel > 4)
            {
                if (AppData.Instance.playerLevel % 2 == 0)
                {
                    dragOnPicScript.giftId = AppData.Instance.playerLevel / 2 - 1;
                }
                else
                {
                    int randomOne = UnityEngine.Random.Range(0, 2);
                    dragOnPicScript.giftId = AppData.Instance.playerLevel / 2 - 1 + randomOne;
                }
            }
            else
            {
                dragOnPicScript.giftId = 1;
            }
            dragOnPicScript.Refresh();
            giftBoxGo.SetActive(true);
            // The box starts 800 units above the cell, falls to it, bounces 30 up and settles at
            // the centre within 0.5 s.
            giftBoxGo.transform.localPosition = new Vector3(0, 800, 0);
            var roadPath = new Vector3[4];
            roadPath[0] = new Vector3(0, 800, 0);
            roadPath[1] = Vector3.zero;
            roadPath[2] = new Vector3(0, 30, 0);
            roadPath[3] = Vector3.zero;
            var roadTween = giftBoxGo.transform.DOLocalPath(roadPath, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10);
            roadTween.onComplete = () =>
            {
                // On landing the box's Canvas is removed and its opening coroutine starts,
                // replacing any opening still pending on this cell.
                GameObject.Destroy(giftBoxGo.GetComponent<Canvas>());
                if (giftBoxCoroutine != null)
                {
                    StopCoroutine(giftBoxCoroutine);
                    giftBoxCoroutine = null;
                }
                giftBoxCoroutine = StartCoroutine(IGiftBox(giftBoxGo));
            };
            roadTween.SetEase(Ease.InOutSine);
            return;
        }
        // Any id other than -1 and -2 creates a plane; -2 just leaves the cell cleared.
        if (id != -2)
        {
            GameObject go = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("Plane"), airPort.transform);
            DragOnPic dragOnPicScript = go.GetComponent<DragOnPic>();
            dragOnPicScript.id = id;
            dragOnPicScript.giftId = id;
            // Sprites are named "0" followed by the id, e.g. id 12 loads "012".
            dragOnPicScript.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", id));
            dragOnPicScript.Refresh();
            go.transform.localPosition = Vector3.zero;
            // The plane grows from zero to full size over 0.3 s.
            go.transform.localScale = Vector3.zero;
            go.SetActive(true);
            go.transform.DOScale(Vector3.one, 0.3f);
            // The new plane waits a full interval before its first payout.
            timer = 0f;
        }
    }

    /// <summary>
    /// Cancels a pending gift or airdrop opening; a bought-plane box's coroutine keeps running.
    /// </summary>
    public void StopGiftBoxCoroutine()
    {
        if (giftBoxCoroutine != null)
        {
            StopCoroutine(giftBoxCoroutine);
            giftBoxCoroutine = null;
        }
    }

    public void SetAirdropId(int id)
    {
        GameObject giftBoxGo = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("GiftBox"), airPort.transform);
        var dragOnPicScript = giftBoxGo.GetComponent<DragOnPic>();
        dragOnPicScript.id = -1;
        dragOnPicScript.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>("kongtouxiang");
        // Same level rule as gift boxes but one higher: level 6 gives 3, level 7 gives 3 or 4, and
        // levels up to 4 still give 1.
        if (AppData.Instance.playerLevel > 4)
        {
            if (AppData.Instance.playerLevel % 2 == 0)
            {
                dragOnPicScript.giftId = AppData.Instance.playerLevel / 2;
            }
            else
            {
                int randomOne = UnityEngine.Random.Range(0, 2);
                dragOnPicScript.giftId = AppData.Instance.playerLevel / 2 + randomOne;
            }
        }
        else
        {
            dragOnPicScript.giftId = 1;
        }
        dragOnPicScript.Refresh();
        giftBoxGo.SetActive(true);
        giftBoxGo.transform.localPosition = new Vector3(0, 800, 0);
        var roadPath = new Vector3[4];
        roadPath[0] = new Vector3(0, 800, 0);
        roadPath[1] = Vector3.zero;
        roadPath[2] = new Vector3(0, 30, 0);
        roadPath[3] = Vector3.zero;
        var roadTween = giftBoxGo.transform.DOLocalPath(roadPath, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10);
        roadTween.onComplete = () =>
        {
            GameObject.Destroy(giftBoxGo.GetComponent<Canvas>());
            if (giftBoxCoroutine != null)
            {
                StopCoroutine(giftBoxCoroutine);
                giftBoxCoroutine = null;
            }
            // IAirdrop turns the box's giftId directly into the plane id.
            giftBoxCoroutine = StartCoroutine(IAirdrop(giftBoxGo));
        };
        roadTween.SetEase(Ease.InOutSine);
        return;
    }

    public void SetBuyPlaneId(int id)
    {
        GameObject giftBoxGo = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("GiftBox"), airPort.transform);
        var dragOnPicScript = giftBoxGo.GetComponent<DragOnPic>();
        dragOnPicScript.id = -1;
        dragOnPicScript.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>("kongtouxiang");
        // The bought plane's id travels as giftId and is also handed straight to IBuyGiftBox.
        dragOnPicScript.giftId = id;
        dragOnPicScript.Refresh();
        giftBoxGo.SetActive(true);
        giftBoxGo.transform.localPosition = new Vector3(0, 800, 0);
        var roadPath = new Vector3[4];
        roadPath[0] = new Vector3(0, 800, 0);
        roadPath[1] = Vector3.zero;
        roadPath[2] = new Vector3(0, 30, 0);
        roadPath[3] = Vector3.zero;
        var roadTween = giftBoxGo.transform.DOLocalPath(roadPath, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10);
        roadTween.onComplete = () =>
        {
            GameObject.Destroy(giftBoxGo.GetComponent<Canvas>());
            if (buyPlaneCoroutine != null)
            {
                StopCoroutine(buyPlaneCoroutine);
                buyPlaneCoroutine = null;
            }
            buyPlaneCoroutine = StartCoroutine(IBuyGiftBox(giftBoxGo, id));
        };
        roadTween.SetEase(Ease.InOutSine);
    }

    public void ShowMerge(GameObject go)
    {
        // The sprite for the copies is looked up before the id is raised below.
        Sprite s = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", go.GetComponent<BaseImage>().id));
        img1.sprite = img2.sprite = s;
        img1.gameObject.SetActive(true);
        img2.gameObject.SetActive(true);
        img1.transform.localPosition = img2.transform.localPosition = Vector3.zero;
        var dragPic = go.GetComponent<DragOnPic>();
        // The id goes up as soon as ShowMerge is called, before any animation, so code reading it
        // right after sees the merged level.
        dragPic.id++;

        var roadPath = new Vector3[3];
        roadPath[0] = img1.transform.position;
        // Subtracting (-1,0,0) moves the first copy 1 world unit right and back, while the second
        // moves 1 unit left and back, each over 0.3 s.
        roadPath[1] = img1.transform.position - new Vector3(-1, 0, 0);
        roadPath[2] = img1.transform.position;
        var roadTween1 = img1.transform.DOPath(roadPath, 0.3f, PathType.CatmullRom, PathMode.Full3D, 10);
        roadTween1.SetEase(Ease.InQuad);

        roadPath[0] = img2.transform.position;
        roadPath[1] = img2.transform.position - new Vector3(1, 0, 0);
        roadPath[2] = img2.transform.position;
        var roadTween2 = img2.transform.DOPath(roadPath, 0.3f, PathType.CatmullRom, PathMode.Full3D, 10);
        // All merge results run when the second copy's path ends; the first path has no callback.
        roadTween2.onComplete = () =>
        {
            partic = GameObject.Instantiate(mergePlanePartic, mergePlanePartic.transform.parent);
            partic.transform.position = transform.position;
            partic.SetActive(true);
            partic.transform.DOMove(MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).planeMergePoint.position, 1);
            bool isUpgrade = false;
            // Threshold is (int)(2.2^(level-1) * 6): level 1 needs 6, level 3 needs (int)29.04 =
            // 29. Only one threshold is used up per merge, even when the experience covers more.
            if (AppData.Instance.curLevelExp >= (int)(Mathf.Pow(2.2f, AppData.Instance.playerLevel - 1) * 6))
            {
                isUpgrade = true;
                AppData.Instance.curLevelExp -= (int)(Mathf.Pow(2.2f, AppData.Instance.playerLevel - 1) * 6);
                AppData.Instance.playerLevel++;
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgUpgrade, null);
            }
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundMergePlane, false, null);
            img1.gameObject.SetActive(false);
            img2.gameObject.SetActive(false);
            particle.Play();
            if (!isScale)
            {
                isScale = true;
                dragPic.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", dragPic.id));
                dragPic.Refresh();
                // Bonus is 1 or 2 levels, since the integer Random.Range excludes its upper bound.
                int upgrade = UnityEngine.Random.Range(1, 3);
                // On success it adds the bonus and plays effects; in both cases it sets the sprite
                // for the current id and puts the plane back in the cell's centre.
                Action<bool> action = (isSuccess) =>
                 {
                     if (isSuccess)
                     {
                         dragPic.id += upgrade;
                         particle.Play();
                         MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundOpenBox, false, null);
                     }
                     dragPic.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", dragPic.id));
                     go.transform.localPosition = Vector3.zero;
                     dragPic.Refresh();
                 };
                // A 10% roll opens the advanced dialog only if the plane is more than 3 levels
                // below curMaxPlaneLevel and no level-up happened in this merge; with max 10, id 6
                // qualifies (7 > 6) but id 7 doesn't. Otherwise the callback runs at once with
                // false.
                bool isSuccess = UnityEngine.Random.Range(0f, 1f) < 0.1f;
                if (isSuccess && AppData.Instance.curMaxPlaneLevel - 3 > dragPic.id && !isUpgrade)
                {
                    isUpgrade = false;
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgAdvanced, new Dictionary<string, object>() {
                        {"id",dragPic.id },
                        {"upgrade",upgrade},
                        {"callback",action},
                    });
                }
                else
                {
                    action?.Invoke(false);
                }
                // Pulse to 1.5 and back over 0.4 s; at the end isScale is cleared and the board is
                // saved. The dialog's callback may come later and change the id after this save.
                Sequence sequence = DOTween.Sequence();
                sequence.Append(go.transform.DOScale(1.5f, 0.2f));
                sequence.Append(go.transform.DOScale(1f, 0.2f));
                sequence.AppendCallback(() =>
                {
                    isScale = false;
                    AirportManager.Instance.SaveAirInfo();
                });
            }
        };
        roadTween2.SetEase(Ease.InQuad);
        // The payout wait starts over from the moment of the merge.
        timer = 0;
    }

    private void HidePartic()
    {
    }

    /// <summary>
    /// Uses up one level's experience threshold with the same formula as ShowMerge, raises the
    /// level and shows the upgrade dialog.
    /// </summary>
    private void ShowUpLv()
    {
        AppData.Instance.curLevelExp -= (int)(Mathf.Pow(2.2f, AppData.Instance.playerLevel - 1) * 6);
        AppData.Instance.playerLevel++;
        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgUpgrade, null);
    }

    /// <summary>
    /// An empty cell gives -1 here but -2 from GetId; otherwise the id of the first BaseImage found
    /// under airPort.
    /// </summary>
    public int PlaneID()
    {
        int id = -1;
        if (airPort.transform.childCount != 0)
        {
            id = airPort.GetComponentInChildren<BaseImage>().id;
        }
        return id;
    }

    /// <summary>
    /// Waits 5 s, plays the box clip, waits 0.5 s more, then puts a plane beside the box under the
    /// same parent. Unity's null test on giftBox skips each step if the box was destroyed
    /// meanwhile, e.g. by SetId clearing the cell.
    /// </summary>
    private IEnumerator IGiftBox(GameObject giftBox)
    {
        yield return new WaitForSeconds(5);
        if (giftBox)
        {
            giftBox.GetComponent<Animation>().Play("GiftBox");
        }
        yield return new WaitForSeconds(0.5f);
        if (giftBox)
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundOpenBox, false, null);
            GameObject go = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("Plane"), giftBox.transform.parent);
            DragOnPic dragOnPicScript = go.GetComponent<DragOnPic>();
            // If giftId is -1 the plane keeps its prefab's id.
            if (giftBox.GetComponent<DragOnPic>().giftId != -1)
            {
                dragOnPicScript.id = giftBox.GetComponent<DragOnPic>().giftId;
            }
            dragOnPicScript.Refresh();
            dragOnPicScript.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", dragOnPicScript.id));
            go.transform.localPosition = Vector3.zero;
            // Destroy is put off to the end of the frame, so the box is switched off first and
            // lookups over active objects, such as GetId, skip it at once.
            giftBox.SetActive(false);
            AirportManager.Instance.SaveAirInfo();
            Destroy(giftBox.gameObject);
            // The particle effect plays only when both DynamicData flags are set.
            if (Singleton<DynamicData>.Instance.isEnd && Singleton<DynamicData>.Instance.isAirportManager)
            {
                particle.Play();
            }
            timer = 0f;
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
        }
    }
    /// <summary>
    /// Same timing and steps as IGiftBox, but the plane's id is the id passed in rather than read
    /// from the box.
    /// </summary>
    private IEnumerator IBuyGiftBox(GameObject giftBox, int id)
    {
        yield return new WaitForSeconds(5);
        if (giftBox)
        {
            giftBox.GetComponent<Animation>().Play("GiftBox");
        }
        yield return new WaitForSeconds(0.5f);
        if (giftBox)
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundOpenBox, false, null);
            GameObject go = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("Plane"), giftBox.transform.parent);
            DragOnPic dragOnPicScript = go.GetComponent<DragOnPic>();
            dragOnPicScript.id = id;
            dragOnPicScript.Refresh();
            dragOnPicScript.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", dragOnPicScript.id));
            go.transform.localPosition = Vector3.zero;
            giftBox.SetActive(false);
            AirportManager.Instance.SaveAirInfo();
            Destroy(giftBox.gameObject);
            if (Singleton<DynamicData>.Instance.isEnd && Singleton<DynamicData>.Instance.isAirportManager)
            {
                particle.Play();
            }
            timer = 0f;
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
        }
    }

    /// <summary>
    /// Same timing and steps as IGiftBox, but giftId is always copied, including -1.
    /// </summary>
    private IEnumerator IAirdrop(GameObject giftBox)
    {
        yield return new WaitForSeconds(5);
        if (giftBox)
        {
            giftBox.GetComponent<Animation>().Play("GiftBox");
        }
        yield return new WaitForSeconds(0.5f);
        if (giftBox)
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundOpenBox, false, null);
            GameObject go = GameObject.Instantiate(MonoSingleton<ResourceManager>.Instance.GetResource<GameObject>("Plane"), giftBox.transform.parent);
            DragOnPic dragOnPicScript = go.GetComponent<DragOnPic>();
            dragOnPicScript.id = giftBox.GetComponent<DragOnPic>().giftId;
            dragOnPicScript.GetComponent<Image>().sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", dragOnPicScript.id));
            dragOnPicScript.Refresh();
            go.transform.localPosition = Vector3.zero;
            giftBox.SetActive(false);
            AirportManager.Instance.SaveAirInfo();
            Destroy(giftBox.gameObject);
            if (Singleton<DynamicData>.Instance.isEnd && Singleton<DynamicData>.Instance.isAirportManager)
            {
                particle.Play();
            }
            timer = 0f;
            MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
        }
    }

    private void OnDisable()
    {
        // Stops pending box openings and label hiding; after enabling again they don't resume, so
        // a box waiting to open stays closed. DOTween tweens are not stopped here.
        StopAllCoroutines();
    }

    /// <summary>
    /// Numbers from 1000 up to just below 1e30 are divided by the matching power of 1000 and tagged
    /// K, M, B, T, P, E, Z, Y or S. Digits are copied up to one place after '.', cutting off
    /// without rounding: 1234567 gives "1.2M", 2000 gives "2K". Smaller numbers are shown as a
    /// truncated long. ToString uses the current culture, so with a comma decimal separator no '.'
    /// is found and every digit is kept.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string str = string.Empty;
        if (num >= 1000 && num < 1000000)
        {
            double scaled = num / 1000;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double scaled = num / 1000000;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double scaled = num / 1000000000;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;
            bool isPoint = false;
            string countstr = scaled.ToString();
            foreach (var item in countstr)
            {
                if (isPoint)
                {
                    str += item;
                    break;
                }
                if (item == '.')
                {
                    isPoint = true;
                }
                str += item;
            }
            str += 'S';
        }
        else
        {
            // Values below 1000, and any not caught above, drop their fraction through the long
            // cast: 999.9 gives "999".
            str = ((long)num).ToString();
        }
        return str;
    }
}
