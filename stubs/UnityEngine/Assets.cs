// Stand-in for Unity's asset loading (Resources, AssetBundle, SceneManager), JsonUtility, networking and AndroidJavaClass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Answers from what the host registers under a path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();
        public static void Register(string path, Object asset)
        {
            string dir = Path.GetDirectoryName(path)?.Replace('\\', '/') ?? "";
            if (!folders.ContainsKey(dir)) folders[dir] = new List<Object>();
            asset.name = Path.GetFileName(path);
            folders[dir].Add(asset);
        }
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(path)?.Replace('\\', '/') ?? "";
            return folders.TryGetValue(dir, out var l) ? l.OfType<T>().FirstOrDefault(o => o.name == Path.GetFileName(path)) : null;
        }
        public static T[] LoadAll<T>(string path) where T : Object => folders.TryGetValue(path.TrimEnd('/'), out var l) ? l.OfType<T>().ToArray() : new T[0];
    }

    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> bundles = new Dictionary<string, string[]>();
        public void Add(string bundle, params string[] dependencies) => bundles[bundle] = dependencies;
        public string[] GetAllAssetBundles() => bundles.Keys.ToArray();
        public string[] GetAllDependencies(string bundle) => bundles.TryGetValue(bundle, out var d) ? d : new string[0];
    }

    /// <summary>A bundle the host registers by its file name; AssetBundle.LoadFromFile(path) looks it up by that name.</summary>
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> registered = new Dictionary<string, AssetBundle>();
        readonly List<Object> assets = new List<Object>();
        public static AssetBundle Register(string fileName, params Object[] assets)
        {
            var b = new AssetBundle { name = fileName };
            b.assets.AddRange(assets);
            return registered[fileName] = b;
        }
        public static AssetBundle LoadFromFile(string path) => registered.TryGetValue(Path.GetFileName(path), out var b) ? b : null;
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            int frame = Time.frameCount;
            r.check = () => Time.frameCount > frame;
            return r;
        }
        /// <summary>
        /// Unity returns each asset's lowercased path inside the bundle, such as one under assets/,
        /// while this stub returns only the lowercased asset names.
        /// </summary>
        public string[] GetAllAssetNames() => assets.Select(a => a.name.ToLowerInvariant()).ToArray();
        public T LoadAsset<T>(string name) where T : Object => assets.OfType<T>().FirstOrDefault(a => a.name == name);
        public T[] LoadAllAssets<T>() where T : Object => assets.OfType<T>().ToArray();
        public Object[] LoadAllAssets() => assets.ToArray();
        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var r = new AssetBundleRequest { allAssets = LoadAllAssets() };
            int frame = Time.frameCount;
            r.check = () => Time.frameCount > frame;
            return r;
        }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object[] allAssets { get; internal set; } }

    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility does not support a primitive or an array passed directly, while this
        /// stub writes them out as plain JSON values and arrays.
        /// </summary>
        public static string ToJson(object obj) => Write(obj, obj.GetType()).ToJsonString();
        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

        static JsonNode Write(object v, Type t)
        {
            if (v == null) return null;
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (t == typeof(string) || t.IsPrimitive) return JsonValue.Create(v);
            if (v is IList list)
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var a = new JsonArray();
                foreach (var item in list) a.Add(Write(item, e));
                return a;
            }
            var o = new JsonObject();
            foreach (var f in Clone.SerializedFields(t)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
            return o;
        }

        static object Read(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
            if (t == typeof(string)) return n.GetValue<string>();
            if (t.IsPrimitive) return ((JsonElement)n.Deserialize<JsonElement>()).Deserialize(t);
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = n.AsArray().Select(x => Read(x, e)).ToList();
                var list = t.IsArray ? (IList)Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
                return list;
            }
            var obj = Activator.CreateInstance(t, true);
            var jo = n.AsObject();
            foreach (var f in Clone.SerializedFields(t))
                if (jo.TryGetPropertyValue(f.Name, out var fv)) f.SetValue(obj, Read(fv, f.FieldType));
            return obj;
        }
    }

    /// <summary>A plain GET over HTTP.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly Task<string> task;
        /// <summary>
        /// The five-second timeout belongs to this stub; Unity's WWW sets no timeout of its own.
        /// </summary>
        public WWW(string url) { task = new HttpClient { Timeout = TimeSpan.FromSeconds(5) }.GetStringAsync(url); }
        public override bool keepWaiting => !task.IsCompleted;
        public string error => task.IsFaulted || task.IsCanceled ? task.Exception?.InnerException?.Message ?? "cancelled" : null;
        public string text => task.IsCompletedSuccessfully ? task.Result : "";
        public Texture2D texture => new Texture2D(2, 2);
    }

    /// <summary>Finds the C# class whose full name is the Java class name and calls its static members by name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly Type type;
        protected readonly object instance;
        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }
        object Invoke(string name, object[] args)
        {
            // This stub picks the first public method with a matching name and argument count,
            // ignoring argument types, whereas Unity resolves the Java method by a signature built
            // from the argument types.
            var m = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(type.FullName, name);
            return m.Invoke(m.IsStatic ? null : instance, args);
        }
        static T Wrap<T>(object r) => typeof(T) == typeof(AndroidJavaObject) && r != null ? (T)(object)new AndroidJavaObject(r.GetType(), r) : (T)r;
        public void Call(string name, params object[] args) => Invoke(name, args);
        public T Call<T>(string name, params object[] args) => Wrap<T>(Invoke(name, args));
        public void CallStatic(string name, params object[] args) => Invoke(name, args);
        public T CallStatic<T>(string name, params object[] args) => Wrap<T>(Invoke(name, args));
        public T GetStatic<T>(string name)
        {
            var v = (object)type.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) ?? type.GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            return Wrap<T>(v);
        }
        /// <summary>
        /// Empty in this stub; Unity's Dispose releases the underlying Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Find(className), null) { }
        static Type Find(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Concat(Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(f => { try { return Assembly.Load(AssemblyName.GetAssemblyName(f)); } catch { return null; } }))
            .Select(a => a?.GetType(name)).FirstOrDefault(t => t != null) ?? throw new Exception("AndroidJavaClass: no class " + name);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loading a scene runs the builder the host registered for its name.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static void Register(string name, Action builder) => builders[name] = builder;
        public static AsyncOperation LoadSceneAsync(string name)
        {
            bool done = false;
            // A name with no registered builder throws KeyNotFoundException on the next frame in
            // this stub, whereas Unity logs an error and LoadSceneAsync returns null.
            Engine.NextFrame(() => { Engine.UnloadScene(); builders[name](); done = true; });
            return new AsyncOperation { check = () => done };
        }
    }
}
