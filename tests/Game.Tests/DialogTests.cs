/*
 * Drives the reward and service dialogs through their own button handlers in a running game, then
 * reads their private fields and the shared AppData to check what each tap pays, spends or shows.
 * Most tests start on the main screen through Play.ToMain and open a dialog with the main or menu
 * handler, so the setup follows a real tap. Play.Frames and Play.Seconds advance the game so that
 * delayed rewards and timed closes take place. SDK traffic is checked through the strings in
 * SDKController.Calls, and the rank test runs a local RankServer for two save folders.
 */
using System.IO;
using System.Linq;
using com.cloud.sdk.controls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The reward and service dialogs (J31-J38, J41), opened the way their callers open them.</summary>
public class DialogTests
{
    // A tapped button as built: handlers read its Image, Toggle or child 0.
    static GameObject Btn(string name) { var b = Play.Btn(name); Blank.Mark(b); return b; }
    /// <summary>
    /// Polls up to 500 times, advancing one frame and sleeping 4 ms each round, which is about two
    /// seconds of sleep plus frame time. It is used where the answer comes back from the HTTP
    /// server rather than from a frame count. The final assert fails with "timed out" if the
    /// condition never held.
    /// </summary>
    static void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) { Play.Frames(1); System.Threading.Thread.Sleep(4); }
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void SignInPaysOncePerDayAndTheDoubleSignPaysTwice()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        main.OnBtnListener(Play.Btn("SignBtn"));
        var sign = Play.Dlg<SignDlg>(Enums.DlgId.DlgSign);
        // Diamonds is a double, so each check compares to 3 decimal places.
        double d = data.diamonds;
        sign.OnBtnListener(Play.Btn("SignBtn"));
        // The wait lets the reward land and the dialog close before the balance is read.
        Play.Seconds(3);
        Assert.Equal(d + 20, data.diamonds, 3);
        Assert.False(sign.gameObject.activeSelf);

        // The same day again: the dialog greys out its buttons, so no tap reaches the handler.
        main.OnBtnListener(Play.Btn("SignBtn"));
        Assert.False(Host.Field<GameObject>(sign, "signBtn").GetComponent<Button>().interactable);
        Assert.False(Host.Field<GameObject>(sign, "doubleBtn").GetComponent<Button>().interactable);

        // The next day: day 2 doubled by the video.
        data.lastDailyDay = Utils.today.AddDays(-1).DayOfYear;
        main.OnBtnListener(Play.Btn("SignBtn"));
        Assert.True(Host.Field<GameObject>(sign, "doubleBtn").GetComponent<Button>().interactable);
        sign.OnBtnListener(Play.Btn("DoubleBtn"));
        Play.Seconds(3);
        // Running total: 20 for day 1 plus 60 for the doubled day 2. dailyCount and lastDailyDay
        // record the second sign as made today.
        Assert.Equal(d + 20 + 60, data.diamonds, 3);
        Assert.Equal(2, data.dailyCount);
        Assert.Equal(Utils.today.DayOfYear, data.lastDailyDay);

        // Day 3 signed the plain way pays the plain table again.
        data.lastDailyDay = Utils.today.AddDays(-1).DayOfYear;
        main.OnBtnListener(Play.Btn("SignBtn"));
        sign.OnBtnListener(Play.Btn("SignBtn"));
        Play.Seconds(3);
        Assert.Equal(d + 20 + 60 + 40, data.diamonds, 3);

        // Each next day shows the claimed days masked and today's highlighted, with the red dot; after day 7 a new week.
        var items = Host.Field<System.Collections.Generic.List<DailyItem>>(sign, "items");
        // For days 4 to 8, item (day−1)%7 is today's highlighted entry and exactly that many items
        // are masked as claimed. At day 8 the index wraps to 0 with no masks, so the week starts
        // over.
        for (int day = 4; day <= 8; day++)
        {
            data.lastDailyDay = Utils.today.AddDays(-1).DayOfYear;
            data.isSignDot = false;
            main.OnBtnListener(Play.Btn("SignBtn"));
            Assert.True(data.isSignDot);
            Assert.True(Host.Field<GameObject>(items[(day - 1) % 7], "select").activeSelf);
            Assert.Equal((day - 1) % 7, items.Count(i => Host.Field<GameObject>(i, "mask").activeSelf));
            sign.OnBtnListener(Play.Btn("SignBtn"));
            Play.Seconds(3);
        }
        // Days 4 to 7 pay 50, 60, 70 and 80, and day 8 pays 20 again like day 1. After that claim
        // the award index is back at 1.
        Assert.Equal(d + 20 + 60 + 40 + 50 + 60 + 70 + 80 + 20, data.diamonds, 3);
        Assert.Equal(1, data.lastDailyAwardIndex);
    }
    [Fact]
    public void TurntableSpendsTicketsPaysPrizesMultipliesAfterTheBoxVideoAndSellsTicketsForAVideo()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        data.airIds[1] = 10;
        data.gratisCount = 20;
        data.quickRate = 0; // the hangar's idle income paused: coins move only by the prizes
        main.OnBtnListener(Play.Btn("TurntableBtn"));
        var dlg = Play.Dlg<TurntableDlg>(Enums.DlgId.DlgTurntable);
        int Index() => Host.Field<int>(dlg, "index");
        // temProfit is rounded down to a multiple of ten by integer division, so 1234 counts as
        // 1230. That is the amount the confirm is expected to add.
        long Prize() => Host.Field<long>(dlg, "temProfit") / 10 * 10;
        // Coins and sliderCoin are summed and compared as one total.
        double Money() => data.coinCount + data.sliderCoin;
        double money = Money();
        int spins = 0;
        // Spins on tickets until the wheel stops on index 2 or 5. Any other index adds its prize
        // and is confirmed. The 15-spin cap ends the loop if no box comes up, and every spin must
        // have used one of the 20 tickets.
        do
        {
            dlg.OnBtnListener(Play.Btn("FreeBtn"));
            spins++;
            Play.Seconds(3.5f);
            Assert.True(Host.Field<GameObject>(dlg, "showReward").activeSelf);
            if (Index() != 2 && Index() != 5) { money += Prize(); dlg.OnBtnListener(Play.Btn("ConfirmBtn")); Play.Seconds(2.5f); }
        } while (Index() != 2 && Index() != 5 && spins < 15);
        Assert.Equal(20 - spins, data.gratisCount);
        Assert.Equal(money, Money());

        // A box: its video multiplies the next spin, which lands on the first prize.
        int times = Index() == 2 ? 3 : 5;
        dlg.OnBtnListener(Play.Btn("AdFreeBtn"));
        Play.Frames(2);
        Assert.True(data.isTurntableDouble);
        dlg.OnBtnListener(Play.Btn("FreeBtn"));
        Play.Seconds(3.5f);
        Assert.Equal(0, Index());
        // The multiplied prize is times × 60 × the per-second average profit. For example, a box
        // at index 2 with 100 a second gives 3 × 60 × 100 = 18000. The double flag is cleared
        // after this one spin.
        Assert.Equal(times * 60 * (long)dlg.AverageProfit(), Host.Field<long>(dlg, "temProfit"));
        Assert.False(data.isTurntableDouble);

        // No ticket left: no spin, the tickets page with a banner; its video gives five tickets.
        data.gratisCount = 0;
        dlg.OnBtnListener(Play.Btn("FreeBtn"));
        Assert.Equal(0, data.gratisCount);
        Assert.True(Host.Field<GameObject>(dlg, "showGratis").activeSelf);
        Assert.Equal("showAd Banner 1", SDKController.Calls.Last());
        dlg.OnBtnListener(Play.Btn("AdGratisBtn"));
        Play.Frames(2);
        Assert.Equal(5, data.gratisCount);
        // The "second" text shows the new ticket count.
        Assert.Equal("5", Host.Field<Text>(dlg, "second").text);
        Assert.Contains("hideAd Banner 1", SDKController.Calls);

        // A high-level plane earns over 1.2 million a second: half an hour of it is counted in long.
        data.airIds[1] = 20;
        // Setting index 3 and invoking the private ShowReward by reflection computes the prize
        // without a spin. At over 1.2 million a second, 1800 seconds is over 2.16 billion, which
        // is past the int limit of about 2.147 billion.
        Host.Set(dlg, "index", 3);
        typeof(TurntableDlg).GetMethod("ShowReward", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dlg, null);
        Assert.Equal(1800 * (long)dlg.AverageProfit(), Host.Field<long>(dlg, "temProfit"));
        data.airIds[1] = 30; // the top plane alone earns about 5.8 billion a second
        // At about 5.8e9 a second, half an hour would be about 1.05e13, which still fits in a
        // long.
        Assert.InRange(dlg.AverageProfit(), 5.8e9f, 5.9e9f);
    }
    [Fact]
    public void AchievementRowsBecomeClaimableFromMergeCountsAndPayDiamondsOnce()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        data.achieveDic[4] = 10;  // ten level-4 merges: achievement 1 (target 10) done
        data.achieveDic[7] = 4;   // four level-7 merges: achievement 2 (target 5) not yet
        main.OnBtnListener(Btn("ListingBtn"));
        Play.Dlg<ListingDlg>(Enums.DlgId.DlgListing).OnBtnListener(Play.Btn("TaskBtn"));
        var dlg = Play.Dlg<TaskDlg>(Enums.DlgId.DlgTask);
        var rows = Host.Field<System.Collections.Generic.List<AchieveItem>>(dlg, "achieveItems");
        // A row's reward button is active only once that row's merge target is reached.
        Image Claim(int i) => Host.Field<Image>(rows[i], "rewardBtn");
        Assert.True(rows.Count > 2);
        Assert.True(Claim(0).gameObject.activeSelf);
        Assert.False(Claim(1).gameObject.activeSelf);
        // isTaskComplete is the flag the menu reads for its task dot, as the settings test checks.
        Assert.True(data.isTaskComplete);

        double d = data.diamonds;
        // Claiming achievement 1 pays 10 diamonds, records id 1 in completeAchieves and hides that
        // row, while the next row stays shown.
        rows[0].OnBtnListener();
        Play.Seconds(2);
        Assert.Equal(d + 10, data.diamonds);
        Assert.Contains(1, data.completeAchieves);
        Assert.False(rows[0].gameObject.activeSelf);
        Assert.True(rows[1].gameObject.activeSelf);

        // Two hours of income for 20 diamonds; too few diamonds: a notice and nothing spent.
        data.averageProfit = 5;
        data.diamonds = 30;
        double coins = data.coinCount;
        dlg.OnBtnListener(Btn("RewardBtn"));
        Play.Seconds(2);
        Assert.Equal(10, data.diamonds);
        Assert.Equal(coins + 5 * 7200, data.coinCount);
        // 19 is one short of the price, so nothing is spent and the notice dialog opens instead.
        data.diamonds = 19;
        dlg.OnBtnListener(Btn("RewardBtn"));
        Assert.Equal(19, data.diamonds);
        Assert.True(Play.Dlg<NoticeDlg>(Enums.DlgId.DlgNotice).gameObject.activeSelf);

        // Without videos the one-hour button sells one hour of income for 12 diamonds.
        SDKTool.Instance.isVideo = false;
        data.diamonds = 12;
        dlg.OnBtnListener(Btn("AdRewardBtn"));
        Play.Seconds(2);
        Assert.Equal(0, data.diamonds);
        Assert.Equal(coins + 5 * 7200 + 5 * 3600, data.coinCount);

        // A task row pays its reward once: coins for a coin task (type 0), diamonds for the daily tasks.
        var task = Host.Make<TaskItem>("TaskItem", dlg.transform);
        task.OnShow(new Constants.TaskInfo { taskId = 9, taskTip = "", reward = 500, type = 0 });
        data.quickRate = 0; // the hangar's idle income paused
        coins = data.coinCount;
        task.OnBtnListener();
        Play.Seconds(2);
        Assert.Equal(coins + 500, data.coinCount);
        // Diamonds stood at 0 after the hour purchase, so after this claim they equal the first
        // task's reward exactly.
        task.OnShow(ConfigManager.Instance.taskConfig.infos[0]);
        task.OnBtnListener();
        Play.Seconds(2);
        Assert.Equal((double)ConfigManager.Instance.taskConfig.infos[0].reward, data.diamonds);
    }
    [Fact]
    public void TwoPlayersLogInAndTheRankShowsBothInOrderWithTheirOwnPlaceForBothTogglesAndEmptiesWhenTheServerIsDown()
    {
        // Start returns the URL that each booted game is pointed at through Net.HTTP.Instance.url.
        var server = new RankServer.Server();
        string url = server.Start();
        RankDlg dlg = null;
        // Lists only the active rank rows as nickName:record joined by commas. Hidden rows drop
        // out, so a list with no active rows gives "".
        string Names() => string.Join(",", Host.Field<System.Collections.Generic.List<RankItem>>(dlg, "items").Where(r => r.gameObject.activeSelf).Select(r => Host.Field<Text>(r, "nickName").text + ":" + Host.Field<Text>(r, "record").text));
        string Self() => Host.Field<Text>(dlg, "playerId").text;
        // A device (a save folder) started against the server: logged in at start, then the rank opened (list and upload sent together).
        string Open(string dir, int level, long coin)
        {
            // Boots the game on a save folder. Reusing a folder brings back the same player, and
            // null gives a different one, as the asserts below require.
            Play.Boot(dir);
            Net.HTTP.Instance.url = url;
            var main = Play.UntilMain();
            // The id stays "-1" until the login answer arrives, and the rank is opened only after
            // that.
            Until(() => AppData.Instance.id != "-1");
            AppData.Instance.curLevel = level;
            AppData.Instance.coinCount = coin;
            main.OnBtnListener(Btn("RankBtn"));
            dlg = Play.Dlg<RankDlg>(Enums.DlgId.DlgRank);
            return AppData.Instance.nickName;
        }

        string dir = Play.Boot();
        string first = Open(dir, 3, 45678);
        Until(() => Self() == "1"); // its upload answered
        string second = Open(null, 7, 1234);
        Assert.NotEqual(first, second);
        Until(() => Self() == "1"); // its upload answered before the toggle asks again
        dlg.OnToggleBtnListener(Play.Btn("Cumulative"));
        // Cumulative ranks by coins, so the first player leads and the second is at place 2. 45678
        // shows as 45.6K and 1234 as 1.2K, which is cut off rather than rounded, since 45.678
        // would round to 45.7.
        Until(() => Names() == $"{first}:45.6K,{second}:1.2K" && Self() == "2");
        dlg.OnToggleBtnListener(Play.Btn("Score"));
        // Score ranks by level, and 7 beats 3, so the second player takes place 1.
        Until(() => Names() == $"{second}:7,{first}:3" && Self() == "1");

        // The first device again: the same player, second by score.
        Assert.Equal(first, Open(dir, 3, 45678));
        // The first player's view now places itself at 2.
        Until(() => Names() == $"{second}:7,{first}:3" && Self() == "2");

        // The server down: the error answers carry no list, so the rows are hidden.
        server.Stop();
        dlg.OnToggleBtnListener(Play.Btn("Score"));
        Until(() => Names() == "");
        // With no list, the own-place text reads "1".
        Assert.Equal("1", Self());
    }
    [Fact]
    public void RedeemCodeGrantsOnceForAGoodCodeAndNothingForAUsedWrongOrEmptyCode()
    {
        // The codes come from a temp file with one code per line. A redeemed code is removed, so
        // only GIFT1 is left at the end.
        SDKController.CodesFile = Path.GetTempFileName();
        File.WriteAllLines(SDKController.CodesFile, new[] { "GIFT1", "GIFT2" });
        var main = Play.ToMain();
        var data = AppData.Instance;
        main.OnBtnListener(Play.Btn("RedeemCode"));
        var dlg = Play.Dlg<RedeemCodeDlg>(Enums.DlgId.DlgRedeemCode);
        // Sets the input, lets a frame pass, taps redeem, waits two frames and returns the three
        // balances as one string. Each attempt is then checked with a single assert.
        string Redeem(string code)
        {
            Host.Field<InputField>(dlg, "inputField").text = code;
            Play.Frames(1);
            dlg.OnBtnListener(Play.Btn("RedeemCodeBtn"));
            Play.Frames(2);
            return data.diamonds + " " + data.coinCount + " " + data.sliderCoin;
        }
        // All three balances start at 0. GIFT2 grants exactly 20 diamonds, 30000 coins and 30000
        // sliderCoin, and the repeated, unknown and empty codes change nothing.
        data.diamonds = data.coinCount = data.sliderCoin = 0;
        Assert.Equal("20 30000 30000", Redeem("GIFT2"));
        Assert.Equal("20 30000 30000", Redeem("GIFT2"));
        Assert.Equal("20 30000 30000", Redeem("NOPE"));
        Assert.Equal("20 30000 30000", Redeem(""));
        Assert.Equal(new[] { "GIFT1" }, File.ReadAllLines(SDKController.CodesFile));
        Assert.True(dlg.gameObject.activeSelf);
    }

    [Fact]
    public void DiamondShopPaymentsAnswerUnpaidAddNothingAndReleaseTheLock()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        main.OnBtnListener(Play.Btn("AddDiamondsBtn"));
        var dlg = Play.Dlg<DiamondsDlg>(Enums.DlgId.DlgDiamonds);
        double d = data.diamonds;
        // The lock image shows while payment 3 is pending. It is hidden two frames later, when the
        // unpaid answer arrives, with no diamonds added.
        dlg.OnBtnListener(Play.Btn("FreeBtn3"));
        Assert.True(dlg.lockImg.activeSelf);
        Play.Frames(2);
        Assert.False(dlg.lockImg.activeSelf);
        Assert.Equal(d, data.diamonds);
        Assert.Equal("pay  3", SDKController.Calls.Last());
        // A slot with no product asks nothing.
        dlg.OnBtnListener(Play.Btn("FreeBtn5"));
        Assert.Equal("pay  3", SDKController.Calls.Last());
        // No lock is taken when no request goes out.
        Assert.False(dlg.lockImg.activeSelf);
    }

    [Fact]
    public void SettingsToggleTheFlagsPrivacyShowsTheSdkBodyAndTheMenuOpensDialogsWithRedDots()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        main.OnBtnListener(Play.Btn("SetBtn"));
        var set = Play.Dlg<SetDlg>(Enums.DlgId.DlgSet);
        // Vibration starts switched on.
        Assert.True(Host.Field<Toggle>(set, "shock").isOn);
        // isOn is set before the tap because the handler reads the Toggle. Blank.Child adds a
        // Switch child carrying an Animator.
        GameObject Toggle(string name, bool on)
        {
            var b = Btn(name);
            b.GetComponent<Toggle>().isOn = on;
            Blank.Child(b, "Switch", typeof(Animator));
            set.OnBtnListener(b);
            return b;
        }
        Toggle("MusicToggle", false);
        // PowerToggle drives SoundManager.isEffectOn, as the asserts below show.
        Toggle("PowerToggle", false);
        Toggle("ShockToggle", false);
        Assert.False(SoundManager.Instance.isMusicOn);
        Assert.False(SoundManager.Instance.isEffectOn);
        Assert.False(data.isShock);
        // With shock off, the vibration call still reaches the SDK and is recorded with the flag
        // False.
        SDKTool.Instance.Vibrations(50, data.isShock);
        Assert.Equal("getVibrations 50 False", SDKController.Calls.Last());
        Toggle("MusicToggle", true);
        Assert.True(SoundManager.Instance.isMusicOn);

        set.OnBtnListener(Play.Btn("AgreeBtn"));
        Play.Frames(1);
        var privacy = Play.Dlg<PrivacyDlg>(Enums.DlgId.DlgPrivacy);
        // The privacy dialog opened from settings shows hx and not bb.
        Assert.True(Host.Field<GameObject>(privacy, "hx").activeSelf);
        Assert.False(Host.Field<GameObject>(privacy, "bb").activeSelf);
        privacy.OnBtnListener(Play.Btn("AgreeBtn"));
        set.OnBtnListener(Play.Btn("HideBtn"));
        Assert.False(privacy.gameObject.activeSelf || set.gameObject.activeSelf);

        // With no sign dot but a finished task, the menu must light taskDot and dot but not
        // signDot.
        data.isSignDot = false;
        data.isTaskComplete = true;
        main.OnBtnListener(Btn("ListingBtn"));
        var menu = Play.Dlg<ListingDlg>(Enums.DlgId.DlgListing);
        Assert.True(Host.Field<GameObject>(menu, "taskDot").activeSelf);
        Assert.False(Host.Field<GameObject>(menu, "signDot").activeSelf);
        Assert.True(Host.Field<GameObject>(menu, "dot").activeSelf);
        // The menu entries reopen the settings and sign dialogs that already exist.
        menu.OnBtnListener(Play.Btn("SetBtn"));
        Assert.True(set.gameObject.activeSelf);
        menu.OnBtnListener(Play.Btn("SignBtn"));
        Assert.True(Play.Dlg<SignDlg>(Enums.DlgId.DlgSign).gameObject.activeSelf);
    }

    [Fact]
    public void NoticesShowTheMessageOfTheirParameterAndCloseWhereTheCodeSays()
    {
        Play.ToMain();
        var ui = UIMgr.Instance;
        // The string parameter picks the sprite: "4" gives NoticeDlg4, null falls back to
        // NoticeDlg0 and "ad" gives NoticeDlg11. Opening the notice requests banner "1".
        ui.ShowDlg(Enums.DlgId.DlgNotice, "4");
        var notice = Play.Dlg<NoticeDlg>(Enums.DlgId.DlgNotice);
        Sprite Shown(Component c) => Host.Field<Image>(c, "sp").sprite;
        Assert.Equal("NoticeDlg4", Shown(notice).name);
        Assert.Equal("showAd Banner 1", SDKController.Calls.Last());
        // After two seconds this notice is still open. Only the tap closes it and hides the
        // banner.
        Play.Seconds(2);
        Assert.True(notice.gameObject.activeSelf);
        notice.OnBtnListener();
        Assert.False(notice.gameObject.activeSelf);
        Assert.Equal("hideAd Banner 1", SDKController.Calls.Last());
        ui.ShowDlg(Enums.DlgId.DlgNotice, null);
        Assert.Equal("NoticeDlg0", Shown(notice).name);

        // This parameter maps to the TipDlg1 sprite.
        ui.ShowDlg(Enums.DlgId.DlgTip, "5倍收益60s");
        var tip = Play.Dlg<TipDlg>(Enums.DlgId.DlgTip);
        Assert.Equal("TipDlg1", Shown(tip).name);
        // A parameter it does not know keeps the last message; it still closes after a second.
        ui.ShowDlg(Enums.DlgId.DlgTip, "x");
        Assert.Equal("TipDlg1", Shown(tip).name);
        // The tip closes by itself after about a second.
        Play.Seconds(1.1f);
        Assert.False(tip.gameObject.activeSelf);

        LocalizationManager.Instance.isEnglish = true;
        // With isEnglish set, parameter "0" shows the English network-disconnection text.
        ui.ShowDlg(Enums.DlgId.DlgNextTip, "0");
        var next = Play.Dlg<NextTipDlg>(Enums.DlgId.DlgNextTip);
        Assert.Equal("Network disconnection, unable to collect!", Host.Field<Text>(next, "tip").text);
        next.OnBtnListener();
        Assert.False(next.gameObject.activeSelf);
        // Unlike the "4" notice, the "ad" notice closes by itself after about a second.
        ui.ShowDlg(Enums.DlgId.DlgNotice, "ad");
        Assert.Equal("NoticeDlg11", Shown(notice).name);
        Play.Seconds(1.1f);
        Assert.False(notice.gameObject.activeSelf);
    }

    [Fact]
    public void SdkCallsReachTheStandInAndVideosCallBackOnlyWhenWatched()
    {
        Play.ToMain();
        var sdk = SDKTool.Instance;
        int paid = 0;
        // The video callback does not run inside ShowAd. It runs once a frame later.
        sdk.ShowAd("Video", "1", () => paid++);
        Assert.Equal(0, paid);
        Play.Frames(1);
        Assert.Equal(1, paid);
        sdk.ShowAd("Banner", "1", "home");
        sdk.HideAd("Banner", "home");
        sdk.UMStatistics(7, "scene");
        // The banner, hide and statistics calls take no reward callback, so paid stays at 1.
        Play.Frames(2);
        Assert.Equal(1, paid);
        Assert.Equal(new[] { "showAd Video 1", "showAd Banner 1 home", "hideAd Banner home", "uMStatistics 7 scene" }, SDKController.Calls.TakeLast(4));
        Assert.True(sdk.isVideo && sdk.isBanner);
        sdk.JumpShop("market");
        Assert.Equal("jumpShop market", SDKController.Calls.Last());
        // The iOS side reports availability as "true"/"false".
        sdk.isBanner = sdk.isInterstitial = sdk.isVideo = sdk.isScreenVide = false;
        SDK.IosSDKControll.Ins.IsBanner("true");
        SDK.IosSDKControll.Ins.IsInterstitial("true");
        SDK.IosSDKControll.Ins.IsVideo("true");
        SDK.IosSDKControll.Ins.IsScreenVide("true");
        Assert.True(sdk.isBanner && sdk.isInterstitial && sdk.isVideo && sdk.isScreenVide);
    }
}
