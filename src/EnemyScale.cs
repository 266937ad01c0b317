/*
 * Enemy that keeps pulsing its scale with a DOTween yoyo tween. When split, it replaces itself
 * with two pooled enemies of the same id that are one size level smaller, and it also spawns a
 * tinted burst effect and may drop a prop. ScaleSelf starts the pulse and OnStore restarts it.
 * ILargenEnemy raises sizeBuff for a while and restarts the pulse so its peak grows. Each restart
 * kills the tweener held in tw first, so only one pulse drives the transform at a time.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// /忽大忽小
/// </summary>
public class EnemyScale : BaseEnemy
{
    private GameObject enemy;
    private GameObject enemy2;
    private GameObject effectDivision;
    /// <summary>
    /// Current pulse tween; it is killed before each new one so two tweens never fight over the
    /// scale.
    /// </summary>
    private Tweener tw;

    public override void OnStore()
    {
        tw.Kill();
        ScaleSelf();
        base.OnStore();
    }
    /// 分裂
    public override void DivisionEnemy()
    {
        base.DivisionEnemy();
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);
        // Two children replace one parent, so the live count grows by one net.
        MonoSingleton<EnemyManager>.Instance.enemyCount += 1;
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision, false, null, 6);
        //分裂效果
        effectDivision = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEffect, item => { return ((BaseEffect)item).id == 7; }).gameObject;
        effectDivision.transform.position = transform.position;
        foreach (Transform tr in effectDivision.transform)
        {
            // Multiplies the particle child's current scale, e.g. parent size 2 gives a factor of
            // 0.94.
            tr.transform.localScale = tr.transform.localScale * 0.47f * size;
            ParticleSystem ps = tr.GetComponent<ParticleSystem>();
            if (ps)
            {
                ParticleSystem.MainModule main = ps.main;
                main.startColor = new ParticleSystem.MinMaxGradient(colorMaterials[nowColor]);
            }
        }

        // Children sit one level below the parent: a parent at level 3 yields children using
        // GetSize(2) and GetSpeed(2).
        int sizeLevel = EnemyManager.GetSizeLevel(size) - 1;
        //第一个
        enemy = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, item => { return ((BaseEnemy)item).id == id; }).gameObject;
        enemy.transform.position = transform.position;
        enemy.transform.parent = transform.parent;
        // Reverses whatever direction the pooled unit already had.
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        //第二个
        enemy2 = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolEnemy, item => { return ((BaseEnemy)item).id == id; }).gameObject;
        enemy2.transform.position = transform.position;
        enemy2.transform.parent = transform.parent;
        // The second child shares the first's direction but takes the opposite ran value, so the
        // pair diverge.
        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(sizeLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(sizeLevel);
        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        bool isContain;
        int propId;
        // The drop check uses the parent's own level, not the children's.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out isContain, out propId);
        if (isContain)
        {
            //生成道具
            GameObject tmpSkill = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill, item => { return ((BaseSkill)item).id == propId; }).gameObject;
            tmpSkill.transform.position = transform.position;
        }
    }

    public override IEnumerator ILargenEnemy(float propTime)
    {
        yield return null;
        tw.Kill();
        // Grows sizeBuff by 0.02 per frame, about 25 frames to reach 0.5; the transform keeps the
        // scale it had when the tween was killed until ScaleSelf runs.
        while (sizeBuff < 0.5f)
        {
            sizeBuff += 0.02f;
            yield return null;
        }
        ScaleSelf();
        yield return new WaitForSeconds(propTime);
        tw.Kill();
        while (sizeBuff > 0)
        {
            sizeBuff -= 0.02f;
            yield return null;
        }
        // Clamps the buff, since repeated 0.02 steps can leave a small negative remainder.
        sizeBuff = 0;
        ScaleSelf();
    }

    public void ScaleSelf()
    {
        // Pulses between the scale at tween start and the next level's size plus sizeBuff, one
        // second per leg; 1000 yoyo loops keep it going for roughly 1000 seconds.
        int nowLevel = EnemyManager.GetSizeLevel(size);
        float nextSize = EnemyManager.GetSize(nowLevel + 1);
        tw = transform.DOScale(new Vector3(nextSize + sizeBuff, nextSize + sizeBuff, nextSize + sizeBuff), 1);
        tw.SetLoops(1000, LoopType.Yoyo);
    }
}
