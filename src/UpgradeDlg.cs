/*
 * Shows the level-up reward dialog. OnShow raises the canvas sorting order, shows the double
 * button only when a video ad is available, logs a view statistic, schedules LoadAirPort and fills the
 * texts through OnRefresh. Below player level 10 only diamonds are offered and an airport slot is
 * added; from level 10 coins are offered as well. Every button path ends in OnHide, which lowers
 * the sorting order again and refreshes MainLayer. SetNumGUI shortens large amounts to a number
 * with a unit letter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeDlg : BaseDlg
{
    [SerializeField] Text level;
    [SerializeField] Text coin;
    [SerializeField] Text diamonds;
    [SerializeField] GameObject parking;
    [SerializeField] GameObject doubleBtn;

    [SerializeField] Image img1;
    [SerializeField] Image img2;
    [SerializeField] Image img3;
    [SerializeField] Image img4;
    [SerializeField] Image img5;
    [SerializeField] Image img6;

    [SerializeField] GameObject obj1;
    [SerializeField] GameObject obj2;



    void Start()
    {

        // Runs once, and only for English: each of the six images becomes fully transparent and
        // its first child is shown, then obj1 is swapped for obj2, whose Text OnRefresh fills with
        // the diamond amount. Each image needs at least one child, or GetChild(0) throws.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            img1.color = new Color(1,1,1,0);
            img1.transform.GetChild(0).gameObject.SetActive(true);

            img2.color = new Color(1, 1, 1, 0);
            img2.transform.GetChild(0).gameObject.SetActive(true);

            img3.color = new Color(1, 1, 1, 0);
            img3.transform.GetChild(0).gameObject.SetActive(true);

            img4.color = new Color(1, 1, 1, 0);
            img4.transform.GetChild(0).gameObject.SetActive(true);


            img5.color = new Color(1, 1, 1, 0);
            img5.transform.GetChild(0).gameObject.SetActive(true);

            img6.color = new Color(1, 1, 1, 0);
            img6.transform.GetChild(0).gameObject.SetActive(true);

            obj1.SetActive(false);
            obj2.SetActive(true);
        }

    }

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        // Sorting order is 3 while shown and OnHide sets it back to 2, so the two values have to
        // stay paired.
        transform.GetComponent<Canvas>().sortingOrder = 3;

        // Without an available video only the free reward and the hide button remain; with one
        // the double button shows again.
        if (!SDKTool.Instance.isVideo)
        {
            doubleBtn.SetActive(false);
        }
        else
        {
            doubleBtn.SetActive(true);
        }

        SDKTool.Instance.UMStatistics(48, "升级时界面展示次数");

        // Invoke finds the method by its name string, so renaming LoadAirPort silently stops the
        // slot from being added; it runs 0.06 seconds of game time after this call.
        Invoke("LoadAirPort",0.06f);

        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundPlayerLevelUp);

        OnRefresh();
    }

    void LoadAirPort()
    {
        // Every showing below level 10 appends another -2 entry to airIds and opens the box whose
        // index is the new last entry, so the list count and the airport boxes have to stay
        // aligned.
        if (AppData.Instance.playerLevel < 10)
        {
            AppData.Instance.airIds.Add(-2);
            var box = AirportManager.Instance.GetAirport(AppData.Instance.airIds.Count - 1);
            box.gameObject.SetActive(true);
            box.SetId(-2);
            AirportManager.Instance.layoutBoxes.RefreshLayout();
        }
    }

    public override void OnHide() 
    {
        base.OnHide();
        transform.GetComponent<Canvas>().sortingOrder = 2;
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain)
            .OnRefresh();
    }

    public void OnRefresh() 
    {
        // Below level 10 the coin row is hidden and the parking object shown; from level 10 both
        // reward rows are visible and parking is hidden.
        if (AppData.Instance.playerLevel < 10) 
        {
            parking.SetActive(true);
            diamonds.transform.parent.gameObject.SetActive(true);
            coin.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            parking.SetActive(false);
            diamonds.transform.parent.gameObject.SetActive(true);
            coin.transform.parent.gameObject.SetActive(true);
        }

        level.text = AppData.Instance.playerLevel.ToString();
        // Coins grow by a factor of 3.3 per level from 400000 at level 10. Level 11 gives 1320000,
        // which SetNumGUI shows as 1.3M.
        coin.text = "金币+" + SetNumGUI((double)(Mathf.Pow(3.3f, AppData.Instance.playerLevel - 10) * 400000));
        // playerLevel / 2 is integer division, so level 7 shows +3 and level 8 shows +4.
        diamonds.text = "+" + SetNumGUI((int)Mathf.Ceil(AppData.Instance.playerLevel / 2));

        obj2.GetComponent<Text>().text = diamonds.text;
        obj2.transform.GetComponent<Text>().text = diamonds.text;
    }

    public void OnBtnListener(GameObject btn) 
    {
        // Dispatches on the clicked object's name, so the scene objects must be named exactly
        // FreeBtn, DoubleBtn and HideBtn.
        switch (btn.name) 
        {
            case "FreeBtn":
                // Coins are paid only when playerLevel is at least 10, as OnRefresh shows them,
                // using the same formula; diamonds are paid in every case.
                if(AppData.Instance.playerLevel >= 10)
                {
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain)
                    .CollectCoins(10, Mathf.Pow(3.3f, AppData.Instance.playerLevel - 10) * 400000);
                }

                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain)
                .CollectDiamonds(10, (int)Mathf.Ceil(AppData.Instance.playerLevel / 2));
                OnHide();
                break;
            case "DoubleBtn":

                // In English, once videoCount has run out, a notice dialog opens instead of an ad
                // and this dialog stays open.
                if ((AppData.Instance.videoCount <= 0) && (MonoSingleton<LocalizationManager>.Instance.isEnglish))
                {
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "ad");
                    Debug.Log("视频测试次数用完...");
                    return;
                }

                // The reward is paid only in the ad's completion callback, so the dialog stays
                // open until it fires. Both amounts are doubled there: level 11 pays 2640000 coins
                // and 10 diamonds.
                SDKTool.Instance.ShowAd(AdType.Video.ToString(),"1", () =>
                {
                    AppData.Instance.videoCount--;

                    SDKTool.Instance.UMStatistics(49, "升级界面视频点击次数");

                    if (AppData.Instance.playerLevel >= 10)
                    {
                        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain)
                      .CollectCoins(10, Mathf.Pow(3.3f, AppData.Instance.playerLevel - 10) * 400000*2);
                    }
                    
                    MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain)
                      .CollectDiamonds(10, (int)Mathf.Ceil(AppData.Instance.playerLevel / 2)*2);
                        
                    Debug.LogError(Mathf.Ceil(AppData.Instance.playerLevel / 2)*2);

                    OnHide();
                });

                break;
            case "HideBtn":
                OnHide();
                break;
        }
    }

    /// <summary>
    /// Picks a range, divides by that range's lower bound and appends its unit letter. It copies
    /// the quotient's ToString up to and including the first character after '.', so the last digit
    /// is cut off, not rounded: 1550 gives 1.5K, and 400000 gives 400K because no '.' appears.
    /// Values below 1000, negative values and values past the last range go to the final else and
    /// print as a whole number, so 999.9 prints as 999.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string result = string.Empty;

        if (num >= 1000 && num < 1000000)
        {
            //随着数值变化要对应的变化单位，保留一位小数
            double scaled = num / 1000.0d;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }
            result += 'K';
        }

        else if (num >= 1000000 && num < 1000000000)
        {
            // Every later branch repeats the same copy loop with its own divisor and letter.
            double scaled = num / 1000000.0d;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }
            result += 'M';

        }

        else if (num >= 1000000000 && num < 1000000000000)
        {
            double scaled = num / 1000000000.0d;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'B';
        }


        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'T';
        }

        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'P';
        }

        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'E';
        }

        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'Z';
        }


        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'Y';
        }

        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;
            bool isContinue = false;
            foreach (char s in scaled.ToString())
            {
                if (isContinue)
                {
                    result += s;
                    break;
                }

                if (s == '.')
                    isContinue = true;

                result += s;
            }

            result += 'S';
        }


        else
            result = ((long)num).ToString();

        return result;
    }
}
