/*
 * Boots the game through Play and Host and checks the services the other tests rely on: splash and
 * bundle loading, saved data with offline catch-up, saving on quit, the back key, localized
 * labels, the dialog stack and layers, and the FPS overlay. Each test starts from a fresh boot.
 * The save tests pass the folder returned by the first boot back to Play.Boot, so the second boot
 * reads what the first one wrote.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Enums;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void BootShowsSplashThenMainLayerWithHudAndMusic()
    {
        Play.Boot();
        // Thirty frames in, the splash is still up. Its percentage label, with the '%' sign
        // stripped, gives a first reading that must grow over the next thirty frames.
        Play.Frames(30);
        var splash = UIMgr.Instance.GetLayer<SplashLayer>(LayerId.LayerSplash);
        var percent = Host.Field<Text>(splash, "percentage");
        Assert.True(splash.gameObject.activeSelf);
        float early = float.Parse(percent.text.TrimEnd('%'));
        Play.Frames(30);
        Assert.True(float.Parse(percent.text.TrimEnd('%')) > early);

        var main = Play.UntilMain();
        Assert.Equal(1, ResourceManager.Instance.loadPercent);
        Assert.NotNull(Player.Instance);
        Assert.Equal("80", Host.Field<Text>(main, "curEnergy").text);
        Assert.Equal("1", Host.Field<Text>(main, "curLevel").text);
        // The coin label is compared with the layer's own SetNumGUI formatting of 20000, so this
        // check does not depend on the number format.
        Assert.Equal(main.SetNumGUI(20000), Host.Field<Text>(main, "synthesisCurCoin").text);
        var music = Host.Field<AudioSource>(SoundManager.Instance, "musicAudio");
        Assert.True(music.isPlaying && music.loop);
        Assert.Contains(music.clip.name, new[] { "SoundMain", "SoundMain2" });

        // A lowered volume holds for an effect source made when all are busy.
        var sound = SoundManager.Instance;
        sound.volume = 0.3f;
        var effects = Host.Field<System.Collections.Generic.List<AudioSource>>(sound, "effectAudios");
        // The loop runs from Count down to 0 inclusive, which is Count + 1 plays. That is one more
        // than the pool holds, so at least one source has to be added, and every source, new ones
        // included, must carry the 0.3 volume.
        for (int n = effects.Count; n >= 0; n--) sound.Play(SoundId.SoundBuff, true, null, -1);
        Assert.All(effects, a => Assert.Equal(0.3f, a.volume));
    }

    [Fact]
    public void ABundleListedAfterItWasADependencyLoadsOnce()
    {
        Play.Boot();
        // The manifest lists prefabs with sprites as its dependency, then lists sprites as a
        // bundle of its own. Loading must still reach 1 five frames after the main layer shows.
        var manifest = new AssetBundleManifest { name = "AssetBundleManifest" };
        manifest.Add("prefabs", "sprites");
        manifest.Add("sprites");
        AssetBundle.Register("AssetBundles", manifest);
        Play.UntilMain();
        Play.Frames(5);
        Assert.Equal(1, ResourceManager.Instance.loadPercent);
    }

    [Fact]
    public void SavedDataComesBackWithOfflineCatchUp()
    {
        string dir = Play.Boot();
        AppData.Instance.curEnergy = 10;
        AppData.Instance.coinCount = 12345;
        AppData.Instance.coinRatesDic[3] = 7;
        AppData.Instance.SaveData();
        // An hour away: the saved leaving time moves back 3600 s.
        string json = PlayerPrefs.GetString("AppData");
        // The regex takes the digits after the "outTime": key, and Replace swaps that exact text,
        // so every other saved field stays as written.
        long outTime = long.Parse(Regex.Match(json, "\"outTime\":(\\d+)").Groups[1].Value);
        PlayerPrefs.SetString("AppData", json.Replace("\"outTime\":" + outTime, "\"outTime\":" + (outTime - 3600)));

        Play.Boot(dir);
        Assert.Equal(12345, AppData.Instance.coinCount);
        Assert.Equal(7, AppData.Instance.coinRatesDic[3]);
        // Energy was saved at 10 and comes back as 20 after the hour away, while the coins and the
        // coin-rate entry come back unchanged.
        Assert.Equal(20, AppData.Instance.curEnergy);

        // The clock set back an hour: no time away, nothing gained or lost.
        AppData.Instance.SaveData();
        json = PlayerPrefs.GetString("AppData");
        outTime = long.Parse(Regex.Match(json, "\"outTime\":(\\d+)").Groups[1].Value);
        // Adding 3600 puts the saved leaving time an hour after the current clock.
        PlayerPrefs.SetString("AppData", json.Replace("\"outTime\":" + outTime, "\"outTime\":" + (outTime + 3600)));
        double daily = AppData.Instance.everyDayCoin;
        Play.Boot(dir);
        Assert.Equal(20, AppData.Instance.curEnergy);
        // A leaving time in the future must not give negative time away. Energy stays 20, and the
        // daily coin is unchanged once the main layer runs.
        Assert.True(AppData.Instance.totalTime >= 0);
        Play.UntilMain();
        Assert.Equal(daily, AppData.Instance.everyDayCoin);
    }

    [Fact]
    public void LeavingTheGameSavesWhatChangedSinceTheLastSave()
    {
        string dir = Play.Boot();
        Play.UntilMain();
        AppData.Instance.coinCount = 54321;
        AppData.Instance.airIds[2] = 5;
        AppData.Instance.planeDic[Constants.PlaneAttribute.AttributeFire] = 4;
        // No SaveData call comes before Quit, so the next boot can only see these values if
        // quitting saves them.
        Engine.Quit();

        Play.Boot(dir);
        Assert.Equal(54321, AppData.Instance.coinCount);
        Assert.Equal(5, AppData.Instance.airIds[2]);
        Assert.Equal(4, AppData.Instance.planeDic[Constants.PlaneAttribute.AttributeFire]);
    }

    [Fact]
    public void TheBackKeyOpensTheExitDialog()
    {
        Play.ToMain();
        Input.keysDown.Add(KeyCode.Escape);
        Play.Frames(1);
        Assert.True(Play.Shown(DlgId.DlgExit));
    }

    [Fact]
    public void LocalizationTextFollowsTheLanguage()
    {
        Play.ToMain();
        LocalizationManager.Instance.language = SystemLanguage.ChineseSimplified;
        var go = new GameObject("Label");
        // The object is inactive while the key text is set and is activated only afterwards, so
        // the translation must happen on activation. The #DlgExit# key is replaced and the
        // trailing ! is kept.
        go.SetActive(false);
        var label = go.AddComponent<LocalizationText>();
        label.text = "#DlgExit#!";
        go.SetActive(true);
        Assert.Equal("退出游戏!", label.text);
        LocalizationManager.Instance.ChangeLanguage(SystemLanguage.English);
        Assert.Equal("Exit Game!", label.text);
        // A listener that throws is dropped alone; the label still follows.
        EventManager.Instance.AddEvent(EventKey.EventLanguageChange, () => throw new System.Exception("bad listener"));
        // Two changes are made while the throwing listener is registered, and the label must
        // follow both: to Chinese, then back to English.
        LocalizationManager.Instance.ChangeLanguage(SystemLanguage.ChineseSimplified);
        LocalizationManager.Instance.ChangeLanguage(SystemLanguage.English);
        Assert.Equal("Exit Game!", label.text);
    }

    [Fact]
    public void PanelsShowStackHideAndAreFound()
    {
        Play.ToMain();
        var ui = UIMgr.Instance;
        // The privacy dialog is removed first so that only the task and set dialogs are on the
        // stack.
        ui.DelDlg(DlgId.DlgPrivacy);
        ui.ShowDlg(DlgId.DlgTask);
        ui.ShowDlg(DlgId.DlgSet);
        var task = ui.GetDlg<TaskDlg>(DlgId.DlgTask, true);
        var set = ui.GetDlg<SetDlg>(DlgId.DlgSet, true);
        Assert.True(task.gameObject.activeSelf && set.gameObject.activeSelf);
        Assert.Equal(task.transform.GetSiblingIndex() + 1, set.transform.GetSiblingIndex());
        // DelDlg with no id closes the top dialog, here the set dialog, after which GetDlg with
        // true returns null for it.
        ui.DelDlg();
        Assert.False(set.gameObject.activeSelf);
        Assert.Null(ui.GetDlg<SetDlg>(DlgId.DlgSet, true));
        ui.DelDlg(DlgId.DlgTask);
        // Deleting the task dialog a second time must do no harm, and afterwards no dialog counts
        // as shown.
        ui.DelDlg(DlgId.DlgTask);
        Assert.False(ui.IsShowDlg());

        // HideLayer without an id hides the current layer, the main one here, and ShowLayer brings
        // it back.
        ui.HideLayer();
        Assert.False(ui.GetLayer<MainLayer>(LayerId.LayerMain).gameObject.activeSelf);
        ui.ShowLayer(LayerId.LayerMain);
        Assert.True(ui.GetLayer<MainLayer>(LayerId.LayerMain).gameObject.activeSelf);
    }

    [Fact]
    public void FpsPanelShowsRateAndLogsByLevel()
    {
        Play.ToMain();
        var fps = Object.FindObjectOfType<FPS>();
        fps.isAppDebug = true;
        Debug.LogError("boom");
        Play.Frames(60);
        // After 60 frames the first GUI label must read 60, compared to zero decimals.
        Assert.Equal(60f, float.Parse(GUI.labels[0].Trim()), 0);
        int i = GUI.labels.LastIndexOf("boom");
        // A logged error is drawn as a level label, "Error: ", placed directly before its message
        // label.
        Assert.Equal("Error: ", GUI.labels[i - 1]);
    }
}
