using System;
using System.IO;
using UnityEngine;

/// <summary>Boots the game through the host on a fresh save folder and drives frames, as a player's device would.</summary>
public static class Play
{
    public static string Boot(string saveDir = null)
    {
        saveDir ??= Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        // One seed for every boot: the battles, drops and draws of a test are the same on each run.
        UnityEngine.Random.InitState(1);
        Host.Boot(saveDir);
        return saveDir;
    }

    /// <summary>Boots and runs until the main layer is shown (splash, bundles and GameScene done).</summary>
    public static MainLayer ToMain(string saveDir = null)
    {
        Boot(saveDir);
        return UntilMain();
    }

    public static MainLayer UntilMain()
    {
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            var main = UIMgr.Instance?.GetLayer<MainLayer>(Enums.LayerId.LayerMain);
            if (main != null && main.gameObject.activeSelf) { Frames(2); return main; }
        }
        throw new Exception("the main layer was not shown");
    }

    public static void Frames(int n) => Engine.Frames(n);
    public static void Seconds(float s) => Engine.Frames((int)(s / Engine.FrameTime) + 1);

    public static T Dlg<T>(Enums.DlgId id) where T : BaseDlg => UIMgr.Instance.GetDlg<T>(id);

    public static bool Shown(Enums.DlgId id) => UIMgr.Instance.GetDlg<BaseDlg>(id)?.gameObject.activeSelf == true;

    /// <summary>The message NoticeDlg shows: the name of its sprite.</summary>
    public static string Notice() => Host.Field<UnityEngine.UI.Image>(Dlg<NoticeDlg>(Enums.DlgId.DlgNotice), "sp").sprite.name;

    /// <summary>A tap on a button: the handler gets a GameObject of the name it switches on.</summary>
    public static GameObject Btn(string name) => new GameObject(name);
}
