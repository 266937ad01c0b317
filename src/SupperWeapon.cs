/*
 * Trails the player's ship with a superweapon object while firing is on, the superweapon is active
 * and no wingman is selected; otherwise it hides its effect and stays where it is.
 */
using DG.Tweening;
using UnityEngine;

public class SupperWeapon : MonoSingleton<SupperWeapon>
{
    [SerializeField] 
    private GameObject bulletEffect;

    [SerializeField]
    private GameObject firePoint;

    Vector3 offset;
    void FixedUpdate()
    {
        if (!Singleton<DynamicData>.Instance.isFire || !Singleton<DynamicData>.Instance.isSuperweapon || AppData.Instance.selectWingman!=-1)
        {
            bulletEffect.SetActive(false);
            return;
        }
        // The target is 0.4 units behind the ship, reached by a smoothing lerp with factor
        // deltaTime × 10.
        offset = Player.Instance._player.transform.forward   * -0.4f;
        transform.position = Vector3.Lerp(transform.position, Player.Instance._player.transform.position + offset, Time.deltaTime * 10);
    }

    public void OffCall()
    {
        // Sends the object to a fixed rest point over one second.
        transform.DOMove(new Vector3(-0.4f, 0, -2.5f), 1);
    }
}
