/*
 * Player bullet that, each time it is stored, recomputes its damage from AppData and DynamicData
 * and takes its tint from DynamicData's color index.
 */
using UnityEngine;

/// <summary>
/// 玩家子弹
/// </summary>
public class NormalBullet : BaseBullet
{
    /// <summary>
    /// 子弹颜色,下标同 DynamicData.bulletColor
    /// </summary>
    public Color[] colors;

    // 火力 = 飞机火力 × (1 + 0.5% × (最高飞机等级 - 1)) × 火力道具倍数
    public override long GetAttack()
    {
        double fire = AppData.Instance.GetPlaneAttribute()[Constants.PlaneAttribute.AttributeFire].value;
        // For fire 100, max plane level 3 and fireUp 0: 100 × 1.01 × max(1, 0) = 101; any
        // fractional result is rounded up by Ceiling.
        return (long)System.Math.Ceiling(fire * (1 + 0.005 * (AppData.Instance.curMaxPlaneLevel - 1)) * Mathf.Max(1, Singleton<DynamicData>.Instance.fireUp));
    }

    public void ChangeBulletColor(int index)
    {
        // The index must lie within colors, or the array access throws.
        GetComponent<Renderer>().material.color = colors[index];
    }

    public override void OnStore()
    {
        base.OnStore();
        attack = GetAttack();
        ChangeBulletColor(Singleton<DynamicData>.Instance.bulletColor);
    }
}
