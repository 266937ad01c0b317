/*
 * Displays one leaderboard row. OnShow stores a RankInfo and the ranking type, then OnRefresh
 * writes the row. The row shows the 1-based rank, with its own colour for the top three, and the
 * avatar looked up by URL key. It also shows a name cut to 8 characters and either coins or score
 * shortened by SetNumGUI. A repeated OnShow with the same info is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    [SerializeField]
    private Text rankId;
    
    [SerializeField]
    private Image headImg;

    [SerializeField]
    private Text nickName;

    [SerializeField]
    private Text record;

    /// <summary>
    /// Set by OnShow; OnRefresh assumes it is non-null, so calling OnRefresh before any OnShow
    /// throws a NullReferenceException.
    /// </summary>
    private RankInfo _info;

    /// <summary>
    /// 0 shows the info's coin text and any other value shows its score, matching RankDlg's _type.
    /// </summary>
    private int _type = 1;
    #region 外部调用

    public void OnShow(RankInfo info,int type)
    {
        // Returns before _type is updated or the row is activated, so re-showing the same info
        // with a different type leaves the row as it was.
        if (_info == info)
        {
            return;
        }
        _type = type;
        _info = info;
        OnRefresh();
        gameObject.SetActive(true);
    }

    public void OnRefresh()
    {
        // rankIndex is zero-based: 0 shows as 1, and 1499 shows as 1.5K after shortening.
        rankId.text = SetNumGUI(_info.rankIndex + 1);
        // Indices 0, 1 and 2 each get their own fixed colour; every other row shares one colour.
        if (_info.rankIndex == 0)
        {
            rankId.color = new Color32(0x22, 0xAC, 0x1E, 0xFF);
        }
        else if (_info.rankIndex == 1)
        {
            rankId.color = new Color32(0xDC, 0x86, 0x60, 0xFF);
        }
        else if (_info.rankIndex == 2)
        {
            rankId.color = new Color32(0x4F, 0x82, 0xDE, 0xFF);
        }
        else
        {
            rankId.color = new Color32(0x61, 0x74, 0x95, 0xFF);
        }
        // avatarUrl is used as a resource key through ResourceManager rather than being fetched
        // here.
        headImg.sprite = ResourceManager.Instance.GetResource<Sprite>(_info.avatarUrl);
        nickName.text = SetName(_info.nickName);
        // Coin arrives as text and goes through double.Parse, which throws if it is not a number
        // with a dot for decimals; score is used as a number directly.
        record.text = _type == 0 ? SetNumGUI(double.Parse(_info.coin, System.Globalization.CultureInfo.InvariantCulture)) : SetNumGUI(_info.score);
    }

    /// <summary>
    /// 设置UI数值
    /// </summary>
    /// <param name="num">传入数值</param>
    /// <returns></returns>
    public string SetNumGUI(double num)
    {
        // Each branch divides by its range's scale, formats the quotient and copies characters up
        // to one digit past the '.', so results are truncated: 45,678 gives 45.678, kept as 45.6K.
        // Ranges are checked in order and the first match wins.
        string returnStr = string.Empty;
        if (num >= 1000 && num < 1000000) // K
        {
            double scaled = num / 1000;
            bool isPoint = false;
            // isPoint marks that the '.' has been copied; the next character is appended and the
            // loop stops, so at most one decimal remains.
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
            // Below 1000, and outside every range, the value is printed whole with its fraction
            // dropped, so 12.8 gives 12.
            returnStr = ((long) num).ToString();
        }

        return returnStr;
    }

    /// <summary>
    /// 名称文本过长加省略号
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public string SetName(string strName)
    {
        // strName must not be null. Names over 8 characters keep their first 8 characters and gain
        // ... at the end, so an 11-character name becomes 8 characters plus the dots; names of 8
        // or fewer pass unchanged.
        string returnStr = strName;
        if (returnStr.Length > 8)
        {
            returnStr = returnStr.Substring(0, 8);
            returnStr += "...";
        }
        return returnStr;
    }
    #endregion
}
