/*
 * Exercises the three upgrade tabs and the dialogs that trade diamonds, videos and time for
 * silver, energy, speed and income, using the same button handlers the layer and dialogs use.
 * Center and Panel reach the main layer's UpgradeCenter and the panel at a tab index: 0 for
 * planes, 1 for wingmen and 2 for profit. Each test boots, picks a tab or presses a layer button,
 * then reads AppData. Rewards that come through a video or a timer are awaited with Play.Seconds
 * before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Constants;
using Enums;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The upgrade tabs and the economy dialogs (J22-J30), opened the way their callers open them.</summary>
public class UpgradeTests
{
    static UpgradeCenter Center(MainLayer main) => Host.Field<UpgradeCenter>(main, "upgradeCenter");
    /// <summary>
    /// Casts the i-th info's upgrade to the requested panel type, so a wrong index or type throws.
    /// </summary>
    static T Panel<T>(UpgradeCenter center, int i) where T : BaseUpgrade => (T)Host.Field<List<UpgradeInfo>>(center, "infos")[i].upgrade;

    [Fact]
    public void PlaneTabBuysFiringRateAndFireWithSilverAndSendsAShortPlayerToTheCoinDialog()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        var center = Center(main);
        center.SetSelect(UpgradeType.UpgradePlane);
        var plane = Panel<UpgradePlane>(center, 0);
        Assert.True(plane.gameObject.activeSelf);
        // After every panel is hidden, selecting the plane tab again must show the plane panel
        // once more.
        center.HideUpgrade();
        center.SetSelect(UpgradeType.UpgradePlane);
        Assert.True(plane.gameObject.activeSelf);
        data.sliderCoin = 1000;
        // Prices are read before buying, so each purchase must charge the price listed at the time
        // of reading.
        var price = data.GetPlaneAttribute();
        plane.OnBtnLisitener(Play.Btn("FiringRateBtn"));
        // Firing rate and fire each go from 1 to 2, and the silver drops by the two listed prices.
        plane.OnBtnLisitener(Play.Btn("FiringBtn"));
        Assert.Equal(2, data.planeDic[PlaneAttribute.AttributeFiringRate]);
        Assert.Equal(2, data.planeDic[PlaneAttribute.AttributeFire]);
        Assert.Equal(1000 - price[PlaneAttribute.AttributeFiringRate].coin - price[PlaneAttribute.AttributeFire].coin, data.sliderCoin);
        Assert.Equal("(LV2)", Host.Field<Text>(plane, "firLv").text);

        data.sliderCoin = 10;
        // With only 10 silver the fire upgrade is refused: level and silver stay the same and the
        // coin dialog opens.
        plane.OnBtnLisitener(Play.Btn("FiringBtn"));
        Assert.Equal(2, data.planeDic[PlaneAttribute.AttributeFire]);
        Assert.Equal(10, data.sliderCoin);
        Assert.True(Play.Shown(DlgId.DlgCoin));
    }

    [Fact]
    public void WingmanTabSelectsUpgradesWithinCapsAndGrantsTheFreeTrialByVideo()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        var center = Center(main);
        data.curLevel = 6;
        data.wingmanDatas.AddRange(new[] { 1, 2 });
        data.curFreeWingman = 1;
        data.sliderCoin = 100000;
        center.OnRefresh();
        center.SetSelect(UpgradeType.UpgradeWingman);
        var wingman = Panel<UpgradeWingman>(center, 1);
        var items = Host.Field<List<WingmanItem>>(wingman, "items");
        Assert.Equal(4, items.Count);
        // Item 2 is wingman 3, which is not owned, so choosing it leaves no selection (-1).
        items[2].OnBtnListener();
        Assert.Equal(-1, data.selectWingman);

        items[1].OnBtnListener();
        // Choosing the owned wingman 2 selects it. Its rate then goes from 1 to 2 and the label
        // reads (LV2).
        Assert.Equal(2, data.selectWingman);
        wingman.OnBtnLisitener(Play.Btn("FiringRateBtn"));
        Assert.Equal(2, data.wingmanDic[2][WingmanAttribute.AttributeRate]);
        Assert.Equal("(LV2)", Host.Field<Text>(wingman, "firingRatelv").text);
        // Fire may not pass the plane's fire level: notice "1", nothing bought.
        double coin = data.sliderCoin;
        wingman.OnBtnLisitener(Play.Btn("FiringBtn"));
        Assert.Equal(1, data.wingmanDic[2][WingmanAttribute.AttributeFire]);
        Assert.Equal("NoticeDlg1", Play.Notice());
        // With the plane's fire raised to 3, the wingman's fire can go from 1 to 2, and silver is
        // charged.
        data.planeDic[PlaneAttribute.AttributeFire] = 3;
        wingman.OnBtnLisitener(Play.Btn("FiringBtn"));
        Assert.Equal(2, data.wingmanDic[2][WingmanAttribute.AttributeFire]);
        Assert.True(data.sliderCoin < coin);
        // A rate level at its cap of 33 is not bought.
        data.wingmanDic[2][WingmanAttribute.AttributeRate] = 33;
        // Pressing at the cap charges nothing, and the power label reads Max.
        coin = data.sliderCoin;
        wingman.OnBtnLisitener(Play.Btn("FiringRateBtn"));
        Assert.Equal(33, data.wingmanDic[2][WingmanAttribute.AttributeRate]);
        Assert.Equal(coin, data.sliderCoin);
        Assert.Equal("Max", Host.Field<Text>(wingman, "firingRatePower").text);
        // One press raises each of wingman 3's attributes once (Strength, then Rate), at one price each.
        data.wingmanDatas.Add(3);
        center.OnRefresh();
        // Once owned, item 2 selects wingman 3. The expected charge is the Strength price plus the
        // Rate price that the config gives for wingman 3.
        items[2].OnBtnListener();
        coin = data.sliderCoin;
        var price = ConfigManager.Instance.wingmanConfig.GetWingmanAttribute(3);
        wingman.OnBtnLisitener(Play.Btn("FiringRateBtn"));
        Assert.Equal((2, 2), (data.wingmanDic[3][WingmanAttribute.AttributeStrength], data.wingmanDic[3][WingmanAttribute.AttributeRate]));
        Assert.Equal(coin - price[WingmanAttribute.AttributeStrength].coin - price[WingmanAttribute.AttributeRate].coin, data.sliderCoin);

        // Choosing wingman 1, the free one, grants the trial within a second: it becomes selected
        // and isFree is set.
        items[0].OnBtnListener();
        Play.Seconds(1);
        Assert.Equal(1, data.selectWingman);
        Assert.True(data.isFree);
        // Wingman 1 raises Size and Rate once each, Rate from its own level.
        data.wingmanDic[1][WingmanAttribute.AttributeSize] = 3;
        data.sliderCoin = 100000;
        wingman.OnBtnLisitener(Play.Btn("FiringRateBtn"));
        // Size 3 becomes 4, and Rate, still at 1, becomes 2.
        Assert.Equal((4, 2), (data.wingmanDic[1][WingmanAttribute.AttributeSize], data.wingmanDic[1][WingmanAttribute.AttributeRate]));
    }

    [Fact]
    public void ProfitTabRaisesCoinValuesAndDailyIncome()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        var center = Center(main);
        center.SetSelect(UpgradeType.UpgradePlane);
        // Selecting profit after plane hides the plane panel, so only one tab panel shows at a
        // time.
        center.SetSelect(UpgradeType.UpgradeProfit);
        var profit = Panel<UpgradeProfit>(center, 2);
        Assert.True(profit.gameObject.activeSelf);
        Assert.False(Panel<UpgradePlane>(center, 0).gameObject.activeSelf);
        data.sliderCoin = 1000;
        profit.OnBtnLisitener(Play.Btn("FiringRateBtn"));
        profit.OnBtnLisitener(Play.Btn("FiringBtn"));
        Assert.Equal(2, data.coinDailyDic[CoinDailyAttribute.AttributeCoinValues]);
        Assert.Equal(2, data.coinDailyDic[CoinDailyAttribute.AttributeDailyIncome]);
        // CoinValues is worth 6 per level, so 12 at level 2. The coin dialog test relies on the
        // same rate: 500 × 6 silver per diamond at level 1 and 500 × 18 at level 3.
        Assert.Equal(12, data.GetCoinDailyAttribute()[CoinDailyAttribute.AttributeCoinValues].value);
        Assert.True(data.sliderCoin < 1000);

        data.sliderCoin = 1;
        // One silver buys nothing: the daily-income level stays 2 and the coin dialog opens.
        profit.OnBtnLisitener(Play.Btn("FiringBtn"));
        Assert.Equal(2, data.coinDailyDic[CoinDailyAttribute.AttributeDailyIncome]);
        Assert.True(Play.Shown(DlgId.DlgCoin));
    }

    [Fact]
    public void CoinDialogExchangesTheChosenDiamondsForSilver()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        data.diamonds = 0;
        main.OnBtnListener(Play.Btn("AddSilverCoinBtn"));
        var dlg = Play.Dlg<CoinDlg>(DlgId.DlgCoin);
        // With no diamonds, UpBtn keeps the count at 0 and the dialog's image stops taking
        // raycasts.
        dlg.OnBtnListener("UpBtn");
        Play.Frames(1);
        Assert.Equal("0", Host.Field<Text>(dlg, "diamonds").text);
        Assert.False(Host.Field<Image>(dlg, "img").raycastTarget);

        data.diamonds = 5;
        double silver = data.sliderCoin;
        main.OnBtnListener(Play.Btn("AddSilverCoinBtn"));
        dlg.OnBtnListener("UpBtn");
        dlg.OnBtnListener("UpBtn");
        // The dialog opens on 1 diamond, and up, up, down gives 1 + 1 + 1 - 1 = 2.
        dlg.OnBtnListener("DownBtn");
        Assert.Equal("2", Host.Field<Text>(dlg, "diamonds").text);
        dlg.OnBtnListener("ExchangeBtn");
        Assert.Equal(3, data.diamonds);
        // Exchanging 2 of the 5 diamonds leaves 3 and pays 500 × 6 × 2 = 6000 silver, then the
        // dialog closes.
        Assert.Equal(silver + 500 * 6 * 2, data.sliderCoin);
        Assert.False(dlg.gameObject.activeSelf);

        // It opens on one diamond at the CoinValues price: 500 x 18 at level 3.
        data.coinDailyDic[CoinDailyAttribute.AttributeCoinValues] = 3;
        silver = data.sliderCoin;
        main.OnBtnListener(Play.Btn("AddSilverCoinBtn"));
        // 500 × 18 = 9000, shown as 9K. Exchanging the opening single diamond takes 3 diamonds
        // down to 2.
        Assert.Equal("9K", Host.Field<Text>(dlg, "coin").text);
        dlg.OnBtnListener("ExchangeBtn");
        Assert.Equal((2d, silver + 9000), (data.diamonds, data.sliderCoin));
    }

    [Fact]
    public void EnergyIsBoughtGrantedByVideoAndRegainedOverTimeUpTo80()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        data.diamonds = 3;
        main.OnBtnListener(Play.Btn("AddEnergyBtn"));
        var dlg = Play.Dlg<EnergyDlg>(DlgId.DlgEnergy);
        // At the full 80 energy the exchange spends nothing.
        dlg.OnBtnListener("ExchangeBtn");
        Assert.Equal(3, data.diamonds);
        Assert.Equal(80, data.curEnergy);

        data.curEnergy = 50;
        main.OnBtnListener(Play.Btn("AddEnergyBtn"));
        dlg.OnBtnListener("UpBtn");
        dlg.OnBtnListener("UpBtn");
        dlg.OnBtnListener("ExchangeBtn");
        Assert.Equal(0, data.diamonds);
        // Three diamonds (the opening 1 plus two ups) buy 15 energy at 5 per diamond: 50 becomes
        // 65 and the diamonds run out.
        Assert.Equal(65, data.curEnergy);

        // Near the cap only the diamonds needed to fill up to 80 are spent.
        data.diamonds = 5;
        data.curEnergy = 72;
        main.OnBtnListener(Play.Btn("AddEnergyBtn"));
        for (int i = 0; i < 4; i++) dlg.OnBtnListener("UpBtn");
        dlg.OnBtnListener("ExchangeBtn");
        // 72 needs 8 more, and at 5 per diamond that is 2 diamonds. So 5 diamonds become 3 and
        // energy stops at 80, even though 5 were chosen.
        Assert.Equal((3d, 80), (data.diamonds, data.curEnergy));

        data.curEnergy = 20;
        main.OnBtnListener(Play.Btn("AdEnergyBtn"));
        var up = Play.Dlg<EnergyUpDlg>(DlgId.DlgEnergyUp);
        up.OnBtnLisitener(Play.Btn("AdBtn"));
        Play.Seconds(1);
        // A video adds 20 energy, taking 20 to 40, and counts one energy ad. At 5 ads the video
        // gives nothing and energy stays 10.
        Assert.Equal(40, data.curEnergy);
        Assert.Equal(1, data.energyAdCount);
        data.energyAdCount = 5;
        data.curEnergy = 10;
        up.OnBtnLisitener(Play.Btn("AdBtn"));
        Play.Seconds(1);
        Assert.Equal(10, data.curEnergy);

        // Setting the private energyTime to 0.5 s brings the next regain within a second, so 10
        // becomes 11. At 80 nothing is added.
        Host.Set(main, "energyTime", 0.5f);
        Play.Seconds(1);
        Assert.Equal(11, data.curEnergy);
        data.curEnergy = 80;
        Host.Set(main, "energyTime", 0.5f);
        Play.Seconds(1);
        Assert.Equal(80, data.curEnergy);
    }

    [Fact]
    public void QuickenDoublesTheRateWhileQuickTimeLastsAndRefusesWithoutDiamondsOrVideos()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        data.diamonds = 2;
        main.OnBtnListener(Play.Btn("QuickUpgradeBtn"));
        var dlg = Play.Dlg<QuickenDlg>(DlgId.DlgQuicken);
        dlg.OnBtnListener(Play.Btn("GreenBtn"));
        // Two diamonds are too few for the green button: notice 4 shows and no quick time is
        // added.
        Assert.Equal("NoticeDlg4", Play.Notice());
        Assert.Equal(0, data.curQuickTime);

        data.diamonds = 5;
        dlg.OnBtnListener(Play.Btn("GreenBtn"));
        Play.Seconds(1);
        Assert.Equal(2, data.diamonds);
        // Five diamonds buy about 150 s of quick time for 3 diamonds and double the rate. The 140
        // to 160 range leaves room for the second waited.
        Assert.InRange(data.curQuickTime, 140, 160);
        Assert.Equal(2, data.quickRate);
        dlg.OnBtnListener(Play.Btn("YellowBtn"));
        Play.Seconds(1);
        // The yellow button adds about another 150 s through a video and uses one video count,
        // leaving 9.
        Assert.InRange(data.curQuickTime, 280, 320);
        Assert.Equal(9, data.videoCount);

        LocalizationManager.Instance.isEnglish = true;
        data.videoCount = 0;
        float left = data.curQuickTime;
        dlg.OnBtnListener(Play.Btn("YellowBtn"));
        // With no videos left, notice 11 shows and the quick time keeps running down.
        Assert.Equal("NoticeDlg11", Play.Notice());
        Play.Seconds(1);
        Assert.True(data.curQuickTime < left);

        data.curQuickTime = 0.5f;
        Play.Seconds(1);
        // When the last 0.5 s of quick time runs out, the rate returns to 1.
        Assert.Equal(1, data.quickRate);
    }

    [Fact]
    public void AirdropAppearsAndDropsFourPlanesOrFiveTimesProfitForAMinute()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        data.curMaxPlaneLevel = 5;
        var airdrop = Host.Field<GameObject>(main, "airdrop");
        Assert.False(airdrop.activeSelf);
        // The airdrop appears after about a minute. Tapping it hides it and opens the airdrop
        // dialog.
        Play.Seconds(61);
        Assert.True(airdrop.activeSelf);
        data.diamonds = 3;
        main.OnBtnListener(airdrop);
        Assert.False(airdrop.activeSelf);
        var dlg = Play.Dlg<AirdropDlg>(DlgId.DlgAirdrop);
        // With 3 diamonds the paid receive is refused with notice 4 and costs nothing.
        dlg.OnBtnListener(Play.Btn("ReceiveBtn"));
        Assert.Equal("NoticeDlg4", Play.Notice());
        Assert.Equal(3, data.diamonds);

        data.diamonds = 100;
        bool planes = false, profit = false;
        for (int i = 0; i < 30 && !(planes && profit); i++)
        {
            // Each round reopens the dialog through a button named Airdrop and alternates the paid
            // and video receives. Each outcome either lengthens the profit-rate time at a rate of
            // 5 or raises airdropCount by at least 3. The loop stops once both outcomes have been
            // seen, or after 30 rounds.
            main.OnBtnListener(Play.Btn("Airdrop"));
            int count = data.airdropCount;
            float time = data.ProfitRateTime;
            dlg.OnBtnListener(Play.Btn(i % 2 == 0 ? "ReceiveBtn" : "AdReceiveBtn"));
            Play.Frames(3); // the video answers on the next frame; drops are placed one per 0.25 s
            Assert.False(dlg.gameObject.activeSelf);
            if (data.ProfitRateTime > time) { profit = true; Assert.Equal(5, data.planeProfitRate); }
            else { planes = true; Assert.True(data.airdropCount >= count + 3); }
        }
        Assert.True(planes && profit);
        // Once the profit-rate time runs out, the rate falls back to 1.
        data.ProfitRateTime = 0.5f;
        Play.Seconds(1);
        Assert.Equal(1, data.planeProfitRate);
    }

    [Fact]
    public void DailyCoinPaysTheAccruedIncomeAndTripleByVideoAfterAnHour()
    {
        var main = Play.ToMain();
        var data = AppData.Instance;
        double silver = data.sliderCoin;
        data.everyDayCoin = 1000;
        main.OnBtnListener(Play.Btn("BgDaily"));
        // With little accrued time, the daily button pays the 1000 at once and resets the stored
        // amount to 0.
        Assert.Equal(silver + 1000, data.sliderCoin);
        Assert.Equal(0, data.everyDayCoin);

        data.everyDayCoin = 1000;
        // 4000 s is more than an hour, so this tap opens the dialog instead, showing 1K.
        data.curEveryDayCoinTime = 4000;
        main.OnBtnListener(Play.Btn("BgDaily"));
        var dlg = Play.Dlg<EveryDayCoinDlg>(DlgId.DlgEveryDayCoin);
        Assert.True(dlg.gameObject.activeSelf);
        Assert.Equal("1K", Host.Field<Text>(dlg, "coin").text);
        dlg.OnBtnListener("AdReceiveBtn");
        Play.Seconds(1);
        // The video triples the 1000: the earlier 1000 plus 3000 now gives silver + 4000, with
        // room for 10 more earned during the wait.
        Assert.InRange(data.sliderCoin, silver + 4000, silver + 4010);
        Assert.False(dlg.gameObject.activeSelf);

        LocalizationManager.Instance.isEnglish = true;
        data.videoCount = 0;
        data.everyDayCoin = 1000;
        data.curEveryDayCoinTime = 4000;
        main.OnBtnListener(Play.Btn("BgDaily"));
        dlg.OnBtnListener("AdReceiveBtn");
        Play.Seconds(1);
        Assert.Equal("NoticeDlg11", Play.Notice());
        // With no video count left, notice 11 shows and the dialog stays open.
        Assert.True(dlg.gameObject.activeSelf);
    }

    [Fact]
    public void OfflineEarningsArePaidOnReturnAndGetCoinSellsIncomeForDiamondsOrAVideo()
    {
        // The save folder is made here so that the second ToMain boots from the same save.
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Play.ToMain(dir);
        var data = AppData.Instance;
        data.SaveData();
        // The leaving time moves back 1000 s, and the changed data is written to PlayerPrefs as
        // JSON.
        data.outTime -= 1000;
        PlayerPrefs.SetString("AppData", JsonUtility.ToJson(data));
        PlayerPrefs.Save();

        Play.ToMain(dir);
        data = AppData.Instance;
        var offline = Play.Dlg<OfflineDlg>(DlgId.DlgOffline);
        Assert.True(offline.gameObject.activeSelf);
        Assert.Equal(5, data.averageProfit);
        long earned = Host.Field<long>(offline, "tempCoin");
        // An average profit of 5 over 1000 s away gives 5000, shown as 5K. The range up to 5100
        // covers the seconds the reboot takes.
        Assert.InRange(earned, 5000, 5100);
        Assert.Equal("5K", Host.Field<Text>(offline, "offlineCoin").text);
        double coins = data.coinCount;
        offline.OnBtnListener(Play.Btn("OfflineBtn"));
        Play.Seconds(3);
        Assert.Equal(coins + earned, data.coinCount, 3);

        data.diamonds = 19;
        long hour = data.averageProfit * 3600;
        var btn = Play.Btn("OfflineBtn");
        // The button handed to GetCoinDlg carries an Image component.
        btn.AddComponent<Image>();
        UIMgr.Instance.ShowDlg(DlgId.DlgGetCoin);
        var dlg = Play.Dlg<GetCoinDlg>(DlgId.DlgGetCoin);
        // 19 diamonds are refused with notice 4. With 20, the diamonds are spent and the dialog
        // closes.
        dlg.OnBtnListener(btn);
        Assert.Equal("NoticeDlg4", Play.Notice());
        Assert.Equal(19, data.diamonds);
        data.diamonds = 20;
        dlg.OnBtnListener(btn);
        Assert.False(dlg.gameObject.activeSelf);
        UIMgr.Instance.ShowDlg(DlgId.DlgGetCoin);
        dlg.OnBtnListener(Play.Btn("AdOfflineBtn"));
        Play.Seconds(3);
        Assert.Equal(0, data.diamonds);
        // The diamond purchase and the video purchase together add three hours of average profit,
        // 5 × 3600 × 3 = 54000, on top of the offline coins.
        Assert.Equal(coins + earned + hour * 3, data.coinCount, 3);
    }
}
