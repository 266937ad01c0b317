/*
 * Pooled pickup that drifts over the screen, turning back at the screen edges. It returns itself
 * to the pool after about 9.2 seconds, or as soon as the round ends. OnStore restarts the lifetime
 * coroutine and randomizes horizontal speed and idle animation; OnRestore stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseSkill : UnitPool
{
    public int id;
    private Coroutine skill;
    [SerializeField] private GameObject prefab;
    private Vector3 leftScreenPos;
    private Vector3 RightScreenPos;
    private Vector3 TopScreenPos;
    private Vector3 BottomScreenPos;
    private float speed = 0.4f;
    /// <summary>
    /// Horizontal direction and speed factor; its sign flips at the left and right screen edges.
    /// </summary>
    private float r = 1;
    /// <summary>
    /// Depth direction, set to -1 once the top edge goes off screen and to 1 once the bottom edge
    /// does.
    /// </summary>
    private int d = -1;
    
    private void Update()
    {
        transform.Translate(Time.deltaTime * speed * new Vector3(r, 0, d));

        leftScreenPos = Camera.main.WorldToScreenPoint(transform.position+Vector3.left*transform.localScale.x*1);
        // The sign test prevents flipping back and forth every frame while the item is still past
        // the edge.
        if (leftScreenPos.x < 0 && r < 0)
        {
            r = -r;
        }

        RightScreenPos = Camera.main.WorldToScreenPoint(transform.position+Vector3.right*transform.localScale.x*1);
        if (RightScreenPos.x > Screen.width && r > 0)
        {
            r = -r;
        }
        
        // Top and bottom assign a fixed value rather than negating d, so repeated frames past the
        // edge give the same result.
        TopScreenPos = Camera.main.WorldToScreenPoint(transform.position+Vector3.forward*transform.localScale.y*1);
        if (TopScreenPos.y > Screen.height)
        {
            d = -1;
        }
        
        BottomScreenPos = Camera.main.WorldToScreenPoint(transform.position+Vector3.back*transform.localScale.y*1);
        if (BottomScreenPos.y < 0)
        {
            d = 1;
        }

        // Checked every frame, so any item still active when the round ends is handed back to the
        // pool.
        if (Singleton<DynamicData>.Instance.isEnd)
        {
            MonoSingleton<PoolManager>.Instance.SetUnit(this);
        }
    }


    public override void OnStore()
    {
        base.OnStore();

        if (skill != null)
        {
            StopCoroutine(skill);
            skill = null;
        }
        skill = StartCoroutine(ReSkill());
        // The float range gives a factor from 0 to 1, so each item starts drifting right or
        // standing still horizontally.
        r = Random.Range(0, 1f);
        // The int range 1 to 4 excludes 4, so the animation is Idle1, Idle2 or Idle3.
        prefab.GetComponent<Animation>().Play(string.Format("Idle{0}",Random.Range(1,4)));
    }

    private IEnumerator ReSkill()
    {
        // Lifetime is 8 seconds plus six 0.2-second blink toggles, about 9.2 seconds, ending
        // visible before the item is pooled.
        yield return null;
        yield return new WaitForSeconds(8);
        prefab.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        prefab.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        prefab.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        prefab.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        prefab.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        prefab.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        yield return null;
        MonoSingleton<PoolManager>.Instance.SetUnit(this);
    }

    public override void OnRestore()
    {
        // The timer is stopped before the base restore so a recycled item's old coroutine cannot
        // pool it again later.
        if (skill != null)
        {
            StopCoroutine(skill);
            skill = null;
        }

        base.OnRestore();
    }

}
