/*
 * Trigger handler that applies a pickup when its collider touches one. Each tag branch plays a
 * buff or debuff sound and sets propColor, 0 for buffs and 1 for debuffs. It then calls TakeSkill
 * on the player, raises EventSkill with an index for the pickup kind, and applies the effect for
 * AppData.propTime. Finally it returns the pickup's BaseSkill to the pool. Effects on enemies are
 * broadcast as events, while effects on the player are direct calls on Player.
 */
using DG.Tweening;
using UnityEngine;

public class EatSkill : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // Tags are tested in order and only the first match runs; objects with none of these tags
        // are ignored.
        if (other.CompareTag("SlowEnemy"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBuff, false, null, 6);
            // 0 marks a buff here; the debuff branches below set 1.
            Singleton<DynamicData>.Instance.propColor = 0;
            MonoSingleton<Player>.Instance.TakeSkill();

            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSlowEnemy, AppData.Instance.propTime);

            // EventSkill index per pickup: 0 ShootingUp, 1 FireUp, 2 GoldCoin, 3 CallPlayer, 4
            // SlowEnemy, 5 LargenEnemy, 6 QuickEnemy, 7 SlowPlayer.
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 4);
            // The touched object must carry a BaseSkill component, which is what the pool takes
            // back.
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }

        else if (other.CompareTag("SlowPlayer"))
        {
            // SlowPlayer is a debuff, so it uses the debuff sound and propColor 1, and it slows
            // the player directly instead of raising an event.
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDeBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 1;
            MonoSingleton<Player>.Instance.TakeSkill();

            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 7);
            MonoSingleton<Player>.Instance.SlowPlayer(AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }

        else if (other.CompareTag("GoldCoin"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 0;
            MonoSingleton<Player>.Instance.TakeSkill();

            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 2);
            // GoldCoin, CallPlayer, ShootingUp and FireUp each call the matching Player method
            // with the shared propTime duration.
            MonoSingleton<Player>.Instance.GoldCoin(AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }

        else if (other.CompareTag("CallPlayer"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 0;
            // In this and the following branches EventSkill is raised before TakeSkill, the
            // reverse of the first three branches.
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 3);
            MonoSingleton<Player>.Instance.TakeSkill();

            MonoSingleton<Player>.Instance.CallPlayer(AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }

        else if (other.CompareTag("ShootingUp"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 0;
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 0);
            MonoSingleton<Player>.Instance.TakeSkill();

            MonoSingleton<Player>.Instance.ShootingUp(AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }

        else if (other.CompareTag("FireUp"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 0;
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 1);
            MonoSingleton<Player>.Instance.TakeSkill();

            MonoSingleton<Player>.Instance.FiringUp(AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }
        
        else if (other.CompareTag("LargenEnemy"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDeBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 1;
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 5);
            MonoSingleton<Player>.Instance.TakeSkill();

            // Enemy-side effects go out through EventManager with the duration as the argument, so
            // enemy listeners apply them.
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventLargenEnemy, AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }
        
        else if (other.CompareTag("QuickEnemy"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundDeBuff, false, null, 6);
            Singleton<DynamicData>.Instance.propColor = 1;
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 6);
            MonoSingleton<Player>.Instance.TakeSkill();

            // QuickEnemy mirrors LargenEnemy: debuff sound, propColor 1, index 6 and its own event
            // carrying propTime.
            MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventQuickEnemy, AppData.Instance.propTime);
            MonoSingleton<PoolManager>.Instance.SetUnit(other.gameObject.GetComponent<BaseSkill>());
        }


    }
}
