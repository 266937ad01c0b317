/*
 * Singleton that shows, hides and tracks full-screen layers and dialogs by id. Start reads the
 * root size and runs LoadUI, which registers the layers and dialogs already in the scene, indexes
 * the prefabs under Resources, then shows the splash layer. ShowLayer and ShowDlg reuse a live
 * instance or create one from its prefab the first time it is used. Dialog draw order follows the
 * _showDlgs list, which DelDlg trims.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
/// 用于管理UI的显示与隐藏，全屏窗口(Layer)的切换
/// </summary>
public class UIMgr : MonoSingleton<UIMgr>
{
    [SerializeField]
    private Transform _layerRoot;
    [SerializeField]
    private Transform _dlgRoot;

    /// <summary>
    /// Live instances by id; destroying with HideLayer or DelDlg removes the entry so the next show
    /// creates it again from the prefab.
    /// </summary>
    private Dictionary<Enums.LayerId, BaseLayer> _layers = new Dictionary<Enums.LayerId, BaseLayer>();
    private Dictionary<Enums.DlgId, BaseDlg> _dlgs = new Dictionary<Enums.DlgId, BaseDlg>();

    /// <summary>
    /// Prefabs by id, filled from Resources in LoadUI; used when no live instance exists.
    /// </summary>
    private Dictionary<Enums.LayerId, GameObject> _layerDic = new Dictionary<Enums.LayerId, GameObject>();
    private Dictionary<Enums.DlgId, GameObject> _dlgDic = new Dictionary<Enums.DlgId, GameObject>();

    private BaseLayer _showLayer;
    private readonly List<BaseDlg> _showDlgs = new List<BaseDlg>();

    //所有加载的层级面板在 _layerRoot 下, 全屏面板
    //任意时候有且只有一个在显示, 界面切换的时候通过ShowLayer和隐藏上一个面板

    //所有加载的对话框在_dlgRoot 下, 对话框
    //可以有0~n 个, 一般是在其他层级之上
    //使用一个list 记录当前显示的对话框, 同时用一个Dictionary 记录所有实例化的对话框
    //关闭对话框的时候只是设置为Active false, 当下次使用的时候继续显示
    //一般情况下可能话框比较多，把第一个优先级比较高的进行置顶

    public float width;
    public float height;

    void Start()
    {
        // Screen size taken from this object's RectTransform sizeDelta.
        width = GetComponent<RectTransform>().sizeDelta.x;
        height = GetComponent<RectTransform>().sizeDelta.y;
        StartCoroutine(LoadUI());
    }

    void Update()
    {
        //返回键:渠道退出或退出对话框
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape either hands off to the SDK exit or opens the exit dialog; each press adds
            // another entry to _showDlgs.
            if (SDKTool.Instance.IsExit())
            {
                SDKTool.Instance.Exit();
            }
            else
            {
                ShowDlg(Enums.DlgId.DlgExit);
            }
        }
    }

    //切到后台或退出时保存
    void OnApplicationPause(bool pause)
    {
        // pause is true when the app goes to the background, so data is saved only then.
        if (pause)
        {
            AppData.Instance.SaveData();
        }
    }

    void OnApplicationQuit()
    {
        AppData.Instance.SaveData();
    }
    public IEnumerator LoadUI()
    {
        // The yields spread loading over frames; layers and dialogs asked for before the splash is
        // shown can fail with "Not Find" errors.
        yield return null;
        foreach (var layer in _layerRoot.GetComponentsInChildren<BaseLayer>(true))
        {
            // With duplicate ids the first instance found wins and the rest stay untouched.
            if (!_layers.ContainsKey(layer.id))
            {
                layer.gameObject.SetActive(false);
                _layers.Add(layer.id, layer);
            }
        }
        yield return null;
        foreach (var dlg in _dlgRoot.GetComponentsInChildren<BaseDlg>(true))
        {
            if (!_dlgs.ContainsKey(dlg.id))
            {
                dlg.transform.position = Vector3.zero;
                dlg.gameObject.SetActive(false);
                _dlgs.Add(dlg.id, dlg);
            }
        }
        yield return null;
        var layerPrefabs = Resources.LoadAll<GameObject>("Prefabs/UIs/Layers");
        foreach (var item in layerPrefabs)
        {
            var id = item.GetComponent<BaseLayer>().id;
            if (!_layerDic.ContainsKey(id))
            {
                _layerDic.Add(id, item);
            }
        }
        yield return null;
        var dlgPrefabs = Resources.LoadAll<GameObject>("Prefabs/UIs/Dlgs");
        foreach (var item in dlgPrefabs)
        {
            var id = item.GetComponent<BaseDlg>().id;
            if (!_dlgDic.ContainsKey(id))
            {
                _dlgDic.Add(id, item);
            }
        }
        yield return null;
        ShowLayer(Enums.LayerId.LayerSplash);
    }

    /// <summary>
    /// 设置面板的显示和隐藏
    /// </summary>
    /// <param name="id">GameLayerID</param>
    /// <param name="obj">指定参数</param>
    public void ShowLayer(Enums.LayerId id, object obj = null)
    {
        // The current layer is hidden first, so an unknown id leaves no layer shown and _showLayer
        // null.
        if (_showLayer != null)
        {
            _showLayer.OnHide();
            _showLayer = null;
        }
        if (_layers.ContainsKey(id))
        {
            _layers[id].OnShow(obj);
            _showLayer = _layers[id];
        }
        else if (_layerDic.ContainsKey(id))
        {
            Debug.Log("Prefab");
            var layer = Instantiate(_layerDic[id], _layerRoot).GetComponent<BaseLayer>();
            _layers.Add(id, layer);
            layer.transform.SetParent(_layerRoot);
            layer.OnShow(obj);
            _showLayer = layer;
        }
        else
        {
            Debug.LogError("Not Find Layer:" + id);
        }
    }

    public void HideLayer(Enums.LayerId id = Enums.LayerId.LayerNone, bool destroy = false)
    {
        // LayerNone means "whatever is shown"; otherwise the named layer is hidden, and cleared as
        // current if it was.
        if (id == Enums.LayerId.LayerNone && _showLayer != null)
        {
            _showLayer.OnHide();
            if (destroy)
            {
                _layers.Remove(_showLayer.id);
                Destroy(_showLayer.gameObject);
            }
            _showLayer = null;
        }
        else if(_layers.ContainsKey(id))
        {
            if (_showLayer == _layers[id])
            {
                _showLayer = null;
            }
            _layers[id].OnHide();
            if (destroy)
            {
                Destroy(_layers[id].gameObject);
                _layers.Remove(id);
            }
        }
    }

    /// <summary>
    /// 设置面板的显示和隐藏
    /// </summary>
    /// <param name="id">GameDlgID</param>
    /// <param name="obj">指定参数</param>
    public void ShowDlg(Enums.DlgId id, object obj = null)
    {
        if (_dlgs.ContainsKey(id))
        {
            _dlgs[id].OnShow(obj);
            //设置面板的显示层次，优先级高的对话框放在最顶层
            if (_showDlgs.Count == 0)
            {
                _dlgs[id].transform.SetSiblingIndex(0);
            }
            else
            {
                _dlgs[id].transform.SetSiblingIndex(_showDlgs[_showDlgs.Count - 1].transform.GetSiblingIndex() + 1);
            }
            _dlgs[id].GetComponent<Transform>().localPosition = Vector3.zero;
            // Added on every call, even when this dialog is already in the list.
            _showDlgs.Add(_dlgs[id]);
        }
        else if (_dlgDic.ContainsKey(id))
        {
            // First use of a dialog: it is created from its prefab, registered, then ordered like
            // a live one.
            var dlg = Instantiate(_dlgDic[id], _dlgRoot).GetComponent<BaseDlg>();
            dlg.transform.SetParent(_dlgRoot);
            dlg.GetComponent<Transform>().localPosition = Vector3.zero;
            _dlgs.Add(id, dlg);
            dlg.OnShow(obj);
            if (_showDlgs.Count == 0)
            {
                dlg.transform.SetSiblingIndex(0);
            }
            else
            {
                dlg.transform.SetSiblingIndex(_showDlgs[_showDlgs.Count - 1].transform.GetSiblingIndex() + 1);
            }
            _showDlgs.Add(_dlgs[id]);
        }
        else
        {
            Debug.LogError("Not Find Dlg:" + id);
        }
    }

    public void DelDlg(Enums.DlgId id = Enums.DlgId.DlgNone, bool destroy = false)
    {
        // With no id, pops from the top: entries whose objects are already inactive are dropped,
        // and the first active one is hidden.
        if (id == Enums.DlgId.DlgNone)
        {
            BaseDlg curDlg = null;
            for (int i = _showDlgs.Count - 1; i >= 0; i--)
            {
                if (_showDlgs[i].gameObject.activeSelf)
                {
                    curDlg = _showDlgs[i];
                    _showDlgs.RemoveAt(i);
                    break;
                }
                else
                {
                    _showDlgs.RemoveAt(i);
                }
                    
            }
            if (curDlg != null)
            {
                curDlg.OnHide();
                if (destroy)
                {
                    Destroy(curDlg.gameObject);
                    _dlgs.Remove(curDlg.id);
                }
            }
        }
        else
        {
            // Removes only the first listed match, which need not be the topmost copy.
            var index = _showDlgs.FindIndex(obj => obj.id == id); //本身就是Find ,Find匹配到第一个元素相等时，就停止搜素
            if (index < 0)
            {
                return;
            }
            var curDlg = _showDlgs[index];
            _showDlgs[index].OnHide();
            _showDlgs.RemoveAt(index);
            if (destroy)
            {
                Destroy(curDlg.gameObject);
                _dlgs.Remove(id);
            }
        }
    }
    public bool IsShowDlg()
    {
        // Find returns a BaseDlg, and its conversion to bool is true when any listed dialog is
        // active.
        return _showDlgs.Find(obj => obj.gameObject.activeSelf);
    }
    public T GetLayer<T>(Enums.LayerId id) where T : BaseLayer
    {
        if (_layers.ContainsKey(id))
        {
            // Null when the layer was never created or is not of type T.
            return _layers[id] as T;
        }
        return null;
    }
    public T GetDlg<T>(Enums.DlgId id, bool isShow = false) where T : BaseDlg
    {
        BaseDlg dlg = null;
        // With isShow only listed dialogs are searched; otherwise any created instance, shown or
        // not.
        if (isShow)
        {
            dlg = _showDlgs.Find(item => item.id == id);
        }
        else
        {
            dlg = _dlgs.ContainsKey(id) ? _dlgs[id] : null;
        }

        return dlg == null ? null : dlg as T;
    }
}
