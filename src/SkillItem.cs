/*
 * Shows one skill's icon, name and a radial countdown. OnShow binds the sprites and id only on the
 * first call, so an item keeps the skill it was first given. Every call restarts the timer through
 * OnRefresh, and when the countdown ends the item hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillItem : MonoBehaviour
{
    [SerializeField] Image frameBg;
    [SerializeField] Image frame;
    [SerializeField] Image skill;
    [SerializeField] Text skillName;

    Constants.SkillInfo _info;

    Coroutine  skillTime;

    public int id;

    public void OnShow(Constants.SkillInfo info)
    {
        if (_info == null)
        {
            id = info.id;
            _info = info;
            frameBg.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(info.frameBg);
            frame.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(info.frame);
            skill.sprite = MonoSingleton<ResourceManager>.Instance.GetResource<Sprite>(info.skill);
            skill.SetNativeSize();
            skillName.text = info.skillName;
        }
        OnRefresh();
    }

    public void OnRefresh()
    {
        // Stopping the running timer first makes a repeated trigger restart the countdown instead
        // of running two at once.
        if (skillTime != null)
        {
            StopCoroutine(skillTime);
            skillTime = null;
        }
        skillTime = StartCoroutine(Timer(AppData.Instance.propTime));
    }

    System.Collections.IEnumerator Timer(float time)
    {
        frame.fillAmount = 1;
        while (time > 0)
        {
            // Fill is the share of propTime still left: 2 seconds left of 5 gives 0.4. Scaled
            // deltaTime halts the countdown while timeScale is 0. A propTime of 0 skips the loop,
            // and the item hides a frame later.
            frame.fillAmount = (1 / (AppData.Instance.propTime) * time);
            time -= Time.deltaTime;
            yield return null;
        }

        yield return null;
        transform.gameObject.SetActive(false);
    }
}
