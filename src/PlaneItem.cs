/*
 * Draws one row of the plane shop and handles buying that plane. OnShow stores the plane's info
 * and calls OnRefresh, which derives lock state, ad button, income label and price from AppData's
 * planeIds, curMaxPlaneLevel and the per-plane purchase counts in coinRatesDic. OnBtnListener
 * charges coins or diamonds, or plays a video ad, then has AirportManager deliver the plane and
 * refreshes the whole PlaneShopDlg; the row redraws itself after every click. Coin prices grow
 * with each purchase of the same plane because the count in coinRatesDic is the exponent.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飞机子项   （购买飞机子项）
/// </summary>
public class PlaneItem : MonoBehaviour
{
    /// <summary>
    /// 飞机名称
    /// </summary>
    [SerializeField]
    Text planeName;

    /// <summary>
    /// 飞机图片
    /// </summary>
    [SerializeField]
    Image imgPlane;

    /// <summary>
    /// 收益
    /// </summary>
    [SerializeField]
    Text profit;

    /// <summary>
    /// 购买飞机需要的价格
    /// </summary>
    [SerializeField]
    Text planeCost;

    /// <summary>
    /// 购买时需要的图片
    /// </summary>
    [SerializeField]
    Image costImg;

    /// <summary>
    /// 购买时图片锁
    /// </summary>
    [SerializeField]
    Image costLock;

    /// <summary>
    /// 飞机等级
    /// </summary>
    [SerializeField]
    Text planeLv;

    /// <summary>
    /// 购买飞机子项特效
    /// </summary>
    [SerializeField]
    Animation planeCoin;

    /// <summary>
    /// 新赠送文字
    /// </summary>
    [SerializeField]
    Image proImg;

    /// <summary>
    /// Like proImg, these are made transparent in English mode and replaced by their first child.
    /// </summary>
    [SerializeField]
    Image eveImg;

    [SerializeField]
    Image unlock;

    /// <summary>
    /// Shown only on the row whose id is curMaxPlaneLevel-3; any button not named BuyPlaneBtn takes
    /// the video path in OnBtnListener.
    /// </summary>
    [SerializeField]
    GameObject adBtn;

    /// <summary>
    /// 飞机信息结构体
    /// </summary>
    Constants.AirPlaneInfo _info;

    int coinValue = 1;
    /// <summary>
    /// Set by OnRefresh: true when the id is absent from AppData.planeIds.
    /// </summary>
    bool isLock;


    void Start()
    {
        // English mode hides the three label images' own graphics by making them transparent and
        // shows each one's first child instead.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish == true)
        {
            proImg.color = new Color(1, 1, 1, 0);
            proImg.transform.GetChild(0).gameObject.SetActive(true);

            eveImg.color = new Color(1, 1, 1, 0);
            eveImg.transform.GetChild(0).gameObject.SetActive(true);

            unlock.color = new Color(1, 1, 1, 0);
            unlock.transform.GetChild(0).gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// 显示飞机信息
    /// </summary>
    /// <param name="info">飞机信息结构体</param>
    public void OnShow(Constants.AirPlaneInfo info)
    {
        _info = info;
        // OnRefresh reads _info and AppData, so it can be called again at any time to redraw.
        OnRefresh();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void OnRefresh()
    {
        // Ownership of a plane level comes from AppData.planeIds, not from the item's info.
        isLock = !AppData.Instance.planeIds.Contains(_info.id);     //  如果飞机等级 不在飞机等级ID集合中  isLock为真

        /// 飞机名称
        planeName.text = _info.name;

        /// 等级
        planeLv.text = "LV." + _info.id;

        /// 设置飞机图片
        imgPlane.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(string.Format("0{0}", _info.id));




        // With curMaxPlaneLevel 10, the ad button shows on the id 7 row. The income label below
        // uses the same per-plane formula as OfflineDlg.OfflineCoin without truncation: id 3 gives
        // 100/(50.4/11.6+1) = 18.7, printed "18/".
        adBtn.SetActive(_info.id == AppData.Instance.curMaxPlaneLevel - 3 );

        /// 设置收益文本    
        //  每飞机 每秒可得金币数量   飞机ID 的 2n－1 次方的 25倍 除以 (50.4/（飞机等级+8.6）+1）
        profit.text = SetNumGUI(Mathf.Pow(2, _info.id - 1) * 25 / (50.4f / (( _info.id) + 8.6f) + 1)) + "/";


        /// 如果为没有解锁 将飞机设置为黑色 并显示购买图片锁
        if (isLock)
        {
            /// 设置飞机颜色
            imgPlane.color = Color.black;

            /// 显示购买图片锁
            costLock.gameObject.SetActive(true);
            // The lock icon's parent holds the buy Button, so locking also disables buying.
            costLock.transform.parent.GetComponent<Button>().interactable = false;

        }
        else   ///  解锁
        {
            /// 设置飞机颜色
            imgPlane.color = Color.white;

            // Unlocked planes at the top two levels, curMaxPlaneLevel and one below, still cannot
            // be bought, except id 1.
            if (_info.id == AppData.Instance.curMaxPlaneLevel - 1 || _info.id == AppData.Instance.curMaxPlaneLevel)
            {
                costLock.gameObject.SetActive(true);
                costLock.transform.parent.GetComponent<Button>().interactable = false;

                // For id 1 the lock is lifted again, so the first plane stays buyable even at the
                // top levels.
                if (_info.id == 1)
                {
                    costLock.gameObject.SetActive(false);
                    costLock.transform.parent.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                /// 隐藏购买

                costLock.gameObject.SetActive(false);
                costLock.transform.parent.GetComponent<Button>().interactable = true;
            }
        }


        /// 价格
        if (_info.id == AppData.Instance.curMaxPlaneLevel - 2 || _info.id == AppData.Instance.curMaxPlaneLevel - 3 || _info.id > AppData.Instance.curMaxPlaneLevel)
        {
            // Diamond pricing covers curMaxPlaneLevel-2, curMaxPlaneLevel-3 and every id above
            // curMaxPlaneLevel, at planeCost[0].diamonds.
            costImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>("tu_zuanshi");
            planeCost.text = SetNumGUI(_info.planeCost[0].diamonds);
        }
        else
        {
            costImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>("jinbi");
            // Coin price is 100*1.07^n for id 1 and 3.1^(id-2)*1600*1.175^n otherwise, n being how
            // many times this plane was bought. Id 3 bought once costs 3.1*1600*1.175 = 5828,
            // shown "5.8K". The id > 1 tests pick 1.07 only for id 1.
            planeCost.text = _info.id == 1 ? SetNumGUI((long)(100 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id]))) :
                SetNumGUI((long)(Mathf.Pow(3.1f, _info.id - 2) * 1600 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id])));
        }


        // Id 1 is always sold for coins, overriding a diamond price set above when
        // curMaxPlaneLevel is 3 or 4.
        if (_info.id == 1)
        {
            costImg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>("jinbi");
            // The label shows the price truncated to whole coins, while the purchase check and
            // deduction use the unrounded value.
            planeCost.text = SetNumGUI((long)(100 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id])));
        }


    }

    /// <summary>
    /// 按钮监听
    /// </summary>
    public void OnBtnListener(GameObject obj)
    {
        /// 判断点击的按钮
        if (obj.name == "BuyPlaneBtn")
        {
            /// 判断当前飞机等级是否为当前最大等级－2 或 －3（钻石购买）
            if (_info.id == AppData.Instance.curMaxPlaneLevel - 2 || _info.id == AppData.Instance.curMaxPlaneLevel - 3)
            {

                // Id 1 pays coins even in the diamond tier, matching the override in OnRefresh.
                if (_info.id == 1)
                {

                    // Every purchase path checks funds first, then asks
                    // AirportManager.layoutBoxes.GetEmptyBox for a free box; a null box shows the
                    // notice dialog with a null key and charges nothing.
                    if (AppData.Instance.coinCount >= 100 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id]))
                    {
                        // 判断是否有空仓库存放飞机
                        if (AirportManager.Instance.layoutBoxes.GetEmptyBox() == null)
                        {
                            //            游戏仓库容量不足，请合并涡轮
                            MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, null);
                        }
                        else
                        {
                            // The price is charged before the count is raised, so the player pays
                            // the price shown and the next one grows by the factor 1.07.
                            AppData.Instance.coinCount -= 100 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id]);
                            AppData.Instance.coinRatesDic[_info.id]++;

                            ///   产生一张从机场到仓库 产出飞机的卡车
                            AirportManager.Instance.BuyPlaneGiftBox(_info.id);

                            // Besides this row's own OnRefresh at the end, the shop dialog is
                            // refreshed as a whole after each purchase.
                            MonoSingleton<UIMgr>.Instance.GetDlg<PlaneShopDlg>(Enums.DlgId.DlgPlaneShop, false).OnRefresh();


                            /// 购买飞机成功特效
                            planeCoin.gameObject.SetActive(true);
                            planeCoin.Play("PlaneCoin");
                            // The coroutine deactivates the effect once the clip's length has
                            // passed; being started on this item, it stops if the row's GameObject
                            // is deactivated first.
                            StartCoroutine(WaitForAnimationPlayOver(planeCoin, "PlaneCoin"));
                        }
                    }
                    else
                    {
                        ///  金币不足
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "3");
                    }

                }
                else if (AppData.Instance.diamonds >= _info.planeCost[0].diamonds)
                {
                    if (AirportManager.Instance.layoutBoxes.GetEmptyBox() == null)
                    {
                        //            游戏仓库容量不足，请合并涡轮
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, null);
                    }
                    else
                    {
                        // Diamond purchases leave coinRatesDic untouched, so their price stays
                        // planeCost[0].diamonds.
                        AppData.Instance.diamonds -= _info.planeCost[0].diamonds;
                        ///   产生一张从机场到仓库 产出飞机的卡车
                        AirportManager.Instance.BuyPlaneGiftBox(_info.id);

                        MonoSingleton<UIMgr>.Instance.GetDlg<PlaneShopDlg>(Enums.DlgId.DlgPlaneShop, false).OnRefresh();

                        /// 购买飞机成功特效
                        planeCoin.gameObject.SetActive(true);
                        planeCoin.Play("PlaneCoin");
                        StartCoroutine(WaitForAnimationPlayOver(planeCoin, "PlaneCoin"));
                    }




                }
                else
                {
                    ///  钻石不足
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "4");
                }



            }
            else
            {
                if (_info.id == 1)
                {

                    // Being short of coins shows the notice dialog with "3"; being short of
                    // diamonds uses "4".
                    if (AppData.Instance.coinCount >= 100 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id]))
                    {


                        // 判断是否有空仓库存放飞机
                        if (AirportManager.Instance.layoutBoxes.GetEmptyBox() == null)
                        {
                            //            游戏仓库容量不足，请合并涡轮
                            MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, null);
                        }
                        else
                        {
                            AppData.Instance.coinCount -= 100 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id] );

                            AppData.Instance.coinRatesDic[_info.id]++;

                            ///   产生一张从机场到仓库 产出飞机的卡车
                            AirportManager.Instance.BuyPlaneGiftBox(_info.id);

                            MonoSingleton<UIMgr>.Instance.GetDlg<PlaneShopDlg>(Enums.DlgId.DlgPlaneShop, false).OnRefresh();


                            /// 购买飞机成功特效
                            planeCoin.gameObject.SetActive(true);
                            planeCoin.Play("PlaneCoin");
                            StartCoroutine(WaitForAnimationPlayOver(planeCoin, "PlaneCoin"));
                        }
                    }
                    else
                    {
                        ///  金币不足
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "3");
                    }

                }
                else
                {
                    /// 金币大于价格 
                    if (AppData.Instance.coinCount >= Mathf.Pow(3.1f, _info.id - 2) * 1600 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id]))
                    {
                        // 判断是否有空仓库存放飞机
                        if (AirportManager.Instance.layoutBoxes.GetEmptyBox() == null)
                        {
                            //            游戏仓库容量不足，请合并涡轮
                            MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, null);
                        }
                        else
                        {
                            // With n = 2 purchases of id 4, this charges 3.1^2*1600*1.175^2 =
                            // 9.61*1600*1.380625, about 21228, before n becomes 3.
                            AppData.Instance.coinCount -= Mathf.Pow(3.1f, _info.id - 2) * 1600 * Mathf.Pow(_info.id > 1 ? 1.175f : 1.07f, AppData.Instance.coinRatesDic[_info.id]);

                            // The count for id 4 goes from 2 to 3, so the next price is 1.175
                            // times higher.
                            AppData.Instance.coinRatesDic[_info.id]++;


                            ///   产生一张从机场到仓库 产出飞机的卡车
                            AirportManager.Instance.BuyPlaneGiftBox(_info.id);

                            MonoSingleton<UIMgr>.Instance.GetDlg<PlaneShopDlg>(Enums.DlgId.DlgPlaneShop, false).OnRefresh();


                            /// 购买飞机成功特效
                            planeCoin.gameObject.SetActive(true);
                            planeCoin.Play("PlaneCoin");
                            StartCoroutine(WaitForAnimationPlayOver(planeCoin, "PlaneCoin"));
                        }
                    }
                    else
                    {
                        ///  金币不足
                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgNotice, "3");
                    }
                }
            }



        }
        else   ///  播放视频获得飞机
        {
            // Any other button plays a video ad and grants the plane free in its callback, without
            // a box check or a count increase. The click sound and OnRefresh below run at once,
            // before the ad finishes.
            SDKTool.Instance.ShowAd(AdType.Video.ToString(), "1", () =>
            {

                ///   产生一张从机场到仓库 产出飞机的卡车
                AirportManager.Instance.BuyPlaneGiftBox(_info.id);

                /// 购买飞机成功特效
                planeCoin.gameObject.SetActive(true);
                planeCoin.Play("PlaneCoin");
                StartCoroutine(WaitForAnimationPlayOver(planeCoin, "PlaneCoin"));
            });
        }

        ///  播放点击声音
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBtn, false, null, 6);


        /// 刷新界面
        OnRefresh();
    }

    /// <summary>
    /// 设置金币值单位
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public string SetNumGUI(double num)
    {
        // Same formatting as OfflineDlg.SetNumGUI: one K, M, B, T, P, E, Z, Y or S step per factor
        // of 1000, with one decimal kept without rounding. 1,234,567 prints "1.2M".
        string str = string.Empty;
        if (num >= 1000 && num < 1000 * 1000)
        {
            double scaled = num / 1000f;
            bool hasDecimalPoint = false;

            // The loop stops one character after the '.', so 999990 becomes 999.99 and prints
            // "999.9K" rather than rounding up.
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'K';

        }
        else if (num >= 1000 * 1000 && num < 1000 * 1000 * 1000)
        {
            double scaled = num / 1e6;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'M';
        }
        else if (num >= 1000 * 1000 * 1000 && num < 1000 * 1000 * 1000 * 1000d)
        {
            double scaled = num / 1e9;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'B';
        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double scaled = num / 1e12f;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double scaled = num / 1e15f;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double scaled = num / 1e18f;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double scaled = num / 1e21f;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double scaled = num / 1e24f;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double scaled = num / 1e27f;
            bool hasDecimalPoint = false;
            foreach (char ch in scaled.ToString())
            {
                if (hasDecimalPoint)
                {
                    str += ch;
                    break;
                }
                if (ch == '.')
                {
                    hasDecimalPoint = true;
                }
                str += ch;
            }
            str += 'S';
        }
        else
        {
            // Below 1000 the value is cut to an integer, so a profit of 18.7 prints "18".
            str = ((long)num).ToString();
        }

        return str;
    }

    /// <summary>
    /// 等待动画播放完毕
    /// </summary>
    /// <param name="objWithAnimation"></param>
    /// <param name="animationName"></param>
    /// <returns></returns>
    IEnumerator WaitForAnimationPlayOver(Animation objWithAnimation, string animationName)
    {
        // WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the effect stays visible
        // until play resumes.
        yield return new WaitForSeconds(objWithAnimation[animationName].length);
        // Deactivates the planeCoin field rather than the passed Animation; every caller passes
        // planeCoin.
        planeCoin.gameObject.SetActive(false);
    }
}
