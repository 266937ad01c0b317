/*
 * Records each message Unity logs into the shared static logs list as a LogInfo with a LogLevel
 * and the message text, dropping the stack trace; the handler is attached once at startup by the
 * RuntimeInitializeOnLoadMethod hook.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 收集引擎日志,供 FPS 面板显示
/// </summary>
public static class GameDebugLog
{
    public enum LogLevel
    {
        Normal,
        Warning,
        Error,
        Exception,
    }

    public class LevelSetting
    {
        public string Title;
        public Color TitleColor;
    }

    public class LogInfo
    {
        public LogLevel Level;
        public string Msg;
    }

    public static Vector2 logPos;
    public static Rect logRect;
    public static List<LogInfo> logs = new List<LogInfo>();

    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        Application.logMessageReceived += (msg, stackTrace, type) =>
        {
            // LogType.Assert has no branch of its own and falls through to Error along with Error
            // itself; only Log, Warning and Exception map to their own levels.
            LogLevel level = type == LogType.Log ? LogLevel.Normal : type == LogType.Warning ? LogLevel.Warning : type == LogType.Exception ? LogLevel.Exception : LogLevel.Error;
            logs.Add(new LogInfo { Level = level, Msg = msg });
        };
    }
}
