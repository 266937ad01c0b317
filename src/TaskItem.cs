/*
 * Drives one task row. It shows the task description and reward, and on claim it records the task
 * id as complete and disables the claim button. It then flies ten coin or diamond icons, depending
 * on the task type, and credits the full reward once the last one lands. After every landing it
 * refreshes itself and the task dialog through UIMgr. OnShow must supply the task info before
 * OnRefresh or a claim can use it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    [SerializeField] Text taskTip;//任务描述
    [SerializeField] Text reward;//任务奖励
    [SerializeField] Image rewardBtn;//领取奖励按钮
    [SerializeField] Image rewardTip;//已领取奖励提示
    [SerializeField] Image rewardImg;//变灰图片
    [SerializeField] Text completeness;//完成度
    [SerializeField] Image completenessImg;//完成度遮罩
    [SerializeField] GameObject coinObj;//金币预制件
    [SerializeField] Image coinImg;//金币终点
    [SerializeField] GameObject diamondsObj;//钻石预制件
    [SerializeField] Image diamondsImg;//钻石终点

    /// <summary>
    /// Pulse guard for this row's target icon, set and cleared the same way as in the task dialog.
    /// </summary>
    bool isScaleCoin;
    
    [SerializeField] Sprite[] sprites;

    /// <summary>
    /// Set by OnShow and read by OnRefresh and every claim step.
    /// </summary>
    private Constants.TaskInfo _info;
    
    /// <summary>
    /// Stores the info and fills the texts before activating the row, so the row never shows stale
    /// text.
    /// </summary>
    public void OnShow(Constants.TaskInfo info)
    {
        _info = info;
        OnRefresh();
        
        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Prefixes the formatted reward with "x". For example, 2500 shows as "x2.5K".
    /// </summary>
    public void OnRefresh()
    {
        taskTip.text = _info.taskTip;
        
        reward.text = "x" + SetNumGUI(_info.reward);
    }
    
    /// <summary>
    /// Same banded truncation as the task dialog's formatter, except that below 1000 the value
    /// keeps its fraction: 999.5 shows as "999.5".
    /// </summary>
    public string SetNumGUI(double num)
    {
        string numStr = string.Empty;
        if (num >= 1000 && num < 1000000)
        {
            double scaled = num / 1000;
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
            numStr = num.ToString();
        }

        return numStr;
    }
    
    /// <summary>
    /// The task id is recorded before any icon flies. Type 0 flies coins to the coin target; any
    /// other type flies diamonds to the diamond target.
    /// </summary>
    public void OnBtnListener()
    {
        AppData.Instance.completeTasks.Add(_info.taskId);
        
        // Stops a second claim from starting while the icons are in flight.
        rewardBtn.raycastTarget = false;
        if (_info.type == 0)
        {
            CollectCoin(coinObj, Vector3.zero, coinImg.gameObject, 10, 10);
        }
        else
        {
            CollectCoin(diamondsObj, Vector3.zero, diamondsImg.gameObject, 10, 10);
        }
    }
    
    /// <summary>
    /// Same burst-then-fly animation as the task dialog. Here, though, the amount credited is
    /// _info.reward, added once rather than split per icon.
    /// </summary>
    public void CollectCoin(GameObject collectObj, Vector3 startPos, GameObject endObj, int count, int coin)
    {
        float startAngle = 0;
        float aveAngle = (2 * Mathf.PI) / (float)count;//获取平均值
        // Every landing callback shares this local through its closure, so each one sees the
        // running total. With count 10, the first nine landings only play sound and refresh, and
        // the tenth credits the reward.
        int arrived = 0;//已到达的数量，最后一个到达时发放奖励
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(collectObj, collectObj.transform.parent);
            go.transform.localPosition = startPos;
            go.transform.localPosition += new Vector3(0, 0, -50);
            go.SetActive(true);
            
            float rad = UnityEngine.Random.Range(0.2f, 0.8f);//每颗金币飞行半径

            Sequence tweenScale = DOTween.Sequence();
            tweenScale.Append(go.transform.DOScale(390, 0.5f));
            tweenScale.Append(go.transform.DOScale(300, 0.5f));
            go.transform.DORotate(new Vector3(0, 180, 0), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);
            
            Sequence tween = DOTween.Sequence();
            tween.Append(go.transform.DOMove(go.transform.position + new Vector3(rad * Mathf.Sin(startAngle + aveAngle * i), rad * Mathf.Cos(startAngle + aveAngle * i), 0), 0.33f));
            tween.Append(go.transform.DOMove(endObj.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));
            tween.AppendCallback(() =>
            {
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence scaleCoin = DOTween.Sequence();
                    scaleCoin.Append(endObj.transform.DOScale(0.7f, 0.1f));
                    scaleCoin.Append(endObj.transform.DOScale(0.6f, 0.1f));
                    scaleCoin.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }
                
                Destroy(go);
                arrived++;
                // The reward goes to coins for type 0 and to diamonds for any other type, and only
                // on the last arrival.
                if (arrived == count && _info.type == 0)
                {
                    AppData.Instance.coinCount += _info.reward;
                }
                else if (arrived == count)
                {
                    AppData.Instance.diamonds += _info.reward;
                }
                
                
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundCoin);
                
                OnRefresh();

                // Refreshes the task dialog as well, so its coin and diamond totals show the
                // credited reward.
                MonoSingleton<UIMgr>.Instance.GetDlg<TaskDlg>(Enums.DlgId.DlgTask).OnRefresh();
            });
        }
    }
}
