using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The hangar's scene data: the slot template and slots, the drop targets, the plane models and the Plane/GiftBox prefabs.</summary>
public static partial class Host
{
    static partial void InspectorHangar(Component c)
    {
        if (c is Box box) box.airPort.tag = "Box";
        else if (c is AirPortRotate rotate) Set(rotate, "planes", Enumerable.Range(1, 30).Select(i => Blank.Child(rotate.gameObject, "Plane" + i, typeof(Renderer))).ToList());
        else if (c is MainLayer main)
        {
            var del = Field<GameObject>(main, "delArea");
            del.tag = "DelArea";
            Add<DelArea>(del);
            Blank.Child(main.gameObject, "AirportMain", null).tag = "AirportMain";
            var airdrop = Field<GameObject>(main, "airdrop"); // shown by MainLayer.Update from plane level 5
            airdrop.name = "Airdrop";
            airdrop.SetActive(false);
        }
        else if (c is UpgradeDlg up) // its reward texts sit in rows that it shows and hides
            foreach (var f in new[] { "coin", "diamonds" }) Field<Text>(up, f).transform.SetParent(Blank.Child(up.gameObject, f + "Row", null).transform, false);
    }

    static partial void PrefabsHangar(List<Object> list)
    {
        list.Add(Prefab("Plane", typeof(Image), typeof(DragOnPic)));
        list.Add(Prefab("GiftBox", typeof(Image), typeof(Animation), typeof(DragOnPic)));
    }

    /// <summary>The slots: an inactive Box template and, under the LayoutBox, one box per entry of a new player's AppData.airIds (4).</summary>
    static partial void GameSceneHangar(List<GameObject> roots)
    {
        var airports = roots.Select(r => r.GetComponent<AirportManager>()).First(a => a != null);
        var item = Field<Box>(airports, "boxItem");
        item.gameObject.SetActive(false);
        var layout = airports.layoutBoxes;
        layout.boxes = Enumerable.Range(0, 4).Select(i => Object.Instantiate(item, layout.transform)).ToList();
    }
}
