/*
 * Drives the tutorial guides through the calls the game itself makes. Each guide must appear, put
 * its target under its own backdrop, complete on a tap and record its id in AppData.completeGuids.
 * The static main field holds the layer of the running test and Guide<T> reads it, so each test
 * sets it right after booting. The first test walks the whole chain in order, including the
 * time-stopping play guide and the wingman and rate guides gated by stage level. The second covers
 * the synthesis guide's timing, and the third opens gameplay dialogs directly.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Id = Constants.GuideId;

public class GuideTests
{
    static MainLayer main;
    /// <summary>
    /// Passing true also searches inactive objects, so a guide that is not shown can still be found
    /// and asserted on.
    /// </summary>
    static T Guide<T>() where T : BaseGuide => main.GetComponentInChildren<T>(true);
    static GameObject Target(BaseGuide g) => Host.Field<GameObject>(g, "target");
    static bool Shown(BaseGuide g) => g.backGround.activeSelf;
    static bool Done(Id id) => AppData.Instance.completeGuids.Contains(id);

    /// <summary>A tap on a guided button: the layer's wiring and the guide's listener both hear it.</summary>
    static void Tap(BaseGuide g, Action<GameObject> handler)
    {
        // The handler receives the target first, standing in for the layer's wiring. A Toggle has
        // no onClick, so it is flipped instead, and two frames follow so the guide can close and
        // hand its target back.
        var t = Target(g);
        handler?.Invoke(t);
        t.GetComponent<Button>()?.onClick.Invoke();
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = !toggle.isOn;
        Play.Frames(2);
    }

    [Fact]
    public void GuidesRunInOrderAndAreRecorded()
    {
        main = Play.ToMain();
        var center = Host.Field<UpgradeCenter>(main, "upgradeCenter");
        var infos = Host.Field<System.Collections.Generic.List<UpgradeInfo>>(center, "infos");
        void Select(int i) => center.SetSelect(infos[i].toggle);

        // Merged opens the merge dialog with 2 and closes it through HideBtn. The start-button
        // guide is expected to follow that close.
        void Merged() { UIMgr.Instance.ShowDlg(Enums.DlgId.DlgMerge, 2); UIMgr.Instance.GetDlg<MergeDlg>(Enums.DlgId.DlgMerge).OnBtnLisitener(Play.Btn("HideBtn")); }
        // Each step: the game's own code fires the guide, the guide shows, the tap completes it and restores the layout.
        void Step<T>(Action fire, Action<GameObject> handler, Id id) where T : BaseGuide
        {
            fire?.Invoke();
            // Every guide is expected to be showing within 0.6 s of the call that fires it.
            Play.Seconds(0.6f);
            var g = Guide<T>();
            Assert.True(Shown(g), typeof(T).Name);
            var t = Target(g);
            Assert.Same(g.backGround.transform, t.transform.parent);
            Tap(g, handler);
            Assert.True(Done(id), typeof(T).Name);
            Assert.False(Shown(g));
            Assert.NotSame(g.backGround.transform, t.transform.parent);
        }
        Step<GuideStartBtn>(Merged, main.OnBtnListener, Id.StartBtn);

        // The play guide follows the start guide with no firing call and stops time at scale 0.
        Play.Seconds(1.1f);
        var play = Guide<GuidePlayGame>();
        Assert.True(Shown(play));
        Assert.Equal(0, Time.timeScale);
        // Time stands still, yet the skip button comes after 10 real seconds.
        var skip = Host.Field<GameObject>(play, "btn");
        // Play.Seconds counts engine frames, not scaled time. At scale 0, 9.5 s of frames leave
        // the skip button hidden and 10.5 s show it.
        Play.Seconds(9.5f);
        Assert.False(skip.activeSelf);
        Play.Seconds(1f);
        Assert.True(skip.activeSelf);
        play.OnClickListener();
        Assert.True(Done(Id.PlayGame));
        Assert.Equal(1, Time.timeScale);

        // The restart button fires the plane-select guide, and its handler selects tab 0 through
        // UpgradeCenter rather than through the layer.
        Step<GuidePlaneSelect>(() => main.OnBtnListener(Play.Btn("ReStartBtn")), _ => Select(0), Id.PlaneSelect);
        // The fire-upgrade target is passed to the plane panel's own button handler.
        Step<GuidePlaneUpFireBtn>(null, t => ((UpgradePlane)infos[0].upgrade).OnBtnLisitener(t), Id.PlaneUpFireBtn);
        Step<GuideSynthesisBtn>(null, main.OnBtnListener, Id.SynthesisBtn);
        Step<GuideBuyPlaneBtn>(null, main.OnBtnListener, Id.BuyPlaneBtn);
        Play.Seconds(0.6f);
        Assert.True(Shown(Guide<GuideSynthesisPlane>()));
        // The synthesis guide has no tap. Raising curMaxPlaneLevel to 2, as a first merge would,
        // completes it within two frames.
        AppData.Instance.curMaxPlaneLevel = 2;
        Play.Frames(2);
        Assert.True(Done(Id.SynthesisPlane));
        Assert.False(Shown(Guide<GuideSynthesisPlane>()));
        main.OnBtnListener(Play.Btn("BattleBtn"));
        Play.Seconds(0.6f);
        Assert.True(Shown(Guide<GuideBattle>()));
        // The battle target answers through its EventTrigger, which is clicked with null event
        // data.
        Target(Guide<GuideBattle>()).GetComponent<EventTrigger>().OnPointerClick(null);
        Assert.True(Done(Id.Battle));

        // Stage 6 lets the wingman guides fire on the next restart, and stage 7 does the same for
        // the rate guides.
        AppData.Instance.curLevel = 6;
        Step<GuideWingmanLockBtn>(() => main.OnBtnListener(Play.Btn("ReStartBtn")), _ => Select(1), Id.WingmanLockBtn);
        Play.Seconds(0.6f);
        Assert.True(Shown(Guide<GuideWingmanBtn>()));
        // The wingman button guide completes on the GuideWingmanItemBtn event alone.
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.GuideWingmanItemBtn);
        Assert.True(Done(Id.WingmanBtn));
        // With no firing call and no handler, this guide follows the previous one by itself, and
        // the button click alone completes it.
        Step<GuideWingmanUpFireBtn>(null, null, Id.WingmanUpBtn);
        AppData.Instance.curLevel = 7;
        Step<GuidePlaneRateBtn>(() => main.OnBtnListener(Play.Btn("ReStartBtn")), _ => Select(0), Id.PlaneRateBtn);
        Step<GuidePlaneUpRateBtn>(null, null, Id.PlaneRateUpBtn);

        // A completed guide is not shown again.
        Merged();
        Play.Seconds(0.6f);
        Assert.False(Shown(Guide<GuideStartBtn>()));
    }

    [Fact]
    public void MergeRightAfterSynthesisGuideShowsStillRestoresLayout()
    {
        // PlaneBtn buys a plane and the max level reaches 2 before the guide could be tapped. The
        // guide must still end completed and hidden, with its target returned.
        main = Play.ToMain();
        main.OnBtnListener(Play.Btn("PlaneBtn"));
        AppData.Instance.curMaxPlaneLevel = 2;
        Play.Seconds(0.7f);
        var g = Guide<GuideSynthesisPlane>();
        Assert.True(Done(Id.SynthesisPlane));
        Assert.False(Shown(g));
        Assert.NotSame(g.backGround.transform, Target(g).transform.parent);
    }

    /// <summary>
    /// Shows the dialog, lets one frame pass, then fetches it.
    /// </summary>
    static T Dlg<T>(Enums.DlgId id) where T : BaseDlg { MonoSingleton<UIMgr>.Instance.ShowDlg(id); Play.Frames(1); return MonoSingleton<UIMgr>.Instance.GetDlg<T>(id); }

    [Fact]
    public void PanelsReachedByPublicCallsWork()
    {
        main = Play.ToMain();
        var ui = MonoSingleton<UIMgr>.Instance;
        // Relive: the countdown ends the game after 3 s unless the player revives first.
        var relive = Dlg<ReliveDlg>(Enums.DlgId.DlgRelive);
        Assert.False(DynamicData.Instance.isStart);
        // Reviving through ReStartBtn restarts play, so 3.2 s later the main animator has still
        // not played Over.
        relive.OnBtnListener("ReStartBtn");
        Assert.True(DynamicData.Instance.isStart);
        Play.Seconds(3.2f);
        var over = Host.Field<Animator>(main, "layerAnimator").played;
        Assert.DoesNotContain("Over", over);
        // Reopened and left alone, the dialog lets its 3 s run out: Over plays and the dialog
        // hides.
        Dlg<ReliveDlg>(Enums.DlgId.DlgRelive);
        Play.Seconds(3.2f);
        Assert.Contains("Over", over);
        Assert.False(relive.gameObject.activeSelf);

        ui.ShowLayer(Enums.LayerId.LayerGame);
        var game = ui.GetLayer<GameLayer>(Enums.LayerId.LayerGame);
        Assert.False(main.gameObject.activeSelf);
        MonoSingleton<EnemyManager>.Instance.enemyCount = 4;
        DynamicData.Instance.curEnemyCount = 1;
        Play.Frames(1);
        // With 4 enemies and 1 left, the score label reads (4 - 1) / 4 = 75%.
        Assert.Equal("75%", Host.Field<Text>(game, "nowScore").text);
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 2);
        MonoSingleton<EventManager>.Instance.TriggerEvent(EventKey.EventSkill, 2);
        // Firing the same skill event twice must leave exactly one active item for skill 2.
        Assert.Single(Host.Field<System.Collections.Generic.List<SkillItem>>(game, "items"), i => i.id == 2 && i.gameObject.activeSelf);
        var coins = Host.Field<GameObject>(game, "coinObj").transform.parent;
        int before = coins.childCount;
        coins.position = new Vector3(Screen.width / 2, Screen.height / 2, 0); // the canvas centres its layers
        for (int i = 0; i < 10; i++) game.CollectCoin(Vector3.zero);
        Assert.True(coins.childCount > before);
        // The newest coin must sit at the screen point of the world origin, the position given to
        // CollectCoin, to two decimals.
        Vector3 coin = coins.GetChild(coins.childCount - 1).position, at = Camera.main.WorldToScreenPoint(Vector3.zero);
        Assert.Equal(at.x, coin.x, 2);
        Assert.Equal(at.y, coin.y, 2);

        game.OnBtnListener("PauseBtn");
        var pause = ui.GetDlg<PauseDlg>(Enums.DlgId.DlgPause);
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        pause.OnBtnListener("StartBtn");
        Assert.Equal(1, Time.timeScale);
        Assert.False(pause.gameObject.activeSelf);

        // Time is stopped first, so the settlement restart must set the scale back to 1 as it
        // returns to the main layer.
        Time.timeScale = 0;
        Dlg<SettlementDlg>(Enums.DlgId.DlgSettlement).OnBtnListener("ReStartBtn");
        Play.Frames(1);
        Assert.True(main.gameObject.activeSelf);
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);

        var exit = Dlg<ExitDlg>(Enums.DlgId.DlgExit);
        exit.OnBtnLisitener(Play.Btn("HideBtn"));
        // Hiding the exit dialog neither leaves it active nor requests a quit; only ExitBtn sets
        // Application.quitRequested.
        Assert.False(exit.gameObject.activeSelf || Application.quitRequested);
        Dlg<ExitDlg>(Enums.DlgId.DlgExit).OnBtnLisitener(Play.Btn("ExitBtn"));
        Assert.True(Application.quitRequested);
    }
}
