/*
 * Runs the plane shop screen. Each time it opens, it redraws the coin and diamond counters and
 * fills a reusable list of PlaneItem clones from the plane config. It then slides the list content
 * according to curMaxPlaneLevel. Rows are made by cloning a template under the template's own
 * parent and are kept in items, so later openings only rebind data. Large numbers are shortened by
 * SetNumGUI into one-decimal text with a K, M, B-style suffix. Closing the shop also tells the
 * main layer to refresh, and the add-diamond button opens the diamonds dialog.
 */
using System;
using System.Collections.Generic;
using Constants;
using DG.Tweening;
using Enums;
using UnityEngine;
using UnityEngine.UI;
using static Utils;

public class PlaneShopDlg : BaseDlg
{
    [SerializeField]
    private Text coin;

    [SerializeField]
    private Text diamonds;
    
    /// <summary>
    /// Template row that is cloned once per config entry; only its clones are bound to plane data.
    /// </summary>
    [SerializeField]
    private PlaneItem item;

    /// <summary>
    /// Pool of cloned rows, index-aligned with planeConfig.infos; it only grows, so a reopened shop
    /// rebinds existing rows instead of instantiating new ones.
    /// </summary>
    private List<PlaneItem> items = new List<PlaneItem>();
    
    #region UnityFunc
    
    [SerializeField]
    private Image tip;

    [SerializeField]
    private Image proImg;

    [SerializeField]
    private Image eveImg;

    [SerializeField]
    private GameObject content;

    private void Start()
    {
        // In English mode each of the three images is made fully transparent (alpha 0) and its
        // first child is switched on, so the child is what shows in the image's place.
        if (LocalizationManager.Instance.isEnglish)
        {
            tip.color = new Color(1, 1, 1, 0);
            tip.transform.GetChild(0).gameObject.SetActive(true);

            proImg.color = new Color(1, 1, 1, 0);
            proImg.transform.GetChild(0).gameObject.SetActive(true);

            eveImg.color = new Color(1, 1, 1, 0);
            eveImg.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    #endregion
    
    #region 接口

    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        OnRefresh();
        List<AirPlaneInfo> infos = ConfigManager.Instance.planeConfig.infos;
        // Row i always shows infos[i]; existing pooled rows are reused and only indices past the
        // end of the pool are cloned, while rows beyond infos.Count are left as they were.
        for (int i = 0; i < infos.Count; i++)
        {
            if (items.Count > i)
            {
                items[i].OnShow(infos[i]);
            }
            else
            {
                PlaneItem newItem = GameObject.Instantiate(this.item.gameObject, this.item.transform.parent)
                    .GetComponent<PlaneItem>();
                newItem.OnShow(infos[i]);
                this.items.Add(newItem);
                newItem.gameObject.SetActive(true);
            }
        }

        // Scrolls only when curMaxPlaneLevel exceeds 5, moving 238 units per level beyond 5 over
        // 0.5 s; for example, level 8 gives (8 - 5) * 238 = 714, while level 5 or below tweens the
        // content back to 0.
        if (AppData.Instance.curMaxPlaneLevel - 4 > 1)
        {
            content.transform.DOLocalMoveY((AppData.Instance.curMaxPlaneLevel - 5) * 238, 0.5f);
        }
        else
        {
            content.transform.DOLocalMoveY(0, 0.5f);
        }
    }

    /// <summary>
    /// Redraws only the two currency counters and leaves the rows untouched.
    /// </summary>
    public void OnRefresh()
    {
        coin.text = SetNumGUI(AppData.Instance.coinCount);
        diamonds.text = SetNumGUI(AppData.Instance.diamonds);
    }
    #endregion

    #region ButtonListener & Method

    /// <summary>
    /// 设置UI数值
    /// </summary>
    /// <param name="num">传入数值</param>
    /// <returns></returns>
    public string SetNumGUI(double num)
    {
        // Branches are tested in order and the first matching range wins; each divides by its
        // range's scale, writes the quotient as text and keeps everything up to one digit past the
        // '.', truncating rather than rounding. For example, 12345 gives 12.345, cut to 12.3K;
        // 2000 gives 2 with no point, so 2K; 1999 gives 1.9K.
        string returnStr = string.Empty;
        if (num >= 1000 && num < 1000000) // K
        {
            double scaled = num / 1000;
            Boolean isPoint = false;
            // Copies characters until one past the decimal point: the '.' sets isPoint, the next
            // character is appended and the loop stops.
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
            Boolean isPoint = false;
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
        }else if (num >= 1000000000 && num < 1000000000000)// B
        {
            double scaled = num / 1000000000;
            Boolean isPoint = false;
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
        }else if (num >= 1e12f && num < 1e15f)// T
        {
            double scaled = num / 1e12f;
            Boolean isPoint = false;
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
        else if (num >= 1e15f && num < 1e18f)// P
        {
            double scaled = num / 1e15f;
            Boolean isPoint = false;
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
        }else if (num >= 1e18f && num < 1e21f)// E
        {
            double scaled = num / 1e18f;
            Boolean isPoint = false;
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
        else if (num >= 1e21f && num < 1e24f)// Z
        {
            double scaled = num / 1e21f;
            Boolean isPoint = false;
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
        }else if (num >= 1e24f && num < 1e27f)// Y
        {
            double scaled = num / 1e24f;
            Boolean isPoint = false;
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
        }else if (num >= 1e27f && num < 1e30f)// S
        {
            double scaled = num / 1e27f;
            Boolean isPoint = false;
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
            // Everything outside the ranges above, including values under 1000 and negatives,
            // lands here; the cast to long drops the fraction, so 999.9 prints as 999.
            returnStr = ((long) num).ToString();
        }

        return returnStr;
    }
    
    /// <summary>
    /// Every button routed here plays the plane UI click first and is then dispatched by its
    /// GameObject name, so renaming a button in the scene disconnects it from this switch.
    /// </summary>
    public void OnBtnListener(GameObject btn)
    {
        SoundManager.Instance.Play(SoundId.SoundPlaneUIBtn);
        switch (btn.name)
        {
            case "HideBtn":
                OnHide();
                // After closing, the main layer is told to redraw so that values changed while the
                // shop was open show there.
                UIMgr.Instance.GetLayer<MainLayer>(LayerId.LayerMain).OnRefresh();
                break;
            case "AddDiamondsBtn":
                // The shop is not hidden here, so it stays open while the diamonds dialog is
                // shown.
                UIMgr.Instance.ShowDlg(DlgId.DlgDiamonds);
                break;
        }
    }
    
    public override void OnHide()
    {
        base.OnHide();
    }
    #endregion
}
