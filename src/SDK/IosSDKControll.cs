/*
 * Passes the same kinds of SDK requests on iOS to native functions linked into the app, and takes
 * ad and network state reports as strings. Outgoing calls go straight to the extern functions with
 * no handle check, so unlike the Android class they run even if Init was never called. Callbacks
 * are stored in the shared SDKTool fields. The Is* methods set SDKTool's state flags from "true"
 * or "false" strings instead of querying native code.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SDK
{
    public class IosSDKControll
    {
        /// <summary>
        /// Single instance created lazily by Ins and reused for every later call.
        /// </summary>
        private static IosSDKControll ins = null;

        #region DllImport
        /// <summary>
        /// "__Internal" binds each extern below to a symbol linked into the iOS app itself, so the
        /// native plugin must provide every one of these functions with a matching C signature.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void init();

        [DllImport("__Internal")]
        private static extern void showAd(string type, string adid);

        [DllImport("__Internal")]
        private static extern void pay(string type, int id);

        [DllImport("__Internal")]
        private static extern void hideAd(string type, string sceneType);

        [DllImport("__Internal")]
        private static extern void login(string type);

        [DllImport("__Internal")]
        private static extern void loginOut(string type);

        /// <summary>
        /// Unlike the Android call, vibration here takes no duration and no on/off flag.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void vibrations();

        [DllImport("__Internal")]
        private static extern void jumpShop(string type);

        [DllImport("__Internal")]
        private static extern void uMStatistics(int id, string scene);

        [DllImport("__Internal")]
        private static extern void adjustStatistics(string id);

        [DllImport("__Internal")]
        private static extern void share(string type);

        [DllImport("__Internal")]
        private static extern void invitationFriend(string type);

        [DllImport("__Internal")]
        private static extern void trackStatistics(string type);

        [DllImport("__Internal")]
        private static extern void uMStartLevel(string level);

        [DllImport("__Internal")]
        private static extern void uMPlayerLevel(int level);

        #endregion

        public static IosSDKControll Ins
        {
            get
            {
                // Construction does no native work; the native init runs only when Init is called.
                if (ins == null)
                {
                    ins = new IosSDKControll();
                }

                return ins;
            }
        }

        public void Init()
        {
            Debug.Log("Ios...SDK初始化...");
            // No guard exists here or elsewhere in this class, so native calls are made whether or
            // not init has already run.
            init();
        }

        //广告
        public void ShowAd(string type, string adid, System.Action ac = null)
        {
            Debug.Log("ShowAd----> type:" + type + "  adid:" + adid);

            // As on Android, a null callback leaves the adCallback stored by an earlier call on
            // SDKTool in place.
            if (ac != null)
            {
                Debug.Log("添加回调....");
                SDKTool.Instance.adCallback = ac;
            }

            showAd(type, adid);
        }

        public void HideAd(string type, string sceneType)
        {
            Debug.Log("HideAd----> type:" + type + "  sceneType:"+ sceneType);
            hideAd(type, sceneType);
        }

        public void Pay(string type,int id, System.Action ac = null)
        {
            Debug.Log("Pay----> type:" + type+ "  id:"+ id);

            if (ac != null)
            {
                Debug.Log("添加回调....");
                // SDKTool keeps a single payCallback, so a later Pay with a callback overwrites
                // this one.
                SDKTool.Instance.payCallback = ac;
                pay(type, id);
            }
        }

        //登录
        public void Login(string type)
        {
            Debug.Log("Login----> type:" + type);
            login(type);
        }

        public void LoginOut(string type)
        {
            Debug.Log("LoginOut----> type:" + type);
            loginOut(type);
        }

        /// <summary>
        /// ac has no default here, so callers must pass something, though null is accepted and only
        /// skips storing shareCallback.
        /// </summary>
        public void Share(string type, System.Action ac)
        {
            Debug.Log("Share----> type:" + type);
            if (ac != null)
            {
                Debug.Log("添加回调....");
                SDKTool.Instance.shareCallback = ac;
            }

            share(type);
        }

        public void InvitationFriend(string type, System.Action ac)
        {
            Debug.Log("InvitationFriend----> type:" + type);
            if (ac != null)
            {
                Debug.Log("添加回调....");
                // invitationFriendCallback is a single shared slot, replaced by each call that
                // passes a callback.
                SDKTool.Instance.invitationFriendCallback = ac;
            }

            invitationFriend(type);
        }

        //统计
        public void UMStatistics(int id,string scene)
        {
            Debug.Log("UMStatistics----> id:" + id);

            // The int id and the scene string are both passed to the native function; only the id
            // is logged.
            uMStatistics(id,scene);
        }

        public void UMStartLevel(string level)
        {
            Debug.Log("UMStatistics----> level" + level);

            uMStartLevel(level);
        }

        public void UMPlayerLevel(int level)
        {
            Debug.Log("UMPlayerLevel----> level:"+ level);

            // The level is sent as an int here, while UMStartLevel sends a string.
            uMPlayerLevel(level);
        }

        public void AdjustStatistics(string id)
        {
            Debug.Log("AdjustStatistics----> id:" + id);

            adjustStatistics(id);
        }

        public void TrackStatistics(string type)
        {
            Debug.Log("TrackStatistics----> id:" + type);

            // The type string goes to the native trackStatistics unchanged.
            trackStatistics(type);
        }

        //功能

        public void Vibrations()
        {
            Debug.Log("Vibrations---->");
            vibrations();
        }

        public void JumpShop(string type)
        {
            Debug.Log("JumpShop---->  type："+ type);
            // The type string is passed through unchanged to the native jumpShop.
            jumpShop(type);
        }


        //界面状态回调
        public void IsBanner(string str)
        {
            Debug.Log("IsBanner----> str :"+ str);
            // Only the exact lowercase strings "true" and "false" change the flag; anything else,
            // such as "True" or "1", is logged and leaves isBanner as it was.
            if (str == "true")
            {
                SDKTool.Instance.isBanner = true;
            }
            if (str=="false")
            {
                SDKTool.Instance.isBanner = false;
            }
        }

        public void IsInterstitial(string str)
        {
            Debug.Log("IsInterstitial----> str :" + str);
            // Same exact-string rule as IsBanner, applied to isInterstitial.
            if (str == "true")
            {
                SDKTool.Instance.isInterstitial = true;
            }
            if (str == "false")
            {
                SDKTool.Instance.isInterstitial = false;
            }
        }

        public void IsVideo(string str)
        {
            Debug.Log("IsVideo----> str :" + str);
            // Same exact-string rule, applied to isVideo.
            if (str == "true")
            {
                SDKTool.Instance.isVideo = true;
            }
            if (str == "false")
            {
                SDKTool.Instance.isVideo = false;
            }
        }

        public void IsScreenVide(string str)
        {
            Debug.Log("IsScreenVide----> str :" + str);
            // Same exact-string rule, applied to isScreenVide.
            if (str == "true")
            {
                SDKTool.Instance.isScreenVide = true;
            }
            if (str == "false")
            {
                SDKTool.Instance.isScreenVide = false;
            }
        }

        public void IsFPS(string str)
        {
            Debug.Log("IsFPS----> str :" + str);
            // Same exact-string rule, applied to isFPS.
            if (str == "true")
            {
                SDKTool.Instance.isFPS = true;
            }
            if (str == "false")
            {
                SDKTool.Instance.isFPS = false;
            }
        }

        public void IsNetwork(string str)
        {
            Debug.Log("IsNetwork----> str :" + str);
            // Same exact-string rule, applied to isNetwork; an unexpected string keeps the
            // previous network state.
            if (str == "true")
            {
                SDKTool.Instance.isNetwork = true;
            }
            if (str == "false")
            {
                SDKTool.Instance.isNetwork = false;
            }
        }

    }
}
