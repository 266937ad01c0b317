/*
 * Draws an FPS readout at the top left on every GUI pass. When isAppDebug is set during play, it
 * also draws a scrollable panel that lists GameDebugLog entries. Update counts frames and
 * recomputes fps once per updateInterval of real time, and OnGUI prints that value with two
 * decimals. The panel's level titles, colours and rectangle are built on the first debug draw and
 * reused after that.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 显示FPS
/// </summary>
public class FPS : MonoBehaviour
{
    public bool isAppDebug = false;

    /// <summary>
    /// Seconds of real time over which frames are averaged before fps is recomputed.
    /// </summary>
    public float updateInterval = 0.5f;

    private double lastInterval;
    private int frames = 0;

    private float fps;

    private Dictionary<GameDebugLog.LogLevel, GameDebugLog.LevelSetting> levelSettings = null;

    // Use this for initialization
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }


    private void OnGUI()
    {        
        GUIStyle style = new GUIStyle()
        {
            fontSize= 40
        };
        style.normal.textColor = new Color(1f, 0, 0, 1);
        GUILayout.Label(" " + fps.ToString("f2"), style);

        #region GameDebugLog
        // Everything after this needs both the isAppDebug flag and play mode; the FPS label above
        // is drawn in any case.
        if (!isAppDebug) { return; }
        if (!Application.isPlaying) { return; }
        if(levelSettings== null)
        {
            levelSettings = new Dictionary<GameDebugLog.LogLevel, GameDebugLog.LevelSetting>();
            levelSettings[GameDebugLog.LogLevel.Normal] = new GameDebugLog.LevelSetting();
            levelSettings[GameDebugLog.LogLevel.Normal].Title = "Normal: ";
            levelSettings[GameDebugLog.LogLevel.Normal].TitleColor = Color.blue;

            levelSettings[GameDebugLog.LogLevel.Warning] = new GameDebugLog.LevelSetting();
            levelSettings[GameDebugLog.LogLevel.Warning].Title = "Warning: ";
            levelSettings[GameDebugLog.LogLevel.Warning].TitleColor = new Color(1f, 0.5f, 0, 1f);

            levelSettings[GameDebugLog.LogLevel.Error] = new GameDebugLog.LevelSetting();
            levelSettings[GameDebugLog.LogLevel.Error].Title = "Error: ";
            levelSettings[GameDebugLog.LogLevel.Error].TitleColor = new Color(1f, 0, 0, 1f);

            levelSettings[GameDebugLog.LogLevel.Exception] = new GameDebugLog.LevelSetting();
            levelSettings[GameDebugLog.LogLevel.Exception].Title = "Exception: ";
            levelSettings[GameDebugLog.LogLevel.Exception].TitleColor = new Color(1f, 0, 0.5f, 1f);

            GameDebugLog.logPos = Vector2.zero;
            // The 400 by 266 panel sits at the bottom right with a 2 pixel margin. It is computed
            // from the screen size at the first debug draw only, so a later resize leaves it where
            // it was.
            GameDebugLog.logRect = new Rect(Screen.width - 402, Screen.height - 268, 400, 266);

        }
        // The GUI colours are saved here and restored at the end, so the panel's tint and text
        // colours do not carry over to other OnGUI code.
        Color backgroundColor = GUI.backgroundColor;
        Color contentColor = GUI.contentColor;

        GUI.backgroundColor = new Color(0.5f, 0.0f, 0.0f, 0.5f);
        GUI.Box(GameDebugLog.logRect, string.Empty);

        GUILayout.BeginArea(GameDebugLog.logRect);
        GameDebugLog.logPos = GUILayout.BeginScrollView(GameDebugLog.logPos, GUILayout.Width(400), GUILayout.Height(266));

        if (GameDebugLog.logs != null)
        {
            for (int i = 0, imax = GameDebugLog.logs.Count; i < imax; i++)
            {
                // Each entry's Level must be one of the four keys registered above, or the
                // dictionary lookup throws.
                GUI.contentColor = levelSettings[GameDebugLog.logs[i].Level].TitleColor;
                GUILayout.Label(levelSettings[GameDebugLog.logs[i].Level].Title, GUILayout.Width(80));
                GUI.contentColor = Color.green;
                GUILayout.Label(GameDebugLog.logs[i].Msg);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();

        GUI.contentColor = contentColor;
        GUI.backgroundColor = backgroundColor;
        #endregion
    }
    void Update()
    {
        ++frames;

        float newInterval = Time.realtimeSinceStartup;

        // Uses realtimeSinceStartup, so the reading keeps updating while timeScale is 0. For
        // example, 31 frames in 0.52 seconds gives about 59.6.
        if (newInterval > lastInterval + updateInterval)
        {
            fps = (float)(frames / (newInterval - lastInterval));
            frames = 0;
            lastInterval = newInterval;
        }
    }
}
