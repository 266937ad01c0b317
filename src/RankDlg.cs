/*
 * Shows the online leaderboard, ranked either by score (_type 1) or by coins (_type 0). Each
 * opening or toggle sends two HTTP requests. One fetches the rank list and the player's index; the
 * other uploads the player's own coins and level and returns their index. Both callbacks store
 * selfIndex and call OnRefresh, so whichever answer arrives last decides the rank shown. OnRefresh
 * binds pooled RankItem clones to the list and hides unused ones, and the canvas sorts at 3 while
 * the dialog is open.
 */
using System.Collections.Generic;
using DG.Tweening;
using Enums;
using UnityEngine;
using UnityEngine.UI;

public class RankDlg : BaseDlg
{
    #region serializefield

    [SerializeField] [Header("玩家排名")] private Text playerId;

    [SerializeField] [Header("玩家头像")] private Image playerHeadImage;

    [SerializeField] [Header("玩家昵称")] private Text nickName;

    [SerializeField] [Header("玩家分数")] private Text playerScore;

    [SerializeField] private ScrollRect scroll;

    /// <summary>
    /// Template row cloned into items; only the clones are bound to rank data.
    /// </summary>
    [SerializeField] private RankItem rankItem;

    [SerializeField] private Text coinCount;

    [SerializeField] private Text diamonds;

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
    #endregion

    /// <summary>
    /// Stays null until the first rank response arrives; OnRefresh treats null as an empty list.
    /// </summary>
    private List<RankInfo> rankInfos = null; //分数排名
    /// <summary>
    /// Pool of rank rows, index-aligned with rankInfos; it only grows, and surplus rows are hidden
    /// rather than destroyed.
    /// </summary>
    private List<RankItem> items = new List<RankItem>();

    private int _type = 1; //0:coin排名 1:score排名
    
    #region unityFunc

