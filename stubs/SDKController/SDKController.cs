// Stands in for the Android SDK class com.cloud.sdk.controls.SDKController that SDK/AndroidSDKControll.cs calls through AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.cloud.sdk.controls
{
    public static class SDKController
    {
        /// <summary>Every call that reached the SDK, as "name arg1 arg2 ...".</summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>One redeem code a line; a used code is struck from the file.</summary>
        public static string CodesFile = Environment.GetEnvironmentVariable("SDK_REDEEM_CODES") ?? Path.Combine(AppContext.BaseDirectory, "redeem-codes.txt");

        static void Log(string name, params object[] args)
        {
            string call = string.Join(" ", new object[] { name }.Concat(args));
            Calls.Add(call);
            Debug.Log("SDK: " + call);
        }

        // Answers come back the way UnitySendMessage delivers them: to the SDKTool object, on a later frame.
        static void Answer(string method, string value) => Engine.NextFrame(() => GameObject.Find("SDKTool")?.SendMessage(method, value));

        public static void showAd(string type, string adid, string sceneType)
        {
            Log("showAd", type, adid, sceneType);
            if (type == "Video") Answer("CallbackAd", "true");
        }

        public static void showAd(string type, string adid)
        {
            Log("showAd", type, adid);
            if (type == "Video") Answer("CallbackAd", "true");
        }

        public static void hideAd(string type, string sceneType) => Log("hideAd", type, sceneType);

        public static void pay(string type, int id)
        {
            Log("pay", type, id);
            Answer("CallbackPay", "false");
        }

        public static void redeemCode(string code)
        {
            Log("redeemCode", code);
            code = code?.Trim();
            var codes = File.Exists(CodesFile) ? File.ReadAllLines(CodesFile).Select(c => c.Trim()).ToList() : new List<string>();
            bool good = !string.IsNullOrEmpty(code) && codes.Remove(code);
            if (good) File.WriteAllLines(CodesFile, codes);
            Answer("CallbackRedeemCode", good ? "true" : "false");
        }

        public static void login(string type) => Log("login", type);
        public static void loginOut(string type) => Log("loginOut", type);
        public static void share(string type) => Log("share", type);
        public static void invitationFriend(string type) => Log("invitationFriend", type);
        public static void uMStatistics(int id, string scene) => Log("uMStatistics", id, scene);
        public static void uMStartLevel(string level) => Log("uMStartLevel", level);
        public static void uMPlayerLevel(int level) => Log("uMPlayerLevel", level);
        public static void firebaseStatistics(int id, string selectLevel, string fireLevel, string speedLevel, string coinNumber) => Log("firebaseStatistics", id, selectLevel, fireLevel, speedLevel, coinNumber);
        public static void fBStatistics(int id, string selectLevel, string fireLevel, string speedLevel, string coinNumber) => Log("fBStatistics", id, selectLevel, fireLevel, speedLevel, coinNumber);
        public static void trackStatistics(string str) => Log("trackStatistics", str);
        public static void adjustStatistics(string id) => Log("adjustStatistics", id);
        public static void getVibrations(int time, bool isVibrations) => Log("getVibrations", time, isVibrations);
        public static void doExit() => Log("doExit");
        public static void jumpApk() => Log("jumpApk");
        public static void jumpShop(string type) => Log("jumpShop", type);

        public static string privacy() => "HX";
        public static string getAppVersion() => "1.0.0";
        // No channel exit dialog: the game's own quit applies.
        public static bool isExit() => false;
        public static bool isBanner() => true;
        public static bool isInterstitial() => true;
        public static bool isVideo() => true;
        public static bool isScreenVideo() => true;
        public static bool isFPS() => true;
        public static bool getIsNetwork() => true;
    }
}
