/*
 * Spawns and tracks the enemies of a level in batches, sizing their hit points from the level
 * number and the player's fire power, and ends the level once the last batch is cleared.
 * LoadLevelInfo must run first: it copies each batch, gives it an hp budget from GetBatchCount,
 * and sets planeFire, the boss hp and the running hpCount total. Each running frame Update
 * snapshots the enemies under this object, moves to the next batch once its final enemy has
 * spawned and at most one enemy is left, and calls GetRandomEnemy on a timer. Static helpers read
 * the singleton instance for the level, sizes, speeds and prop rolls that splitting enemies use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using static YTools;
using DG.Tweening;
using Newtonsoft.Json;

/// <summary>
/// 敌机管理
/// </summary>
public class EnemyManager : MonoSingleton<EnemyManager> {
    [Header("病毒出现的 ID 顺序")] public float enemyInterval = 0.5f;

    /// <summary>
    /// Enemy scales indexed by size level. GetSizeLevel maps a scale back to the nearest index and
    /// GetSize clamps indexes past the end. Within GetRandomEnemy, index 4 is handed out only for
    /// the boss.
    /// </summary>
    [Header("病毒大小尺寸")] public float[] sizeArray = new float[] {1, 1.2f, 1.7f, 2.3f, 3.5f};

    /// <summary>
    /// Overwritten in LoadLevelInfo as fire times firing rate divided by 10. It scales the boss hp,
    /// the first-spawn hp and the budget threshold that ends a batch.
    /// </summary>
    [Header("火力值")] public float planeFire = 1;

    private Constants.LevelInfo nowLevelInfo; // 当前关卡信息
    private int nowLevel = 1; // 当前关卡等级
    private Constants.BatchInfo batchInfo;

    /// <summary>
    /// Reset by LoadLevelInfo and incremented for each spawn and for each split, where one enemy
    /// becomes two.
    /// </summary>
    [HideInInspector] public int enemyCount = 0;

    /// <summary>
    /// Seconds until the next spawn. A batch switch sets it to one second.
    /// </summary>
    private float elapse = 6f;
    /// <summary>
    /// Refreshed every running frame from the children of this object; GetDisEnemy filters this
    /// snapshot.
    /// </summary>
    private BaseEnemy[] enemies = new BaseEnemy[] { };

    /// <summary>
    /// Index into batchInfos. It runs past the last batch once that batch is finished, and a value
    /// of 3 or more with no enemies left ends the level.
    /// </summary>
    private int curBatch = -1; // 当前波次

    private Dictionary<int, List<BaseEnemy>> levelEnemies = new Dictionary<int, List<BaseEnemy>>();

    /// <summary>
    /// Needs at least two ids, since levels 2 to 5 read index 1. Level-based picks wrap with modulo
    /// on the list length.
    /// </summary>
    public List<int> enemyIds = new List<int>();

    [Header("是否设置火力")] public bool isSetFire = false;

    /// <summary>
    /// After each clear, AppData.propProbability drops by propProbabilityStep but not below this
    /// value.
    /// </summary>
    [Header("道具概率")] [Tooltip("道具出现 概率下限")] [Range(0.0f, 1.0f)]
    public float minPropProbability = 0.4f;

    /// <summary>
    /// Value given to AppData.propProbability when level 21 is loaded.
    /// </summary>
    [Tooltip("道具出现 概率上限")] [Range(0.0f, 1.0f)]
    public float maxPropProbability = 0.8f;

    [Tooltip("道具出现 每次调整值")] [Range(0.0f, 1.0f)] [SerializeField]
    public float propProbabilityStep = 0.1f;

    /// <summary>
    /// Needs two entries. A roll below [0] picks the "max" look id, a roll below [0]+[1] picks the
    /// "min" id, and anything else picks an id from AppData.killEnemies.
    /// </summary>
    [Header("病毒 类型概率控制/ 依次为 最近一个巨型病毒的类型、最近第二个巨型病毒类型、其他已出现过类型的病毒, 合计1")]
    public List<float> enemyTypeProbability;

    /// <summary>
    /// Indexed by size level through GetSpeed(int), so it needs an entry for every size level that
    /// is spawned or produced by a split.
    /// </summary>
    [Header("病毒移动速度 大小从1 开始")] public List<float> enemySizeSpeed;

    /// <summary>
    /// Base chance passed to PRDRandom.CfromP for prop rolls on levels above 20.
    /// </summary>
    [Tooltip("6~20关道具出现概率")] [Range(0.0f, 1.0f)] [SerializeField]
    private float levelPropProbability = 1f;

    /// <summary>
    /// Copies made by Clone in LoadLevelInfo. GetRandomEnemy and GetEnemyHp spend their hp budgets
    /// during play.
    /// </summary>
    List<Constants.BatchInfo> batchInfos = new List<Constants.BatchInfo>();
    /// <summary>
    /// Set when a batch's final enemy spawns. It blocks further spawns until Update moves to the
    /// next batch.
    /// </summary>
    bool isLastEnemy = false;

    /// <summary>
    /// True until the first enemy of the current batch spawns. That enemy's hp is added to the
    /// budget and then subtracted again, so it does not consume the budget.
    /// </summary>
    bool isBatchFirst = false;

    #region 增加 Boss

    /// <summary>
    /// Incremented on each GetEnemyHp call. Its parity alternates between the small and large hp
    /// ranges.
    /// </summary>
    public int enemyIndex;
    /// <summary>
    /// Total hp for the level: the batch budgets plus the boss hp, corrected in Update by each
    /// spawn's actual hp.
    /// </summary>
    [HideInInspector] public double hpCount = 0;
    /// <summary>
    /// LoadLevelInfo zeroes it, and a clear sets it to hpCount so rate reads 1.
    /// </summary>
    [HideInInspector] public double nowHp = 0;

    /// <summary>
    /// Boss hp, 0 on levels without a boss.
    /// </summary>
    private double maxHp;
    private int tmpId = 8;

    #endregion

    /// <summary>
    /// Progress ratio of nowHp to hpCount, guarded to 0 when nothing has been counted yet.
    /// </summary>
    public double rate { get => hpCount == 0 ? 0 : (float) nowHp / hpCount; }

    public void LoadLevelInfo(int level) {
        enemyCount = 0;

        // Must be set before the loop, because GetBatchCount reads nowLevel through the instance.
        nowLevel = level;
        nowLevelInfo = ConfigManager.Instance.levelConfig.GetLevelInfo(nowLevel);
        batchInfos.Clear();

        hpCount = 0;

        // 解析战斗波次
        curBatch = 0;
        for (int i = 0; i < nowLevelInfo.batchIds.Count; i++) {
            Constants.BatchInfo tmpBatch = nowLevelInfo.GetBatchInfo(i);

            tmpBatch = tmpBatch.Clone();
            // Example: on level 1, batch 0 gets a budget of 9 and later batches get 26 (see
            // GetBatchCount).
            tmpBatch.enemyHpCount = GetBatchCount(i);

            // The budget is split into a small-enemy pool and a large-enemy pool that GetEnemyHp
            // draws from. maxHpCount takes what is left, so the two pools sum to the budget.
            tmpBatch.minHpCount = tmpBatch.enemyHpCount / 2;
            tmpBatch.maxHpCount = tmpBatch.enemyHpCount - tmpBatch.minHpCount;

            hpCount += tmpBatch.enemyHpCount;

            // Weights over the first four sizeArray entries for getRandomSize. Levels 1 to 5
            // effectively draw only sizes 1.2 and 1.7.
            if (nowLevel <= 5) {
                // 前五关概率
                tmpBatch.sizeProbability = new List<float>() {0, 0.4f, 0.6f, 0f};
            }
            else {
                tmpBatch.sizeProbability = new List<float>() {0.1f, 0.4f, 0.4f, 0.1f};
            }

            batchInfos.Add(tmpBatch);
        }

        if (nowLevel == 21) {
            AppData.Instance.propProbability = maxPropProbability;
        }

        enemyIndex = 0;
        nowHp = 0;
        isBatchFirst = true;
        // curBatch is 0 here, so spawning starts with the first batch.
        batchInfo = batchInfos[curBatch];
        var attributes = AppData.Instance.GetPlaneAttribute();
        // Example: fire 20 and firing rate 5 give planeFire 10.
        planeFire = (float) ((attributes[Constants.PlaneAttribute.AttributeFire].value *
                              attributes[Constants.PlaneAttribute.AttributeFiringRate].value / 10f));
        // Boss levels are level 2 and every multiple of 5. Example: planeFire 2 gives a boss hp of
        // 56 to 60.
        maxHp = (nowLevel == 2 || nowLevel % 5 == 0) ? (Mathf.CeilToInt(UnityEngine.Random.Range(28f, 30f) * planeFire))
            : 0;
        hpCount += maxHp;

        elapse = 0f;
    }

    /// <summary>
    /// Does nothing until the game has started, and nothing after it ends.
    /// </summary>
    private void Update() {
        if (!Singleton<DynamicData>.Instance.isStart || Singleton<DynamicData>.Instance.isEnd) {
            return;
        }

        // 刷新 Enemys 信息
        enemies = GetComponentsInChildren<BaseEnemy>();

        // 切换批
        if (isLastEnemy && enemies.Length <= 1) {
            // A batch ends when its final enemy has spawned and at most one enemy is still
            // present. Past the last batch, batchInfo becomes null, which stops spawning.
            curBatch++;
            isLastEnemy = false;
            if (curBatch < nowLevelInfo.batchIds.Count) {
                isBatchFirst = true;
                batchInfo = batchInfos[curBatch];
            }
            else {
                batchInfo = null;
            }

            elapse = 1f;
        }

        #region 免死一次

        // No enemies remain after batch 3 or later has been reached, so the level counts as
        // cleared.
        if (enemies.Length < 1) {
            if (curBatch >= 3) {
                nowHp = hpCount;
                Singleton<DynamicData>.Instance.ReSet();
                // 结束
                Singleton<DynamicData>.Instance.isCaseUp = true;
                // Example: 0.5 minus a step of 0.1 gives 0.4, and at the 0.4 floor it stays 0.4.
                AppData.Instance.propProbability =
                    Mathf.Max(AppData.Instance.propProbability - propProbabilityStep, minPropProbability);
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowGameOver();
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowCaseRoll();
                MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventCallPlayer);
                Time.timeScale = 1f;
                AppData.Instance.curLevel += 1;
                SDKTool.Instance.UMStatistics(50, "通关次数");
                SDKTool.Instance.UMStartLevel("level-" + AppData.Instance.curLevel);

                // Reaching level 6, 21, 41 or 61 unlocks wingman 3, 2, 1 or 4 respectively, once
                // each, and marks it as newly unlocked.
                AppData.Instance.curFreeWingman = -1;
                AppData.Instance.isFree = false;
                if (AppData.Instance.curLevel == 6 && !AppData.Instance.wingmanDatas.Contains(3)) {
                    AppData.Instance.wingmanDatas.Add(3);
                    AppData.Instance.isFirstWingman = 3;
                    SDKTool.Instance.UMStatistics(3, "解锁第一台副武器玩法的用户数");
                }
                else if (AppData.Instance.curLevel == 21 && !AppData.Instance.wingmanDatas.Contains(2)) {
                    AppData.Instance.wingmanDatas.Add(2);
                    AppData.Instance.isFirstWingman = 2;
                    SDKTool.Instance.UMStatistics(4, "解锁第二台副武器的用户数");
                }
                else if (AppData.Instance.curLevel == 41 && !AppData.Instance.wingmanDatas.Contains(1)) {
                    AppData.Instance.wingmanDatas.Add(1);
                    AppData.Instance.isFirstWingman = 1;
                    SDKTool.Instance.UMStatistics(5, "解锁第三台副武器的用户数");
                }
                else if (AppData.Instance.curLevel == 61 && !AppData.Instance.wingmanDatas.Contains(4)) {
                    AppData.Instance.wingmanDatas.Add(4);
                    AppData.Instance.isFirstWingman = 4;
                    SDKTool.Instance.UMStatistics(6, "解锁第四台副武器的用户数");
                }

                // Returning here skips spawning for the rest of the frame.
                return;
            }
        }
        #endregion

        elapse -= Time.deltaTime;
        if (elapse < 0 && !isLastEnemy && batchInfo != null) {
            // hpCount gains the spawned enemy's maxHp minus whatever the batch budget dropped by.
            // Example: with planeFire 10 and 12 budget left, the final enemy gets 20 hp, the
            // budget drops to 0, and hpCount gains 8.
            double originHpCount = batchInfo.enemyHpCount;
            BaseEnemy tmpEnemy = GetRandomEnemy();
            double curHpCount = batchInfo.enemyHpCount;
            hpCount += (int) tmpEnemy.maxHp - (originHpCount - curHpCount);
            if (tmpEnemy) {
                // Places the new enemy at a random local position in a small rectangle around this
                // object.
                tmpEnemy.transform.localPosition = new Vector3(UnityEngine.Random.Range(-0.73f, 0.73f), 0,
                    UnityEngine.Random.Range(-0.35f, 0.35f));
            }

            // 0.5 s between spawns in the first two batches and 0.25 s afterwards.
            elapse = GetDelayTime();
        }
    }

    /// <summary>
    /// 获取指定半径内的 enemy
    /// </summary>
    public BaseEnemy[] GetDisEnemy(Vector3 pos, float dis) {
        // Uses the snapshot from the last Update and keeps only active enemies strictly closer
        // than dis.
        return Array.FindAll(enemies, (BaseEnemy tmpEnemy) => {
            return Vector3.Distance(tmpEnemy.transform.position, pos) < dis && tmpEnemy.gameObject.activeSelf;
        });
    }

    public BaseEnemy[] GetDisEnemy() {
        // Every active enemy from the last snapshot.
        return Array.FindAll(enemies, (BaseEnemy tmpEnemy) => { return tmpEnemy.gameObject.activeSelf; });
    }

    /// <summary>
    /// Sums the list sizes across all keys of levelEnemies. An empty dictionary gives 0.
    /// </summary>
    public int GetEnemyCount() {
        int count = 0;

        foreach (var item in levelEnemies) {
            count += item.Value.Count;
        }

        return count;
    }

    /// <summary>
    /// Deactivates every direct child, which includes every spawned enemy and every split half.
    /// </summary>
    public void HideEnemy() {
        foreach (Transform child in transform) {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one enemy from the current batch. It takes the final enemy path once the budget falls
    /// below 15 × planeFire, the first-enemy path at the batch start, and the regular path
    /// otherwise. It then fetches a pooled unit with the chosen id and sets its size, hp and speed.
    /// </summary>
    public BaseEnemy GetRandomEnemy() {
        // Returns null with no active batch or once batch 3 is passed.
        if (curBatch > 3 || batchInfo == null) return null;
        // 设计病毒的血量（长度，随机概率控制）
        double enemyHpCount = 0;
        // 大小级别
        float size = 1;
        // 病毒 ID
        int enemyId = enemyIds[0];

        if (batchInfo.enemyHpCount < 15f * planeFire && !isBatchFirst) {
            // 巨型病毒
            if ((nowLevel == 2 || (nowLevel % 5 == 0)) && curBatch == 2) {
                // Boss: batch index 2 on level 2 or on a multiple of 5. Example with 4 ids: level
                // 10 uses enemyIds[3], and level 15 wraps to enemyIds[0].
                MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).ShowBoss();
                if (nowLevel > 2) {
                    if (nowLevel / 5 + 1 >= enemyIds.Count) {
                        enemyId = enemyIds[(nowLevel / 5 + 1) % (enemyIds.Count)];
                    }
                    else {
                        enemyId = enemyIds[nowLevel / 5 + 1];
                    }
                }
                else {
                    enemyId = enemyIds[1];
                }

                // The boss takes the precomputed maxHp and the largest size, and the leftover
                // budget is dropped.
                enemyHpCount = maxHp;
                batchInfo.enemyHpCount = 0;
                size = sizeArray[4];
            }
            else {
                // The final regular enemy takes the whole remaining budget, but at least twice the
                // rounded-up planeFire.
                enemyHpCount = Mathf.CeilToInt(Mathf.Max((float) batchInfo.enemyHpCount,
                    2 * (Mathf.Ceil(MonoSingleton<EnemyManager>.Instance.planeFire))));

                size = getRandomSize();

                #region 优化病毒选择逻辑

                // Example with 4 ids: level 7 gives max = enemyIds[2] and min = enemyIds[1].
                // Levels 3 to 5 give ids 1 and 0, and levels 1 and 2 give enemyIds[0] for both.
                int maxLooksLikeEnemyId = enemyIds[0];
                int minLooksLikeEnemyId = enemyIds[0];
                if (nowLevel > 5) {
                    if (nowLevel % 5 == 0) {
                        maxLooksLikeEnemyId = enemyIds[(nowLevel / 5) % (enemyIds.Count)];
                    }
                    else {
                        maxLooksLikeEnemyId = enemyIds[(nowLevel / 5 + 1) % (enemyIds.Count)];
                    }

                    minLooksLikeEnemyId = enemyIds[(nowLevel / 5) % (enemyIds.Count)];
                }
                else if (nowLevel > 2) {
                    maxLooksLikeEnemyId = enemyIds[1];
                    minLooksLikeEnemyId = enemyIds[0];
                }

                // 类型概率
                float probabilityType = UnityEngine.Random.Range(0f, 1f);
                if (probabilityType < enemyTypeProbability[0]) {
                    enemyId = maxLooksLikeEnemyId;
                }
                else if (probabilityType < enemyTypeProbability[0] + enemyTypeProbability[1]) {
                    enemyId = minLooksLikeEnemyId;
                }
                else {
                    enemyId = AppData.Instance.killEnemies[UnityEngine.Random.Range(0, AppData.Instance.killEnemies.Count)];
                }

                #endregion
            }

            batchInfo.enemyHpCount = 0;
            // Stops spawning until Update switches batch.
            isLastEnemy = true;
        }
        else {
            if (isBatchFirst) {
                // The integer range excludes its upper bound. Example: planeFire 2.3 rounds up to
                // 3, giving 3 to 8 hp.
                enemyHpCount = UnityEngine.Random.Range(Mathf.CeilToInt(planeFire), 3 * (Mathf.CeilToInt(planeFire)));
                // Added here and subtracted again below, so the first enemy sits outside the
                // budget.
                batchInfo.enemyHpCount += enemyHpCount;
                size = sizeArray[2];
                isBatchFirst = false;
            }
            else {
                // Takes hp from the small or large pool and picks a weighted random size.
                enemyHpCount = GetEnemyHp();
                size = getRandomSize();
            }

            #region 优化病毒选择逻辑

            int maxLooksLikeEnemyId = enemyIds[0];
            int minLooksLikeEnemyId = enemyIds[0];
            if (nowLevel > 5) {
                if (nowLevel % 5 == 0) {
                    maxLooksLikeEnemyId = enemyIds[(nowLevel / 5) % (enemyIds.Count)];
                }
                else {
                    maxLooksLikeEnemyId = enemyIds[(nowLevel / 5 + 1) % (enemyIds.Count)];
                }

                minLooksLikeEnemyId = enemyIds[(nowLevel / 5) % (enemyIds.Count)];
            }
            else if (nowLevel > 2) {
                maxLooksLikeEnemyId = enemyIds[1];
                minLooksLikeEnemyId = enemyIds[0];
            }

            // 类型概率
            float probabilityType = UnityEngine.Random.Range(0f, 1f);
            if (probabilityType < enemyTypeProbability[0]) {
                enemyId = maxLooksLikeEnemyId;
            }
            else if (probabilityType < enemyTypeProbability[0] + enemyTypeProbability[1]) {
                enemyId = minLooksLikeEnemyId;
            }
            else {
                enemyId = AppData.Instance.killEnemies[UnityEngine.Random.Range(0, AppData.Instance.killEnemies.Count)];
            }

            #endregion

            // Spends the budget, which can drive it below 15 × planeFire and so trigger the
            // final-enemy path on the next spawn.
            batchInfo.enemyHpCount -= enemyHpCount;
            isLastEnemy = false;
        }

        BaseEnemy tmpEnemy = MonoSingleton<PoolManager>.Instance
            .GetUnit(PoolManager.PoolType.PoolEnemy, (item) => { return ((BaseEnemy) item).id == enemyId; }).GetComponent<BaseEnemy>();
        // Parenting the enemy here makes Update's child snapshot see it.
        tmpEnemy.transform.SetParent(transform);
        tmpEnemy.SetSize(size);
        tmpEnemy.maxHp = enemyHpCount;
        tmpEnemy.hp = enemyHpCount;

        // Speed comes from the size level nearest the chosen scale.
        tmpEnemy.enemySpeed = GetSpeed(GetSizeLevel(size));
        tmpEnemy.ran = UnityEngine.Random.Range(-1.1f, 1.1f);
        enemyCount++;

        return tmpEnemy;
    }

    /// <summary>
    /// 该批次是否有道具
    /// </summary>
    public bool IsDivision() => batchInfo != null
        ? UnityEngine.Random.Range(0f, 1f) < batchInfo.propProbability
        : false;

    /// <summary>
    /// 初始化批次信息
    /// </summary>
    public void InitBatchInfo() {
        // Makes the next spawn use the first-enemy path.
        isBatchFirst = true;
    }

    public float GetDelayTime() {
        return curBatch < 2 ? 0.5f : 0.25f;
    }

    // 是否生成道具
    static public int propIndex = 1;

    /// <summary>
    /// Decides whether a split enemy drops a prop and which one. The chance is a PRDRandom.CfromP
    /// constant times the shared static propIndex, so it grows after each miss and resets to 1
    /// after a hit, on levels 4 and above.
    /// </summary>
    static public void GetDivisionInfo(int sizeLevel, out bool isProp, out int propId) {
        // 判断 size 是否可以生成道具
        if (sizeLevel < MonoSingleton<EnemyManager>.Instance.sizeArray[2]) {
            isProp = false;
            propId = 0;
        }
        else if (MonoSingleton<EnemyManager>.Instance.nowLevel == 1) {
            // 道具
            isProp = true;
            propId = 2;
        }
        else if (MonoSingleton<EnemyManager>.Instance.nowLevel == 2) {
            // 道具
            isProp = true;
            propId = 1;
        }
        else if (MonoSingleton<EnemyManager>.Instance.nowLevel == 3) {
            // Level 3 rolls without updating propIndex.
            isProp = UnityEngine.Random.Range(0f, 1f) < PRDRandom.CfromP(0.5f) * (float) propIndex;
            propId = 0;
        }
        else if (MonoSingleton<EnemyManager>.Instance.nowLevel == 4) {
            isProp = UnityEngine.Random.Range(0f, 1f) < PRDRandom.CfromP(0.5f) * (float) propIndex;

            // Level 4: prop 0 with a 60% chance, otherwise prop 4.
            propId = UnityEngine.Random.Range(0f, 1f) < 0.6f ? 0 : 4;
            if (isProp) {
                propIndex = 1;
            }
            else {
                propIndex++;
            }
        }
        else if (MonoSingleton<EnemyManager>.Instance.nowLevel <= 20) {
            isProp = UnityEngine.Random.Range(0f, 1f) < PRDRandom.CfromP(0.4f) *
                (float) propIndex;
            if (isProp) {
                propIndex = 1;
            }
            else {
                propIndex++;
            }

            var propIdRandom = UnityEngine.Random.Range(0f, 1f);
            // Example: a roll of 0.6 gives prop 1. Below 0.5 gives prop 0, and 0.75 or above gives
            // prop 4.
            propId = propIdRandom < 0.5f ? 0 : propIdRandom < 0.75 ? 1 : 4;
        }
        else {
            Debug.Log(AppData.Instance.propProbability);
            isProp = UnityEngine.Random.Range(0f, 1f) < PRDRandom.CfromP(MonoSingleton<EnemyManager>.Instance
                                                                             .levelPropProbability) *
                (float) propIndex;
            if (isProp) {
                propIndex = 1;
            }
            else {
                propIndex++;
            }

            // Any prop id from 0 to 6, because the integer upper bound is excluded.
            propId = UnityEngine.Random.Range(0, 7);
        }
    }
    /// <summary>
    /// 返回速度
    /// </summary>
    static public float GetSpeed() {
        // Example: batch 0 gives 0.6, and batch 2 gives about 0.608.
        return 1f - 40f / (MonoSingleton<EnemyManager>.Instance.curBatch + 100);
    }

    static public float GetSpeed(int sizeLevel) {
        return MonoSingleton<EnemyManager>.Instance.enemySizeSpeed[sizeLevel];
    }

    /// <summary>
    /// Unit hp: 0.925 × (10 + L/3) × (1.052^L − 1) / 0.52. Level 1 gives about 0.956.
    /// </summary>
    static public int GetEnemyHp() {
        int hpCount = 0;
        float tmpHp = 0.925f * (10f + MonoSingleton<EnemyManager>.Instance.nowLevel / 3f) *
                      (Mathf.Pow(1.052f, MonoSingleton<EnemyManager>.Instance.nowLevel) - 1) / 0.52f;

        // Even calls, or a large pool too small for one large enemy, take the small path. Small
        // enemies get 1 to L+2 units, capped at 23, and large ones get 11 to 2L+12 units, capped
        // at 35.
        if (MonoSingleton<EnemyManager>.Instance.enemyIndex % 2 == 0 ||
            MonoSingleton<EnemyManager>.Instance.batchInfo.maxHpCount < tmpHp * 11) {
            hpCount = Mathf.CeilToInt(Mathf.Min(UnityEngine.Random.Range(tmpHp, (MonoSingleton<EnemyManager>.Instance.nowLevel + 2) * tmpHp),
                tmpHp * 23));
            // Never more than the small pool holds, which is then reduced by that amount.
            hpCount = Mathf.Min(hpCount, (int) MonoSingleton<EnemyManager>.Instance.batchInfo.minHpCount);

            MonoSingleton<EnemyManager>.Instance.batchInfo.minHpCount -= hpCount;
        }
        else {
            hpCount = Mathf.CeilToInt(Mathf.Min(
                UnityEngine.Random.Range(tmpHp * 11, (2 * MonoSingleton<EnemyManager>.Instance.nowLevel + 12) * tmpHp),
                tmpHp * 35));
            hpCount = Mathf.Min(hpCount, (int) MonoSingleton<EnemyManager>.Instance.batchInfo.maxHpCount);

            MonoSingleton<EnemyManager>.Instance.batchInfo.maxHpCount -= hpCount;
            // When the large pool can no longer fund a large enemy, its remainder moves into the
            // small pool.
            if (MonoSingleton<EnemyManager>.Instance.batchInfo.maxHpCount < tmpHp * 11) {
                MonoSingleton<EnemyManager>.Instance.batchInfo.minHpCount +=
                    MonoSingleton<EnemyManager>.Instance.batchInfo.maxHpCount;
            }
        }

        // Floor of twice the rounded-up unit. Example: on level 1, the small range 1 to 3 becomes
        // at least 2.
        hpCount = Mathf.Max(hpCount, 2 * Mathf.CeilToInt(tmpHp));

        MonoSingleton<EnemyManager>.Instance.enemyIndex++;
        return hpCount;
    }

    /// <summary>
    /// Batch hp budget, rising with level through the 300 − 23000/(L+78) factor.
    /// </summary>
    static public int GetBatchCount(int batchIndex) {
        float hpCount = 0;

        float tmpHp = 0.925f * (10f + MonoSingleton<EnemyManager>.Instance.nowLevel / 3f) *
                      (Mathf.Pow(1.052f, MonoSingleton<EnemyManager>.Instance.nowLevel) - 1) / 0.52f;
        hpCount = (-23000f / (MonoSingleton<EnemyManager>.Instance.nowLevel + 78) + 300) * tmpHp;
        // Example on level 1: the factor is about 8.86, so batch 0 gets ceil(8.47) = 9 and every
        // later batch gets ceil(25.4) = 26.
        hpCount = batchIndex == 0 ? hpCount : (batchIndex == 1 ? 3 * hpCount : 3 * hpCount);
        return Mathf.CeilToInt(hpCount);
    }

    static public float GetSize(int sizeLevel) {
        // Indexes above the last size are clamped to the largest size.
        if (sizeLevel >= MonoSingleton<EnemyManager>.Instance.sizeArray.Length) {
            sizeLevel = MonoSingleton<EnemyManager>.Instance.sizeArray.Length - 1;
        }

        return MonoSingleton<EnemyManager>.Instance.sizeArray[sizeLevel];
    }

    /// <summary>
    /// Returns the index of the nearest size, keeping the earlier index on ties. Example: 1.5 is
    /// closest to 1.7, so it maps to 2.
    /// </summary>
    static public int GetSizeLevel(float size) {
        float range = float.MaxValue;
        int idx = 0;
        for (int i = 0, n = MonoSingleton<EnemyManager>.Instance.sizeArray.Length; i < n; i++) {
            if (Mathf.Abs(size - MonoSingleton<EnemyManager>.Instance.sizeArray[i]) < range) {
                idx = i;
                range = Mathf.Abs(size - MonoSingleton<EnemyManager>.Instance.sizeArray[i]);
            }
        }

        return idx;
    }

    /// <summary>
    /// 获取随机大小
    /// </summary>
    public float getRandomSize() {
        // 随机大小和概率（概率根据每过控制）
        float result = 0f;
        // Weighted pick over batchInfo.sizeProbability. Example: weights {0.1, 0.4, 0.4, 0.1} and
        // a roll of 0.45 stop at index 1, giving 1.2. An empty list gives 0.
        float sizeProbabilityCount = 0;
        batchInfo.sizeProbability.ForEach((float probability) => { sizeProbabilityCount += probability; });
        float randSizeProbability = UnityEngine.Random.Range(0f, sizeProbabilityCount);
        float tmpSizeProbability = 0;
        for (int j = 0, jm = batchInfo.sizeProbability.Count; j < jm; j++) {
            tmpSizeProbability += batchInfo.sizeProbability[j];
            if (randSizeProbability <= tmpSizeProbability) {
                result = sizeArray[j];
                break;
            }
        }

        return result;
    }
}
