using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The GameScene and the inspector values; each area of the game adds its own part in its file.</summary>
public static partial class Host
{
    /// <summary>The inspector values of a built component (arrays, ids, tags, the values the code relies on).</summary>
    static void Inspector(Component c)
    {
        if (c is UpgradeCenter center)
        {
            var types = new[] { typeof(UpgradePlane), typeof(UpgradeWingman), typeof(UpgradeProfit) };
            Set(center, "infos", types.Select((t, i) => new UpgradeInfo
            {
                type = (Constants.UpgradeType)i,
                toggle = (ToggleSelect)Blank.Child(center.gameObject, "Toggle" + i, typeof(ToggleSelect)).AddComponent<UnityEngine.UI.Toggle>().GetComponent<ToggleSelect>(),
                upgrade = (BaseUpgrade)Blank.Child(center.gameObject, t.Name, t).GetComponent(t),
            }).ToList());
            Set(center, "arrows", types.Select(t => Blank.Child(center.gameObject, "Arrow", null)).ToList());
        }
        InspectorHangar(c);
        InspectorBattle(c);
        InspectorUpgrades(c);
        InspectorDialogs(c);
        InspectorGuides(c);
    }
    static partial void InspectorHangar(Component c);
    static partial void InspectorBattle(Component c);
    static partial void InspectorUpgrades(Component c);
    static partial void InspectorDialogs(Component c);
    static partial void InspectorGuides(Component c);

    static List<Object> BuildPrefabs()
    {
        var list = new List<Object>();
        PrefabsHangar(list);
        PrefabsBattle(list);
        return list;
    }
    static partial void PrefabsHangar(List<Object> list);
    static partial void PrefabsBattle(List<Object> list);

    /// <summary>The GameScene: camera, player, battle managers and hangar views.</summary>
    static void BuildGameScene()
    {
        var roots = new List<GameObject>();
        T Root<T>(string name) where T : Component { var c = Make<T>(name); roots.Add(c.gameObject); return c; }

        var cam = Root<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Root<CameraFollow>("CameraFollow");
        Root<FPS>("FPS");
        Root<SDKTool>("SDKTool"); // UnitySendMessage answers reach the SDKTool of the loaded scene
        Root<Player>("Player");
        Root<EnemyManager>("EnemyManager");
        Root<PoolManager>("PoolManager");
        var env = Root<EnvManager>("EnvManager");
        Set(env, "envs", Enumerable.Range(0, 3).Select(i => Blank.Child(env.gameObject, "Env" + i, null)).ToList());
        Set(env, "colors", new[] { Color.gray, Color.blue, Color.green });
        Root<AirportMainView>("AirportMainView");
        Root<WingmanManager>("WingmanManager");
        Root<CallPlayer>("CallPlayer");
        Root<SupperWeapon>("SupperWeapon");
        var planes = Root<PlayerManager>("PlayerManager");
        Set(planes, "planes", Enumerable.Range(1, 30).Select(i => Blank.Child(planes.gameObject, "Plane" + i, typeof(Renderer))).ToList());
        planes.SelectPlane(AppData.Instance.curPlane);
        Root<AirportManager>("AirportManager");
        GameSceneBattle(roots);
        GameSceneHangar(roots);
        GameSceneGuides(roots);
        foreach (var go in roots) go.SetActive(true);
    }
    static partial void GameSceneBattle(List<GameObject> roots);
    static partial void GameSceneHangar(List<GameObject> roots);
    static partial void GameSceneGuides(List<GameObject> roots);
}
