using System;
using System.Collections.Generic;
using System.Linq;
using Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class HangarTests
{
    readonly ITestOutputHelper o;
    public HangarTests(ITestOutputHelper o) { this.o = o; }
    static List<Box> Boxes => AirportManager.Instance.layoutBoxes.boxes;
    static bool Shown(DlgId id) => UIMgr.Instance.GetDlg<BaseDlg>(id)?.gameObject.activeSelf == true;
    static string Board => string.Join(",", Boxes.Select(b => b.GetId()));

    static DragOnPic Pic(int slot) => Boxes[slot].airPort.GetComponentInChildren<DragOnPic>();
    static void Drag(DragOnPic pic, GameObject target)
    {
        var ev = new PointerEventData(EventSystem.current) { pointerEnter = target };
        pic.OnBeginDrag(ev);
        ((IDragHandler)pic).OnDrag(ev);
        Play.Frames(1);
        pic.OnEndDrag(ev);
    }
    void Log(string what) { var d = AppData.Instance; o.WriteLine($"{what}: board {Board} ids {string.Join(",", d.airIds)} coins {d.coinCount} exp {d.curLevelExp} lv {d.playerLevel} max {d.curMaxPlaneLevel} merge {Shown(DlgId.DlgMerge)} upg {Shown(DlgId.DlgUpgrade)} ach {string.Join(",", d.achieveDic.Values)}"); }

    [Fact]
    public void Explore3()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        d.completeGuids.Add(Constants.GuideId.SynthesisPlane);
        Play.Seconds(21); Log("20s");
        Play.Seconds(6); Log("26s");
        main.OnBtnListener(Play.Btn("ShopBtn")); Play.Frames(2);
        var shop = UIMgr.Instance.GetDlg<PlaneShopDlg>(DlgId.DlgPlaneShop);
        var items = Host.Field<List<PlaneItem>>(shop, "items");
        o.WriteLine("rows " + items.Count);
        items[0].OnBtnListener(Play.Btn("BuyPlaneBtn")); Log("shop buy");
        Play.Seconds(7); Log("shop buy 7s");
        d.airdropCount = 1; Play.Seconds(7); Log("airdrop 7s");
    }

    [Fact]
    public void Explore2()
    {
        var main = Play.ToMain();
        main.OnBtnListener(Play.Btn("PlaneBtn"));
        Play.Frames(30); Log("bought");
        Drag(Pic(1), Pic(0).gameObject); Log("merged same frame");
        Play.Frames(120); Log("merged");
        main.OnBtnListener(Play.Btn("PlaneBtn")); main.OnBtnListener(Play.Btn("PlaneBtn"));
        Play.Frames(30); Log("bought 2");
        var a = Boxes.FindIndex(b => b.GetId() == 1); var c = Boxes.FindLastIndex(b => b.GetId() == 1);
        Drag(Pic(c), Pic(a).gameObject); Log("merge2 same frame");
        Play.Frames(120); Log("merge2");
        a = Boxes.FindIndex(b => b.GetId() == 2); c = Boxes.FindLastIndex(b => b.GetId() == 2);
        Drag(Pic(c), Pic(a).gameObject); Log("merge3 same frame");
        Play.Frames(120); Log("merge3");
        var empty = Boxes.FindIndex(b => b.GetId() == -2);
        Drag(Pic(a), Boxes[empty].airPort); Log("move same frame");
        Play.Frames(10); Log("move");
        main.OnBtnListener(Play.Btn("PlaneBtn")); Play.Frames(30); Log("bought");
        a = Boxes.FindIndex(b => b.GetId() == 3); c = Boxes.FindIndex(b => b.GetId() == 1);
        Drag(Pic(a), Pic(c).gameObject); Log("swap same frame");
        Play.Frames(10); Log("swap");
        var del = GameObject.FindWithTag("DelArea");
        Drag(Pic(c), del); Log("sell same frame");
        Play.Frames(60); Log("sell");
        Drag(Pic(a), GameObject.FindWithTag("AirportMain")); Log("airportmain " + AppData.Instance.curPlane);
    }
    [Fact]
    public void Explore()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        o.WriteLine($"board {Board} ids {string.Join(",", d.airIds)} coins {d.coinCount}");
        for (int i = 0; i < 4; i++)
        {
            main.OnBtnListener(Play.Btn("PlaneBtn"));
            Play.Frames(30);
            o.WriteLine($"board {Board} ids {string.Join(",", d.airIds)} coins {d.coinCount} rate {d.coinRatesDic[1]} notice {Shown(DlgId.DlgNotice)}");
        }
    }
}
