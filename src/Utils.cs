/*
 * Static helpers: a coroutine that sets today from a web time service, DateTime to seconds
 * conversions from a fixed base, MD5 hex digests, Android vibration and world-to-UI mapping. today
 * holds the local clock from class load until Init runs as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.U2D;

public static class Utils
{
    static string timeUrl = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    public static DateTime today = DateTime.Now;
    public static IEnumerator Init()
    {
        WWW www = new WWW(timeUrl);
        yield return www;
        // On a request error today falls back to the local clock.
        if (www.error == null)
            today = Convert.ToDateTime(www.text);          
        else
            today = DateTime.Now;
        Debug.Log("Utiles Init");
        yield break;
    }

    /// <summary>
    /// 获取当前时间-秒
    /// </summary>
    /// <returns>The date time.</returns>
    /// <param name="time">Time.</param>
    public static ulong GetDateTime(DateTime time)
    {
        ulong timeStamp = 0;
        try
        {
            // Seconds are counted from 1970-01-01 08:00 on the same clock as time; e.g. 1970-01-01
            // 09:00 gives 3600. Exceptions are logged and 0 is returned.
            DateTime unixTime = new DateTime(1970, 1, 1, 8, 0, 0);
            TimeSpan toNow = new TimeSpan(time.Ticks - unixTime.Ticks);
            timeStamp = (ulong)toNow.TotalSeconds;
        }
        catch (Exception e) { Debug.Log("时间转换成秒数-Exception:" + e); }
        return timeStamp;
    }

    /// <summary>
    /// 秒数转换为时间,GetDateTime的反向
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    public static DateTime SecondsToDateTime(ulong seconds)
    {
        DateTime newTime = new DateTime(1970, 1, 1, 8, 0, 0);
        newTime = newTime.AddSeconds(seconds);
        return newTime;
    }

    /// <summary>
    /// 跨天（false），或者同天（true）
    /// </summary>
    /// <returns><c>true</c>, if equal was dated, <c>false</c> otherwise.</returns>
    /// <param name="t1">T1.</param>
    /// <param name="t2">T2.</param>
    public static bool DateEqual(DateTime t1, DateTime t2)
    {
        return t1.Year == t2.Year && t1.Month == t2.Month && t1.Day == t2.Day;
    }

    public static string GetMD5(string str)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] data = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
        // Each byte becomes two hex digits and the result is upper-cased, so the digest is 32
        // characters, with byte 10 written as 0A.
        return GetbyteToString(data).ToUpper();
    }
    private static string GetbyteToString(byte[] data)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            sb.Append(data[i].ToString("x2"));
        }
        return sb.ToString();
    }

    public static void SetVibrator(long timer)
    {
        // Uses JNI to get the vibrator service from the current activity and calls vibrate with
        // timer.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject vibrator = jo.Call<AndroidJavaObject>("getSystemService", "vibrator");
        //震动多长时间
        vibrator.Call("vibrate", timer);
    }

    /// <summary>
    /// 世界坐标转UGUI坐标
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Vector3 WorldToUGUIPosition(Vector3 pos)
    {
        Vector3 screenpos = Camera.main.WorldToViewportPoint(pos);
        // Subtracting 0.5 centers viewport coordinates (0 to 1) and scaling by the UI size gives
        // offsets from the center; e.g. viewport x 0.75 with width 1080 gives 270.
        return new Vector3((screenpos.x - 0.5f) * UIMgr.Instance.width, (screenpos.y - 0.5f) * UIMgr.Instance.height, 0);
    }
}
