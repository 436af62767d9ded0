// Stand-in for Unity's Resources, LayerMask and project settings (UnityEngine). Assets are plain
// files under the build output's Resources/ folder (copied from src/Resources): prefabs, materials,
// animator controllers and ScriptableObjects as JSON, meshes/textures/audio as blank placeholder
// files. Settings are the JSON files of ProjectSettings/. The field copying Instantiate uses lives
// here too (Serialization), as it follows the same rules as loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        static JsonElement Read(string file)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file);
            return JsonDocument.Parse(File.ReadAllText(path)).RootElement;
        }
        static HashSet<string> s_Tags, s_Axes;
        static string[] s_Layers;
        static List<string> s_Scenes;
        internal static HashSet<string> Tags { get { return s_Tags ??= new HashSet<string>(Read("TagManager.json").GetProperty("tags").EnumerateArray().Select(e => e.GetString())); } }
        internal static string[] Layers { get { return s_Layers ??= Read("TagManager.json").GetProperty("layers").EnumerateArray().Select(e => e.GetString()).ToArray(); } }
        internal static HashSet<string> Axes { get { return s_Axes ??= new HashSet<string>(Read("InputManager.json").GetProperty("axes").EnumerateArray().Select(e => e.GetString())); } }
        internal static List<string> Scenes { get { return s_Scenes ??= Read("EditorBuildSettings.json").GetProperty("scenes").EnumerateArray().Select(e => e.GetString()).ToList(); } }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) { return Array.IndexOf(ProjectSettings.Layers, layerName); }
    }

    public static class Resources
    {
        static Dictionary<string, List<string>> s_Index;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, string> s_Extensions = new Dictionary<string, string>
        {
            { ".mat", "Material" }, { ".controller", "RuntimeAnimatorController" }, { ".mesh", "Mesh" },
            { ".png", "Texture2D" }, { ".wav", "AudioClip" },
        };
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { s_Cache.Clear(); }
        static Dictionary<string, List<string>> Index
        {
            get
            {
                if (s_Index != null) return s_Index;
                s_Index = new Dictionary<string, List<string>>();
                if (!Directory.Exists(Root)) return s_Index;
                foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).ToLowerInvariant();
                    if (!s_Index.TryGetValue(key, out List<string> list)) s_Index[key] = list = new List<string>();
                    list.Add(file);
                }
                return s_Index;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!Index.TryGetValue(path.Trim('/').ToLowerInvariant(), out List<string> files)) return null;
            foreach (string file in files.OrderBy(f => f.EndsWith(".prefab") ? 0 : 1))
            {
                Object asset = As(LoadFile(file), systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.Trim('/').ToLowerInvariant();
            return Index.Where(p => prefix == "" || p.Key == prefix || p.Key.StartsWith(prefix + "/"))
                .SelectMany(p => p.Value).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => As(LoadFile(f), systemTypeInstance)).Where(a => a != null).ToArray();
        }

        static Object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (type.Name == "Sprite" && asset.GetType().Name == "Texture2D")
            {
                string key = "sprite:" + asset.name + asset.GetInstanceID();
                if (!s_Cache.TryGetValue(key, out Object sprite))
                {
                    s_Cache[key] = sprite = (Object)Activator.CreateInstance(type, true);
                    sprite.name = asset.name;
                }
                return sprite;
            }
            return null;
        }

        static Object LoadFile(string file)
        {
            if (s_Cache.TryGetValue(file, out Object cached)) return cached;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            string text = File.ReadAllText(file);
            JsonElement json = text.Trim().Length == 0 ? default(JsonElement)
                : JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }).RootElement;
            if (ext == ".prefab")
            {
                var ctx = new Serialization.PrefabContext();
                Engine.Building++;
                try
                {
                    GameObject go = Serialization.BuildObject(json, ctx, null, name, g => s_Cache[file] = g);
                    foreach (Action a in ctx.Deferred) a();
                    return go;
                }
                finally { Engine.Building--; }
            }
            Type type = ext == ".asset" ? Serialization.FindType(json.GetProperty("type").GetString())
                : s_Extensions.TryGetValue(ext, out string typeName) ? Serialization.FindType(typeName) : null;
            if (type == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            s_Cache[file] = asset;
            if (json.ValueKind == JsonValueKind.Object) Serialization.Apply(asset, json, null);
            Serialization.FillStrings(asset);
            return asset;
        }
    }

    internal static class Serialization
    {
        internal class PrefabContext { public GameObject Root; public readonly List<Action> Deferred = new List<Action>(); }

        static Dictionary<string, Type> s_Types;
        internal static Type FindType(string name)
        {
            if (s_Types == null)
            {
                try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
                s_Types = new Dictionary<string, Type>();
                var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Object).Assembly || a.GetName().Name == "Assembly-CSharp")
                    .OrderBy(a => a == typeof(Object).Assembly ? 1 : 0);
                foreach (Assembly a in assemblies)
                    foreach (Type t in a.GetTypes())
                        if (!t.IsNested || t.IsNestedPublic)
                        {
                            if (!s_Types.ContainsKey(t.Name)) s_Types[t.Name] = t;
                            if (t.FullName != null && !s_Types.ContainsKey(t.FullName)) s_Types[t.FullName] = t;
                        }
            }
            return s_Types.TryGetValue(name, out Type type) ? type : null;
        }

        internal static void UseRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform
            {
                m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent
            };
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in old.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            rt.m_GameObject = go;
            go.m_Transform = rt;
        }

        // ---------- loading ----------
        static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray(); }

        internal static GameObject BuildObject(JsonElement e, PrefabContext ctx, Transform parent, string defaultName, Action<GameObject> created)
        {
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            var go = new GameObject(name, false);
            created?.Invoke(go);
            if (ctx.Root == null) ctx.Root = go;
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            if (e.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
            if (e.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), ctx);
            if (e.TryGetProperty("rotation", out JsonElement rot)) go.transform.localRotation = (Quaternion)Convert(rot, typeof(Quaternion), ctx);
            if (e.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), ctx);
            var claimed = new HashSet<Component>();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindType(typeName) ?? throw new InvalidOperationException("Unknown component type " + typeName + " in prefab " + ctx.Root.name);
                    Component comp = go.m_Components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x));
                    if (comp == null || (comp is Transform && !(comp is RectTransform) && type == typeof(RectTransform))) comp = go.AddComponent(type);
                    claimed.Add(comp);
                    if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.enabled = en.GetBoolean();
                    Apply(comp, c, ctx);
                }
            // Unity's serializer never leaves a string field null.
            foreach (Component comp in go.m_Components) FillStrings(comp);
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) BuildObject(child, ctx, go.transform, "GameObject", null);
            return go;
        }

        internal static MemberInfo Member(Type t, string name)
        {
            for (Type x = t; x != null; x = x.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = x.GetField(name, flags);
                if (f != null) return f;
                PropertyInfo p = x.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        internal static void Apply(object target, JsonElement obj, PrefabContext ctx)
        {
            foreach (JsonProperty prop in obj.EnumerateObject())
            {
                if (prop.Name == "type" || (prop.Name == "enabled" && target is Behaviour)) continue;
                MemberInfo m = Member(target.GetType(), prop.Name)
                    ?? throw new InvalidOperationException("No field " + prop.Name + " on " + target.GetType().Name);
                Type mt = m is FieldInfo fi ? fi.FieldType : ((PropertyInfo)m).PropertyType;
                JsonElement value = prop.Value;
                Action set = () =>
                {
                    object v = Convert(value, mt, ctx);
                    if (m is FieldInfo f) f.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
                };
                if (ctx != null && NeedsDeferral(value)) ctx.Deferred.Add(set); else set();
            }
        }
        static bool NeedsDeferral(JsonElement v)
        {
            if (v.ValueKind == JsonValueKind.String) return v.GetString().StartsWith("#");
            if (v.ValueKind == JsonValueKind.Array) return v.EnumerateArray().Any(NeedsDeferral);
            if (v.ValueKind == JsonValueKind.Object) return v.EnumerateObject().Any(p => NeedsDeferral(p.Value));
            return false;
        }

        static object Convert(JsonElement v, Type t, PrefabContext ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt32());
                return Enum.ToObject(t, v.GetString().Split('|').Select(s => System.Convert.ToInt64(Enum.Parse(t, s.Trim()))).Aggregate(0L, (a, b) => a | b));
            }
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector2)) { float[] f = Floats(v); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(v); return new Vector3(f[0], f[1], f[2]); }
            if (t == typeof(Vector4)) { float[] f = Floats(v); return new Vector4(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Color)) { float[] f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f); }
            if (t == typeof(Quaternion))
            {
                float[] f = Floats(v);
                return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                string path = v.GetString();
                if (path.StartsWith("#"))
                {
                    Transform tr = path.Length == 1 ? ctx.Root.transform : ctx.Root.transform.Find(path.Substring(1));
                    if (tr == null) throw new InvalidOperationException("No object " + path + " in prefab " + ctx.Root.name);
                    if (t == typeof(GameObject)) return tr.gameObject;
                    return tr.gameObject.GetComponent(t);
                }
                Object asset = Resources.Load(path, t);
                if (asset == null) throw new InvalidOperationException("No asset " + path + " of type " + t.Name);
                return asset;
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], et, ctx), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], ctx));
                return list;
            }
            object instance = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            Apply(instance, v, ctx);
            return instance;
        }

        // ---------- Instantiate's copy ----------
        static readonly object Skip = new object();
        static bool Stops(Type t) { return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object) || t == null; }

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static, not [NonSerialized].
        /// Stand-in (UnityEngine) types keep all their own state, so every field of theirs is copied.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; !Stops(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool stub = t.Assembly == typeof(Object).Assembly;
                    if (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }
        /// <summary>
        /// In this stub, only string fields are given a value when null. Unity's serializer also
        /// leaves no serialized array, List or serializable class field null, but here those stay
        /// null unless the data or an initializer sets them.
        /// </summary>
        internal static void FillStrings(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
                if (f.FieldType == typeof(string) && f.GetValue(target) == null) f.SetValue(target, "");
        }
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
            // In this stub, a struct is returned as the same boxed value without walking its
            // fields. So an array, List or serializable class object inside it stays shared
            // between original and clone. An Object reference inside it is not redirected through
            // map either. Unity's Instantiate copies such nested data and remaps references to
            // objects within the cloned hierarchy.
            if (vt.IsValueType) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e = CopyValue(arr.GetValue(i), map); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) { object c = CopyValue(e, map); list.Add(c == Skip ? null : c); }
                return list;
            }
            if (vt.IsSerializable && vt.Assembly != typeof(object).Assembly)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(v, copy, map);
                return copy;
            }
            return Skip;
        }
    }
}
