/*
 * Passes game requests to a Java controller class on Android: ads, payments, redeem codes, login,
 * sharing, analytics, store links, vibration and status queries. Init must run first, because it
 * creates the AndroidJavaClass handle jc. Until then every method only logs and returns; Privacy
 * returns "-1" and the status queries return values cached on SDKTool. Callbacks passed in are
 * kept in shared SDKTool fields and are not handed to Java. Each status query copies Java's answer
 * into the matching SDKTool field before returning it.
 */
using System;
using UnityEngine;
namespace SDK
{
    class AndroidSDKControll
    {

        private static AndroidSDKControll ins = null;
        /// <summary>
        /// Handle to the Java class; null until Init, and checked at the start of every method that
        /// calls Java.
        /// </summary>
        private AndroidJavaClass jc;

        /// <summary>
        /// Created on first access and the same instance is returned afterwards; the constructor
        /// does nothing, so Init still has to be called.
        /// </summary>
        public static AndroidSDKControll Ins
        {
            get {
                if (ins == null) {
                    ins = new AndroidSDKControll();
                }

                return ins;
            }
        }

        public void Init()
        {
            Debug.Log("初始化安卓sdk....");
            // Only the class handle is created here; each later call is a static call made by
            // method name, so the Java class must expose static methods with matching names and
            // argument types.
            jc = new AndroidJavaClass("com.cloud.sdk.controls.SDKController");
        }

        public void ShowAd(string type, string adid, string sceneType, Action ac = null)
        {
            Debug.Log("ShowAd----> type :" + type + "  adid :" + adid + "  sceneType :"+ sceneType);

            // This guard opens every method that reaches Java, so a call made before Init is
            // dropped after a log line instead of throwing.
            if (jc == null) {
                Debug.Log("控制器为空....");
                return;
            }

            // A callback is stored only when one is given; passing null keeps whatever adCallback
            // an earlier call left on SDKTool, and a new one replaces it.
            if (ac != null)
            {
                Debug.Log("添加回调....");
                SDKTool.Instance.adCallback = ac;
            }

            // Three strings are sent, so the Java showAd taking (String, String, String) is the
            // one invoked.
            jc.CallStatic("showAd", type, adid, sceneType);
        }

        /// <summary>
        /// Same as the overload above but without sceneType, so the two-String Java showAd is
        /// invoked instead.
        /// </summary>
        public void ShowAd(string type, string adid, Action ac = null)
        {
            Debug.Log("ShowAd----> type :" + type + "  adid :" + adid);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            if (ac != null)
            {
                Debug.Log("添加回调....");
                SDKTool.Instance.adCallback = ac;
            }

            jc.CallStatic("showAd", type, adid);
        }

        public void HideAd(string type, string sceneType)
        {
            Debug.Log("HideAd----> type :" + type + "  sceneType" + sceneType);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }
           
            // hideAd takes the type and sceneType but no ad id.
            jc.CallStatic("hideAd", type, sceneType);
        }

        public void Pay(string type, int id, Action ac = null)
        {
            Debug.Log("Pay----> type :" + type + "  id :"+ id);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            if (ac != null)
            {
                Debug.Log("添加回调....");
                // SDKTool holds a single payCallback, so each Pay that passes a callback
                // overwrites the one stored by the previous call.
                SDKTool.Instance.payCallback = ac;
                jc.CallStatic("pay", type,id);
            }
        }

        public void RedeemCode(string redeemCode, Action ac = null)
        {
            Debug.Log("RedeemCode---->:" + redeemCode);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            if (ac != null)
            {
                Debug.Log("添加回调....");
                // Redeem codes use the same single-slot scheme through redeemCodeCallback.
                SDKTool.Instance.redeemCodeCallback = ac;
                jc.CallStatic("redeemCode", redeemCode);
            }
        }

        public void Login(string type)
        {
            Debug.Log("Login----> type :" + type);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            jc.CallStatic("login",type);
        }

        public void LoginOut(string type)
        {
            Debug.Log("LoginOut----> type :" + type);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            jc.CallStatic("loginOut", type);
        }

        public void Share(string type, Action ac = null)
        {
            Debug.Log("Share----> type :" + type);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            if (ac != null)
            {
                Debug.Log("添加回调....");
                // shareCallback is replaced only when ac is non-null, and Java's share is called
                // either way.
                SDKTool.Instance.shareCallback = ac;
            }

            jc.CallStatic("share", type);
        }

        /// <summary>
        /// Unlike Share, ac has no default here, but null is still accepted and only skips storing
        /// invitationFriendCallback.
        /// </summary>
        public void InvitationFriend(string type, System.Action ac)
        {
            Debug.Log("InvitationFriend----> type :" + type);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            if (ac != null)
            {
                Debug.Log("添加回调....");
                SDKTool.Instance.invitationFriendCallback = ac;
            }

            jc.CallStatic("invitationFriend", type);
        }

        public void UMStatistics(int id, string scene)
        {
            Debug.Log("UMStatistics----> id :"+id + "  scene :"+ scene);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // id goes to Java as an int and scene as a string, so the Java method must take (int,
            // String) for the call to be found.
            jc.CallStatic("uMStatistics", id, scene);
        }

        public void UMStartLevel(string level)
        {
            Debug.Log("uMStartLevel----> level :" + level);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            jc.CallStatic("uMStartLevel", level);
        }

