using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The battle part of the GameScene: the player, the ground it aims on, the enemy tables, the pools' templates, wingmen and the super weapon.</summary>
public static partial class Host
{
    // The prop tags EatSkill checks, in the order of their skill ids (the EventSkill numbers).
    static readonly string[] propTags = { "ShootingUp", "FireUp", "GoldCoin", "CallPlayer", "SlowEnemy", "LargenEnemy", "QuickEnemy", "SlowPlayer" };
    static List<Color> Colors(int n) => Enumerable.Range(0, n).Select(i => Color.Lerp(Color.green, Color.red, i / (float)n)).ToList();

    static partial void InspectorBattle(Component c)
    {
        if (c is EnemyManager em)
        {
            em.enemyIds = Enumerable.Range(0, Enum.GetValues(typeof(Constants.EnemyType)).Length).ToList();
            em.enemyTypeProbability = new List<float> { 0.5f, 0.3f, 0.2f };
            em.enemySizeSpeed = new List<float> { 0.3f, 0.25f, 0.2f, 0.15f, 0.1f };
        }
        else if (c is BaseEnemy e)
        {
            e.enemyMains = new[] { Blank.Child(e.gameObject, "Main", typeof(Renderer)) };
            e.enemySides = new List<GameObject> { Blank.Child(e.gameObject, "Side", typeof(Renderer)) };
            e.colorMaterials = Colors(9);
            e.colorSideMaterials = Colors(9);
            Blank.Child(e.gameObject, "Hp", typeof(EnemyHp));
        }
        else if (c is EnemyHp hp)
            Set(hp, "numInfos", "0123456789.KMBTPEZYS".Select(ch =>
            {
                var num = Blank.Child(hp.gameObject, "Num" + ch, null);
                num.SetActive(false);
                return new EnemyHp.NumInfo { numObj = num, width = 0.02f, value = ch.ToString() };
            }).ToList());
        else if (c is MainLayer ml)
        {
            foreach (var f in new[] { "boss", "relive", "free" }) Field<GameObject>(ml, f).SetActive(false);
            Field<SkillItem>(ml, "item").gameObject.SetActive(false); // the skill icons' template
            Field<Image>(ml, "luckRate").fillAmount = 0; // the luck gauge fills by 0.34 per game over
            Field<GameObject>(ml, "luckBtn").name = "LuckBtn";
        }
        // Hidden in the inspector but serialized in the prefab: the explosion's particles that take the enemy's colours.
        else if (c is BaseEffect fx) fx.bombEffectChild = Blank.Child(fx.gameObject, "Bomb", typeof(ParticleSystem));
        else if (c is NormalBullet nb) nb.colors = new[] { Color.white, Color.yellow, Color.red, new Color(1, 0.5f, 0) };
    }

    /// <summary>A pooled prefab: its class with id and pool, a tag and a trigger collider.</summary>
    static GameObject Template(Type type, int id, PoolManager.PoolType pool, string tag, float radius)
    {
        var go = Engine.Prefab(type.Name + id);
        go.tag = tag;
        var unit = (UnitPool)Add(go, type);
        unit.poolType = pool;
        Set(unit, "id", id);
        if (radius > 0) go.AddComponent<SphereCollider>().radius = radius;
        return go;
    }

    static partial void GameSceneBattle(List<GameObject> roots)
    {
        T Get<T>() where T : Component => roots.Select(r => r.GetComponent<T>()).First(x => x != null);

        // A camera close enough to the battle's scale: the player at z -0.68 on screen, at -2.5 (the hangar) below it.
        roots.First(r => r.name == "Main Camera").transform.position = new Vector3(0, 3, 0);
        var ground = Make<BoxCollider>("Ground");
        ground.gameObject.layer = 9;
        ground.transform.position = new Vector3(0, -1, 0);
        ground.size = new Vector3(40, 0.01f, 40);
        roots.Add(ground.gameObject);

        var player = Get<Player>();
        player.tag = "Player";
        player.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.1f, 0.2f);
        Blank.Child(player.gameObject, "EatSkill", typeof(EatSkill)).AddComponent<SphereCollider>().radius = 0.15f;
        Field<GameObject>(player, "firePoint").transform.localPosition = new Vector3(0, 0, 0.1f);
        Get<EnvManager>().gameObject.AddComponent<Animation>(); // its camera shakes
        Get<EnemyManager>().transform.position = new Vector3(0, 0, 1.2f);

        var game = typeof(Player).Assembly;
        var templates = new Dictionary<PoolManager.PoolType, List<GameObject>>
        {
            [PoolManager.PoolType.PoolBullet] = new[] { typeof(NormalBullet), typeof(CollisionBullet), typeof(FireBallBullet), typeof(LaserBullet), typeof(TrackedBullet) }
                .Select((t, i) => Template(t, i, PoolManager.PoolType.PoolBullet, "Bullet", t == typeof(LaserBullet) ? 0 : t == typeof(CollisionBullet) ? 0.5f : 0.04f)).ToList(),
            [PoolManager.PoolType.PoolEnemy] = Enum.GetValues(typeof(Constants.EnemyType)).Cast<Constants.EnemyType>()
                .Select(t => Template(game.GetType(t.ToString()), (int)t, PoolManager.PoolType.PoolEnemy, "Enemy", 0.1f)).ToList(),
            [PoolManager.PoolType.PoolEffect] = new[] { 0, 1, 3, 7, 9, 10 }.Select(i => i == 10 // the fireball's and the tracked bullet's blast, which does the damage
                ? Template(typeof(TrackedBulletEffect), i, PoolManager.PoolType.PoolEffect, "Untagged", 0.2f) : Template(typeof(BaseEffect), i, PoolManager.PoolType.PoolEffect, "Untagged", 0)).ToList(),
            [PoolManager.PoolType.PoolSkill] = propTags.Select((tag, i) => Template(typeof(BaseSkill), i, PoolManager.PoolType.PoolSkill, tag, 0.1f)).ToList(),
            [PoolManager.PoolType.PoolCoin] = new List<GameObject> { Template(typeof(BaseCoin), 0, PoolManager.PoolType.PoolCoin, "Untagged", 0) },
        };
        var laser = templates[PoolManager.PoolType.PoolBullet][3];
        laser.transform.rotation = Quaternion.Euler(90, 0, 0);
        laser.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        templates[PoolManager.PoolType.PoolBullet][0].AddComponent<Renderer>();

        var pools = Get<PoolManager>();
        pools.infos = templates.Select(p =>
        {
            var pool = (BasePool)Blank.Child(pools.gameObject, p.Key.ToString(), typeof(BasePool)).GetComponent(typeof(BasePool));
            pool.templateObjs = p.Value;
            return new PoolManager.PoolInfo { type = p.Key, pool = pool };
        }).ToList();

        // The wingmen ride on CallPlayer, which follows the player; WingmanManager shows the selected one.
        var call = Get<CallPlayer>().gameObject;
        Set(Get<WingmanManager>(), "wingmans", new[] { typeof(CollisionWingman), typeof(FireBallWingman), typeof(LaserWingman), typeof(TrackWingman) }.Select(t =>
        {
            var w = Blank.Child(call, t.Name, t);
            w.SetActive(false);
            return w;
        }).ToList());
        Blank.Child(Get<SupperWeapon>().gameObject, "SupperWingman", typeof(SupperWingman));
    }
}
