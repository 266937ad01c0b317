/*
 * Sells diamond packs through SDKTool.Pay and animates diamonds flying into a target when they are
 * awarded. Each paid button passes a pack index to Pay. In the callback it adds a fixed amount to
 * AppData.diamonds and refreshes the coin and diamond texts and the main layer. CollectCoin spawns
 * copies of a template object, bursts them outward in a circle and flies each one to a target,
 * crediting an equal integer share of the amount on every arrival. Any other button name plays the
 * click sound and refreshes five other dialogs.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 钻石对话框
/// </summary>
public class DiamondsDlg : BaseDlg
{
    /// <summary>
    /// 银币文本
    /// </summary>
    [SerializeField]
    private Text coinCount;

    /// <summary>
    /// 钻石文本
    /// </summary>
    [SerializeField]
    private Text diamonds;

    /// <summary>
    /// 钻石对象
    /// </summary>
    [SerializeField]
    private GameObject diamondsObj;

    /// <summary>
    /// 钻石对象图片
    /// </summary>
    [SerializeField]
    private Image diamondsImg;
    /// <summary>
    /// Switched on as each purchase request is sent.
    /// </summary>
    public GameObject lockImg;

    /// <summary>
    /// Set while the target's 0.2 second pulse runs, so copies arriving during that time do not
    /// start a second, overlapping pulse.
    /// </summary>
    private bool isScaleCoin = false;

    /// <summary>
    /// Holds the amount of the most recent pack granted; each Pay callback sets it and then adds it
    /// to the total.
    /// </summary>
    int tempDiamonds = 0;


    #region 方法
    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="btn">游戏对象</param>
    public void OnBtnListener(GameObject btn)
    {
        // HideBtn and the purchase cases play no click sound; only the default case does.
        switch(btn.name)
        {
            case "HideBtn":
                OnHide();
                break;

            case "FreeBtn1":
                lockImg.SetActive(true);
                // The reward is added only inside the callback, so diamonds change when Pay
                // invokes it, not when the button is pressed. Pack index 1 grants 60, index 2
                // grants 130, index 3 grants 400.
                SDKTool.Instance.Pay("", 1, () =>
                {
                    tempDiamonds = 60;

                    AppData.Instance.diamonds += tempDiamonds;

                    OnRefresh();
                });
                break;
            case "FreeBtn2":
                lockImg.SetActive(true);
                SDKTool.Instance.Pay("", 2, () =>
                {
                    tempDiamonds = 130;
                    AppData.Instance.diamonds += tempDiamonds;

                    OnRefresh();
                });
                break;
            case "FreeBtn3":
                lockImg.SetActive(true);
                SDKTool.Instance.Pay("", 3, () =>
                {
                    tempDiamonds = 400;
                    AppData.Instance.diamonds += tempDiamonds;

                    OnRefresh();
                });
                break;
            case "FreeBtn4":
                break;
            case "FreeBtn5":
                break;
            case "FreeBtn6":
                break;
            case "FreeBtn7":
                lockImg.SetActive(true);
                // FreeBtn7 sends pack index 4 and grants 900.
                SDKTool.Instance.Pay("", 4, () =>
                {
                    tempDiamonds =900; 
                    AppData.Instance.diamonds += tempDiamonds;

                    OnRefresh();
                });
                break;
            default:
                // Any other button name plays the click sound and asks UIMgr for five dialogs,
                // calling OnRefresh on each.
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);

                MonoSingleton<UIMgr>.Instance.GetDlg<PlaneShopDlg>(Enums.DlgId.DlgPlaneShop).OnRefresh();
                MonoSingleton<UIMgr>.Instance.GetDlg<SignDlg>(Enums.DlgId.DlgSign).OnRefresh();
                MonoSingleton<UIMgr>.Instance.GetDlg<RankDlg>(Enums.DlgId.DlgRank).OnRefresh();
                MonoSingleton<UIMgr>.Instance.GetDlg<TurntableDlg>(Enums.DlgId.DlgTurntable).OnRefresh();
                MonoSingleton<UIMgr>.Instance.GetDlg<TaskDlg>(Enums.DlgId.DlgTask).OnRefresh();
                break;
        }
    }

    /// <summary>
    /// Uses the same suffix scheme as the other dialogs: divide by the matching power of 1000 and
    /// keep one digit after the point without rounding. For example, 1234567 scales to 1.234567 and
    /// shows "1.2M", and 2500000 shows "2.5M".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numText = String.Empty;
        if (num >= 1000 && num < 1000 * 1000)
        {
            double scaled = num / 1000;

            bool isPoint = false;

            // Copies characters up to and including the point, then one more, then stops.
            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'K';
        }
        else if (num >= 1000 * 1000 && num < 1000 * 1000 * 1000)
        {
            double scaled = num / 1000000;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'M';
        }
        else if (num >= 1000 * 1000 * 1000 && num < 1000 * 1000 * 1000 * 1000L)
        {
            double scaled = num / 1000000000;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;

            bool isPoint = false;

            foreach (char a in scaled.ToString())
            {
                if (isPoint)
                {
                    numText += a;
                    break;
                }
                if (a == '.')
                {
                    isPoint = true;
                }
                numText += a;
            }
            numText += 'S';
        }
        else
        {
            // Values below 1000, including negatives, are cast to long, dropping any fraction.
            numText = ((long)num).ToString();
        }

        return numText;
    }

    /// <summary>
    /// With count zero the loop never runs and nothing is credited. Each copy adds coin / count
    /// using integer division, so coin 100 over count 3 credits 33 three times, 99 in total.
    /// </summary>
    public void CollectCoin(Vector3 startPos, GameObject endObj, int count, int coin)
    {
        float startRadian = 0;

        // Spreads the burst directions evenly around a circle. With count 4 the step is π/2, and
        // with x = sin and y = cos the copies head up, right, down and left.
        float radianOffset = 2 * Mathf.PI / count;

        for (int i = 0; i < count; i++)
        {
            // Copies share the template's parent, and the SetActive(true) below makes each copy
            // visible even if the template is inactive.
            GameObject coinObj = GameObject.Instantiate(diamondsObj, diamondsObj.transform.parent);

            // Placed at startPos in the parent's local space, moved 50 units along z.
            coinObj.transform.localPosition = startPos + new Vector3(0, 0, -50);

            coinObj.SetActive(true);

            float radius = UnityEngine.Random.Range(0.2f, 0.8f);

            Sequence ss = DOTween.Sequence();

            // Grows to 390, then settles at 300 over one second, running in parallel with the
            // movement sequence.
            ss.Append(coinObj.transform.DOScale(300 * 1.3f, 0.5f))
                .Append(coinObj.transform.DOScale(300, 0.5f));

            // Spins half a turn about Y and repeats without end until the copy is destroyed.
            coinObj.transform.DORotate(new Vector3(0, 180, 0), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);

            Sequence s = DOTween.Sequence();

            // First moves 0.2 to 0.8 world units out along this copy's direction in 0.33 s. Then
            // it eases in to the target's world position over a random 0.55 to 1.05 s, so copies
            // arrive at different times.
            s.Append(coinObj.transform.DOMove(coinObj.transform.position + new Vector3(radius * (float)Math.Sin(startRadian + radianOffset * i), radius * (float)Math.Cos(startRadian + radianOffset * i), 0), 0.33f))
                        .Append(coinObj.transform.DOMove(endObj.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine))
                .AppendCallback(() =>
                {
                    if (isScaleCoin == false)
                    {
                        isScaleCoin = true;

                        Sequence ss1 = DOTween.Sequence();
                        ss1.Append(endObj.transform.DOScale(0.7f, 0.1f))
                            .Append(endObj.transform.DOScale(0.6f, 0.1f)).AppendCallback(() =>
                            {
                                isScaleCoin = false;
                            });

                    }

                    // Each arrival destroys its copy, credits its share and refreshes the texts,
                    // so the shown total climbs one step at a time.
                    Destroy(coinObj);

                    AppData.Instance.diamonds += coin / count;

                    MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundCoin);

                    OnRefresh();
                });

        }
        // Runs as soon as the tweens are scheduled, before any copy has arrived; each arrival's
        // OnRefresh refreshes the main layer again.
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
    }

    /// <summary>
    /// Writes both totals from AppData in the suffix format and refreshes the main layer too.
    /// </summary>
    private void OnRefresh()
    {
        coinCount.text = SetNumGUI(AppData.Instance.coinCount);
        diamonds.text = SetNumGUI(AppData.Instance.diamonds);
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).OnRefresh();
    }
    #endregion
}
