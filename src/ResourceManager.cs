/*
 * Loads every asset bundle in the streaming-assets manifest and indexes the loaded objects by type
 * and name for GetResource. LoadResource builds a queue, and Update then loads one bundle at a
 * time, tracking progress in loadPercent. Bundles named in syncLoadAssets have their assets
 * indexed as soon as they load. The other bundles wait until loadPercent reaches 1, plus
 * delayLoadTime, and their assets are then loaded asynchronously and indexed in Update. Sprite
 * atlases requested by Unity come from Resources/Atlas, and LoadSprite downloads and caches images
 * by URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;


public class ResourceManager : MonoSingleton<ResourceManager>
{
    [SerializeField]
    [Header("资源延迟加载时间")]
    float delayLoadTime = 1;

    [HideInInspector]
    public float loadPercent = 0;

    /// <summary>
    /// These counters are floats so that loadPercent is computed by float division, not integer
    /// division.
    /// </summary>
    float loadingCount;
    float loadCount;

    [SerializeField]
    [Header("同步加载的资源")]
    string[] syncLoadAssets;

    /// <summary>
    /// The outer key is the object's runtime type and the inner key its name, and only the first
    /// object seen per type and name is kept.
    /// </summary>
    Dictionary<Type, Dictionary<string, object>> resourceDic
     = new Dictionary<Type, Dictionary<string, object>>();
    public AssetBundleCreateRequest assetBundleCreateRequest;

    public List<AssetBundleCreateRequest> assetBundleCreateRequests = new List<AssetBundleCreateRequest>();
    public List<AssetBundleRequest> assetBundleRequests = new List<AssetBundleRequest>();
    /// <summary>
    /// Names of bundles still to load; Update takes them from index 0.
    /// </summary>
    public List<string> assetBundleQueue = new List<string>();

    public override void Awake()
    {
        base.Awake();
        SpriteAtlasManager.atlasRequested += OnAtlasRequested;
        SpriteAtlasManager.atlasRegistered += OnAtlasRegistered;
    }

    void OnAtlasRequested(string tag, System.Action<SpriteAtlas> action)
    {
        Debug.Log("OnAtlasRequested:" + tag);
        // An atlas tag resolves to the Resources path "Atlas/" plus the tag.
        action(Resources.Load<SpriteAtlas>("Atlas/" + tag));
    }

    void OnAtlasRegistered(SpriteAtlas atlas)
    {
        Debug.Log("OnAtlasRegistered:" + atlas.name);
    }

    void Start()
    {
        LoadResource();
    }

    public void LoadResource()
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "AssetBundles"));
        AssetBundleManifest[] manifests = bundle.LoadAllAssets<AssetBundleManifest>();
        var manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

        List<string> assetBundles = new List<string>();
        loadPercent = 0;

        // Each finished bundle load in Update adds one to loadingCount, which is divided by this
        // total.
        loadCount = manifest.GetAllAssetBundles().Length;
        foreach (var item in manifest.GetAllAssetBundles())
        {
            if (!assetBundleQueue.Contains(item))
            {
                assetBundleQueue.Add(item);
            }
            foreach (var s in manifest.GetAllDependencies(item))
            {
                if (!assetBundleQueue.Contains(s))
                {
                    // Dependencies go to the front so they load before the bundles that need them.
                    // If "ui" depends on "common", the queue becomes common, ..., ui. Names
                    // already queued are not moved.
                    assetBundleQueue.Insert(0, s);
                }
            }
        }
    }


    void Update()
    {
        if (assetBundleCreateRequest != null)
        {
            // Only one bundle load is in flight at a time, and it is polled every frame.
            if (assetBundleCreateRequest.isDone)
            {
                string[] allAssets = assetBundleCreateRequest.assetBundle.GetAllAssetNames();
                var manifest = assetBundleCreateRequest.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

                if (syncLoadAssets.Contains(assetBundleCreateRequest.assetBundle.name))
                {
                    UnityEngine.Object[] objs = assetBundleCreateRequest.assetBundle.LoadAllAssets();

                    for (int i = 0; i < objs.Length; i++)
                    {
                        ParseObj(objs[i]);
                    }
                }
                else
                {
                    StartCoroutine(LoadAssetsAsync(assetBundleCreateRequest.assetBundle));
                }


                assetBundleCreateRequests.Remove(assetBundleCreateRequest);
                loadingCount++;
                // For example, 4 finished bundles out of 10 gives 0.4.
                loadPercent = loadingCount / loadCount;
                // Clearing the request lets the next queued bundle start in this same frame, just
                // below.
                assetBundleCreateRequest = null;
            }
        }

        if (assetBundleCreateRequest == null)
        {
            if (assetBundleQueue.Count > 0)
            {
                assetBundleCreateRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, assetBundleQueue[0]));
                assetBundleQueue.RemoveAt(0);
            }
        }

        foreach (var item in assetBundleRequests)
        {
            if (item.isDone)
            {
                UnityEngine.Object[] objs = item.allAssets;
                for (int i = 0; i < objs.Length; i++)
                {
                    ParseObj(objs[i]);
                }
                // The break right after Remove ends the enumeration, because a List cannot change
                // while being enumerated, so at most one finished request is handled per frame.
                assetBundleRequests.Remove(item);

                break;
            }
        }
    }

    /// <summary>
    /// Returns default for a null name or a missing entry. T must equal the stored runtime type
    /// exactly, so a Texture2D is not found under Texture.
    /// </summary>
    public T GetResource<T>(string name)
    {
        if (name == null)
        {
            return default(T);
        }

        if (resourceDic.ContainsKey(typeof(T)) && resourceDic[typeof(T)].ContainsKey(name))
        {
            return (T)resourceDic[typeof(T)][name];
        }
        return default(T);
    }

    public void LoadSprite(string url, Action<Sprite> callback)
    {
        if (!resourceDic.ContainsKey(typeof(Sprite)))
        {
            resourceDic.Add(typeof(Sprite), new Dictionary<string, object>());
        }

        // A cached sprite is returned at once, and an uncached URL starts a download. A cached URL
        // with a null callback does nothing.
        if (resourceDic[typeof(Sprite)].ContainsKey(url) && callback != null)
        {
            callback(resourceDic[typeof(Sprite)][url] as Sprite);
        }
        else if (!resourceDic[typeof(Sprite)].ContainsKey(url))
        {
            StartCoroutine(DownloaderImage(url, callback));
        }
    }

    IEnumerator DownloaderImage(string url, Action<Sprite> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            // The sprite is cached only when a callback was given.
            if (callback != null)
            {
                if (!resourceDic.ContainsKey(typeof(Sprite)))
                {
                    resourceDic.Add(typeof(Sprite), new Dictionary<string, object>());
                }
                resourceDic[typeof(Sprite)][url] = sprite;
                callback(sprite);
            }
        }
        else if (callback != null)
        {
            // On a download error the callback receives null.
            callback(null);
        }
    }

    IEnumerator LoadAssetsAsync(AssetBundle assetBundle)
    {
        // Asset loading waits until every queued bundle has loaded.
        while (loadPercent < 1)
        {
            yield return null;
        }

        yield return new WaitForSeconds(delayLoadTime);
        assetBundleRequests.Add(assetBundle.LoadAllAssetsAsync());

    }

    void ParseObj(UnityEngine.Object obj)
    {
        if (!resourceDic.ContainsKey(obj.GetType()))
        {
            resourceDic.Add(obj.GetType(), new Dictionary<string, object>());
        }
        if (!resourceDic[obj.GetType()].ContainsKey(obj.name))
        {
            resourceDic[obj.GetType()].Add(obj.name, obj);
            resourceDic[obj.GetType()][obj.name] = obj;
        }
    }

}
