/*
 * Runs a lucky slot spin, unlocked by a rewarded video, that multiplies the round's coin reward.
 * The video callback draws a number from 1 to 100, maps it to a multiplier from 3 to 10 and a reel
 * offset, and starts ILaBa. ILaBa scrolls the RawImage's uv y from that offset through 3 or 4
 * further whole turns over three unscaled seconds. After a 1.5 second pause it hides the dialog,
 * multiplies DynamicData.Instance.coin and calls MainLayer.Settment. OnHide stops the coroutine,
 * so closing during the spin skips the multiply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaBaDlg : BaseDlg
{
    [SerializeField] private Image freeBtn;
    [SerializeField] private Image hide;
    [SerializeField] private Transform trunRate;
    [SerializeField] private Image img1;
    [SerializeField] private Image img2;
    [SerializeField] private Image img3;
    [SerializeField] private Sprite sprite;
    [SerializeField] private RawImage roll;
    private bool isTrun = false;
    private int timer = 0;
    /// <summary>
    /// Set in the video callback and applied to DynamicData.Instance.coin at the end of ILaBa.
    /// </summary>
    private int multiple = 0;
    private float offset = 0f;
    /// <summary>
    /// Holds the 1 to 100 draw; the starting 10 is overwritten before it is read.
    /// </summary>
    private int ran = 10;
    /// <summary>
    /// The reel's uv y offset for the chosen multiplier; ILaBa adds whole turns to it.
    /// </summary>
    private float angle;
    void Start()
    {
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            img1.sprite = sprite;
            img2.color = new Color(1f, 1f, 1f, 0f);
            img2.transform.GetChild(0).gameObject.SetActive(true);
            img3.color = new Color(1f, 1f, 1f, 0f);
            img3.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        freeBtn.raycastTarget = true;
        hide.gameObject.SetActive(true);

        // Puts the reel back to its resting offset of 0.37 on every show.
        roll.uvRect = new Rect(0f, 0.37f, 1f, 1f);
    }
    /// <summary>
    /// 点击监听
    /// </summary>
    /// <param name="btn"></param>
    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "FreeBtn":
                //视频次数使用完
                if (AppData.Instance.videoCount <= 0 && MonoSingleton<LocalizationManager>.Instance.isEnglish)
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }
                SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () => {
                    AppData.Instance.videoCount--;
                    SDKTool.Instance.UMStatistics(38, "幸运大奖界面点击视频次数");
                    // Clicks on the free button and the close control are turned off for the spin;
                    // OnShow turns both back on.
                    freeBtn.raycastTarget = false;
                    hide.gameObject.SetActive(false);
                    // With int arguments the maximum is excluded, so ran runs from 1 to 100 and
                    // each band's width is its chance: 5% for 3x, 10% for 4x, 15% for 5x, 20% for
                    // 6x, 20% for 7x, 15% for 8x, 10% for 9x and 5% for 10x.
                    ran = Random.Range(1, 101);
                    if (ran <= 5)
                    {
                        multiple = 3;
                        angle = 0.5f;
                    }
                    else if (ran > 5 && ran <= 15)
                    {
                        multiple = 4;
                        angle = 0.63f;
                    }
                    else if (ran > 15 && ran <= 30)
                    {
                        multiple = 5;
                        angle = 0.75f;
                    }
                    else if (ran > 30 && ran <= 50)
                    {
                        multiple = 6;
                        angle = 0.87f;
                    }
                    else if (ran > 50 && ran <= 70)
                    {
                        multiple = 7;
                        angle = 0f;
                    }
                    else if (ran > 70 && ran <= 85)
                    {
                        multiple = 8;
                        angle = 0.13f;
                    }
                    else if (ran > 85 && ran <= 95)
                    {
                        multiple = 9;
                        angle = 0.25f;
                    }

                    else
                    {
                        multiple = 10;
                        angle = 0.38f;
                    }

                    LaBa();
                });
                break;
            default:
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn);
                break;
        }
    }
    /// <summary>
    /// 拉霸
    /// </summary>
    private void LaBa()
    {
        StartCoroutine(ILaBa());
    }
    /// <summary>
    /// 拉霸协程
    /// </summary>
    /// <returns></returns>
    IEnumerator ILaBa()
    {
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundTurntable);

        float nowAngle = angle;
        // Adding 3 or 4 whole units makes the reel wrap that many times and end on the fraction it
        // started from, e.g. 0.75 goes to 3.75 or 4.75.
        angle += Random.Range(3, 5);
        Debug.Log("angle:"+angle);
        Debug.Log("nowAngle:" + nowAngle);

        float fullTime = 3;

        float timeLeft = fullTime;

        while (timeLeft > 0)
        {
            // Unscaled time lets the spin play even when Time.timeScale is 0.
            timeLeft -= Time.unscaledDeltaTime;

            roll.uvRect = new Rect(0f, Mathf.Lerp(nowAngle, angle, (fullTime-timeLeft)/fullTime), 1f, 1f);

            yield return null;
        }
        // Wraps the start offset into [0,1). The lerp ended on the same value plus whole turns, so
        // the reel shows the same position.
        nowAngle = nowAngle - Mathf.Floor(nowAngle);
        roll.uvRect = new Rect(0f, nowAngle, 1f, 1f);
        yield return new WaitForSeconds(1.5f);
        OnHide();
        // OnHide calls StopAllCoroutines from inside this coroutine. The lines after it still run,
        // because a coroutine only stops at its next yield.
        DynamicData.Instance.coin *= multiple;
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).Settment();

    }

    void Update()
    {
    }
    public override void OnHide()
    {
        base.OnHide();
        StopAllCoroutines();
    }
}