        /// <summary>
        /// UMStartLevel sends its level as a string, while this method sends an int, so the two
        /// reach Java methods with different signatures.
        /// </summary>
        public void UMPlayerLevel(int level)
        {
            Debug.Log("UMPlayerLevel----> level :" + level);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            jc.CallStatic("uMPlayerLevel", level);
        }

        public string Privacy()
        {
            Debug.Log("Privacy---->");

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return "-1";
            }

            // Returns the string from Java's privacy method; before Init the result is the literal
            // "-1", which a caller cannot tell apart from a Java answer of "-1".
            return jc.CallStatic<string>("privacy");
        }

        public void FirebaseStatistics(int id, string selectLevel, string fireLevel, string speedLevel, string coinNumber)
        {
            Debug.Log("FirebaseStatistics----> id :" + id);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // The three level values and the coin count are sent as strings after the int id;
            // FBStatistics below sends the same argument list to a different Java method.
            jc.CallStatic("firebaseStatistics", id, selectLevel, fireLevel, speedLevel, coinNumber);
        }

        public void FBStatistics(int id, string selectLevel, string fireLevel, string speedLevel, string coinNumber)
        {
            Debug.Log("fBStatistics----> id :" + id);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            jc.CallStatic("fBStatistics", id, selectLevel, fireLevel, speedLevel, coinNumber);
        }

        public void TrackStatistics(string str)
        {
            Debug.Log("TrackStatistics----> str :" + str);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // The whole string goes to Java unchanged; no parsing happens on this side.
            jc.CallStatic("trackStatistics",str);
        }

        public void AdjustStatistics(string id)
        {
            Debug.Log("AdjustStatistics----> id :" + id);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // The id is passed as a string, not an int like the UM statistics id.
            jc.CallStatic("adjustStatistics", id);
        }

        public void Exit()
        {
            Debug.Log("Exit---->");

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // The Java method called is doExit; no state changes on this side.
            jc.CallStatic("doExit");
        }

        public bool IsExit()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isExit ;
            }

            // Java is asked on every call and the answer is cached in SDKTool.isExit; before Init
            // the last cached value is returned without asking.
            SDKTool.Instance.isExit = jc.CallStatic<bool>("isExit");
            Debug.Log("IsExit---->"+ SDKTool.Instance.isExit);
            return SDKTool.Instance.isExit;
        }

        public bool IsBanner()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isBanner ;
            }

            // Same ask-and-cache pattern as IsExit, applied to isBanner; the three queries after
            // this one follow it too.
            SDKTool.Instance.isBanner = jc.CallStatic<bool>("isBanner");
            Debug.Log("IsBanner---->" + SDKTool.Instance.isBanner);
            return SDKTool.Instance.isBanner;
        }

        public bool IsInterstitial()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isInterstitial;
            }

            SDKTool.Instance.isInterstitial = jc.CallStatic<bool>("isInterstitial");
            Debug.Log("IsInterstitial---->" + SDKTool.Instance.isInterstitial);
            return SDKTool.Instance.isInterstitial;
        }

        public bool IsVideo()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isVideo;
            }

            SDKTool.Instance.isVideo = jc.CallStatic<bool>("isVideo");
            Debug.Log("IsVideo---->" + SDKTool.Instance.isVideo);
            return SDKTool.Instance.isVideo;
        }

        public bool IsScreenVide()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isScreenVide;
            }

            // The Java method queried is isScreenVideo, while the cached SDKTool field is
            // isScreenVide.
            SDKTool.Instance.isScreenVide = jc.CallStatic<bool>("isScreenVideo");
            Debug.Log("IsScreenVide---->" + SDKTool.Instance.isScreenVide);
            return SDKTool.Instance.isScreenVide;
        }

        public bool IsFPS()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isFPS;
            }

            SDKTool.Instance.isFPS = jc.CallStatic<bool>("isFPS");
            Debug.Log("IsFPS---->" + SDKTool.Instance.isFPS);
            return SDKTool.Instance.isFPS;
        }

        public bool IsNetwork()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return SDKTool.Instance.isNetwork;
            }

            // The Java method queried is getIsNetwork, not isNetwork.
            SDKTool.Instance.isNetwork = jc.CallStatic<bool>("getIsNetwork");
            Debug.Log("IsNetwork---->" + SDKTool.Instance.isNetwork);
            return SDKTool.Instance.isNetwork;
        }

        public void JumpShop(string type)
        {
            Debug.Log("JumpShop----> type:"+ type);

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // The type string is passed on unchanged; JumpApk below sends no arguments.
            jc.CallStatic("jumpShop", type);
        }

        public void JumpApk()
        {
            Debug.Log("JumpApk---->");

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            jc.CallStatic("jumpApk");
        }

        public void Vibrations(int time, bool isVibrations)
        {
            Debug.Log("Vibrations---->");

            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // time is sent as an int and the flag as a boolean to the Java method getVibrations;
            // nothing comes back.
            jc.CallStatic("getVibrations", time, isVibrations);
        }

        public void GetAppVersion()
        {
            if (jc == null)
            {
                Debug.Log("控制器为空....");
                return;
            }

            // The version is written straight into SDKTool.version's text rather than returned, so
            // SDKTool.Instance.version must be set or this line throws.
            SDKTool.Instance.version.text = jc.CallStatic<string>("getAppVersion");
            Debug.Log("GetAppVersion---->"+ SDKTool.Instance.version.text);
        }

    }
}
