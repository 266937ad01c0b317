/*
 * Runs the task and achievement dialog. It shows the coin and diamond totals and builds
 * achievement rows from config, reusing pooled rows. It also sells lumps of income worth one or
 * two hours of averageProfit, paid for with diamonds or, on the ad path, with a video plus
 * diamonds. Update resets the daily counters whenever the stored day of year changes. Both reward
 * buttons stop taking taps while coins fly, and a landing coin or OnHide turns them back on.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskDlg : BaseDlg
{
    /// <summary>
    /// Template cloned once per flying coin; CollectCoin puts each clone under the template's
    /// parent.
    /// </summary>
    [SerializeField] GameObject coinObj;//金币预制件
    /// <summary>
    /// Landing point for the flying coins; it also gets a short scale pulse when coins arrive.
    /// </summary>
    [SerializeField] Image coinImg;//金币终点

    /// <summary>
    /// Lets only one pulse sequence run on the coin target at a time. A landing coin sets it, and
    /// the end of the pulse clears it.
    /// </summary>
    bool isScaleCoin;
    
    /// <summary>
    /// Row template. OnShow hides it so only the clones made by OnRefresh appear as rows.
    /// </summary>
    [SerializeField] AchieveItem achieveItem;//成就预制件
    
    [SerializeField] Text coinCount;
    [SerializeField] Text diamonds;
    [SerializeField] Image rewardBtn;
    [SerializeField] Image adRewardBtn;
    
    /// <summary>
    /// Row pool indexed like the config list, kept across refreshes so rows are reused rather than
    /// recreated.
    /// </summary>
    List<AchieveItem> achieveItems = new List<AchieveItem>();

    /// <summary>
    /// Holder that TempSetParent moves every pooled row under.
    /// </summary>
    [SerializeField] GameObject temp;
    [SerializeField] Image img1;
    [SerializeField] Image img2;
    [SerializeField] Image img3;
    [SerializeField] Text tip1;
    [SerializeField] Text tip2;
    /// <summary>
    /// Activated in Start only when SDKTool reports isVideo as false.
    /// </summary>
    [SerializeField] GameObject adBtn;
    /// <summary>
    /// In English mode the three images become fully transparent and their first child objects are
    /// switched on instead. The two tip texts are also replaced with English.
    /// </summary>
    void Start()
    {
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            img1.color = new Color(1, 1, 1, 0);
            img1.transform.GetChild(0).gameObject.SetActive(true);
            img2.color = new Color(1, 1, 1, 0);
            img2.transform.GetChild(0).gameObject.SetActive(true);
            img3.color = new Color(1, 1, 1, 0);
            img3.transform.GetChild(0).gameObject.SetActive(true);

            tip1.text = "Get 2 hours of income";
            tip2.text = "Get 1 hours of income";
        }
        
        if (!SDKTool.Instance.isVideo)
        {
            adBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Runs every frame and compares only the stored day of year with Utils.today. For example, a
    /// stored 45 with today at 46 refills gratisCount to 5, clears isAdGratis and zeroes
    /// SeeAdCount. That count is what limits video rewards to three per day.
    /// </summary>
    void Update()
    {
        if (AppData.Instance.gratisInfo.day != Utils.today.DayOfYear)
        {
            AppData.Instance.gratisCount = 5;
            AppData.Instance.gratisInfo.day = Utils.today.DayOfYear;
            
            AppData.Instance.isAdGratis = false;
            AppData.Instance.SeeAdCount = 0;
        }
    }

    /// <summary>
    /// Raises the canvas to sorting order 3 (OnHide drops it to 2), sends show statistic 27 and
    /// rebuilds the rows.
    /// </summary>
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        achieveItem.gameObject.SetActive(false);
        
        transform.GetComponent<Canvas>().sortingOrder = 3;
        
        SDKTool.Instance.UMStatistics(27, "任务页面展示次数");//新页面展示
        
        OnRefresh();
    }

    /// <summary>
    /// Moves every pooled row under temp. The rows stay in achieveItems, so OnRefresh still updates
    /// them.
    /// </summary>
    public void TempSetParent()
    {
        foreach (var achieve in achieveItems)
        {
            achieve.transform.SetParent(temp.transform);
        }
    }

    public void TempUp()
    {
        for (float i = 1f; i >0; i-=Time.deltaTime)
        {
        }
    }
    
    /// <summary>
    /// Writes both totals, then walks the config infos by index: row i is reused if it exists,
    /// otherwise the template is cloned under the same parent and appended. Extra rows are hidden.
    /// For example, with 3 pooled rows and 5 infos, rows 0 to 2 are reused and 2 are cloned. With 5
    /// rows and 3 infos, rows 3 and 4 are hidden.
    /// </summary>
    public void OnRefresh()
    {
        coinCount.text = SetNumGUI(AppData.Instance.coinCount);
        diamonds.text = SetNumGUI(AppData.Instance.diamonds);
        
        var infos = MonoSingleton<ConfigManager>.Instance.achievementConfig.infos;
        // Declared outside the loop so the hiding loop below starts exactly where the config rows
        // end.
        int i = 0;
        for (; i < infos.Count; i++)
        {
            if (achieveItems.Count > i)
            {
                achieveItems[i].OnShow(infos[i]);
            }
            else
            {
                var item = Instantiate(achieveItem.gameObject, achieveItem.transform.parent).GetComponent<AchieveItem>();
                item.OnShow(infos[i]);
                
                achieveItems.Add(item);
            }
        }

        for (; i < achieveItems.Count; i++)
        {
            achieveItems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name. Only names not listed below play the button sound.
    /// </summary>
    public void OnBtnListener(GameObject btn)
    {
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "RewardBtn":
                // Costs 20 diamonds and pays two hours of income. The diamonds are taken at once,
                // while the coins are credited piece by piece as they land.
                if (AppData.Instance.diamonds >= 20)
                {
                    SDKTool.Instance.UMStatistics(28, "立即获得2小时收益点击次数");//点击
                    
                    AppData.Instance.diamonds -= 20;
                    
                    diamonds.text = SetNumGUI(AppData.Instance.diamonds); 
                        
                    // Two hours of per-second profit. For example, averageProfit 5 gives 5 × 3600
                    // × 2 = 36000 coins.
                    long todayProfit = AppData.Instance.averageProfit * 3600 * 2;
                    
                    // Stops further taps from starting a second payout while this one is flying.
                    // Coin landings or OnHide turn raycasts back on.
                    btn.transform.GetComponent<Image>().raycastTarget = false;
                    CollectCoin(coinObj, Vector3.zero, coinImg.gameObject, 10, todayProfit);
                }
                else
                {
                    // Not enough diamonds: opens the notice dialog with argument "4" and charges
                    // nothing.
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "4");
                }
                break;
            case "AdRewardBtn":
                // When isVideo is false this button buys one hour of income for 12 diamonds.
                // Otherwise it plays a video ad, limited to three per day by SeeAdCount.
                if (!SDKTool.Instance.isVideo)
                {
                    if (AppData.Instance.diamonds >= 12)
                    {
                        SDKTool.Instance.UMStatistics(29, "立即获得1小时收益点击次数");//点击
                        
                        AppData.Instance.diamonds -= 12;
                    
                        diamonds.text = SetNumGUI(AppData.Instance.diamonds); 
                        
                        long todayProfit = AppData.Instance.averageProfit * 3600;
                    
                        btn.transform.GetComponent<Image>().raycastTarget = false;
                        CollectCoin(coinObj, Vector3.zero, coinImg.gameObject, 10, todayProfit);
                    }
                    else
                    {
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "4");
                    }
                }
                else
                {
                    // Checked before the ad is requested. The counter only rises inside the ad
                    // callback, so only ads whose callback runs use up a daily chance.
                    if (AppData.Instance.SeeAdCount>=3)
                    {
                        Debug.Log("每天三次看视频机会已用尽！");
                        return;
                    }
                    // After the ad, 3 diamonds are still charged. With fewer than 3 the ad still
                    // counts toward the daily limit, but no coins are paid and the notice dialog
                    // opens instead.
                    SDKTool.Instance.ShowAd("Video", "1", () =>
                    {
                        SDKTool.Instance.UMStatistics(29, "立即获得1小时收益点击次数");//点击
                        AppData.Instance.SeeAdCount++;
                        
                        if (AppData.Instance.diamonds >= 3)
                        {
                            AppData.Instance.diamonds -= 3;
                
                            diamonds.text = SetNumGUI(AppData.Instance.diamonds); 
                    
                            long todayProfit = AppData.Instance.averageProfit * 3600;
                
                            btn.transform.GetComponent<Image>().raycastTarget = false;
                            CollectCoin(coinObj, Vector3.zero, coinImg.gameObject, 10, todayProfit);
                        }
                        else
                        {
                            MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "4");
                        }
                    });
                    
                }
                
                break;
            // Opens the diamond dialog; no sound is played for this button.
            case "AddDiamondsBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgDiamonds);
                break;
            default:
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);
                break;
        }
    }
    
    /// <summary>
    /// For values of 1000 and above, picks a suffix per power of 1000 and divides by it. It then
    /// copies the quotient's ToString up to and including one character after the '.', which cuts
    /// the text rather than rounding. For example, 12345 gives 12.345, shown as "12.3K". A quotient
    /// with no '.' is copied whole, so 5000 gives "5K". Values outside every band take the last
    /// branch.
    /// </summary>
    public string SetNumGUI(double num)
        {
            string numStr = string.Empty;
            if (num >= 1000 && num < 1000000)
            {
                double scaled = num / 1000;
                bool isPoint = false;
                // Once the point has been seen, the next character is appended and the scan stops.
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'K';
            }
            else if (num >= 1000000 && num < 1000000000)
            {
                double scaled = num / 1000000;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'M';
            }
            else if (num >= 1000000000 && num < 1000000000000)
            {
                double scaled = num / 1000000000;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'B';
            }
            else if (num >= 1e12f && num < 1e15f)
            {
                double scaled = num / 1e12f;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'T';
            }
            else if (num >= 1e15f && num < 1e18f)
            {
                double scaled = num / 1e15f;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'P';
            }
            else if (num >= 1e18f && num < 1e21f)
            {
                double scaled = num / 1e18f;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'E';
            }
            else if (num >= 1e21f && num < 1e24f)
            {
                double scaled = num / 1e21f;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'Z';
            }
            else if (num >= 1e24f && num < 1e27f)
            {
                double scaled = num / 1e24f;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'Y';
            }
            else if (num >= 1e27f && num < 1e30f)
            {
                double scaled = num / 1e27f;
                bool isPoint = false;
                foreach (var c in scaled.ToString())
                {
                    if (isPoint)
                    {
                        numStr += c;
                        break;
                    }

                    if (c == '.')
                    {
                        isPoint = true;
                    }

                    numStr += c;
                }

                numStr += 'S';
            }
            else
            {
                // Casting to long drops any fraction, so 999.9 shows as "999".
                numStr = ((long)num).ToString();
            }

            return numStr;
        }
    
    /// <summary>
    /// Turns both buttons back on in case the dialog closes mid-payout, and returns the canvas to
    /// sorting order 2. It then refreshes the listing dialog and the main layer's red dot so they
    /// show the new totals.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        
        rewardBtn.raycastTarget = true;
        adRewardBtn.raycastTarget = true;
        
        transform.GetComponent<Canvas>().sortingOrder = 2;
        
        MonoSingleton<UIMgr>.Instance.GetDlg<ListingDlg>(Enums.DlgId.DlgListing).OnRefresh();
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowRedDot();
    }
    
    /// <summary>
    /// Spawns count copies of collectObj at startPos, 50 units nearer on local z. Each copy pops to
    /// scale 390 then 300 and spins about Y without end. It bursts out to a point on a circle and
    /// then eases to endObj's world position. Flight times are random, so landings are staggered.
    /// </summary>
    public void CollectCoin(GameObject collectObj, Vector3 startPos, GameObject endObj, int count, long coin)
    {
        float startAngle = 0;
        // Spreads the burst directions evenly. With count 10, each step is 2π/10 (36°), so coin i
        // heads out at i × 36°. Sin gives x and cos gives y, so coin 0 goes straight up.
        float aveAngle = (2 * Mathf.PI) / (float)count;//获取平均值
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(collectObj, collectObj.transform.parent);
            go.transform.localPosition = startPos;
            go.transform.localPosition += new Vector3(0, 0, -50);
            go.SetActive(true);
            
            // The burst offset is added to the world position, so this radius is in world units.
            float rad = UnityEngine.Random.Range(0.2f, 0.8f);//每颗金币飞行半径

            Sequence tweenScale = DOTween.Sequence();
            tweenScale.Append(go.transform.DOScale(390, 0.5f));
            tweenScale.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180, 0), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);
            
            Sequence tween = DOTween.Sequence();
            tween.Append(go.transform.DOMove(go.transform.position + new Vector3(rad * Mathf.Sin(startAngle + aveAngle * i), rad * Mathf.Cos(startAngle + aveAngle * i), 0), 0.33f));
            tween.Append(go.transform.DOMove(endObj.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));
            // Each coin's landing callback pulses the target if no pulse is running, destroys the
            // coin and credits coin / count. It then plays the coin sound, turns both buttons back
            // on and refreshes. Integer division means 36005 over 10 coins adds 3600 each, 36000
            // in total.
            tween.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    // Pulse from scale 0.7 back to 0.6 over 0.2 s; clearing the flag at the end
                    // lets a later landing pulse again.
                    Sequence scaleCoin = DOTween.Sequence();
                    scaleCoin.Append(endObj.transform.DOScale(0.7f, 0.1f));
                    scaleCoin.Append(endObj.transform.DOScale(0.6f, 0.1f));
                    scaleCoin.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }
                
                Destroy(go);
                
                AppData.Instance.coinCount += coin / count;
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundCoin);
                
                // Turned back on by the first coin that lands, while the rest are still flying.
                rewardBtn.raycastTarget = true;
                adRewardBtn.raycastTarget = true;
                
                OnRefresh();
            });
        }
    }
}
