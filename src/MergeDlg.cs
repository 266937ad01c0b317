/*
 * Plays the reveal when two planes merge into a new type. OnShow takes the merged planes' id,
 * resets every part of the reveal and starts IShowNewPlane. The coroutine slides two copies of
 * that id's sprite together, sets AppData.curPlane to id + 1, and fills in the name, power, speed
 * and profit. It then shows the next plane's sprite and points the 3D airport view at the new
 * plane, and shows the close controls only after a further 1.5 seconds. OnHide may level the
 * player up, refreshes MainLayer, shows the 3D stage again and selects the new plane.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MergeDlg : BaseDlg
{
    [SerializeField] private Image plane;//父带UI动画
    [SerializeField] private Image plane1;
    [SerializeField] private Image plane2;
    [SerializeField] private GameObject planeMsg;
    [SerializeField] private GameObject aperture;
    [SerializeField] private GameObject nextLv;
    [SerializeField] private GameObject hide;
    [SerializeField] private GameObject hideBg;
    [SerializeField] private ParticleSystem particle1;
    [SerializeField] private ParticleSystem particle2;
    [SerializeField] private ParticleSystem particle3;
    [SerializeField] private Text namePlane;
    [SerializeField] private Image nextPlane;
    [SerializeField] private Image speed;
    [SerializeField] private Image profit;
    [SerializeField] private GameObject doubleBtn;
    [SerializeField] private Text fireUp;
    [SerializeField] private Image engImg;
    [SerializeField] private Image engImg1;
    [SerializeField] private Image engImg2;
    [SerializeField] private Image engImg3;
    [SerializeField] private Image engImg4;
    [SerializeField] private Image engImg5;

    private void Start()
    {
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            engImg.color = new Color(1f, 1f, 1f, 0f);
            engImg.transform.GetChild(0).gameObject.SetActive(true);
            engImg1.color = new Color(1f, 1f, 1f, 0f);
            engImg1.transform.GetChild(0).gameObject.SetActive(true);
            engImg2.color = new Color(1f, 1f, 1f, 0f);
            engImg2.transform.GetChild(0).gameObject.SetActive(true);
            engImg3.color = new Color(1f, 1f, 1f, 0f);
            engImg3.transform.GetChild(0).gameObject.SetActive(true);
            engImg4.color = new Color(1f, 1f, 1f, 0f);
            engImg4.transform.GetChild(0).gameObject.SetActive(true);
            engImg5.color = new Color(1f, 1f, 1f, 0f);
            engImg5.transform.GetChild(0).gameObject.SetActive(true);

        }
    }
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
            SDKTool.Instance.UMStatistics(46, "解锁新飞机页面展示次数");
        //三星的没有video
        if (!SDKTool.Instance.isVideo)
        {
            doubleBtn.SetActive(false);
        }
        // The 3D stage is hidden while the dialog is open and shown again in OnHide.
        MonoSingleton<AirportMainView>.Instance.stage.SetActive(false);
        plane1.transform.localPosition = new Vector3(-150, 0, 0);
        plane2.transform.localPosition = new Vector3(150, 0, 0);
        plane1.gameObject.SetActive(true);
        plane2.gameObject.SetActive(true);
        planeMsg.SetActive(false);
        aperture.SetActive(false);
        nextLv.SetActive(false);
        hide.SetActive(false);
        hideBg.SetActive(false);
        // The plane image is disabled and child 1 is hidden here; the coroutine shows child 1 once
        // the info is filled in.
        plane.GetComponent<Image>().enabled = false;
        plane.transform.GetChild(1).gameObject.SetActive(false);
        // obj must be a boxed int; any other type throws InvalidCastException.
        int id = (int)obj;
        ShowNewPlane(id);
    }
    /// <summary>
    /// 显示新飞机
    /// </summary>
    /// <param name="id"></param>
    public void ShowNewPlane(int id)
    {

        // The sprite key is "0" followed by the id, e.g. id 7 loads "07" and id 12 loads "012".
        plane1.sprite = plane2.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", id));
        StartCoroutine(IShowNewPlane(id));
    }
    /// <summary>
    /// 显示协程效果
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    IEnumerator IShowNewPlane(int id)
    {
        yield return null;
        plane.GetComponent<Animator>().Play("MergeDlg");
        particle1.Play();
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundNewPlane);
        particle3.Play();
        yield return new WaitForSeconds(1.2f);
        // Both copies slide from x = -150 and x = 150 to 0 in 0.2 s and hide when they arrive;
        // particle2 starts at 0.1 s, halfway through.
        plane1.gameObject.transform.DOLocalMoveX(0, 0.2f).OnComplete(() => { plane1.gameObject.SetActive(false); });
        plane2.gameObject.transform.DOLocalMoveX(0, 0.2f).OnComplete(() => { plane2.gameObject.SetActive(false); });

        yield return new WaitForSeconds(0.1f);
        particle2.Play();
        yield return null;


        // The merged plane's id is one above the id of the two source planes.
        AppData.Instance.curPlane = id + 1;
        Constants.AirPlaneInfo info = MonoSingleton<ConfigManager>.Instance.planeConfig.GetAirPlaneInfo(AppData.Instance.curPlane);
        namePlane.text = info.name;
        // The power bonus is 0.5% for each level of curMaxPlaneLevel above 1: level 9 shows +4%.
        fireUp.text = MonoSingleton<LocalizationManager>.Instance.isEnglish ? "POW：+" + (0.5f * (AppData.Instance.curMaxPlaneLevel - 1)) + "%" : "火力提升：+" + (0.5f * (AppData.Instance.curMaxPlaneLevel - 1)) + "%";
        speed.fillAmount = info.speed;

        // The profit bar is id / 30, so id 30 fills it and id 15 gives 0.5.
        profit.fillAmount = info.id / 30f;

        // The next plane preview uses id + 1 with the same key format.
        nextPlane.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", info.id + 1));
        MonoSingleton<AirportMainView>.Instance.airPortRotate.SelectPlane(AppData.Instance.curPlane);

        // The rotation is set to 180 degrees about y after the plane is selected.
        MonoSingleton<AirportMainView>.Instance.airPortRotate.transform.rotation = Quaternion.Euler(0, 180, 0);
        plane.transform.GetChild(1).gameObject.SetActive(true);

        aperture.SetActive(true);
        yield return null;
        planeMsg.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // The close controls appear only after the info has been shown for 1.5 s.
        hide.SetActive(true);
        hideBg.SetActive(true);
    }
    public void OnBtnLisitener(GameObject btn)
    {
        if (btn.name == "HideBtn")
        {
            OnHide();
        }
        else if (btn.name == "DoubleBtn")
        {
            //视频次数使用完
            if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                Debug.Log("视频测试次数用完...");
                return;
            }
            SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () => {
                AppData.Instance.videoCount--;
                SDKTool.Instance.UMStatistics(47, "解锁新飞机页面视频点击次数");
                // The video reward adds 5 diamonds.
                AppData.Instance.diamonds += 5;
                OnHide();
            });
        }
    }
    private void OnDisable()
    {
        // Stops the reveal if the object is disabled partway through.
        StopAllCoroutines();
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        // The level-up threshold is 6 * 2.2^(playerLevel - 1), cut to an int: level 1 needs 6,
        // level 2 needs 13 (13.2) and level 3 needs 29 (29.04). At most one level is gained per
        // close, and the extra experience is kept.
        if (AppData.Instance.curLevelExp >= (int)(Mathf.Pow(2.2f, AppData.Instance.playerLevel - 1) * 6))
        {
            AppData.Instance.curLevelExp -= (int)(Mathf.Pow(2.2f, AppData.Instance.playerLevel - 1) * 6);
            AppData.Instance.playerLevel += 1;
            MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgUpgrade);
        }
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
        MonoSingleton<AirportMainView>.Instance.stage.SetActive(true);
        AirportManager.Instance.ShowEffectNewPlane();
        // Selects the new plane in the player manager, using the curPlane the coroutine set.
        MonoSingleton<PlayerManager>.Instance.SelectPlane(AppData.Instance.curPlane);
        // Fires the start-button guide event while that guide is not yet in completeGuids.
        if (!AppData.Instance.completeGuids.Contains(Constants.GuideId.StartBtn))
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideStartBtn);

    }
}
