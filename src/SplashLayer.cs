/*
 * Runs the loading screen. OnShow picks language-specific art and one of two loading panels at
 * random, logs a new player in, then starts a coroutine. The coroutine shows a percentage, waits for resources, loads
 * the game scene, opens the main layer and starts looping music.
 */
using Enums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashLayer : BaseLayer
{
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject loading2;
    [SerializeField] private Text percentage;
    [SerializeField] private GameObject loadImg;
    [SerializeField] private Sprite sprites;
    public override void OnShow(object obj)
    {
        base.OnShow(obj);
        // For English, the first child image of both panels is swapped to the one sprite and
        // resized to that sprite, and loadImg child 1 is shown; other languages show loadImg child
        // 0.
        if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
        {
            loading.transform.GetChild(0).transform.GetComponent<Image>().sprite = sprites;
            loading.transform.GetChild(0).transform.GetComponent<Image>().SetNativeSize();

            loading2.transform.GetChild(0).transform.GetComponent<Image>().sprite = sprites;
            loading2.transform.GetChild(0).transform.GetComponent<Image>().SetNativeSize();
            loadImg.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            loadImg.transform.GetChild(0).gameObject.SetActive(true);
        }
        // Random.Range with int bounds excludes the maximum, so ran is 0 or 1: an even pick
        // between the two panels.
        int ran = Random.Range(0, 2);
        if (ran == 0)
        {
            loading.SetActive(true);
            loading2.SetActive(false);
        }
        else
        {
            loading.SetActive(false);
            loading2.SetActive(true);
        }
        Login();
        StartCoroutine(LoadGameScene());
    }

    /// <summary>
    /// 未登录时用设备id登录,成功后保存id、昵称和头像
    /// </summary>
    void Login()
    {
        if (AppData.Instance.id != "-1")
        {
            return;
        }
        Net.LoginRequest request = new Net.LoginRequest();
        request.deviceID = SystemInfo.deviceUniqueIdentifier;
        request.avatarUrl = AppData.Instance.avatarUrl;
        request.language = LocalizationManager.Instance.isEnglish == true ? 0 : 1;
        Net.HTTP.Instance.Send<Net.LoginResponse>(Net.RPC.RPCLogin, request, (loginResponse) =>
        {
            if (string.IsNullOrEmpty(loginResponse.error))
            {
                AppData.Instance.id = loginResponse.deviceID;
                AppData.Instance.nickName = loginResponse.nickName;
                AppData.Instance.avatarUrl = loginResponse.avatarUrl;
                AppData.Instance.SaveData();
            }
        });
    }

    IEnumerator LoadGameScene()
    {
        // Waits one frame before timing starts.
        yield return null;
        float timer = 0;
        // Exits only when loading reports at least 1 and a full second has passed, so the screen
        // lasts at least one second.
        while (MonoSingleton<ResourceManager>.Instance.loadPercent < 1f || timer < 1f)
        {
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer = 1;
            }
            // The percentage follows the timer, not loadPercent, and holds at 100.00% while
            // loading finishes.
            percentage.text = (timer * 100).ToString("f2") + "%";
            yield return null;
        }
        // The main layer opens only after the scene load completes.
        yield return SceneManager.LoadSceneAsync("GameScene");
        MonoSingleton<UIMgr>.Instance.ShowLayer(LayerId.LayerMain, null);
        int ran = Random.Range(0, 2);
        if (ran == 0)
        {
            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundMain, true, null, (int)MusicType.Btn);
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundMain2, true, null, (int)MusicType.Btn);
        }
    }

}
