/*
 * Plays the merge board the way a player would, through button handlers, DragOnPic drags and taps,
 * and then checks both the slots and AppData. Board reads each slot's id: the tests use -2 for an
 * empty slot and -1 for a gift box. Saved asserts that AppData.airIds matches the board, so every
 * move must be stored at once. Drag runs begin, drag, one frame and end, and the pointerEnter of
 * each event names the drop target. The cases cover buying, merging and level-up, moving, swapping
 * and selling, gift boxes, idle income, the flying plane and the plane shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The merge board (J06-J12): taps, drags and gift boxes as a player makes them, then the board and AppData.</summary>
public class HangarTests
{
    static List<Box> Boxes => AirportManager.Instance.layoutBoxes.boxes;
    static int[] Board => Boxes.Select(b => b.GetId()).ToArray();
    static void Saved() => Assert.Equal(Board, AppData.Instance.airIds);
    static DragOnPic Pic(int slot) => Boxes[slot].airPort.GetComponentInChildren<DragOnPic>();
    /// <summary>
    /// Only pointerEnter is filled in. It is the object under the pointer, and it decides where a
    /// drop lands.
    /// </summary>
    static PointerEventData On(GameObject target) => new PointerEventData(EventSystem.current) { pointerEnter = target };

    static void Drag(DragOnPic pic, GameObject target)
    {
        pic.OnBeginDrag(On(target));
        ((IDragHandler)pic).OnDrag(On(target));
        Play.Frames(1);
        pic.OnEndDrag(On(target));
    }

    [Fact]
    public void PlaneBtnBuysTheCheapestPlaneIntoTheLastFreeSlotThenNoticesFullBoardAndShortCoins()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        // Three presses fill the three empty slots beside the starting level-1 plane. Each level-1
        // purchase costs 7% more than the one before: 100 + 107 + 114.49 = 321.49, which leaves
        // 19678.51 of the 20000 start.
        for (int i = 0; i < 3; i++) main.OnBtnListener(Play.Btn("PlaneBtn"));
        Assert.Equal(new[] { 1, 1, 1, 1 }, Board);
        Saved();
        Assert.Equal(3, d.coinRatesDic[1]);
        Assert.Equal(20000 - 100 * (1 + 1.07 + 1.07 * 1.07), d.coinCount, 1);

        main.OnBtnListener(Play.Btn("PlaneBtn"));
        // With all four slots full, a fourth press shows notice 0 and buys nothing, and
        // CreatePlane also reports false.
        Assert.Equal("NoticeDlg0", Play.Notice());
        Assert.Equal(3, d.coinRatesDic[1]);
        Assert.False(AirportManager.Instance.CreatePlane(1));

        // Slot 3 is freed and coins drop to 50, so the press now fails on price. The coin dialog
        // opens, coins stay at 50 and the slot stays empty.
        Boxes[3].SetId(-2);
        Play.Frames(1);
        d.coinCount = 50;
        main.OnBtnListener(Play.Btn("PlaneBtn"));
        Assert.True(Play.Shown(DlgId.DlgGetCoin));
        Assert.Equal(50, d.coinCount);
        Assert.Equal(-2, Board[3]);
    }

    [Fact]
    public void TwoMergesInARowRaiseThePlaneShowMergeThenUpgradeAndCountTheAchievement()
    {
        Play.ToMain();
        var d = AppData.Instance;
        // Exp starts at 5 so the merge's +1 shows as 6.
        d.curLevelExp = 5;
        Boxes[1].SetId(1);
        Play.Frames(20);
        // Dropping slot 1's level-1 plane on slot 0's merges the two into a level 2 in slot 0 and
        // frees slot 1. Level 2 becomes the max and joins planeIds.
        Drag(Pic(1), Pic(0).gameObject);
        Assert.Equal(new[] { 2, -2, -2, -2 }, Board);
        Saved();
        Assert.Equal(2, d.curMaxPlaneLevel);
        Assert.Contains(2, d.planeIds);
        Assert.Equal(6, d.curLevelExp);
        // Closing the merge dialog opens the upgrade dialog at player level 2, and within 0.1 s a
        // fifth slot is active.
        UIMgr.Instance.GetDlg<MergeDlg>(DlgId.DlgMerge).OnBtnLisitener(Play.Btn("HideBtn"));
        Assert.True(Play.Shown(DlgId.DlgUpgrade));
        Assert.Equal(2, d.playerLevel);
        Play.Seconds(0.1f);
        Assert.Equal(5, Boxes.Count(b => b.gameObject.activeSelf));

        // The second merge makes a level 4 from two level 3s. It is expected to count once in
        // achieveDic[4] and to leave curLevelExp at 4.
        d.curMaxPlaneLevel = 4;
        Boxes[1].SetId(3);
        Boxes[2].SetId(3);
        Play.Frames(20);
        Drag(Pic(2), Pic(1).gameObject);
        Play.Seconds(1);
        Assert.Equal(new[] { 2, 4, -2, -2, -2 }, Board);
        Saved();
        Assert.Equal(4, d.curLevelExp);
        Assert.Equal(1, d.achieveDic[4]);
    }

    [Fact]
    public void LevelUpDialogPaysTheCoinsItShowsAndOffersTheDoubleOnceAVideoIsThere()
    {
        Play.ToMain();
        var d = AppData.Instance;
        d.quickRate = 0;
        d.playerLevel = 20; // the stage level stays 1
        SDKTool.Instance.isVideo = false;
        UIMgr.Instance.ShowDlg(DlgId.DlgUpgrade);
        var dlg = Play.Dlg<UpgradeDlg>(DlgId.DlgUpgrade);
        // No video is ready, so the double button is hidden. Once isVideo is true and the dialog
        // is shown again, the button is visible.
        Assert.False(Host.Field<GameObject>(dlg, "doubleBtn").activeSelf);
        // 3.3^10 is about 153158, and times 400000 that is about 6.126e10, which the label shows
        // cut to 61.2B.
        double reward = Mathf.Pow(3.3f, 10) * 400000;
        Assert.Equal("金币+61.2B", Host.Field<Text>(dlg, "coin").text);
        var coins = d.coinCount;
        // FreeBtn pays the plain reward. Two seconds let it arrive, and the check allows a
        // difference of 1.0.
        dlg.OnBtnListener(Play.Btn("FreeBtn"));
        Play.Seconds(2);
        Assert.Equal(coins + reward, d.coinCount, 1.0);

        SDKTool.Instance.isVideo = true;
        UIMgr.Instance.ShowDlg(DlgId.DlgUpgrade);
        Assert.True(Host.Field<GameObject>(dlg, "doubleBtn").activeSelf);
    }

    [Fact]
    public void DragsMoveSwapAndSellPlanesAndIgnoreGiftBoxMistakes()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        d.quickRate = 0; // idle income stands still, so the refund shows alone
        // Dropping on an empty slot's airPort moves the plane: slot 0 empties and slot 2 holds the
        // level 1.
        Drag(Pic(0), Boxes[2].airPort);
        Assert.Equal(new[] { -2, -2, 1, -2 }, Board);
        Saved();

        Boxes[0].SetId(2);
        Boxes[1].SetId(-1);
        Play.Frames(40);
        // Planes of different levels swap places. The level 2 in slot 0 and the level 1 in slot 2
        // trade, giving {1, -1, 2, -2}.
        Drag(Pic(0), Pic(2).gameObject);
        Assert.Equal(new[] { 1, -1, 2, -2 }, Board);
        Saved();
        // A plane dropped on a gift box, and a gift box dragged onto a plane, both leave the board
        // unchanged.
        Drag(Pic(0), Pic(1).gameObject);
        Drag(Pic(1), Pic(2).gameObject);
        Assert.Equal(new[] { 1, -1, 2, -2 }, Board);

        var coins = d.coinCount;
        // The level-2 plane is sold on the delete area. Three seconds later coins have risen by
        // 1600 × 0.02 = 32, which is 2% of the 1600 the shop test shows as the level-2 price.
        Drag(Pic(2), Host.Field<GameObject>(main, "delArea"));
        Assert.Equal(new[] { 1, -1, -2, -2 }, Board);
        Saved();
        Play.Seconds(3);
        Assert.Equal(coins + 1600 * 0.02, d.coinCount, 1);

        // Dragged over nothing, the plane goes back; two top-level planes swap and stay draggable.
        Drag(Pic(0), null);
        Boxes[2].SetId(30);
        Boxes[3].SetId(30);
        Play.Frames(20);
        var top = Pic(3);
        // Two level-30 planes do not merge. Both slots keep 30, and the dragged picture's
        // CanvasGroup blocks raycasts again.
        Drag(top, Pic(2).gameObject);
        Assert.Equal(new[] { 1, -1, 30, 30 }, Board);
        Saved();
        Assert.True(top.GetComponent<CanvasGroup>().blocksRaycasts);
        // A top-level plane sells for more than the int range.
        coins = d.coinCount;
        Drag(top, Host.Field<GameObject>(main, "delArea"));
        Play.Seconds(3);
        Assert.True(d.coinCount - coins > int.MaxValue);
    }

    [Fact]
    public void GiftBoxesComeEveryTwentySecondsAndOpenByATapWithAnAdvancedOfferOrByThemselves()
    {
        Play.ToMain();
        var d = AppData.Instance;
        d.completeGuids.Add(Constants.GuideId.SynthesisPlane);
        d.curMaxPlaneLevel = 4;
        // Frames advance one at a time, up to 1300, until a gift box (-1) appears on the board.
        for (int i = 0; i < 1300 && !Board.Contains(-1); i++) Play.Frames(1);
        Saved();
        Play.Seconds(1);
        int slot = Array.IndexOf(Board, -1);
        // a seed under which the tap rolls the 10% advanced offer
        UnityEngine.Random.InitState(Enumerable.Range(0, 1000).First(s => { var r = new System.Random(s); r.Next(1, 3); return r.NextDouble() < 0.1; }));
        // The seed set above is found by trying seeds from 0 to 999. For each, the lambda makes a
        // Next(1, 3) draw and then a NextDouble, and the first seed whose NextDouble is under 0.1
        // is used.
        Pic(slot).OnPointerClick(On(Pic(slot).gameObject));
        Assert.True(Play.Shown(DlgId.DlgAdvanced));
        // Taking the advanced offer turns the box into a plane of level 2 or 3.
        UIMgr.Instance.GetDlg<AdvancedDlg>(DlgId.DlgAdvanced).OnBtnListener(Play.Btn("AdReceiveBtn"));
        Play.Frames(10);
        Assert.InRange(Board[slot], 2, 3);
        Saved();

        // Nineteen seconds later a new box is on the board. Left alone for seven more seconds, it
        // opens itself into a level-1 plane.
        Play.Seconds(19);
        slot = Array.IndexOf(Board, -1);
        Assert.True(slot >= 0);
        Play.Seconds(7);
        Assert.Equal(1, Board[slot]);
        Saved();
    }

    [Fact]
    public void EachPlaneEarnsItsProfitTimesQuickAndProfitRatesAndTheAverageIsShown()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        // 100 s of quick time and 100 s of profit-rate time keep both multipliers active for the
        // rest of the test.
        d.curQuickTime = 100;
        d.ProfitRateTime = 100;
        main.QuickRate();
        main.ProfitRate();
        Boxes[0].SetId(2);
        Play.Frames(1);
        main.OnBtnListener(Play.Btn("PlaneBtn"));
        var coins = d.coinCount;
        Play.Seconds(3.2f); // level 2 pays every (50.4 / 10.6 + 1) / 2 s, level 1 every (50.4 / 9.6 + 1) / 2 s
        // The two intervals, about 2.88 s and 3.13 s, both fall inside 3.2 s, so each plane pays
        // once: (2 + 1) × 25 × 5 = 375.
        Assert.Equal(coins + (2 + 1) * 25 * 5, d.coinCount, 1);
        Assert.Equal("64", Host.Field<Text>(main, "avProfit").text);

        // A level-30 plane pays 2^29 * 25 * 5 a time, past the int range.
        Boxes[0].SetId(30);
        Boxes[1].SetId(-2);
        Play.Frames(1);
        coins = d.coinCount;
        // Frames advance until the first payment arrives, at most 200. One level-30 payment is
        // 536870912 × 125 = 67108864000.
        for (int i = 0; i < 200 && d.coinCount == coins; i++) Play.Frames(1);
        Assert.Equal(coins + Math.Pow(2, 29) * 25 * 5, d.coinCount);
        // The board is saved and the layer refreshed, so averageProfit is worked out again from
        // the level-30 plane.
        AirportManager.Instance.SaveAirInfo();
        main.OnRefresh();
        Assert.True(d.averageProfit > int.MaxValue);
    }

    [Fact]
    public void TheStageOrTheSwitchDialogChoosesTheFlyingPlaneButNotALockedOne()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        var models = Host.Field<List<GameObject>>(AirportMainView.Instance.airPortRotate, "planes");
        var bodies = Host.Field<List<GameObject>>(PlayerManager.Instance, "planes");
        d.curMaxPlaneLevel = 3;
        Boxes[1].SetId(3);
        Play.Frames(20);
        // Dropping on the object tagged AirportMain makes level 3 the flying plane without taking
        // it off the board. Models and bodies are indexed by level minus 1, so index 2 shows.
        Drag(Pic(1), GameObject.FindWithTag("AirportMain"));
        Assert.Equal(3, d.curPlane);
        Assert.True(models[2].activeSelf && bodies[2].activeSelf && !models[0].activeSelf);
        Assert.Equal(new[] { 1, 3, -2, -2 }, Board);

        main.OnBtnListener(Play.Btn("AirportMain"));
        var dlg = UIMgr.Instance.GetDlg<SwitchPlaneDlg>(DlgId.DlgSwitchPlane);
        // Map 1 selects plane 2, so the map index is the level minus 1. Map 5 would be level 6,
        // above the max of 3, and it leaves SelectBtn disabled.
        dlg.OnMapSelect(1);
        Play.Frames(20);
        dlg.OnBtnListener(Play.Btn("SelectBtn"));
        Assert.Equal(2, d.curPlane);
        Assert.True(models[1].activeSelf && bodies[1].activeSelf && !models[2].activeSelf);
        dlg.OnMapSelect(5);
        Play.Frames(20);
        Assert.False(Host.Field<Button>(dlg, "selectBtn").interactable);
    }

    [Fact]
    public void PlaneShopSellsForCoinsDiamondsOrAVideoAndRefusesLockedRowsShortFundsAndAFullBoard()
    {
        var main = Play.ToMain();
        var d = AppData.Instance;
        d.curMaxPlaneLevel = 6;
        d.planeIds.AddRange(new[] { 2, 3, 4, 5, 6 });
        main.OnBtnListener(Play.Btn("ShopBtn"));
        var rows = Host.Field<List<PlaneItem>>(UIMgr.Instance.GetDlg<PlaneShopDlg>(DlgId.DlgPlaneShop), "items");
        // A row counts as locked when its cost lock shows and its button is not interactable. Rows
        // are indexed by level minus 1.
        bool Locked(int id) => Host.Field<Image>(rows[id - 1], "costLock").gameObject.activeSelf && !rows[id - 1].GetComponent<Button>().interactable;
        // With max level 6, the rows for levels 1 to 4 are open and the rows for 5 to 7 are
        // locked.
        Assert.Equal(new[] { false, false, false, false, true, true, true }, Enumerable.Range(1, 7).Select(Locked));
        Assert.True(Host.Field<GameObject>(rows[2], "adBtn").activeSelf);
        Assert.Equal("1.6K", Host.Field<Text>(rows[1], "planeCost").text);

        rows[1].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal(20000 - 1600, d.coinCount, 1);
        Assert.Equal(1, d.coinRatesDic[2]);
        d.diamonds = 15;
        // The level-3 row takes all 15 diamonds. The second try shows notice 4, and the video then
        // adds another level 3, filling the board as {1, 2, 3, 3}.
        rows[2].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal(0, d.diamonds);
        rows[2].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal("NoticeDlg4", Play.Notice());
        rows[2].OnBtnListener(Play.Btn("AdBtn"));
        Play.Seconds(7);
        Assert.Equal(new[] { 1, 2, 3, 3 }, Board);
        Saved();

        d.coinCount = 0;
        // With no coins the shop shows notice 3. With 10000 coins it reaches the full board
        // instead, shows notice 0 and charges nothing.
        rows[1].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal("NoticeDlg3", Play.Notice());
        d.coinCount = 10000;
        rows[1].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal("NoticeDlg0", Play.Notice());
        Assert.Equal(10000, d.coinCount);

        // The level-1 row charges the price it shows, in its coin slot and in its diamond slot.
        Boxes[2].SetId(-2);
        Boxes[3].SetId(-2);
        Play.Frames(1);
        rows[0].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal(10000 - 100, d.coinCount, 1);
        d.curMaxPlaneLevel = 3;
        rows[0].OnBtnListener(Play.Btn("BuyPlaneBtn"));
        Assert.Equal(10000 - 100 - 107, d.coinCount, 1);
    }
}
