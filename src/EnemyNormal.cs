/*
 * Splits a hit enemy into two enemies of the same id, one size level smaller, adding screen shake,
 * sound and a burst effect tinted to its color. It then returns itself to the pool and may drop a
 * prop chosen by EnemyManager.GetDivisionInfo. Both halves receive this enemy's maxHp through
 * SetNewHp and the speed of the smaller size level.
 */
using DG.Tweening;
using UnityEngine;
using Newtonsoft.Json;

public class EnemyNormal : BaseEnemy {
    GameObject enemy, enemy2, effectDivision;

    public override void DivisionEnemy() {
        base.DivisionEnemy();
        SDKTool.Instance.Vibrations(50, AppData.Instance.isShock);
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).SunLine();
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventShockBig);

        // One enemy becomes two, so the count grows by one.
        MonoSingleton<EnemyManager>.Instance.enemyCount++;

        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDivision, false, null, 6);

        effectDivision = MonoSingleton<PoolManager>.Instance
            .GetUnit(PoolManager.PoolType.PoolEffect, (item) => { return ((BaseEffect) item).id == 7; }).gameObject;
        effectDivision.transform.position = transform.position;

        foreach (Transform child in effectDivision.transform) {
            // Scales each effect child by this enemy's size and tints its particles to this
            // enemy's current color.
            child.transform.localScale = child.transform.localScale * 0.47f * size;
            ParticleSystem particle = child.GetComponent<ParticleSystem>();
            if (particle) {
                var main = particle.main;
                main.startColor = new ParticleSystem.MinMaxGradient((colorMaterials[nowColor]));
            }
        }

        // One size level down. Example: size 1.7 is level 2, so the halves use 1.2.
        int lastLevel = EnemyManager.GetSizeLevel(size) - 1;

        enemy = MonoSingleton<PoolManager>.Instance
            .GetUnit(PoolManager.PoolType.PoolEnemy, (item) => { return ((BaseEnemy) item).id == id; }).gameObject;
        enemy.transform.position = transform.position;
        // Sharing the parent keeps both halves inside the manager's child snapshot.
        enemy.transform.parent = transform.parent;
        enemy.transform.GetComponent<BaseEnemy>().dir = -enemy.transform.GetComponent<BaseEnemy>().dir;
        enemy.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(lastLevel));
        enemy.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(lastLevel);

        enemy2 = MonoSingleton<PoolManager>.Instance
            .GetUnit(PoolManager.PoolType.PoolEnemy, (item) => { return ((BaseEnemy) item).id == id; }).gameObject;
        enemy2.transform.position = transform.position;

        enemy2.transform.parent = transform.parent;

        enemy2.transform.GetComponent<BaseEnemy>().dir = enemy.transform.GetComponent<BaseEnemy>().dir;
        // The second half copies the first half's direction and mirrors its ran, so the two drift
        // apart.
        enemy2.transform.GetComponent<BaseEnemy>().ran = -enemy.transform.GetComponent<BaseEnemy>().ran;
        enemy2.transform.GetComponent<BaseEnemy>().SetSize(EnemyManager.GetSize(lastLevel));
        enemy2.transform.GetComponent<BaseEnemy>().SetNewHp(maxHp);
        enemy2.transform.GetComponent<BaseEnemy>().BornSpeed();
        enemy2.transform.GetComponent<BaseEnemy>().enemySpeed = EnemyManager.GetSpeed(lastLevel);

        MonoSingleton<PoolManager>.Instance.SetUnit(this);

        // The prop roll uses this enemy's size level.
        EnemyManager.GetDivisionInfo(EnemyManager.GetSizeLevel(size), out bool isProp, out int propId);
        if (isProp) {
            var tmpProp = MonoSingleton<PoolManager>.Instance.GetUnit(PoolManager.PoolType.PoolSkill, item => ((BaseSkill) item).id == propId).gameObject;
            tmpProp.transform.position = transform.position;
        }
    }
}