    private void Start()
    {
        // In English mode the five images become transparent and their first children are shown in
        // their place.
        if (LocalizationManager.Instance.isEnglish)
        {
            img1.color = new Color(1, 1, 1, 0);
            img1.transform.GetChild(0).gameObject.SetActive(true);

            img2.color = new Color(1, 1, 1, 0);
            img2.transform.GetChild(0).gameObject.SetActive(true);

            img3.color = new Color(1, 1, 1, 0);
            img3.transform.GetChild(0).gameObject.SetActive(true);

            img4.color = new Color(1, 1, 1, 0);
            img4.transform.GetChild(0).gameObject.SetActive(true);

            img5.color = new Color(1, 1, 1, 0);
            img5.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    #endregion
    
    #region Interface

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        // Raised to 3 while open and set back to 2 in OnHide, so this canvas sorts above order-2
        // canvases only while it is shown.
        transform.GetComponent<Canvas>().sortingOrder = 3;
        RequestRankHTTP();
    }
    #endregion

    #region ButtonListener
    
    /// <summary>
    /// 切换分数和金币排序面板以及排序数据
    /// </summary>
    /// <param name="btn"></param>
    public void OnToggleBtnListener(GameObject btn)
    {
        // Only a button named Cumulative selects coin ranking; any other name selects score
        // ranking.
        _type = btn.name == "Cumulative" ? 0 : 1;
        RequestRankHTTP();
        // The scroll reset starts at once, before the new list arrives, and tweens the content to
        // the origin over 0.2 s.
        scroll.content.DOLocalMove(Vector3.zero, 0.2f);
    }

    /// <summary>
    /// 按钮监听方法
    /// </summary>
    /// <param name="name"></param>
    public void OnBtnListener(string name)
    {
        // Only AddDiamondsBtn is handled; this listener receives the button name as a string
        // rather than a GameObject.
        switch (name)
        {
            case "AddDiamondsBtn":
                UIMgr.Instance.ShowDlg(DlgId.DlgDiamonds);
                break;
        }
    }

    #endregion

    #region RequestHTTP

    /// <summary>
    /// 请求排序数据
    /// </summary>
    private void RequestRankHTTP()
    {
        // The requested window is whatever rankStart and rankCount hold in AppData; language is 0
        // in English mode and 1 otherwise.
        Net.RankRequest request = new Net.RankRequest();
        request.deviceID = AppData.Instance.id;
        request.rankStart = AppData.Instance.rankStart;
        request.rankCount = AppData.Instance.rankCount;
        request.type = _type;
        request.language = LocalizationManager.Instance.isEnglish == true ? 0 : 1;
        // The callback replaces the whole list and selfIndex before redrawing.
        Net.HTTP.Instance.Send<Net.RankResponse>(Net.RPC.RPCRank, request, (rankResponse) =>
        {
            rankInfos = rankResponse.rankLists;
            AppData.Instance.selfIndex = rankResponse.selfIndex;
            OnRefresh();
        });

        Net.UpLoadSelfRankRequest upLoadSelfRankRequest = new Net.UpLoadSelfRankRequest();
        upLoadSelfRankRequest.deviceID = AppData.Instance.id;
        // Coins are sent as text with a dot for decimals, while score is curLevel; RankItem
        // parses coin back with double.Parse the same way.
        upLoadSelfRankRequest.coin = AppData.Instance.coinCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        upLoadSelfRankRequest.score = AppData.Instance.curLevel;
        upLoadSelfRankRequest.type = _type;
        upLoadSelfRankRequest.language = LocalizationManager.Instance.isEnglish == true ? 0 : 1;
        Net.HTTP.Instance.Send<Net.UpLoadSelfRankResponse>(Net.RPC.RPCUpLoadSelfRank, upLoadSelfRankRequest,
            (upLoadSelfRankResponse) =>
            {
                // This index overwrites the one from the rank response if it arrives later, and
                // the reverse also holds.
                AppData.Instance.selfIndex = upLoadSelfRankResponse.rankIndex;
                OnRefresh();
            });
    }
    #endregion
    #region 公共
    public void OnRefresh()
    {
        var i = 0;
        // i is declared outside the loop so the second loop continues from the first unused row;
        // for example, 10 pooled rows and 7 infos leave rows 7 to 9 hidden.
        for (i = 0; rankInfos != null && i < rankInfos.Count; i++)
        {
            if (items.Count > i)
            {
                items[i].OnShow(rankInfos[i], _type);
                // Activated here as well because RankItem.OnShow returns early, without
                // activating, when it is given the info it already holds.
                items[i].gameObject.SetActive(true);
            }
            else
            {
                RankItem item = GameObject.Instantiate(this.rankItem.gameObject, this.rankItem.transform.parent)
                    .GetComponent<RankItem>();
                item.OnShow(rankInfos[i], _type);
                this.items.Add(item);
                item.gameObject.SetActive(true);
            }
        }

        //关闭多余的排序对象
        for (; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        coinCount.text = SetNumGUI(AppData.Instance.coinCount);
        diamonds.text = SetNumGUI(AppData.Instance.diamonds);
        // selfIndex is zero-based, so index 0 shows as 1; large ranks are shortened too, so index
        // 1499 shows as 1.5K.
        playerId.text = SetNumGUI(AppData.Instance.selfIndex + 1);
        // The avatar is loaded through ResourceManager with avatarUrl used as the resource key.
        playerHeadImage.sprite =
            ResourceManager.Instance.GetResource<Sprite>(AppData.Instance.avatarUrl);
        nickName.text = AppData.Instance.nickName;
        // The player's own value follows the current tab: level for score ranking and coins for
        // coin ranking.
        playerScore.text = _type == 1
            ? SetNumGUI(AppData.Instance.curLevel)
            : SetNumGUI(AppData.Instance.coinCount);
    }

    /// <summary>
    /// 设置UI数值
    /// </summary>
    /// <param name="num">传入数值</param>
    /// <returns></returns>
    public string SetNumGUI(double num)
    {
        // Ranges are tested in order and the first match wins; the quotient is cut one digit past
        // the '.', without rounding, and the suffix is added. For example, 3,456,789 gives
        // 3.456789, which becomes 3.4M.
        string returnStr = string.Empty;
        if (num >= 1000 && num < 1000000) // K
        {
            double scaled = num / 1000;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'K';
        }
        else if (num >= 1000000 && num < 1000000000) // M
        {
            double scaled = num / 1000000;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000) // B
        {
            double scaled = num / 1000000000;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'B';
        }
        else if (num >= 1e12f && num < 1e15f) // T
        {
            double scaled = num / 1e12f;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'T';
        }
        else if (num >= 1e15f && num < 1e18f) // P
        {
            double scaled = num / 1e15f;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'P';
        }
        else if (num >= 1e18f && num < 1e21f) // E
        {
            double scaled = num / 1e18f;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'E';
        }
        else if (num >= 1e21f && num < 1e24f) // Z
        {
            double scaled = num / 1e21f;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f) // Y
        {
            double scaled = num / 1e24f;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f) // S
        {
            double scaled = num / 1e27f;
            bool isPoint = false;
            foreach (var s in $"{scaled}")
            {
                if (isPoint == true)
                {
                    returnStr += s;
                    break;
                }

                if (s == '.')
                {
                    isPoint = true;
                }

                returnStr += s;
            }

            returnStr += 'S';
        }
        else
        {
            // Values under 1000 and anything outside the ranges print as whole numbers with the
            // fraction dropped.
            returnStr = ((long) num).ToString();
        }

        return returnStr;
    }

    #endregion

    #region Hide

    public override void OnHide()
    {
        base.OnHide();
        // Returns the canvas to sorting order 2 after OnShow raised it.
        transform.GetComponent<Canvas>().sortingOrder = 2;
    }

    #endregion
}
