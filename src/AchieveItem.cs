/*
 * Shows one achievement row and lets the player claim its diamond reward. OnShow stores the row's
 * data, and OnRefresh reads the progress count from AppData.achieveDic to draw the text, the fill
 * bar and the claim button. OnRefresh hides the row once its achieveId is in
 * AppData.completeAchieves. OnBtnListener marks the achievement claimed and slides the row off
 * screen. It then calls CollectCoin, which adds the reward to AppData.diamonds and plays a burst
 * of diamond copies that fly to a target icon, refresh the task dialog and play a sound.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchieveItem : MonoBehaviour
{
    [SerializeField] private Text achieveTip;
    [SerializeField] private Text reward;
    [SerializeField] private Image rewardTip;
    [SerializeField] private Image rewardBtn;
    [SerializeField] private Image rewardImg;
    [SerializeField] private Text completeness;
    [SerializeField] private Image completenessImg;
    [SerializeField] private GameObject diamondsObj;
    [SerializeField] private Image diamondsImg;
    /// <summary>
    /// Index 0 is the "ready to claim" tip and index 1 the "claimed" tip, as OnRefresh assigns
    /// them.
    /// </summary>
    [SerializeField] private Sprite[] sprites;

    private Constants.AchieveInfo _info;
    /// <summary>
    /// Shared by every flying diamond from CollectCoin, so only one pulse of the target icon runs
    /// at a time.
    /// </summary>
    private bool isScaleCoin;

    #region 文字和image调整
    private void Start()
    {
        // In English, the tip image is made fully transparent and its first child is shown in its
        // place.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            rewardTip.color = new Color(1, 1, 1, 0);
            rewardTip.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Must run before OnRefresh or OnBtnListener, since both read _info.
    /// </summary>
    public void OnShow(Constants.AchieveInfo info)
    {
        _info = info;
        gameObject.SetActive(true);
        OnRefresh();
    }

    public void OnRefresh()
    {
        achieveTip.text = _info.achieveTip;
        reward.text = "x" + SetNumGUI(_info.reward);
        // _info.completeness is a format string: placeholder 0 gets the current progress and
        // placeholder 1 gets the target.
        completeness.text=string.Format(_info.completeness, AppData.Instance.achieveDic[_info.type], _info.target);
        // The ratio is in float, so progress 3 with target 5 fills the bar to 0.6.
        completenessImg.fillAmount= AppData.Instance.achieveDic[_info.type]*1.0f/_info.target;
        // The claim state applies only when the target is reached and the reward has not already
        // been taken.
        if(AppData.Instance.achieveDic[_info.type]>=_info.target&& !AppData.Instance.completeAchieves.Contains(_info.achieveId))
        {
            rewardTip.gameObject.SetActive(true);
            rewardTip.sprite = sprites[0];
            rewardTip.SetNativeSize();            
            rewardBtn.gameObject.SetActive(true);
            rewardBtn.raycastTarget = true;
            // Sets a global flag, which OnBtnListener clears again after the claim.
            AppData.Instance.isTaskComplete = true;
            // Shows target/target, so overshooting progress such as 7 of 5 is displayed as 5/5.
            completeness.text = string.Format(_info.completeness, _info.target, _info.target);
        }
        else
        {
            rewardTip.gameObject.SetActive(false);
            rewardBtn.gameObject.SetActive(false);
            rewardBtn.raycastTarget = false;
        }

        // This check runs after the block above, so a claimed achievement ends up hidden whatever
        // the earlier branch did.
        if (AppData.Instance.completeAchieves.Contains(_info.achieveId))
        {
            rewardTip.gameObject.SetActive(false);
            rewardTip.sprite = sprites[1];
            rewardTip.SetNativeSize();
            rewardBtn.raycastTarget = false;
            completeness.text = string.Format(_info.completeness, _info.target, _info.target);
            completenessImg.fillAmount = 1;
            gameObject.SetActive(false);
        }
    }
    #endregion


    #region 文本长度调整
    /// <summary>
    /// Abbreviates a number with a suffix: K, M, B, T, P, E, Z, Y or S for each factor of a
    /// thousand. Each branch divides num by its power, then copies the quotient's text up to the
    /// decimal point plus one digit after it. So 1234 gives 1.234 and then "1.2K", while 2000 gives
    /// "2K" with no decimal. Values below 1000 use the final branch.
    /// </summary>
    public string SetNumGUI(double num)
    {
        string result = string.Empty;

        if (num >= 1000 && num < 1000000)
        {
            double thousands = num / 1000;
            bool isDot = false;
            foreach (char c in thousands.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if(c=='.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'K';
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            double millions = num / 1000000;
            bool isDot = false;
            foreach (char c in millions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'M';
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            double billions = num / 1000000000;
            bool isDot = false;
            foreach (char c in billions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'B';

        }
        else if (num >= 1e12f && num < 1e15f)
        {
            double trillions = num / 1e12f;
            bool isDot = false;
            foreach (char c in trillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'T';
        }
        else if (num >= 1e15f && num < 1e18f)
        {
            double quadrillions = num / 1e15f;
            bool isDot = false;
            foreach (char c in quadrillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'P';
        }
        else if (num >= 1e18f && num < 1e21f)
        {
            double quintillions = num / 1e18f;
            bool isDot = false;
            foreach (char c in quintillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'E';
        }
        else if (num >= 1e21f && num < 1e24f)
        {
            double sextillions = num / 1e21f;
            bool isDot = false;
            foreach (char c in sextillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'Z';
        }
        else if (num >= 1e24f && num < 1e27f)
        {
            double septillions = num / 1e24f;
            bool isDot = false;
            foreach (char c in septillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'Y';
        }
        else if (num >= 1e27f && num < 1e30f)
        {
            double octillions = num / 1e27f;
            bool isDot = false;
            foreach (char c in octillions.ToString())
            {
                if (isDot)
                {
                    result += c;
                    break;
                }
                if (c == '.')
                {
                    isDot = true;
                }
                result += c;
            }
            result += 'S';
        }
        else
        {
            // Casting to long drops any fraction, so 999.7 is shown as "999".
            result=((long)(num)).ToString();
        }

        return result;
    }
    #endregion

    #region 领取器
    public void OnBtnListener()
    {
        // The layout group is turned off so it does not snap the row back while the row slides to
        // x=2000 over one second. It is turned on again when that slide ends.
        transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
        gameObject.transform.DOLocalMoveX(2000, 1).onComplete = delegate ()
          {
              transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
          };
        // The row now counts as claimed, so the OnRefresh call at the end of CollectCoin hides it.
        AppData.Instance.completeAchieves.Add(_info.achieveId);
        AppData.Instance.isTaskComplete = false;
        rewardBtn.raycastTarget = false;
        // Ten diamond copies start at the template's local origin and fly to diamondsImg.
        CollectCoin(diamondsObj,Vector3.zero,diamondsImg.gameObject,10,10);
    }

    /// <summary>
    /// Spawns count copies of collectObj. Each copy scales up, spins, bursts outward in its own
    /// direction and then flies to endObj. The reward is added to AppData.diamonds right away
    /// rather than when the copies land.
    /// </summary>
    public void CollectCoin(GameObject collectObj, Vector3 startPos, GameObject endObj, int count, int coin)
    {
        float initialAngle = 0;
        // Spreads the copies evenly around a circle: with count 10, each direction is 36 degrees
        // (PI/5 radians) from the next.
        float angle = Mathf.PI * 2 / count;

        for (int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(collectObj, collectObj.transform.parent);
            // Moved to z=-50 so the copies sit in front of the template's own z.
            go.transform.localPosition = startPos + new Vector3(0, 0, -50);
            go.SetActive(true);

            // Random burst distance in world units, so the copies do not all stop on the same
            // circle.
            float addPos = UnityEngine.Random.Range(0.2f, 0.8f);

            Sequence coin_Anim_One = DOTween.Sequence();
            coin_Anim_One.Append(go.transform.DOScale(39 * 10, 0.5f));
            coin_Anim_One.Append(go.transform.DOScale(30 * 10, 0.5f));
            go.transform.DORotate(new Vector3(0, 180, 0), UnityEngine.Random.Range(0.25f, 0.35f), RotateMode.Fast).SetLoops(-1);

            Sequence coin_Anim_Two = DOTween.Sequence();
            // Sin drives x and Cos drives y, so copy 0 bursts straight up and later copies go
            // round clockwise.
            coin_Anim_Two.Append(go.transform.DOMove(go.transform.position + new Vector3(addPos * (float)Math.Sin(initialAngle + angle * i), addPos * (float)Math.Cos(initialAngle + angle * i), 0), 0.33f));

            // The second leg uses a random duration of 0.55 to 1.05 seconds, so the copies arrive
            // one after another.
            coin_Anim_Two.Append(go.transform.DOMove(endObj.transform.position, UnityEngine.Random.Range(0.55f, 1.05f)).SetEase(Ease.InSine));

            coin_Anim_Two.AppendCallback(() =>
            {
                // Only the first copy to land while no pulse is running scales endObj to 0.7 and
                // back to 0.6. Copies that land during the 0.2-second pulse only get destroyed and
                // play the sound.
                if (!isScaleCoin)
                {
                    isScaleCoin = true;
                    Sequence sizeSequence = DOTween.Sequence();
                    sizeSequence.Append(endObj.transform.DOScale(0.7f, 0.1f));
                    sizeSequence.Append(endObj.transform.DOScale(0.6f, 0.1f));
                    sizeSequence.AppendCallback(() =>
                    {
                        isScaleCoin = false;
                    });
                }

                GameObject.Destroy(go);
                MonoSingleton<UIMgr>.Instance.GetDlg<TaskDlg>(Enums.DlgId.DlgTask, false).OnRefresh();
                MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundCoin, false, null, -1);
            });
        }
        // Adds the reward once per call; it does not depend on count.
        AppData.Instance.diamonds += _info.reward;
        OnRefresh();
    }
    #endregion
}
