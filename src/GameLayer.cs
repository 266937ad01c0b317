/*
 * Runs the in-game HUD: a progress slider and percentage tied to the enemy count, skill timer
 * items cloned on demand from a template, and coin spawns at a defeated enemy's screen position.
 * OnShow subscribes to the score and skill events and OnHide removes the same handlers, so both
 * must name the same methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameLayer : BaseLayer
{
    [SerializeField] Text nowScore;
    [SerializeField] GameObject coinObj;
    [SerializeField] GameObject coinTarget;
    [SerializeField] SkillItem item;
    [SerializeField] Animation sunLine;
    [SerializeField] Slider slider;

    List<SkillItem> items = new List<SkillItem>();

    public override void OnShow(object obj)
    {
        MonoSingleton<EventManager>.Instance.AddEvent(EventKey.EventScore, ChangeScore);
        MonoSingleton<EventManager>.Instance.AddEvent<int>(EventKey.EventSkill, OnSkill);
        base.OnShow(obj);
        // Skill items from an earlier showing are kept in the list but hidden until their skill
        // fires again.
        if (items != null)
        {
            foreach(var item in items)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        // Progress is the share of enemies gone: 3 left of 12 gives 0.75 and the text 75%. The
        // 1.0f forces float division, so an enemyCount of 0 gives a non-finite value and no
        // exception.
        slider.value = 1 - DynamicData.Instance.curEnemyCount * 1.0f / MonoSingleton<EnemyManager>.Instance.enemyCount;
        nowScore.text = string.Empty + (int)(slider.value * 100f) + "%";
    }

    public override void OnHide(System.Action callback = null)
    {
        MonoSingleton<EventManager>.Instance.DelEvent(EventKey.EventScore, ChangeScore);
        MonoSingleton<EventManager>.Instance.DelEvent<int>(EventKey.EventSkill, OnSkill);
        base.OnHide(callback);
    }

    void ChangeScore()
    {
    }

    public void OnBtnListener(string name) 
    {
        if (name == "PauseBtn") 
        {
            Time.timeScale = 0f;
        }

        // The pause dialog opens for any name; only PauseBtn also freezes time.
        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgPause);
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
    }

    public void OnSkill(int id)
    {
        // Each skill id keeps a single item in items, so a repeated trigger of the same id reuses
        // that item and restarts its timer instead of adding another icon.
        var skillInfo = MonoSingleton<ConfigManager>.Instance.skillConfig.GetSkillInfo(id);

        // 找到列表当中对应ID的技能物体
        var skillItem = items.Find((SkillItem item) => {
            return item.id == id;
        });
        // 如果找不到 实例新的物体  /  找到的话 赋值更新
        if (skillItem == null)
        {
            skillItem = Instantiate(item.gameObject, item.transform.parent).GetComponent<SkillItem>();
            items.Add(skillItem);
        }
        // 激活
        skillItem.gameObject.SetActive(true);
        // 赋值
        skillItem.OnShow(skillInfo);
    }

    public void CollectCoin(Vector3 enemyPos)
    {
        sunLine.Play("Line");

        // Random.Range with int bounds excludes 5, so 0 to 4 coins spawn. With 0 the method
        // returns after the line animation has already started.
        int num = Random.Range(0, 5);
        if (num== 0) { return; }

        for (int i = 0; i < num; ++i)
        {
            GameObject coin = Instantiate(coinObj, coinObj.transform.parent);
            // Subtracting half the screen size makes the position relative to the screen centre,
            // where the coins' parent sits, so it is set as the local position; one coin sound
            // plays per spawned coin.
            coin.transform.localPosition = Camera.main.WorldToScreenPoint(enemyPos) - new Vector3(Screen.width / 2, Screen.height / 2);
            Debug.Log( coin.transform.position);
            coin.SetActive(true);

            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundCoin);
        }

    }
}
