/*
 * Singleton facade over AndroidSDKControll.Ins: each public action (ads, payment, login, share,
 * statistics, store jumps, vibration) forwards to it, mostly with a log line. Results come back as
 * text through methods such as CallbackAd or CallbackPay, which compare the text with "true" or
 * "false", run the stored Action and clear it. Awake sets Instance and reads the ad capability
 * flags once, so Awake must run before other scripts use Instance. The Is... getters ask the
 * native side and then return the field as it stands.
 */
using System;
using SDK;
using UnityEngine;
using  UnityEngine.UI;

public class SDKTool :MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; any access before that sees null.
    /// </summary>
    public static SDKTool Instance;

    [Header("版本号")] public Text version;
    [Header("玩家数据")] public string playerData = "-1";
    
    [Header("隐私条款")] public string privacy = "-1";
    
    [Header("是否渠道退出")]
    public bool isExit=false;
    
    [Header("是否有视频")]
    public bool isVideo=false;
    
    [Header("是否有插屏")]
    public bool isInterstitial=false;
    
    [Header("是否有横幅")]
    public bool isBanner=false;
    
    [Header("是否有全屏视频")]
    public bool isScreenVide=false;
    
    [Header("是否显示FPS")]
    public bool isFPS=false;
    
    [Header("是否联网")]
    public bool isNetwork=false;

    /// <summary>
    /// Each field holds one pending handler, which the matching Callback method runs on success and
    /// clears afterwards.
    /// </summary>
    public Action adCallback;
    public Action payCallback;
    public Action shareCallback;
    public Action invitationFriendCallback;
    public Action redeemCodeCallback;
    public Action adFailCallback;


    public void Awake()
    {
        Instance = this;
        AndroidSDKControll.Ins.Init();
        
        // Each getter issues a native query and returns the field's current value, so the flag
        // keeps what it already held unless the native side updates it during the call.
        isVideo =IsVideo();
        isInterstitial = IsInterstitial();
        isBanner = IsBanner();
        isScreenVide = IsScreenVide();
    }
    
    public void Start()
    {
    }

    public string Privacy()
    {
        privacy = AndroidSDKControll.Ins.Privacy();
       
        return privacy;
    }

    /// <summary>
    /// The overload with a scene type and the one without both pass the completion action straight
    /// through to the native layer.
    /// </summary>
    public void ShowAd(string type,string adid,string sceneType,Action ac=null)
    {
        AndroidSDKControll.Ins.ShowAd(type,adid,sceneType,ac);
    }
    
    public void ShowAd(string type,string adid,Action ac=null)
    {
        AndroidSDKControll.Ins.ShowAd(type,adid,ac);
    }

    public void HideAd(string type,string sceneType="")
    {
        AndroidSDKControll.Ins.HideAd(type,sceneType);
    }
    
    public void Pay(string type="",int id=1,Action ac=null)
    {
        Debug.Log("Pay----> type :" +type + "  id:" +id);
        AndroidSDKControll.Ins.Pay(type,id,ac);
    }
    
    public void RedeemCode(string redeemCode,Action ac=null)
    {
        AndroidSDKControll.Ins.RedeemCode(redeemCode,ac);
    }
    
    public void Login(string type="")
    {
        Debug.Log("Login----> type :" +type );
        AndroidSDKControll.Ins.Login(type);
    }
    
    public void LoginOut(string type="")
    {
        Debug.Log("LoginOut----> type :" +type );
        AndroidSDKControll.Ins.LoginOut(type);
        
    }
    
    public void Share(string type="",Action ac=null)
    {
        Debug.Log("Share----> type :" +type );
        AndroidSDKControll.Ins.Share(type,ac);
    }
    
    public void InvitationFriend(string type="",Action ac=null)
    {
        Debug.Log("InvitationFriend----> type :" +type );
        AndroidSDKControll.Ins.InvitationFriend(type,ac);
    }


    public void UMStatistics(int id,string scene="")
    {
        AndroidSDKControll.Ins.UMStatistics(id,scene);
    }

    public void UMStartLevel(string level)
    {
        AndroidSDKControll.Ins.UMStartLevel(level);
    }
    
    public void UMPlayerLevel(int level)
    {
        AndroidSDKControll.Ins.UMPlayerLevel(level);
    }
    
    public void FirebaseStatistics(int id,string selectLevel,string fireLevel,string speedLevel,string coinNumber)
    {
        Debug.Log("FirebaseStatistics----> id :" +id );
        AndroidSDKControll.Ins.FirebaseStatistics(id,selectLevel,fireLevel,speedLevel,coinNumber);
    }

    public void FBStatistics(int id,string selectLevel,string fireLevel,string speedLevel,string coinNumber)
    {
        Debug.Log("FBStatistics----> id :" +id );
        AndroidSDKControll.Ins.FBStatistics(id,selectLevel,fireLevel,speedLevel,coinNumber);
    }

    public void TrackStatistics(string str)
    {
        Debug.Log("TrackStatistics----> str :" +str );
        AndroidSDKControll.Ins.TrackStatistics(str);
    }
    
    public void AdjustStatistics(string id)
    {
        Debug.Log("AdjustStatistics----> id :" + id );
        AndroidSDKControll.Ins.AdjustStatistics(id);
    }
    
    
    public void Exit()
    {
        Debug.Log("Exit---->");
        AndroidSDKControll.Ins.Exit();
    }
    
    /// <summary>
    /// Returns isExit as it stands after the native query; the query's answer is not read here.
    /// </summary>
    public bool IsExit()
    {
        Debug.Log("Exit---->");
        AndroidSDKControll.Ins.IsExit();
        return isExit;
    }
    
    public bool IsVideo()
    {
        Debug.Log("IsVideo---->");
        AndroidSDKControll.Ins.IsVideo();
        return isVideo;
    }
    
    /// <summary>
    /// These string overloads only log the value; none of them updates the matching flag.
    /// </summary>
    public void IsVideo(string str)
    {
        Debug.Log("IsVideo----> str:" + str);
    }

    public bool IsInterstitial()
    {
        Debug.Log("IsInterstitial---->");
        AndroidSDKControll.Ins.IsInterstitial();
        return isInterstitial;
    }
    
    public void IsInterstitial(string str)
    {
        Debug.Log("IsInterstitial----> str :" + str );
    }

    public bool IsBanner()
    {
        Debug.Log("IsBanner---->");
        AndroidSDKControll.Ins.IsBanner();
        return isBanner;
    }
    public void IsBanner(string str)
    {
        Debug.Log("IsBanner---->" + str );
    }

    public bool IsScreenVide()
    {
        Debug.Log("IsScreenVide---->");
        AndroidSDKControll.Ins.IsScreenVide();
        return isScreenVide;
    }
    
    public void IsScreenVide(string str)
    {
        Debug.Log("IsScreenVide----> str:" + str);
    }

    public bool IsFPS()
    {
        Debug.Log("IsFPS---->");
        AndroidSDKControll.Ins.IsFPS();
        return isFPS;
    }
    
    public void IsFPS(string str)
    {
        Debug.Log("IsFPS----> str:" + str);
    }

    public bool IsNetwork()
    {
        Debug.Log("IsNetwork---->");
        AndroidSDKControll.Ins.IsNetwork();
        return isNetwork;
    }
    
    public void IsNetwork(string str)
    {
        Debug.Log("IsNetwork----> str：" + str);
    }
    
    public void JumpShop(string type)
    {
        Debug.Log("JumpShop----> type：" + type);
        AndroidSDKControll.Ins.JumpShop(type);
    }

    public void JumpApk()
    {
        Debug.Log("JumpApk---->");
        AndroidSDKControll.Ins.JumpApk();
    }
    
    /// <summary>
    /// Defaults give a 100 time value with vibration enabled.
    /// </summary>
    public void Vibrations(int time = 100,bool isVibrations=true)
    {
        AndroidSDKControll.Ins.Vibrations(time,isVibrations);
    }
    
    public void GetAppVersion()
    {
        Debug.Log("GetAppVersion---->"  );
        AndroidSDKControll.Ins.GetAppVersion();
    }
    
    
    /// <summary>
    /// Text other than "true" or "false" does nothing. On success the handler runs first and is
    /// then cleared.
    /// </summary>
    public void CallbackAd(string str)
    {
        if (str == "true")
        {
            Instance.adCallback();
            adCallback = null;
            Debug.Log("广告播放成功---->");
            return;
        }

        if (str == "false")
        {
            // Time scale goes back to 1 so the game runs at normal speed after a failed ad, before
            // the failure handler runs.
            Time.timeScale = 1;
            adFailCallback.Invoke();
            Instance.adFailCallback = null;
            Debug.Log("广告播放失败---->");
            return;
        }
        
    }

    /// <summary>
    /// Unlike the other callbacks these branches do not return, so the diamonds dialog's lock image
    /// is hidden after any result, including unrecognized text.
    /// </summary>
    public void CallbackPay(string str)
    {
        if (str == "true")
        {
            payCallback();
            payCallback = null;
            Debug.Log("玩家支付成功---->");
        }

        if (str == "false")
        {
            payCallback = null;
            Debug.Log("玩家支付失败---->");
        }

        // The first GetDlg call only tests whether the dialog exists; a null result skips hiding
        // the lock.
        if (MonoSingleton<UIMgr>.Instance.GetDlg<DiamondsDlg>(Enums.DlgId.DlgDiamonds,false))
        {
            MonoSingleton<UIMgr>.Instance.GetDlg<DiamondsDlg>(Enums.DlgId.DlgDiamonds,false).lockImg.SetActive(false);
        }
        
    }
    
    /// <summary>
    /// Stores the raw login data string without parsing it.
    /// </summary>
    public void CallbackLoginData(string data)
    {
        playerData = data;
    }

    public void CallbackShare(string str)
    {
        if (str == "true")
        {
            shareCallback();
            shareCallback = null;
            Debug.Log("玩家分享成功---->");
            return;
        }

        if (str == "false")
        {
            shareCallback = null;
            Debug.Log("玩家分享失败---->");
        }
    }

    /// <summary>
    /// Only logs the login result; no state changes.
    /// </summary>
    public void CallbackIsLogin(string str)
    {
        if (str == "true")
        {
            Debug.Log("玩家登陆成功---->");
            return;
        }

        if (str == "false")
        {
            Debug.Log("玩家登陆失败---->");
        }
    }
    
    
    public void CallbackInvitationFriend(string str)
    {
        if (str == "true")
        {
            invitationFriendCallback();
            invitationFriendCallback = null;
            Debug.Log("玩家邀请成功---->");
            return;
        }

        if (str == "false")
        {
            invitationFriendCallback = null;
            Debug.Log("玩家邀请失败---->");
        }
    }
    
    public void CallbackRedeemCode(string str)
    {

        if (str == "true")
        {
            redeemCodeCallback();
            redeemCodeCallback = null;
            Debug.Log("兑换成功---->");
            return;
        }

        if (str == "false")
        {
            redeemCodeCallback = null;
            Debug.Log("兑换失败---->");
        }
    }

    /// <summary>
    /// Sets SoundManager's music flag from the native answer; any other text leaves the flag
    /// unchanged.
    /// </summary>
    public void CallbackBGM(string str)
    {
        if (str == "true")
        {
            MonoSingleton<SoundManager>.Instance.isMusicOn = true;
            return;
        }

        if (str == "false")
        {
            MonoSingleton<SoundManager>.Instance.isMusicOn = false;
        }
    }

    /// <summary>
    /// Replaces any earlier failure handler; calling with no argument clears it.
    /// </summary>
    public void SetAdFailCallback(Action ac=null)
    {
        adFailCallback = ac;
    }
}
