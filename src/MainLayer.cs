/*
 * Runs the main screen of the game: the pre-battle hub, the in-run overlay and the result screens.
 * Persistent progress lives in AppData.Instance and per-run state lives in DynamicData.Instance;
 * the methods here read both, change them, and mirror them into labels through OnRefresh. Start
 * launches the endless CountDown coroutine for daily income and idle hints. OnShow registers event
 * handlers, starts the boost coroutines and fills the labels. Update ticks energy regeneration,
 * the airdrop timer and the boost read-outs every frame. Button clicks arrive through
 * OnBtnListener and drag input through OnDragListener; these start runs, settle them, or open
 * dialogs. Coin, diamond and energy pickups are DOTween flights that credit currency as each icon
 * lands, and they share the isScaleCoin flag so only one bounce of the target icon plays at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;
using Constants;
using LitJson;
using Enums;
using System.Threading;

/// <summary>
/// A UI layer built on BaseLayer. Almost every serialized field below is a scene reference, so
/// renaming a field or removing it from the prefab breaks the Inspector binding rather than the
/// compiler.
/// </summary>
public class MainLayer : BaseLayer
{
    [SerializeField]
    private Text nowScore;
    [SerializeField]
    private GameObject coinObj;
    [SerializeField]
    private GameObject sliderCoinObj;
    [SerializeField]
    private GameObject diamondObj;
    [SerializeField]
    private GameObject coinTarget;
    [SerializeField]
    private GameObject diamondTarget;
    [SerializeField]
    private GameObject energyObj;
    [SerializeField]
    private GameObject energyTarget;

    /// <summary>
    /// Template for skill badges. OnSkill clones it under the same parent the first time each skill
    /// id appears.
    /// </summary>
    [SerializeField]
    private SkillItem item;
    [SerializeField]
    private Animation sunLine;
    /// <summary>
    /// Shows how far the current level has progressed. Update sets it to one minus EnemyManager's
    /// rate on every frame.
    /// </summary>
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private Animation pause;
    [SerializeField]
    private GameObject relive;
    [SerializeField]
    private UpgradeCenter upgradeCenter;
    [SerializeField]
    private Text timeBack;

    [SerializeField]
    private GameObject sliderTip;
    [SerializeField]
    private Text curSliderCoin;
    [SerializeField]
    private Text curEnergy;
    [SerializeField]
    private Text curDiamonds;
    [SerializeField]
    private Slider energySlider;
    [SerializeField]
    private Text energyBackTime;
    [SerializeField]
    private Text everyDayCoin;
    [SerializeField]
    private Text lastLevel;
    [SerializeField]
    private Text curLevel;
    [SerializeField]
    private Text passName;
    [SerializeField]
    private Text nextLevel;
    [SerializeField]
    private Text nextNextLevel;
    [SerializeField]
    private GameObject coinImg;
    [SerializeField]
    private GameObject sliderCoinImg;
    [SerializeField]
    private GameObject coinEveryImg;
    [SerializeField]
    private Text everyDayBackTime;
    [SerializeField]
    private Text tempCoin;
    [SerializeField]
    private Text settmentCoin;
    [SerializeField]
    private Text tripleSettmentCoin;
    [SerializeField]
    private Animation yellowCircle;
    [SerializeField]
    private Image yellowBg;

    [SerializeField]
    private GameObject coinUpEffect;
    [SerializeField]
    private GameObject boss;
    [SerializeField]
    private GameObject clearPoint;
    [SerializeField]
    private Animation showEnergy;
    [SerializeField]
    private GameObject testLv;
    [SerializeField]
    private GameObject delArea;
    [SerializeField]
    private GameObject airportManager;
    [SerializeField]
    private GameObject BattlePanel;
    [SerializeField]
    private GameObject leftCenter;

    [SerializeField]
    private Button synthesisyBtn;
    [SerializeField]
    private Button battleBtn;
    [SerializeField]
    private Image curBuyPlane;
    [SerializeField]
    private Text curBuyCoin;
    [SerializeField]
    private Text avProfit;

    [SerializeField]
    private Text synthesisPlayerLevel;
    [SerializeField]
    private Slider synthesisCurLevelExpSlider;
    [SerializeField]
    private Text synthesisCurLevelExp;
    [SerializeField]
    private Text synthesisDiamonds;
    [SerializeField]
    private Text synthesisCurEnergy;
    [SerializeField]
    private Slider synthesisEnergySlider;
    [SerializeField]
    private Text synthesisEnergyTime;
    [SerializeField]
    private Text synthesisCurCoin;
    [SerializeField]
    private Text synthesisPlaneLv;
    [SerializeField]
    private Text synthesisPlaneName;
    [SerializeField]
    private Text synthesisCurLevel;

    [SerializeField]
    private GameObject airdrop;

    [SerializeField]
    private GameObject quickEffect;
    [SerializeField]
    private GameObject profitEffect;

    [SerializeField]
    private GameObject quickPoint;
    [SerializeField]
    private GameObject profitPoint;

    [SerializeField]
    private GameObject dot;
    [SerializeField]
    private GameObject free;

    [SerializeField]
    private GameObject luckBtn;
    [SerializeField]
    private Animation luckAnim;
    [SerializeField]
    private Image luckRate;

    [SerializeField]
    private Animation caseCenter;
    [SerializeField]
    private Text doubleTime;
    [SerializeField]
    private Text fiveTime;


    /// <summary>
    /// Replacement art for the English build. Start reads indices 0 through 15, so the array must
    /// hold at least 16 sprites whenever LocalizationManager reports English.
    /// </summary>
    [SerializeField] Sprite[] sprites;
    [SerializeField]
    private Image startImg;
    [SerializeField]
    private Image setImg;
    [SerializeField]
    private Image shopImg;
    [SerializeField]
    private Image everyMus;
    [SerializeField]
    private Image frImg;
    [SerializeField]
    private Image fiImg;
    [SerializeField]
    private Image TurntableImg;
    [SerializeField]
    private Image prImg;
    [SerializeField]
    private Image quImg;
    [SerializeField]
    private GameObject lvPoint;
    [SerializeField]
    private Text nameLv;

    [SerializeField]
    private Image silImg;
    [SerializeField]
    private Image img1;
    [SerializeField]
    private Image img2;
    [SerializeField]
    private Image img3;
    [SerializeField]
    private Image img4;
    [SerializeField]
    private Image img5;
    [SerializeField]
    private Image img6;
    [SerializeField]
    private Image img7;
    [SerializeField]
    private Image img8;
    [SerializeField]
    private Image img9;
    [SerializeField]
    private Image img10;
    [SerializeField]
    private Image img11;
    [SerializeField]
    private Image img12;
    [SerializeField]
    private Image img13;
    [SerializeField]
    private Image bossImg;
    [SerializeField]
    private Image backBtnImg;
    [SerializeField]
    private Image logoImg;
    [SerializeField]
    private Image guideTip;
    [SerializeField]
    private Image guide1;
    [SerializeField]
    private Image guide2;
    [SerializeField]
    private Image guide3;
    [SerializeField]
    private Image guide4;
    [SerializeField]
    private Image guide5;



    /// <summary>
    /// Cache of cloned skill badges, searched by id in OnSkill so that a repeated skill reuses its
    /// badge instead of spawning another. OnShow and Settment only deactivate the entries; they are
    /// never removed.
    /// </summary>
    private List<SkillItem> items = new List<SkillItem>();

    /// <summary>
    /// Length in seconds of one daily-income cycle (86400 s is 24 hours). CountDown uses it as the
    /// denominator of the yellow fill, and EveryDayCoinCollect writes it back to AppData to restart
    /// the cycle.
    /// </summary>
    private float totalTime = 86400;
    /// <summary>
    /// Scaled seconds since the last gold coin spawned. GoldCoin only spawns a coin once this
    /// passes 0.2 and then resets it to zero, which caps the rate at about five coins per second.
    /// </summary>
    private float elapse = 0f;
    /// <summary>
    /// Seconds left until the next energy point. Update decrements it with unscaled time, so
    /// regeneration continues while Time.timeScale is 0.
    /// </summary>
    private float energyTime = 360;
    /// <summary>
    /// Scaled seconds since the last airdrop check. It starts at 60, so the first check in Update
    /// fires on the first frame that pushes it past 60.
    /// </summary>
    private float airdropTime = 60;
    /// <summary>
    /// Seconds accumulated toward the next 10-second daily-income tick in CountDown.
    /// </summary>
    private float yellowCircleTime = 0;
    /// <summary>
    /// Idle countdown for the quick-upgrade button hint. Any touch resets it to 3 s; when it runs
    /// out without a touch, CountDown pulses the button.
    /// </summary>
    private float quickTouchTime = 3f;
    /// <summary>
    /// Handles to running coroutines. Each starter method stops the previous instance before
    /// starting a new one, so at most one copy of each effect or timer runs at once.
    /// </summary>
    private Coroutine coinUpEffectCor;
    private Coroutine corGameOver;
    private Coroutine reliveCor;
    private Coroutine delAreaPlane;
    private Coroutine profitRateCor;
    private Coroutine quickRateCor;
    private Coroutine overGame;

    /// <summary>
    /// 主层动画机
    /// </summary>
    private Animator layerAnimator;

    /// <summary>
    /// 是否复活
    /// </summary>
    private bool isRelive = false;

    /// <summary>
    /// Tap counter for the test wingman toggle. It starts at 1, so the first tap makes it even and
    /// takes the enabling branch.
    /// </summary>
    private int wingmanBtnTaps = 1;
    private int coinValue = 1;
    /// <summary>
    /// 是否添加金币增长动画(防止刷新时金币增长动画暴增)
    /// </summary>
    private bool isScaleCoin = false;

    /// <summary>
    /// Settlements left before a full-screen video ad. Settment decrements it and resets it to 3
    /// after showing the ad, so one ad plays for every three settlements.
    /// </summary>
    private int settlementsBeforeAd = 3;

    [SerializeField]
    private GameObject recod;

    /// <summary>
    /// Read-only access to the slider tip object, which OnDragListener hides when a run starts.
    /// </summary>
    public GameObject _sliderTip
    {
        get { return sliderTip; }
    }
    private float curEveryDayCoinTime = 0.0f;
    /// <summary>
    /// 最低出价飞机
    /// </summary>
    private double costCoin = 0.0f;

    /// <summary>
    /// Bounds of the plane levels MinimumCoinCost considers, together with the level it picked.
    /// nowPlaneLevel stays 0 only if the loop finds no candidate.
    /// </summary>
    private int minPlaneLevel = 0;
    private int maxPlaneLevel = 0;
    private int nowPlaneLevel = 0;

    /// <summary>
    /// 等级合成石膏的Transform
    /// </summary>
    [HideInInspector]
    public Transform planeMergePoint
    {
        // Returns the player-level label's transform, so merge effects can aim at that label.
        get { return synthesisPlayerLevel.transform; }
    }
    [SerializeField]
    private Text fireUp;
    [SerializeField]
    private GameObject energyUp;
    [SerializeField]
    private GameObject diamondsClear;
    [SerializeField]
    private Image adEnergyBtn;
    [SerializeField]
    private Animation quickBtn;

    // Use this for initialization
    void Start()
    {
        // Swaps the localized art for the English build. For icons that have a text overlay, the
        // image colour alpha is set to 0 and the first child is activated, so the child is shown
        // in place of the baked-in art while the image keeps its layout and raycast area.
        if (LocalizationManager.Instance.isEnglish)
        {
            synthesisyBtn.GetComponent<Image>().sprite = sprites[1];
            battleBtn.GetComponent<Image>().sprite = sprites[2];
            startImg.sprite = sprites[0];
            setImg.sprite = sprites[3];
            shopImg.sprite = sprites[4];
            synthesisyBtn.GetComponent<Image>().SetNativeSize();
            battleBtn.GetComponent<Image>().SetNativeSize();
            startImg.SetNativeSize();
            setImg.SetNativeSize();
            shopImg.SetNativeSize();

            everyMus.color = new Color(1, 1, 1, 0f);
            everyMus.transform.GetChild(0).gameObject.SetActive(true);
            frImg.color = new Color(1, 1, 1, 0f);
            frImg.transform.GetChild(0).gameObject.SetActive(true);
            fiImg.color = new Color(1, 1, 1, 0f);
            fiImg.transform.GetChild(0).gameObject.SetActive(true);
            TurntableImg.color = new Color(1, 1, 1, 0f);
            TurntableImg.transform.GetChild(0).gameObject.SetActive(true);
            prImg.color = new Color(1, 1, 1, 0f);
            prImg.transform.GetChild(0).gameObject.SetActive(true);
            quImg.color = new Color(1, 1, 1, 0f);
            quImg.transform.GetChild(0).gameObject.SetActive(true);
            quImg.transform.GetChild(1).gameObject.SetActive(false);
            lvPoint.transform.GetChild(1).gameObject.SetActive(true);
            lvPoint.transform.GetChild(0).gameObject.SetActive(false);

            silImg.sprite = sprites[5];
            silImg.SetNativeSize();

            backBtnImg.sprite = sprites[15];
            backBtnImg.SetNativeSize();

            img1.color = new Color(1, 1, 1, 0f);
            img1.transform.GetChild(0).gameObject.SetActive(true);
            img2.color = new Color(1, 1, 1, 0f);
            img2.transform.GetChild(0).gameObject.SetActive(true);
            img3.color = new Color(1, 1, 1, 0f);
            img3.transform.GetChild(0).gameObject.SetActive(true);
            img4.color = new Color(1, 1, 1, 0f);
            img4.transform.GetChild(0).gameObject.SetActive(true);
            img5.color = new Color(1, 1, 1, 0f);
            img5.transform.GetChild(0).gameObject.SetActive(true);
            img6.color = new Color(1, 1, 1, 0f);
            img6.transform.GetChild(0).gameObject.SetActive(true);
            img7.color = new Color(1, 1, 1, 0f);
            img7.transform.GetChild(0).gameObject.SetActive(true);
            img8.color = new Color(1, 1, 1, 0f);
            img8.transform.GetChild(0).gameObject.SetActive(true);
            img9.color = new Color(1, 1, 1, 0f);
            img9.transform.GetChild(0).gameObject.SetActive(true);
            img10.color = new Color(1, 1, 1, 0f);
            img10.transform.GetChild(0).gameObject.SetActive(true);
            img11.color = new Color(1, 1, 1, 0f);
            img11.transform.GetChild(0).gameObject.SetActive(true);

            img13.color = new Color(1, 1, 1, 0f);
            img13.transform.GetChild(0).gameObject.SetActive(true);

            logoImg.sprite = sprites[6];
            logoImg.SetNativeSize();
            bossImg.sprite = sprites[14];
            bossImg.SetNativeSize();
            guideTip.sprite = sprites[7];
            guide1.sprite = sprites[8];
            guide2.sprite = sprites[9];
            img12.sprite = sprites[10];
            guideTip.SetNativeSize();
            guide1.SetNativeSize();
            guide2.SetNativeSize();
            img12.SetNativeSize();
            guide3.sprite = sprites[11];
            guide4.sprite = sprites[12];
            guide5.sprite = sprites[13];
            guide3.SetNativeSize();
            guide4.SetNativeSize();
            guide5.SetNativeSize();
        }

        // Without video ads the luck button is made invisible and stops receiving clicks through
        // its CanvasGroup, and the energy-ad button is deactivated outright.
        if (!SDKTool.Instance.isVideo)
        {
            luckBtn.GetComponent<CanvasGroup>().blocksRaycasts = false;
            luckBtn.GetComponent<CanvasGroup>().alpha = 0.0f;
            adEnergyBtn.gameObject.SetActive(false);
        }

        // CountDown never ends, so it runs for as long as this component is enabled. It is started
        // here rather than in OnShow so that repeated shows do not stack copies of it.
        StartCoroutine(CountDown());

        Debug.Log("安卓模式");
    }

    public override void OnShow(object obj)
    {
        // The task and sign dialogs refresh before the red dot is evaluated at the end of this
        // method, because ShowRedDot reads the completion flags those dialogs may update.
        base.OnShow(obj);
        MonoSingleton<UIMgr>.Instance.GetDlg<TaskDlg>(DlgId.DlgTask).OnRefresh();
        MonoSingleton<UIMgr>.Instance.GetDlg<SignDlg>(DlgId.DlgSign).OnRefresh();

        DynamicData.Instance.isAirportManager = true;
        DynamicData.Instance.isShowUI = true;
        layerAnimator = transform.GetComponent<Animator>();
        layerAnimator.Play("Enter");

        // Level labels show the previous, current and next two levels. At level 1 the previous
        // label reads 0, and the next two lines hide the first two children of caseCenter in that
        // case.
        lastLevel.text = (AppData.Instance.curLevel - 1) + string.Empty;
        curLevel.text = AppData.Instance.curLevel + string.Empty;
        passName.text = curLevel.text;
        nextLevel.text = (AppData.Instance.curLevel + 1) + string.Empty;
        nextNextLevel.text = (AppData.Instance.curLevel + 2) + string.Empty;

        caseCenter.gameObject.transform.GetChild(0).gameObject.SetActive(AppData.Instance.curLevel != 1);
        caseCenter.gameObject.transform.GetChild(1).gameObject.SetActive(AppData.Instance.curLevel != 1);
        // Handlers are added on every OnShow. profitRateCor and quickRateCor are overwritten here
        // without stopping a running instance.
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventScore, ChangeScore);
        MonoSingleton<EventManager>.Instance.AddEvent<int>(EventKey.EventSkill, OnSkill);
        profitRateCor = StartCoroutine(IProfitRate());
        quickRateCor = StartCoroutine(IQuickRate());
        // Must follow the event registration and the coroutine starts, and must precede ShowArrow,
        // because it recomputes averageProfit and the plane price that the later UI reads.
        OnRefresh();

        // Hides leftover skill badges from the previous run. The clones stay in items so they can
        // be reused.
        if (items != null)
        {
            foreach (var item in items)
            {
                item.gameObject.SetActive(false);
            }
        }

        ShowArrow();

        // The energy-ad button is shown at 20 energy or less. It is toggled through alpha and
        // raycastTarget rather than SetActive, so the object stays active and keeps its layout.
        // Settment repeats the same check.
        if (AppData.Instance.curEnergy <= 20)
        {
            SDKTool.Instance.UMStatistics(42, "备战界面出现体力 + 20的展示次数");
            adEnergyBtn.color = new Color(1, 1, 1, 1);
            adEnergyBtn.raycastTarget = true;
        }
        else
        {
            adEnergyBtn.color = new Color(1, 1, 1, 0);
            adEnergyBtn.raycastTarget = false;
        }
        upgradeCenter.SetWingman();
        yellowCircle.Play("DotIdle");

        AirportManager.Instance.LoadAirportInfo();

        // Started here so the dialog opens one frame after the layer has begun its Enter
        // animation.
        StartCoroutine(IShowDlgOrder());
        ShowRedDot();
        MonoSingleton<Player>.Instance.ReStartPos();
    }

    // Update is called once per frame
    void Update()
    {
        elapse += Time.deltaTime;

        // EnemyManager's rate runs the other way from the bar, so it is inverted. Worked example:
        // a rate of 0.25 gives a slider of 0.75 and the label "75%"; the cast to int truncates, so
        // 0.999 shows "99%".
        slider.value = 1f - (float)MonoSingleton<EnemyManager>.Instance.rate;
        nowScore.text = string.Empty + (int)(slider.value * 100f) + "%";

        // Regeneration adds one energy every 360 unscaled seconds. The timer resets and adds the
        // point even when energy is already full; the cap just below then clamps the value back to
        // 80.
        energyTime -= Time.unscaledDeltaTime;
        if (energyTime <= 0)
        {
            energyTime = 360;
            AppData.Instance.curEnergy += 1;
            OnRefresh();
        }

        // Energy is capped at 80. At the cap the countdown text is blanked; below it the remaining
        // time is shown as minutes:seconds plus "+1", for example 125.7 s left shows "02:05+1".
        if (AppData.Instance.curEnergy >= 80)
        {
            AppData.Instance.curEnergy = 80;
            energyBackTime.text = string.Empty;
            synthesisEnergyTime.text = energyBackTime.text;
        }
        else
        {
            energyBackTime.text = string.Format("{0:D2}:{1:D2}", (int)energyTime / 60, (int)energyTime % 60) + "+1";
            synthesisEnergyTime.text = energyBackTime.text;
        }

        // Every 60 scaled seconds an airdrop is offered, but only if none is showing and the best
        // plane has reached level 5. It hides itself after 30 s. Invoke looks the method up by its
        // name string, so renaming HideQirdrop stops the auto-hide without a compile error.
        airdropTime += Time.deltaTime;
        if (airdropTime > 60)
        {
            airdropTime = 0;
            if (!airdrop.activeSelf && AppData.Instance.curMaxPlaneLevel >= 5)
            {
                SDKTool.Instance.UMStatistics(17, "空投包出现次数");
                airdrop.SetActive(true);
                Invoke("HideQirdrop", 30f);
            }
        }

        // The boost glows are shown only while their timers are running and the hangar view is
        // active, so they disappear during battle.
        quickEffect.SetActive(AppData.Instance.curQuickTime > 0 && DynamicData.Instance.isAirportManager);
        profitEffect.SetActive(AppData.Instance.ProfitRateTime > 0 && DynamicData.Instance.isAirportManager);
        if (AppData.Instance.curQuickTime > 0)
        {
            quickPoint.SetActive(true);
            // Remaining boost time is shown as minutes:seconds, for example 95.4 s gives "01:35".
            // The timers themselves are decremented in IQuickRate and IProfitRate, not here.
            doubleTime.text = string.Format("{0:D2}:{1:D2}", (int)AppData.Instance.curQuickTime / 60, (int)AppData.Instance.curQuickTime % 60);
        }
        else
        {

            quickPoint.SetActive(false);
        }
        if (AppData.Instance.ProfitRateTime > 0)
        {
            profitPoint.SetActive(true);
            fiveTime.text = string.Format("{0:D2}:{1:D2}", (int)AppData.Instance.ProfitRateTime / 60, (int)AppData.Instance.ProfitRateTime % 60);
        }
        else
        {
            profitPoint.SetActive(false);
        }
    }
    void HideQirdrop()
    {
        airdrop.SetActive(false);
    }

    /// <summary>
    /// Turns a large number into a short label with a magnitude suffix (K, M, B, T, P, E, Z, Y, S,
    /// each step 1000 times the last). It divides by the range's base, then copies the characters
    /// of the result up to and including the first digit after the decimal point, so the value is
    /// truncated rather than rounded. Example: 12345 becomes 12.345, which is cut to "12.3K". A
    /// whole quotient has no dot and is copied fully: 2000 gives "2K".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string showStr = string.Empty;
        if (num >= 1000 && num < 1000000)
        {
            double number = num / 1000.0f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double number = num / 1000000.0f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double number = num / 1000000000.0f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double number = num / 1e12f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double number = num / 1e15f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double number = num / 1e18f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double number = num / 1e21f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double number = num / 1e24f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double number = num / 1e27f;
            bool pastDot = false;
            foreach (char ch in number.ToString())
            {
                if (pastDot)
                {
                    showStr += ch;
                    break;
                }
                else
                {
                    if (ch == '.')
                    {
                        pastDot = true;
                    }
                    showStr += ch;
                }
            }
            showStr += 'S';
        }
        else
        {
            // Values below 1000, as well as negatives and anything beyond the last range, fall
            // through to here. A positive value below 1.5 is forced to 1 so that a tiny non-zero
            // amount never reads "0"; everything else is truncated by the cast to long, so 999.9
            // shows "999".
            if (num > 0 && num < 1.5)
            {
                num = 1;
            }
            showStr = ((long)num).ToString();
        }
        return showStr;
    }

    public override void OnRefresh()
    {
        // These two must run first, because the labels below read averageProfit, costCoin and
        // nowPlaneLevel, which they compute.
        AverageProfit();
        MinimumCoinCost();
        curSliderCoin.text = SetNumGUI(AppData.Instance.sliderCoin);
        curEnergy.text = AppData.Instance.curEnergy.ToString();
        everyDayCoin.text = SetNumGUI(AppData.Instance.everyDayCoin);
        tempCoin.text = SetNumGUI(DynamicData.Instance.coin);
        energySlider.value = AppData.Instance.curEnergy;

        synthesisPlayerLevel.text = AppData.Instance.playerLevel.ToString();
        synthesisCurLevelExp.text = SetNumGUI(AppData.Instance.curLevelExp);
        // Experience needed for the next player level is (int)(2.2^(level-1)) times 6. The cast
        // applies before the multiplication: level 1 gives 6, and level 3 gives 2.2² = 4.84,
        // truncated to 4, for a total of 24.
        synthesisCurLevelExpSlider.maxValue = (int)Mathf.Pow(2.2f, (AppData.Instance.playerLevel - 1)) * 6;
        synthesisCurLevelExpSlider.value = (float)AppData.Instance.curLevelExp;
        synthesisDiamonds.text = SetNumGUI(AppData.Instance.diamonds);
        curDiamonds.text = synthesisDiamonds.text;
        synthesisCurEnergy.text = curEnergy.text;
        synthesisEnergySlider.value = energySlider.value;

        synthesisCurCoin.text = SetNumGUI(AppData.Instance.coinCount);
        synthesisPlaneLv.text = "LV" + AppData.Instance.curPlane;
        synthesisPlaneName.text = MonoSingleton<ConfigManager>.Instance.planeConfig.GetAirPlaneInfo(AppData.Instance.curPlane).name;
        synthesisCurLevel.text = curLevel.text;
        nameLv.text = curLevel.text;
        // The firepower bonus grows by 0.5 % for each plane level above 1. A best plane of level 5
        // shows "+2%". Only the prefix differs between the English and non-English builds.
        fireUp.text = LocalizationManager.Instance.isEnglish ? "POW：+" + 0.5f * (AppData.Instance.curMaxPlaneLevel - 1) + "%" : "火力提升：+" + 0.5f * (AppData.Instance.curMaxPlaneLevel - 1) + "%";

        // The plane icon is loaded by the name "0" followed by the level, so level 5 loads "05"
        // and level 12 loads "012".
        curBuyPlane.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", nowPlaneLevel));
        curBuyCoin.text = SetNumGUI(costCoin);
        avProfit.text = SetNumGUI(AppData.Instance.averageProfit);

        settmentCoin.text = tempCoin.text;
        //3倍结算
        tripleSettmentCoin.text = SetNumGUI(DynamicData.Instance.coin * 3);

    }

    /// <summary>
    /// 默认平均收益
    /// </summary>
    public void AverageProfit()
    {
        // Sums an income estimate over every occupied slot. Ids of zero or less are treated as
        // empty and skipped. Each plane adds (long)(2^(id-1) × 25 × planeProfitRate /
        // (50.4/(id+8.6) + 1)) to a base of 1. Example: one level-1 plane at rate 1 gives 25 /
        // (50.4/9.6 + 1) = 25 / 6.25 = 4, so averageProfit becomes 5. With no occupied slots, the
        // stored value is left unchanged.
        List<int> airIds = new List<int>();
        airIds.Clear();
        for (int i = 0; i < AppData.Instance.airIds.Count; i++)
        {
            if (AppData.Instance.airIds[i] > 0)
            {
                airIds.Add(AppData.Instance.airIds[i]);
            }
        }
        if (airIds.Count > 0)
        {
            float profit = 1;

            for (int i = 0; i < airIds.Count; i++)
            {
                // planeProfitRate is 5 while IProfitRate's boost timer runs and 1 otherwise, so
                // the boost multiplies every term by five. Each term is truncated to a whole
                // number before it is added.
                profit += (long)(System.Math.Pow(2, airIds[i] - 1) * 25 * AppData.Instance.planeProfitRate / (50.4f / (airIds[i] + 8.6f) + 1));
            }
            AppData.Instance.averageProfit = (long)profit;
        }
    }

    void ChangeScore()
    {

    }

    /// <summary>
    /// Shows the badge for a skill event. It looks up an existing clone by id (the lambda's item is
    /// the list element, not the template field) and clones the template only on the first
    /// occurrence. It then reactivates the badge and passes it the configured skill info.
    /// </summary>
    public void OnSkill(int id)
    {
        var info = MonoSingleton<ConfigManager>.Instance.skillConfig.GetSkillInfo(id);

        var skillItem = items.Find(item => item.id == id);
        if (skillItem == null)
        {
            skillItem = Instantiate(item.gameObject, item.transform.parent).GetComponent<SkillItem>();
            items.Add(skillItem);
        }
        skillItem.gameObject.SetActive(true);

        skillItem.OnShow(info);
    }

    public void SunLine()
    {
        sunLine.Play("Line2");
    }

    public void PauseAnim()
    {
        // Guarded by the shared isPause flag, so a second pause call does not restart the
        // cross-fade. UnPauseAnim is guarded the same way.
        if (!DynamicData.Instance.isPause)
        {
            DynamicData.Instance.isPause = true;
            pause.CrossFade("OnPause");
        }

    }

    public void UnPauseAnim()
    {
        if (DynamicData.Instance.isPause)
        {
            DynamicData.Instance.isPause = false;
            pause.CrossFade("OffPause");
        }
    }

    /// <summary>
    /// Bursts five energy icons outward from clearPoint, 72° apart (2π/5) at a random radius of 1
    /// to 1.5 units, over 0.33 s. Each then flies to the energy counter in 0.55 to 1.05 s. The
    /// icons are only visual: the five energy points are added at once below, before any icon
    /// lands, and each landing only refreshes the labels.
    /// </summary>
    public void EnergyShow()
    {
        float start = 0;
        float part = Mathf.PI * 2 / 5;
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(energyObj, energyObj.transform.parent);
            go.transform.localPosition = clearPoint.transform.position;
            go.SetActive(true);
            float r = UnityEngine.Random.Range(1f, 1.5f);
            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOMove(go.transform.position + new Vector3((float)(r * Math.Sin(start + part * i)), (float)(r * Math.Cos(start + part * i)), 0f), 0.33f));
            s.Append(go.transform.DOMove(energyTarget.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));
            s.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence sq = DOTween.Sequence();
                    sq.Append(energyTarget.transform.DOScale(1.5f, 0.1f));
                    sq.Append(energyTarget.transform.DOScale(1f, 0.1f));
                    sq.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }
                Destroy(go);
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundCoin, false, null, -1);
                OnRefresh();
            });
        }
        AppData.Instance.curEnergy += 5;

        // When the diamond reward marker on the result screen is active, this reward also grants 2
        // diamonds.
        if (diamondsClear.activeSelf)
        {
            AppData.Instance.diamonds += 2f;
        }
    }

    /// <summary>
    /// Drops run coins where an enemy died. The count is random: 0 to 3 normally, or 10 to 14 in
    /// gold-coin mode, since Random.Range with int arguments excludes its upper bound. With a count
    /// of 0 the method returns early, after the sun-line animation has already started.
    /// </summary>
    public void CollectCoin(Vector3 enemyPos)
    {
        sunLine.Play("Line");
        int count = 0;
        if (!DynamicData.Instance.isGoldCoin)
        {
            count = UnityEngine.Random.Range(0, 4);
        }
        else
        {
            count = UnityEngine.Random.Range(10, 15);
        }

        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            // Coins come from the pool, filtered to coin id 0, and are moved under the slider
            // coin's parent so that the UGUI local position computed from the world point lines
            // up.
            GameObject go = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolCoin, item => ((BaseCoin)item).id == 0).gameObject;
            go.transform.SetParent(sliderCoinObj.transform.parent);
            go.transform.localPosition = Utils.WorldToUGUIPosition(enemyPos);
            go.SetActive(true);

            // The middle path point is the start offset by ±1 on each axis, picked at random,
            // which sends the Catmull-Rom curve bulging in one of four diagonal directions before
            // it reaches the counter.
            int xSignIndex = UnityEngine.Random.Range(0, 2);
            int ySignIndex = UnityEngine.Random.Range(0, 2);
            List<int> signs = new List<int>
            {
                -1,
                1
            };
            Vector3[] paths = new Vector3[]
            {
            go.transform.position,
            go.transform.position - new Vector3(signs[xSignIndex], signs[ySignIndex], 0),
            coinTarget.transform.position,
            };

            Sequence s = DOTween.Sequence();
            // A 0.5 s grow to scale 390 and a 0.5 s shrink to 300 run alongside the 1 s path. The
            // Y-axis spin loops forever (-1) and ends only when the object is destroyed on
            // arrival.
            s.Append(go.transform.DOScale(390, 0.5f));
            s.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180f, 0f), 0.5f, RotateMode.Fast).SetLoops(-1);
            var tween = go.transform.DOPath(paths, 1f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence ss = DOTween.Sequence();
                    ss.Append(coinTarget.transform.DOScale(1.5f, 0.1f));
                    ss.Append(coinTarget.transform.DOScale(1f, 0.1f));
                    ss.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }
                Destroy(go);
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundCoin, false, null, 6);
                // Each landing coin adds the current coin-value upgrade's value to the run total,
                // so the run's payout grows with the number of coins that actually land.
                DynamicData.Instance.coin += (long)AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].value;

                OnRefresh();
            });
            tween.SetEase(Ease.InOutSine);
        }
    }

    /// <summary>
    /// Spawns one gold coin per call in gold-coin mode, at most once every 0.2 scaled seconds. Each
    /// landing adds exactly 1 to the run coin, independent of the coin-value upgrade.
    /// </summary>
    public void GoldCoin(Vector3 enemyPos)
    {
        if (DynamicData.Instance.isGoldCoin && elapse > 0.2f)
        {
            elapse = 0;
            GameObject go = Instantiate(sliderCoinObj, sliderCoinObj.transform.parent);
            go.transform.localPosition = Utils.WorldToUGUIPosition(enemyPos);
            go.SetActive(true);

            Vector3[] paths = new Vector3[]
            {
            go.transform.position,
            go.transform.position - new Vector3(1, 1, 0),
            coinTarget.transform.position,
            };

            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOScale(390, 0.5f));
            s.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180f, 0f), 0.5f, RotateMode.Fast).SetLoops(-1);
            var tween = go.transform.DOPath(paths, 1f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence ss = DOTween.Sequence();
                    ss.Append(coinTarget.transform.DOScale(1.5f, 0.1f));
                    ss.Append(coinTarget.transform.DOScale(1f, 0.1f));
                    ss.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }
                Destroy(go);
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundCoin, false, null, 6);
                DynamicData.Instance.coin += 1;
                OnRefresh();
            });
            tween.SetEase(Ease.InOutSine);
        }
    }

    /// <summary>
    /// Decorative burst only: count copies of the slider coin fan out evenly on a circle of radius
    /// 1 to 1.5 around startPos and then fly to endPos. No currency changes on landing. The -50 z
    /// offset places the copies in front of the other UI. Each arrival calls OnRefresh, so labels
    /// updated before the call catch up as the coins land.
    /// </summary>
    public void CollectCoin(Vector3 startPos, int count, GameObject endPos)
    {
        float start = 0;
        float part = Mathf.PI * 2 / count;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(sliderCoinObj, sliderCoinObj.transform.parent);
            go.transform.localPosition = startPos + new Vector3(0, 0, -50);
            go.SetActive(true);
            float r = UnityEngine.Random.Range(1f, 1.5f);

            Sequence c = DOTween.Sequence();
            c.Append(go.transform.DOScale(390, 0.5f));
            c.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180f, 0f), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);

            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOMove(go.transform.position + new Vector3((float)(r * Math.Sin(start + part * i)), (float)(r * Math.Cos(start + part * i)), 0f), 0.33f));
            s.Append(go.transform.DOMove(endPos.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));
            s.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence sq = DOTween.Sequence();
                    sq.Append(endPos.transform.DOScale(1.5f, 0.1f));
                    sq.Append(endPos.transform.DOScale(1f, 0.1f));
                    sq.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                        return;
                    });
                }
                Destroy(go);
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundCoin, false, null, -1);
                OnRefresh();
            });
        }
    }

    /// <summary>
    /// Like the decorative burst, but each landing credits coin/count to coinCount, so the full
    /// amount is paid only once every coin has arrived. Example: 10 coins carrying 500 credit 50
    /// each. The burst radius is smaller, 0.2 to 0.8 units.
    /// </summary>
    public void CollectCoin(Vector3 enemyPos, int count, double coin)
    {
        float start = 0;
        float part = Mathf.PI * 2 / count;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(coinObj, coinObj.transform.parent);
            go.transform.localPosition = enemyPos + new Vector3(0, 0, -50);
            go.SetActive(true);
            float r = UnityEngine.Random.Range(0.2f, 0.8f);

            Sequence c = DOTween.Sequence();
            c.Append(go.transform.DOScale(390, 0.5f));
            c.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180f, 0f), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);
            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOMove(go.transform.position + new Vector3((float)(r * Math.Sin(start + part * i)), (float)(r * Math.Cos(start + part * i)), 0f), 0.33f));
            s.Append(go.transform.DOMove(coinImg.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));
            s.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence sq = DOTween.Sequence();
                    sq.Append(coinImg.transform.DOScale(1.5f, 0.1f));
                    sq.Append(coinImg.transform.DOScale(1f, 0.1f));
                    sq.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                        return;
                    });
                }
                Destroy(go);
                AppData.Instance.coinCount += coin / count;
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundCoin, false, null, -1);

                OnRefresh();
            });
        }
    }

    /// <summary>
    /// Pays out the accumulated daily income. The flight is only decorative. The payout is moved
    /// into sliderCoin at once, the pool is zeroed, and the 24-hour cycle is restarted by writing
    /// totalTime back to AppData and clearing the elapsed collect time. The timestamp is recorded
    /// before the cycle restarts. ShowArrow runs last because the new balance can make upgrades
    /// affordable.
    /// </summary>
    public void EveryDayCoinCollect()
    {
        CollectCoin(coinEveryImg.transform.localPosition, 20, sliderCoinImg);
        AppData.Instance.curTime = Utils.GetDateTime(DateTime.Now);
        AppData.Instance.sliderCoin += AppData.Instance.everyDayCoin;
        AppData.Instance.everyDayCoin = 0;
        AppData.Instance.totalTime = totalTime;
        AppData.Instance.curEveryDayCoinTime = 0f;
        ShowArrow();
    }

    /// <summary>
    /// A smaller 1.1× bounce of the coin icon. It shares the isScaleCoin guard, so it is skipped
    /// while any pickup bounce is playing.
    /// </summary>
    public void CoinBeat()
    {
        if (!isScaleCoin)
        {
            isScaleCoin = true;
            Sequence sq = DOTween.Sequence();
            sq.Append(coinImg.transform.DOScale(1.1f, 0.1f));
            sq.Append(coinImg.transform.DOScale(1f, 0.1f));
            sq.AppendCallback(() =>
            {
                isScaleCoin = false;
                return;
            });
        }
    }

    /// <summary>
    /// The general-purpose pickup: clones obj, bursts the copies around startPos and flies them to
    /// endObj. Each arrival credits coin/count to the currency picked by typeCoin: 0 for diamonds,
    /// 1 for coinCount, and any other value for sliderCoin.
    /// </summary>
    public void CollectCoin(GameObject obj, Vector3 startPos, GameObject endObj, int count, double coin, int typeCoin)
    {
        float start = 0;
        float part = Mathf.PI * 2 / count;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(obj, obj.transform.parent);
            go.transform.localPosition = startPos + new Vector3(0, 0, -50);
            go.SetActive(true);
            float r = UnityEngine.Random.Range(1f, 1.5f);
            Sequence c = DOTween.Sequence();
            c.Append(go.transform.DOScale(390, 0.5f));
            c.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180f, 0f), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);
            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOMove(go.transform.position + new Vector3((float)(r * Math.Sin(start + part * i)), (float)(r * Math.Cos(start + part * i)), 0f), 0.33f));
            s.Append(go.transform.DOMove(endObj.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));
            s.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence sq = DOTween.Sequence();
                    sq.Append(endObj.transform.DOScale(1.1f, 0.1f));
                    sq.Append(endObj.transform.DOScale(1f, 0.1f));
                    sq.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                        return;
                    });
                }
                Destroy(go);


                if (typeCoin == 0)
                {
                    AppData.Instance.diamonds += coin / count;
                }
                else if (typeCoin == 1)
                {
                    AppData.Instance.coinCount += coin / count;
                }
                else
                {
                    AppData.Instance.sliderCoin += coin / count;
                }
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundCoin, false, null, -1);
                OnRefresh();

            });
        }
    }

    /// <summary>
    /// Both helpers clone diamondObj and start the burst at the layer origin. They differ only in
    /// their target icon and in the currency credited.
    /// </summary>
    public void CollectDiamonds(int count, double coin)
    {
        CollectCoin(diamondObj, Vector3.zero, diamondTarget, count, coin, 0);
    }

    public void CollectCoins(int count, double coin)
    {
        CollectCoin(diamondObj, Vector3.zero, coinTarget, count, coin, 1);
    }

    /// <summary>
    /// Decorative only. Settment calls the same overload directly, after it has already moved the
    /// run coin into sliderCoin.
    /// </summary>
    public void CollectSliderCoin()
    {
        CollectCoin(coinObj.transform.position, 20, sliderCoinImg);
    }

    /// <summary>
    /// Dispatches every main-layer button by its GameObject name, so renaming a button in the scene
    /// silently disconnects it. The click sound plays before the name is checked, even for names
    /// that match no branch.
    /// </summary>
    public void OnBtnListener(GameObject btn)
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);
        if (btn.name == "AddSilverCoinBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgCoin, null);
        }
        else if (btn.name == "AddEnergyBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgEnergy, null);
        }
        else if (btn.name == "RedeemCode")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgRedeemCode, null);
        }
        else if (btn.name == "AdEnergyBtn")
        {
            SDKTool.Instance.UMStatistics(43, "备战界面点击体力 + 20视频入口次数");
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgEnergyUp, null);
        }
        else if (btn.name == "SetBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgSet, null);
        }
        else if (btn.name == "BgDaily")
        {
            // Daily-income collection has three outcomes. Offline in a non-English build, a notice
            // with the argument "0" is shown. After more than 3600 s since the last collect, the
            // video offer dialog opens. Otherwise the income is collected directly.
            if (Application.internetReachability == NetworkReachability.NotReachable && !MonoSingleton<LocalizationManager>.Instance.isEnglish)
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgNextTip, "0");
            }
            else if (AppData.Instance.curEveryDayCoinTime > 3600)
            {
                SDKTool.Instance.UMStatistics(30, "战机玩法银币离线奖励视频页面展示次数");
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgEveryDayCoin, null);
            }
            else
            {
                EveryDayCoinCollect();
            }

        }
        else if (btn.name == "ReStartBtn")
        {
            // The case animation is chosen by whether the case is raised. Both branches schedule
            // Narrow after 0.5 s, which updates the level labels and rewinds the animation.
            // Settment runs immediately, so currency is banked before the labels change.
            if (DynamicData.Instance.isCaseUp)
            {
                caseCenter["Narrow2"].speed = 1.0f;
                caseCenter.Play("Narrow2");
                Invoke("Narrow", 0.5f);
            }
            else
            {
                caseCenter["Narrow"].speed = 1.0f;
                caseCenter.Play("Narrow");
                Invoke("Narrow", 0.5f);
            }


            Settment();

            // Two tutorial steps are tied to particular levels: the wingman lock guide at level 6
            // and the plane-rate guide at level 7, each fired only until its guide id is recorded
            // as complete.
            if (!AppData.Instance.completeGuids.Contains(GuideId.WingmanLockBtn) && AppData.Instance.curLevel == 6)
            {
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideWingmanLockBtn);
            }
            if (!AppData.Instance.completeGuids.Contains(GuideId.PlaneRateBtn) && AppData.Instance.curLevel == 7)
            {
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuidePlaneRateBtn);
            }
        }
        else if (btn.name == "ReliveBtn")
        {
            // The game is frozen before the ad. In the English build with no video views left, the
            // method returns with timeScale still at 0 and shows an ad notice. If the ad fails, a
            // 1-second Timer replaces the current countdown and leads to the normal death
            // sequence.
            Time.timeScale = 0;
            if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                Debug.Log("视频测试次数用完...");
                return;
            }

            SDKTool.Instance.SetAdFailCallback(() => { reliveCor = StartCoroutine(Timer(1.0f)); });

            SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", delegate
            {
                MonoSingleton<Player>.Instance.StopDanger();
                if (reliveCor != null)
                {
                    StopCoroutine(reliveCor);
                    reliveCor = null;
                    relive.SetActive(false);
                }
                AppData.Instance.videoCount--;
                SDKTool.Instance.UMStatistics(33, "复活页面点击复活次数");
                Time.timeScale = 1f;
                DynamicData.Instance.isStart = true;
                MonoSingleton<Player>.Instance.Relive();
                DynamicData.Instance.isSuperweapon = true;
            });
        }
        else if (btn.name == "LuckBtn")
        {
            // Child 1 of the luck button is active until the luck meter fills. While it is active,
            // a watched video triples the run coin and settles. Once the meter is full, the button
            // opens the slot dialog instead and empties the meter.
            if (btn.transform.GetChild(1).gameObject.activeSelf)
            {
                if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", delegate
                {
                    SDKTool.Instance.UMStatistics(35, "结算界面点击3倍视频次数");
                    AppData.Instance.videoCount--;
                    DynamicData.Instance.coin *= 3;
                    Settment();
                });
            }
            else
            {
                SDKTool.Instance.UMStatistics(37, "结算界面点击幸运大奖次数");
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgLaBa, null);
                luckRate.fillAmount = 0f;
            }
        }
        else if (btn.name == "AddDiamondsBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgDiamonds, null);
        }
        else if (btn.name == "Airdrop")
        {
            SDKTool.Instance.UMStatistics(18, "空投包点击次数");
            btn.gameObject.SetActive(false);
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgAirdrop, null);
        }
        else if (btn.name == "TurntableBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgTurntable, null);
        }
        else if (btn.name == "SynthesisBtn")
        {
            // Switches to the hangar view: the hangar is shown, the battle panel hidden (which
            // also resets the player position) and the upgrade panel closed.
            DynamicData.Instance.isAirportManager = true;
            ShowAirportManager();
            HideBattlePanel();
            upgradeCenter.HideUpgrade();

            if (!AppData.Instance.completeGuids.Contains(GuideId.BuyPlaneBtn))
            {
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideBuyPlaneBtn);
            }
        }
        else if (btn.name == "BattleBtn")
        {
            // Switches to the battle-prep view. The upgrade panel is refreshed and the current
            // plane selected before the panels swap, so the approaching player model uses the
            // selected plane.
            DynamicData.Instance.isAirportManager = false;
            upgradeCenter.OnRefresh();
            MonoSingleton<PlayerManager>.Instance.SelectPlane(AppData.Instance.curPlane);
            HideAirportManager();
            ShowBattlePanel();

            if (!AppData.Instance.completeGuids.Contains(GuideId.Battle))
            {
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideBattle);
            }
        }
        else if (btn.name == "ListingBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgListing, null);
            btn.transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (btn.name == "AirportMain")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgSwitchPlane, null);
        }
        else if (btn.name == "QuickUpgradeBtn")
        {
            SDKTool.Instance.UMStatistics(24, "双倍加速页面展示次数");
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgQuicken, null);
            quickBtn.Play("QuickBtn_Idle");
        }
        else if (btn.name == "SignBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgSign, null);
        }
        else if (btn.name == "RankBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgRank, null);
        }
        else if (btn.name == "ShopBtn")
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgPlaneShop, null);
        }
        else if (btn.name == "WingmanBtn")
        {
            // Test toggle keyed on the parity of the tap count. Even counts force wingman 3 and
            // level 4 and show the test marker. Odd counts clear the wingman (-1) and return to
            // level 1. WingmanManager is then told to apply the selection.
            wingmanBtnTaps++;
            if (wingmanBtnTaps % 2 == 0)
            {
                btn.transform.GetChild(0).gameObject.SetActive(true);
                AppData.Instance.selectWingman = 3;
                AppData.Instance.curLevel = 4;
                testLv.SetActive(true);
                curLevel.gameObject.SetActive(false);
            }
            else
            {
                btn.transform.GetChild(0).gameObject.SetActive(false);
                AppData.Instance.selectWingman = -1;
                AppData.Instance.curLevel = 1;
                testLv.SetActive(false);
                curLevel.gameObject.SetActive(true);
            }

            MonoSingleton<WingmanManager>.Instance.OnSelectWingman();
        }
        else if (btn.name == "PlaneBtn")
        {
            // Buying requires a free hangar slot. Without one, a notice is shown and nothing else
            // happens, not even the guide trigger or the refresh.
            if (AirportManager.Instance.layoutBoxes.GetEmptyBox() == null)
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgNotice, null);
                return;
            }

            // The price is recomputed right before the purchase because coinCount or plane levels
            // may have changed since the last refresh. After the purchase, the level's purchase
            // count goes up, which raises the next price of that level in MinimumCoinCost.
            MinimumCoinCost();
            if (AppData.Instance.coinCount < costCoin)
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgGetCoin, null);
            }
            else
            {
                AppData.Instance.coinCount -= costCoin;
                AppData.Instance.coinRatesDic[nowPlaneLevel]++;
                curBuyPlane.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", nowPlaneLevel));
                curBuyCoin.text = SetNumGUI(costCoin);
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundBuyPlane, false, null, 6);
                AirportManager.Instance.CreatePlane(nowPlaneLevel);
            }

            if (!AppData.Instance.completeGuids.Contains(GuideId.SynthesisPlane))
            {
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideSynthesisPlane);
            }

            OnRefresh();
        }
        else if (btn.name == "StartBtn")
        {
            // A run costs 5 energy. Below that, the energy dialog opens and the run does not
            // start.
            if (AppData.Instance.curEnergy < 5)
            {
                MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgEnergy, null);
                return;
            }
            MonoSingleton<PlayerManager>.Instance.SelectPlane(AppData.Instance.curPlane);
            if (AppData.Instance.curLevel == 1 && !AppData.Instance.completeGuids.Contains(GuideId.PlayGame))
            {
                Invoke("GuidePlayGame", 1f);
            }

            HideAirportManager();
            leftCenter.SetActive(false);
            // The "-5 energy" popup is placed 100 units above the player's screen position before
            // it plays.
            showEnergy.gameObject.transform.localPosition = Utils.WorldToUGUIPosition(MonoSingleton<Player>.Instance.pos) + Vector3.up * 100;
            layerAnimator.Play("Hide");
            MonoSingleton<EnemyManager>.Instance.LoadLevelInfo(AppData.Instance.curLevel);
            DynamicData.Instance.isStart = true;
            DynamicData.Instance.isEnd = false;
            // timeScale is forced back to 1 in case a pause or relive screen left it at 0.
            Time.timeScale = 1f;
            MonoSingleton<CameraFollow>.Instance.CameraUp();
            MonoSingleton<EnvManager>.Instance.ExitAnim();

            showEnergy.Play("Energy");
            AppData.Instance.curEnergy -= 5;
            upgradeCenter.HideUpgrade();
            OnRefresh();
        }
    }

    //创建飞机所需最少金币
    private void MinimumCoinCost()
    {
        // Picks the plane to offer from levels max(best-8, 1) to max(best-4, 1). The base price is
        // 100 × 1.07^n for level 1 and 3.1^(level-2) × 1600 × 1.175^n otherwise, where n is the
        // number of purchases so far at that level. For comparison each step up halves the price,
        // so higher levels win unless they have become disproportionately expensive. The
        // unweighted price of the winner is stored.
        costCoin = double.MaxValue;
        minPlaneLevel = Math.Max(AppData.Instance.curMaxPlaneLevel - 8, 1);
        maxPlaneLevel = Math.Max(AppData.Instance.curMaxPlaneLevel - 4, 1);
        nowPlaneLevel = 0;
        for (int i = minPlaneLevel, j = 0; i <= maxPlaneLevel; i++, j++)
        {
            // Worked example with best level 10: the candidates are levels 2 to 6. With no
            // purchases, level 2 weighs 1600 and level 3 weighs 4960/2 = 2480, so level 2 is
            // offered at 1600. After ten level-2 purchases its price is about 1600 × 5.02 ≈ 8025,
            // so level 3 is offered at 4960. coinRatesDic needs an entry for every level in the
            // range.
            double weightedCost = i == 1 ?
                 100 * Mathf.Pow(1.07f, AppData.Instance.coinRatesDic[i]) :
                 Mathf.Pow(3.1f, i - 2) * 1600f * Mathf.Pow(1.175f, AppData.Instance.coinRatesDic[i]);
            weightedCost = weightedCost / Math.Pow(2, j);

            if (weightedCost < costCoin)
            {
                nowPlaneLevel = i;
                costCoin = i == 1 ?
                     100 * Mathf.Pow(1.07f, AppData.Instance.coinRatesDic[i]) :
                     Mathf.Pow(3.1f, i - 2) * 1600f * Mathf.Pow(1.175f, AppData.Instance.coinRatesDic[i]);
            }
        }
    }

    #region Coroutines
    /// <summary>
    /// Runs 0.5 s after the restart button, once the case has shrunk. It writes the level labels
    /// for the new level and then plays Narrow backwards from its last frame (time set to the clip
    /// length, speed -1), which expands the case back into place.
    /// </summary>
    private void Narrow()
    {
        lastLevel.text = (AppData.Instance.curLevel - 1) + string.Empty;
        curLevel.text = AppData.Instance.curLevel + string.Empty;
        passName.text = curLevel.text;
        nextLevel.text = (AppData.Instance.curLevel + 1) + string.Empty;
        nextNextLevel.text = (AppData.Instance.curLevel + 2) + string.Empty;

        caseCenter.gameObject.transform.localPosition = Vector3.zero;
        caseCenter["Narrow"].time = caseCenter["Narrow"].length;
        caseCenter["Narrow"].speed = -1;
        caseCenter.Play("Narrow");
        DynamicData.Instance.isCaseUp = false;
    }

    /// <summary>
    /// Ends a run and returns to the hub. The run coin is banked into sliderCoin and zeroed before
    /// the decorative flight, so the balance is already correct when the labels refresh. The
    /// ReEnter variant depends on whether the run ended through the relive or timeout path. Player,
    /// enemies, camera, environment and per-run data are reset, and the settlement ad counter ticks
    /// down.
    /// </summary>
    public void Settment()
    {
        caseCenter.gameObject.transform.GetChild(0).gameObject.SetActive(AppData.Instance.curLevel != 1);
        caseCenter.gameObject.transform.GetChild(1).gameObject.SetActive(AppData.Instance.curLevel != 1);
        AppData.Instance.sliderCoin += DynamicData.Instance.coin;
        DynamicData.Instance.coin = 0;
        CollectCoin(coinObj.transform.position, 20, sliderCoinImg);
        synthesisyBtn.transform.DOScale(1f, 0.2f);
        battleBtn.transform.DOScale(1.1f, 0.2f);

        if (isRelive)
        {
            layerAnimator.Play("ReEnter");
        }
        else
        {
            layerAnimator.Play("ReEnter2");
        }
        // isRelive is cleared right after it is read, so the next settlement defaults to ReEnter2
        // unless Timer or IOverGame set it again.
        isRelive = false;
        MonoSingleton<EnvManager>.Instance.SetEnv();
        MonoSingleton<EnemyManager>.Instance.HideEnemy();
        if (items != null)
        {
            foreach (var item in items)
            {
                item.gameObject.SetActive(false);
            }
        }
        MonoSingleton<Player>.Instance._player.SetActive(true);
        MonoSingleton<Player>.Instance.ReStartPos();
        DynamicData.Instance.ReSet();
        DynamicData.Instance.curEnemyCount = 0;
        MonoSingleton<Player>.Instance.Approach(1);
        MonoSingleton<CameraFollow>.Instance.CameraDown();
        MonoSingleton<EnvManager>.Instance.EnterAnim();
        ShowArrow();

        leftCenter.SetActive(true);

        // One of two hub music tracks is chosen at random with equal odds.
        int v = UnityEngine.Random.Range(0, 2);
        if (v == 0)
        {
            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundMain, true, null, 6);
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundMain2, true, null, 6);
        }

        DynamicData.Instance.isShowUI = true;
        upgradeCenter.OnRefresh();
        pause.CrossFade("OffPause");
        if (AppData.Instance.curEnergy <= 20)
        {
            SDKTool.Instance.UMStatistics(42, "备战界面出现体力 + 20的展示次数");
            adEnergyBtn.color = new Color(1, 1, 1, 1);
            adEnergyBtn.raycastTarget = true;
        }
        else
        {
            adEnergyBtn.color = new Color(1, 1, 1, 0);
            adEnergyBtn.raycastTarget = false;
        }

        if (!AppData.Instance.completeGuids.Contains(GuideId.PlaneSelect))
        {
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuidePlaneSelect);
        }

        SDKTool.Instance.HideAd(AdType.Banner.ToString(), "1");

        settlementsBeforeAd--;
        if (settlementsBeforeAd <= 0)
        {
            settlementsBeforeAd = 3;
            SDKTool.Instance.ShowAd(AdType.ScreenVideo.ToString(), "1", null);
        }
    }

    public void UpgradeCenterOnRefresh()
    {
        upgradeCenter.OnRefresh();
    }
    /// <summary>
    /// Drives the daily-income cycle and the idle button hint. Income accrues at 1 % of the income
    /// attribute per second. Example: with an attribute of 500 that is 5 per second, so a 10-second
    /// tick adds 50, and an expired cycle resets the pool to 500 × 864 = 432,000, a full day's
    /// worth.
    /// </summary>
    private IEnumerator CountDown()
    {
        if (AppData.Instance.totalTime > 0)
        {
            //离线时间内的钱
            if (AppData.Instance.outTime != 0)
            {
                AppData.Instance.everyDayCoin += (long)((int)AppData.Instance.outSpanTime * AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].value * 0.01f);
            }
            OnRefresh();
        }
        else
        {
            AppData.Instance.everyDayCoin = (long)(AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].value * 864);
            yellowBg.fillAmount = 1;
        }

        while (true)
        {
            if (AppData.Instance.totalTime > 0)
            {
                // The cycle's time left is shown as hours:minutes, for example 5000 s gives
                // "01:23". The fill shows the fraction elapsed: 21,600 s left gives (86400 -
                // 21600) / 86400 = 0.75.
                everyDayBackTime.text = string.Format("{0:D2}:{1:D2}", (int)AppData.Instance.totalTime / 3600, (int)(AppData.Instance.totalTime % 3600) / 60);
            }
            else
            {
                everyDayBackTime.text = "00:00";
            }
            yellowBg.fillAmount = (totalTime - AppData.Instance.totalTime) / totalTime;
            // Income ticks use scaled time and stop while the game is frozen. The time since the
            // last collect uses unscaled time and keeps counting.
            yellowCircleTime += Time.deltaTime;

            if (yellowCircleTime >= 10)
            {
                yellowCircleTime = 0;
                if (AppData.Instance.totalTime > 0)
                {
                    AppData.Instance.everyDayCoin += (long)(AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].value * 0.1f);
                }
            }
            AppData.Instance.curEveryDayCoinTime += Time.unscaledDeltaTime;


            // Any touch restarts the 3-second idle window. The hint pulse only plays when a full
            // window passes with no touch while the hangar view is active.
            if (Input.touchCount > 0)
            {
                quickTouchTime = 3f;
            }

            quickTouchTime -= Time.deltaTime;

            if (quickTouchTime <= 0)
            {
                quickTouchTime = 3f;
                if (Input.touchCount < 1 && DynamicData.Instance.isAirportManager)
                {
                    quickBtn.Play("QuickBtnScale");
                }
            }

            yield return null;
        }
    }

    public void YellowCircle()
    {
        OnRefresh();
    }

    /// <summary>
    /// Restarts the result-screen coroutine so that overlapping game-over calls do not run two
    /// result sequences.
    /// </summary>
    public void ShowGameOver()
    {
        if (corGameOver != null)
        {
            StopCoroutine(corGameOver);
            corGameOver = null;
        }
        corGameOver = StartCoroutine(IShowOver());
    }
    /// <summary>
    /// Waits one frame, then shows the result screen and advances the luck meter by 0.34, so the
    /// third result screen fills it (3 × 0.34 = 1.02). Gameplay stops only after a further second,
    /// and the ads appear two seconds after that.
    /// </summary>
    private IEnumerator IShowOver()
    {
        yield return null;
        layerAnimator.Play("Over");
        SDKTool.Instance.UMStatistics(34, "结算界面展示次数");
        luckRate.fillAmount += 0.34f;
        if (luckRate.fillAmount >= 1)
        {
            luckAnim.Play("LuckBtn");
            luckBtn.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            luckBtn.transform.GetChild(1).gameObject.SetActive(true);
            luckAnim.Play("Idle");
        }
        pause.CrossFade("OffPause");
        yield return new WaitForSeconds(1f);
        DynamicData.Instance.isStart = false;
        Time.timeScale = 1f;
        MonoSingleton<Player>.Instance.GameOver();
        // The diamond bonus marker is shown when the level just finished (curLevel - 1) is 2 or a
        // multiple of 5. At level 1 that value is 0, which also counts. The energy reward label is
        // shifted to make room when the marker is visible.
        diamondsClear.SetActive(AppData.Instance.curLevel - 1 == 2 || (AppData.Instance.curLevel - 1) % 5 == 0);
        if (diamondsClear.activeSelf)
        {
            energyUp.transform.localPosition = new Vector3(45.2f, -57.3f, 0);
        }
        else
        {
            energyUp.transform.localPosition = new Vector3(-30f, -57.3f, 0);
        }
        yield return new WaitForSeconds(2f);
        SDKTool.Instance.ShowAd(AdType.Interstitial.ToString(), "1");
        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1");
    }

    public void ShowCaseRoll()
    {
        Invoke("CaseRoll", 3f);
    }

    public void CaseRoll()
    {
        caseCenter.Play("Roll");
        EnergyShow();
    }

    /// <summary>
    /// Shows the relive offer with a 4-second countdown. Any earlier countdown is stopped first, so
    /// only one can end the run.
    /// </summary>
    public void Relive()
    {
        pause.CrossFade("OnPause");
        relive.SetActive(true);
        if (reliveCor != null)
        {
            StopCoroutine(reliveCor);
            reliveCor = null;
        }
        reliveCor = StartCoroutine(Timer(4.0f));
    }

    /// <summary>
    /// Counts down in unscaled time because the relive screen runs with timeScale at 0. The label
    /// and tick sound update only when the floored second changes: 4.0 shows "4" briefly, then "3",
    /// "2", "1" and "0". When time runs out, the player explodes, and a random owned wingman may be
    /// offered as a free trial.
    /// </summary>
    private IEnumerator Timer(float time)
    {
        yield return null;
        while (time > 0)
        {
            string t = Mathf.FloorToInt(time).ToString();
            if (t != this.timeBack.text)
            {
                this.timeBack.text = t;
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBackTime, false, null, 6);
            }
            time -= Time.unscaledDeltaTime;
            yield return null;
        }
        yield return null;
        Time.timeScale = 1f;
        relive.SetActive(false);
        DynamicData.Instance.isStart = false;
        MonoSingleton<Player>.Instance._player.SetActive(false);
        MonoSingleton<EnvManager>.Instance.ShockBig();
        MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundPlaneBoom, false, null, 6);
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        GameObject go = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => ((BaseEffect)item).id == 1).gameObject;
        go.transform.position = MonoSingleton<Player>.Instance.pos;
        yield return new WaitForSeconds(1);
        if (LocalizationManager.Instance.isEnglish)
        {
            // The free-trial offer needs owned wingmen and video support. The English build also
            // requires video views left.
            if (AppData.Instance.wingmanDatas.Count > 0 && SDKTool.Instance.isVideo && AppData.Instance.videoCount > 0)
            {
                free.SetActive(true);
                int index = UnityEngine.Random.Range(0, AppData.Instance.wingmanDatas.Count);
                AppData.Instance.curFreeWingman = AppData.Instance.wingmanDatas[index];

            }
        }
        else
        {
            if (AppData.Instance.wingmanDatas.Count > 0 && SDKTool.Instance.isVideo)
            {
                free.SetActive(true);
                int index = UnityEngine.Random.Range(0, AppData.Instance.wingmanDatas.Count);
                AppData.Instance.curFreeWingman = AppData.Instance.wingmanDatas[index];
            }
        }

        yield return null;
        MonoSingleton<Player>.Instance.ReStart();
        // The explosion effect is returned to its pool only here, after the one-second wait, so it
        // plays to completion first.
        MonoSingleton<PoolManager>.Instance.SetUnit(go.GetComponent<BaseEffect>());
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventCallPlayer);
        layerAnimator.Play("OverRelive");
        SDKTool.Instance.UMStatistics(34, "结算界面展示次数");
        diamondsClear.SetActive(false);
        energyUp.transform.localPosition = new Vector3(-30f, -57.3f, 0);
        luckRate.fillAmount += 0.34f;
        if (luckRate.fillAmount >= 1)
        {
            luckAnim.Play("LuckBtn");
            luckBtn.transform.GetChild(1).gameObject.SetActive(false);
            SDKTool.Instance.UMStatistics(36, "结算界面展示幸运大奖次数");
        }
        else
        {
            luckBtn.transform.GetChild(1).gameObject.SetActive(true);
            luckAnim.Play("Idle");
        }

        // Each loss raises the item drop chance by EnemyManager's step, capped at its maximum.
        AppData.Instance.propProbability = Mathf.Min(MonoSingleton<EnemyManager>.Instance.maxPropProbability, AppData.Instance.propProbability + MonoSingleton<EnemyManager>.Instance.propProbabilityStep);

        // Marks the run as ended through this path, so the next Settment plays ReEnter instead of
        // ReEnter2.
        isRelive = true;
        yield return new WaitForSeconds(1);
        SDKTool.Instance.ShowAd(AdType.Interstitial.ToString(), "1");
    }

    /// <summary>
    /// Same death sequence as the relive timeout, but with a 2-second countdown. It also turns off
    /// the superweapon call and shows a banner ad before the interstitial.
    /// </summary>
    public void OverGame()
    {
        pause.CrossFade("OnPause");
        if (overGame != null)
        {
            StopCoroutine(overGame);
            overGame = null;
        }
        overGame = StartCoroutine(IOverGame(2f));
    }

    private IEnumerator IOverGame(float time)
    {
        yield return null;
        while (time > 0)
        {
            string t = Mathf.FloorToInt(time).ToString();
            if (t != this.timeBack.text)
            {
                this.timeBack.text = t;
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBackTime, false, null, 6);
            }
            time -= Time.unscaledDeltaTime;
            yield return null;
        }
        yield return null;
        Time.timeScale = 1f;
        DynamicData.Instance.isStart = false;
        MonoSingleton<Player>.Instance._player.SetActive(false);
        MonoSingleton<EnvManager>.Instance.ShockBig();
        MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundPlaneBoom, false, null, 6);
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        GameObject go = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => ((BaseEffect)item).id == 1).gameObject;
        go.transform.position = MonoSingleton<Player>.Instance.pos;
        yield return new WaitForSeconds(1);
        if (LocalizationManager.Instance.isEnglish)
        {
            if (AppData.Instance.wingmanDatas.Count > 0 && SDKTool.Instance.isVideo && AppData.Instance.videoCount > 0)
            {
                free.SetActive(true);
                SDKTool.Instance.UMStatistics(39, "满级试用UI展示次数");
                int index = UnityEngine.Random.Range(0, AppData.Instance.wingmanDatas.Count);
                AppData.Instance.curFreeWingman = AppData.Instance.wingmanDatas[index];
                Debug.Log("AppData.Instance.curFreeWingman:" + AppData.Instance.curFreeWingman);
            }
        }
        else
        {
            if (AppData.Instance.wingmanDatas.Count > 0 && SDKTool.Instance.isVideo)
            {
                free.SetActive(true);
                SDKTool.Instance.UMStatistics(39, "满级试用UI展示次数");
                int index = UnityEngine.Random.Range(0, AppData.Instance.wingmanDatas.Count);
                AppData.Instance.curFreeWingman = AppData.Instance.wingmanDatas[index];
                Debug.Log("AppData.Instance.curFreeWingman:" + AppData.Instance.curFreeWingman);
            }
        }

        yield return null;
        MonoSingleton<Player>.Instance.ReStart();
        MonoSingleton<PoolManager>.Instance.SetUnit(go.GetComponent<BaseEffect>());
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventCallPlayer);
        MonoSingleton<SupperWeapon>.Instance.OffCall();
        layerAnimator.Play("OverRelive");
        SDKTool.Instance.UMStatistics(34, "结算界面展示次数");
        diamondsClear.SetActive(false);
        energyUp.transform.localPosition = new Vector3(-30f, -57.3f, 0);
        luckRate.fillAmount += 0.34f;
        if (luckRate.fillAmount >= 1)
        {
            luckAnim.Play("LuckBtn");
            luckBtn.transform.GetChild(1).gameObject.SetActive(false);
            SDKTool.Instance.UMStatistics(36, "结算界面展示幸运大奖次数");
        }
        else
        {
            luckBtn.transform.GetChild(1).gameObject.SetActive(true);
            luckAnim.Play("Idle");
        }
        AppData.Instance.propProbability = Mathf.Min(MonoSingleton<EnemyManager>.Instance.maxPropProbability, AppData.Instance.propProbability + MonoSingleton<EnemyManager>.Instance.propProbabilityStep);
        isRelive = true;
        yield return new WaitForSeconds(1);
        SDKTool.Instance.ShowAd(AdType.Banner.ToString(), "1");
        SDKTool.Instance.ShowAd(AdType.Interstitial.ToString(), "1");
    }

    /// <summary>
    /// Replays the coin-upgrade effect from the start. Deactivating the effect and reactivating it
    /// on a later frame restarts whatever it plays on enable, and it switches off again after about
    /// a second.
    /// </summary>
    public void CoinUpEffect()
    {
        if (coinUpEffectCor != null)
        {
            StopCoroutine(coinUpEffectCor);
            coinUpEffectCor = null;
        }
        coinUpEffectCor = StartCoroutine(ICoinUpEffect());
    }

    private IEnumerator ICoinUpEffect()
    {
        yield return null;
        coinUpEffect.SetActive(false);
        yield return null;
        coinUpEffect.SetActive(true);
        yield return null;
        yield return new WaitForSeconds(1f);
        coinUpEffect.SetActive(false);
    }

    /// <summary>
    /// Refreshes all three upgrade arrows against the slider-coin balance. Arrow 2 shows if either
    /// coin-daily upgrade costs less than the balance, and arrow 0 if either plane upgrade does.
    /// Arrow 1 is evaluated only with a wingman selected: it is shown when any attribute is
    /// affordable and the level is above 5, and hidden when none is. With an affordable wingman at
    /// level 5 or below, arrow 1 is left as it was.
    /// </summary>
    public void ShowArrow()
    {
        if (AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].coin < AppData.Instance.sliderCoin || AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].coin < AppData.Instance.sliderCoin)
        {
            upgradeCenter.ShowArrow(2);
        }
        else
        {
            upgradeCenter.ShowArrow(2, false);
        }

        if (AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFire].coin < AppData.Instance.sliderCoin || AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFiringRate].coin < AppData.Instance.sliderCoin)
        {
            upgradeCenter.ShowArrow(0);
        }
        else
        {
            upgradeCenter.ShowArrow(0, false);
        }

        if (AppData.Instance.selectWingman != -1)
        {
            bool isLower = false;
            var attributes = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
            foreach (var attribute in attributes)
            {
                if (attribute.Value.coin < AppData.Instance.sliderCoin)
                {
                    isLower = true;
                    break;
                }
            }
            if (isLower)
            {
                //僚机升级中心的箭头
                if (AppData.Instance.curLevel > 5)
                {
                    upgradeCenter.ShowArrow(1);
                }
            }
            else
            {
                upgradeCenter.ShowArrow(1, false);
            }
        }
    }

    /// <summary>
    /// Hides the arrows other than the given id when their upgrades are no longer affordable; it
    /// never shows an arrow. id 0 checks arrows 2 and 1, id 1 checks arrows 2 and 0, and any other
    /// id checks arrows 0 and 1. The empty branches leave an arrow as it is.
    /// </summary>
    public void ShowArrow(int id)
    {
        if (id == 0)
        {
            if (AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].coin < AppData.Instance.sliderCoin || AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].coin < AppData.Instance.sliderCoin)
            {

            }
            else
            {
                upgradeCenter.ShowArrow(2, false);
            }

            if (AppData.Instance.selectWingman != -1)
            {
                bool isLower = false;
                var attributes = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
                foreach (var attribute in attributes)
                {
                    if (attribute.Value.coin < AppData.Instance.sliderCoin)
                    {
                        isLower = true;
                        break;
                    }
                }
                if (isLower)
                {
                    if (AppData.Instance.curLevel > 5)
                    {
                    }
                }
                else
                {
                    upgradeCenter.ShowArrow(1, false);
                }
            }
        }
        else if (id == 1)
        {
            if (AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].coin < AppData.Instance.sliderCoin || AppData.Instance.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeDailyIncome].coin < AppData.Instance.sliderCoin)
            {

            }
            else
            {
                upgradeCenter.ShowArrow(2, false);
            }

            if (AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFire].coin < AppData.Instance.sliderCoin || AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFiringRate].coin < AppData.Instance.sliderCoin)
            {

            }
            else
            {
                upgradeCenter.ShowArrow(0, false);
            }
        }
        else
        {
            if (AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFire].coin < AppData.Instance.sliderCoin || AppData.Instance.GetPlaneAttribute()[PlaneAttribute.AttributeFiringRate].coin < AppData.Instance.sliderCoin)
            {

            }
            else
            {
                upgradeCenter.ShowArrow(0, false);
            }

            if (AppData.Instance.selectWingman != -1)
            {
                bool isLower = false;
                var attributes = MonoSingleton<ConfigManager>.Instance.wingmanConfig.GetWingmanAttribute(AppData.Instance.selectWingman);
                foreach (var attribute in attributes)
                {
                    if (attribute.Value.coin < AppData.Instance.sliderCoin)
                    {
                        isLower = true;
                        break;
                    }
                }
                if (isLower)
                {
                    if (AppData.Instance.curLevel > 5)
                    {
                    }
                }
                else
                {
                    upgradeCenter.ShowArrow(1, false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the boss warning for 3 seconds. The Invoke string must match the HideBoss method name.
    /// </summary>
    public void ShowBoss()
    {
        boss.SetActive(true);
        MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundBoss, false, null, 6);
        Invoke("HideBoss", 3f);
    }

    public void HideBoss()
    {
        boss.SetActive(false);
    }

    /// <summary>
    /// Pays for a plane dropped on the delete area. The payout is delayed 0.5 s, and a newer call
    /// cancels a pending one, so a quick second delete within that window replaces the first
    /// payout.
    /// </summary>
    public void DelAreaPlane(long coin)
    {
        if (delAreaPlane != null)
        {
            StopCoroutine(delAreaPlane);
            delAreaPlane = null;
        }
        delAreaPlane = StartCoroutine(IDelAreaPlane(coin));
    }

    private IEnumerator IDelAreaPlane(long coin)
    {
        yield return new WaitForSeconds(0.5f);
        CollectCoin(delArea.transform.localPosition, 10, (double)coin);
    }

    /// <summary>
    /// Dragging the hub starts a run, the same as the start button. Drags during a run are ignored.
    /// The run only starts while the hub UI is shown and at least 5 energy remain. Compared with
    /// StartBtn, this path picks different music, records the first-start statistic once and hides
    /// the slider tip, but does not select the plane or hide the hangar.
    /// </summary>
    public void OnDragListener(BaseEventData eventData)
    {
        if (DynamicData.Instance.isStart)
        {
            return;
        }
        if (DynamicData.Instance.isShowUI)
        {
            // Without enough energy, the video energy offer opens if video ads are available;
            // otherwise a notice appears.
            if (AppData.Instance.curEnergy < 5)
            {
                SDKTool.Instance.UMStatistics(44, "体力不足页面展示次数");
                if (SDKTool.Instance.isVideo)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgEnergyUp, null);
                }
                else
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgNotice, "体力不足");
                }

                return;
            }

            if (AppData.Instance.curLevel == 1 && !AppData.Instance.completeGuids.Contains(GuideId.PlayGame))
            {
                Invoke("GuidePlayGame", 1f);
            }

            int v = UnityEngine.Random.Range(0, 2);
            if (v == 0)
            {
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundMain3, true, null, 6);
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundMain4, true, null, 6);
            }

            if (AppData.Instance.umengStatisticsInfo.firstBeginGameUserCount)
            {
                AppData.Instance.umengStatisticsInfo.firstBeginGameUserCount = false;
                SDKTool.Instance.UMStatistics(0, "第一次点击开始游戏的用户数");
            }
            showEnergy.gameObject.transform.localPosition = Utils.WorldToUGUIPosition(MonoSingleton<Player>.Instance.pos) + Vector3.up * 100;
            layerAnimator.Play("Hide");
            leftCenter.SetActive(false);
            MonoSingleton<EnemyManager>.Instance.LoadLevelInfo(AppData.Instance.curLevel);
            DynamicData.Instance.isStart = true;
            DynamicData.Instance.isEnd = false;
            Time.timeScale = 1f;
            MonoSingleton<CameraFollow>.Instance.CameraUp();
            MonoSingleton<EnvManager>.Instance.ExitAnim();

            showEnergy.Play("Energy");
            AppData.Instance.curEnergy -= 5;
            sliderTip.SetActive(false);
            OnRefresh();
        }
        // Runs on every drag outside a run, including the failed-energy case's early return? No:
        // that path returns earlier, so these lines run only after a started run or when the hub
        // UI flag was already clear.
        DynamicData.Instance.isShowUI = true;
        upgradeCenter.HideUpgrade();
    }

    /// <summary>
    /// Pays offline earnings into coinCount through 20 coins flying from the coin icon. The amount
    /// is credited in twentieths as they land.
    /// </summary>
    public void OfflineCoin(double count)
    {
        CollectCoin(coinObj.transform.position, 20, count);
    }

    /// <summary>
    /// Panels are hidden by alpha and by blocking raycasts rather than by deactivation, so their
    /// objects and scripts stay active while invisible.
    /// </summary>
    public void ShowAirportManager()
    {
        airportManager.GetComponent<CanvasGroup>().alpha = 1;
        airportManager.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void HideAirportManager()
    {
        airportManager.GetComponent<CanvasGroup>().alpha = 0;
        airportManager.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void ShowBattlePanel()
    {
        BattlePanel.GetComponent<CanvasGroup>().alpha = 1;
        BattlePanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        // Showing the battle panel brings the player model in, and hiding it returns the player to
        // the start position.
        MonoSingleton<Player>.Instance.Approach();
    }
    public void HideBattlePanel()
    {
        BattlePanel.GetComponent<CanvasGroup>().alpha = 0;
        BattlePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        MonoSingleton<Player>.Instance.ReStartPos();
    }

    /// <summary>
    /// Restarts the profit boost countdown so that a freshly granted boost time takes effect,
    /// replacing any running countdown.
    /// </summary>
    public void ProfitRate()
    {
        if (profitRateCor != null)
        {
            StopCoroutine(profitRateCor);
            profitRateCor = null;
        }
        profitRateCor = StartCoroutine(IProfitRate());
    }

    /// <summary>
    /// Holds planeProfitRate at 5 while boost time remains, draining it with unscaled time so the
    /// boost also expires while paused. When time runs out or was already zero, the rate drops to
    /// 1. The first-frame wait lets a caller set the time before the loop checks it.
    /// </summary>
    private IEnumerator IProfitRate()
    {
        yield return null;
        while (AppData.Instance.ProfitRateTime > 0)
        {
            AppData.Instance.ProfitRateTime -= Time.unscaledDeltaTime;
            AppData.Instance.planeProfitRate = 5;

            yield return null;
        }
        AppData.Instance.planeProfitRate = 1;

        yield return null;
    }

    public void QuickRate()
    {
        if (quickRateCor != null)
        {
            StopCoroutine(quickRateCor);
            quickRateCor = null;
        }
        quickRateCor = StartCoroutine(IQuickRate());
    }

    /// <summary>
    /// Same pattern for the speed boost: quickRate is 2 while curQuickTime remains, then 1. It also
    /// sets profitPoint's visibility, which Update overwrites on every frame based on the profit
    /// timer.
    /// </summary>
    private IEnumerator IQuickRate()
    {
        yield return null;
        profitPoint.SetActive(true);
        while (AppData.Instance.curQuickTime > 0)
        {
            AppData.Instance.curQuickTime -= Time.unscaledDeltaTime;
            AppData.Instance.quickRate = 2;

            yield return null;
        }
        AppData.Instance.quickRate = 1;
        profitPoint.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// The hub red dot is shown while a task is complete or a sign-in reward is pending.
    /// </summary>
    public void ShowRedDot()
    {
        if (AppData.Instance.isTaskComplete || AppData.Instance.isSignDot)
        {
            dot.SetActive(true);
        }
        else
        {
            dot.SetActive(false);
        }
    }

    /// <summary>
    /// Called by Invoke one second after a level-1 start. If the run has already ended by then, the
    /// play guide is not triggered.
    /// </summary>
    private void GuidePlayGame()
    {
        if (DynamicData.Instance.isEnd)
        {
            return;
        }
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuidePlayGame);
    }

    /// <summary>
    /// Opens the privacy dialog on the very first launch and the offline-earnings dialog on later
    /// shows. The flag is cleared afterwards, so the privacy dialog appears only once.
    /// </summary>
    private IEnumerator IShowDlgOrder()
    {
        yield return null;

        if (!AppData.Instance.isFirstSign)
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgOffline, null);
        }
        else
        {
            MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgPrivacy, null);
        }
        AppData.Instance.isFirstSign = false;
    }
    #endregion
}
