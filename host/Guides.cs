using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Id = Constants.GuideId;

/// <summary>The tutorial guides, placed under the main layer with their ids, the guide before each, backgrounds and targets.</summary>
public static partial class Host
{
    static partial void InspectorGuides(Component c)
    {
        if (!(c is MainLayer m)) return;
        var root = Blank.Child(m.gameObject, "Guides", null);
        var battle = Field<GameObject>(m, "BattlePanel");
        var airport = Field<GameObject>(m, "airportManager");
        var center = Field<List<UpgradeInfo>>(Field<UpgradeCenter>(m, "upgradeCenter"), "infos");
        GameObject Btn(GameObject parent, string name, Type type) => parent.transform.Find(name)?.gameObject ?? Blank.Child(parent, name, type);
        var start = Btn(battle, "StartBtn", typeof(Button));
        var synthesis = Field<Button>(m, "synthesisyBtn").gameObject;
        synthesis.name = "SynthesisBtn";
        var boxes = Blank.Child(airport, "Boxes", null);
        // In guide order: each guide's lastId is the one before it.
        var guides = new (Type type, Id id, object[] targets)[]
        {
            (typeof(GuideStartBtn), Id.StartBtn, new object[] { "target", start }),
            (typeof(GuidePlayGame), Id.PlayGame, new object[0]),
            (typeof(GuidePlaneSelect), Id.PlaneSelect, new object[] { "target", center[0].toggle.gameObject }),
            (typeof(GuidePlaneUpFireBtn), Id.PlaneUpFireBtn, new object[] { "target", Btn(center[0].upgrade.gameObject, "FiringBtn", typeof(Button)) }),
            (typeof(GuideSynthesisBtn), Id.SynthesisBtn, new object[] { "target", synthesis }),
            (typeof(GuideBuyPlaneBtn), Id.BuyPlaneBtn, new object[] { "target", Btn(airport, "PlaneBtn", typeof(Button)) }),
            (typeof(GuideSynthesisPlane), Id.SynthesisPlane, new object[] { "target", Blank.Child(boxes, "Box0", null), "target2", Blank.Child(boxes, "Box1", null) }),
            (typeof(GuideBattle), Id.Battle, new object[] { "target", Btn(m.gameObject, "AirportMain", typeof(EventTrigger)), "target2", start }),
            (typeof(GuideWingmanLockBtn), Id.WingmanLockBtn, new object[] { "target", center[1].toggle.gameObject }),
            (typeof(GuideWingmanBtn), Id.WingmanBtn, new object[0]),
            (typeof(GuideWingmanUpFireBtn), Id.WingmanUpBtn, new object[] { "target", Btn(center[1].upgrade.gameObject, "FiringBtn", typeof(Button)) }),
            (typeof(GuidePlaneRateBtn), Id.PlaneRateBtn, new object[] { "target", center[0].toggle.gameObject }),
            (typeof(GuidePlaneUpRateBtn), Id.PlaneRateUpBtn, new object[] { "target", Btn(center[0].upgrade.gameObject, "FiringRateBtn", typeof(Button)) }),
        };
        for (int i = 0; i < guides.Length; i++)
        {
            var go = Blank.Child(root, guides[i].type.Name, null);
            var g = (BaseGuide)go.AddComponent(guides[i].type);
            g.id = guides[i].id;
            g.lastId = i == 0 ? Id.None : guides[i - 1].id;
            for (int k = 0; k < guides[i].targets.Length; k += 2) Set(g, (string)guides[i].targets[k], guides[i].targets[k + 1]);
            Blank.Fill(g);
            // The overlay, fingers, tips and the wingman popup wait hidden until the guide shows.
            foreach (Transform t in go.transform) t.gameObject.SetActive(false);
        }
    }
}
