using DG.Tweening;
using UnityEngine;

public class CameraFollow : MonoSingleton<CameraFollow>
{
    /// <summary>
    /// 战斗时镜头抬升的偏移
    /// </summary>
    [SerializeField]
    private Vector3 upOffset = new Vector3(0, 0.5f, 0);
    [SerializeField]
    private float duration = 1f;

    private Vector3 downPos;

    public override void Awake()
    {
        base.Awake();
        downPos = transform.position;
    }

    public void CameraUp()
    {
        transform.DOMove(downPos + upOffset, duration);
    }

    public void CameraDown()
    {
        transform.DOMove(downPos, duration);
    }
}
