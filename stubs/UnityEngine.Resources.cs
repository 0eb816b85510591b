// Stand-in for UnityEngine.Resources: loads text, ScriptableObject JSON and prefabs (recipe, class rule or blank) from the Resources folder, and clones live hierarchies (Unity is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        const int FillDepth = 4;

        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        static readonly Dictionary<string, Type> behaviourTypes = new Dictionary<string, Type>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (cache.TryGetValue((type, path), out Object cached))
            {
                return (T)cached;
            }
            Object result;
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                result = LoadText(path);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                result = LoadScriptable(path, type);
            }
            else if (type == typeof(GameObject))
            {
                result = BuildPrefab(path);
            }
            else
            {
                // Any other Object type gets a new blank instance named after the path even when
                // no file exists, whereas Unity's Load returns null.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = LastPart(path);
            }
            if (result != null)
            {
                cache[(type, path)] = result;
            }
            return (T)result;
        }

        /// <summary>True if a recipe file exists for the path (a class rule does not depend on the folder).</summary>
        internal static bool HasRecipe(string path) => File.Exists(FilePath(path, ".json"));

        static string FilePath(string path, string extension) => Path.Combine(Root, path + extension);

        static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        static TextAsset LoadText(string path)
        {
            // Only .csv, .json and .txt files are read as text here, whereas Unity also reads
            // other text extensions such as .xml and .bytes.
            foreach (string extension in new[] { ".csv", ".json", ".txt" })
            {
                string file = FilePath(path, extension);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = LastPart(path) };
                }
            }
            return null;
        }

        static Object LoadScriptable(string path, Type type)
        {
            // A missing JSON file gives null, as Unity does for a missing asset. A file that
            // exists is populated field by field under Unity's serialization rule.
            string file = FilePath(path, ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(file))))
            {
                Serializer.Populate(reader, asset);
            }
            asset.name = LastPart(path);
            return asset;
        }

        // ---- prefabs ----

        /// <summary>A fresh, not yet live prefab hierarchy for the path: recipe, else class rule, else blank.</summary>
        internal static GameObject BuildPrefab(string path)
        {
            string name = LastPart(path);
            var built = new List<Component>();
            GameObject root;
            string recipe = FilePath(path, ".json");
            if (File.Exists(recipe))
            {
                var fieldSets = new List<(Component, JObject)>();
                root = BuildNode(JObject.Parse(File.ReadAllText(recipe)), name, null, fieldSets, built);
                foreach ((Component component, JObject fields) in fieldSets)
                {
                    foreach (JProperty p in fields.Properties())
                    {
                        SetMember(component, p.Name, p.Value, root, path);
                    }
                }
            }
            else
            {
                // With no recipe, a prefab is still built: a GameObject carrying the MonoBehaviour
                // whose name matches the last path part, or a blank one if none matches. Unity's
                // Load returns null for a missing prefab.
                root = new GameObject(name, false);
                Type type = FindBehaviourType(name);
                if (type != null)
                {
                    AddTracked(root, type, built);
                }
            }
            foreach (Component c in built.ToArray())
            {
                FillReferences(c, 0);
            }
            root.prefabPath = path;
            return root;
        }

        static Component AddTracked(GameObject g, Type type, List<Component> built)
        {
            int before = g.components.Count;
            Component c = g.AddComponent(type);
            built.AddRange(g.components.Skip(before));
            return c;
        }

        static GameObject BuildNode(JObject node, string name, Transform parent, List<(Component, JObject)> fieldSets, List<Component> built)
        {
            var g = new GameObject(name, false);
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
            }
            g.activeSelfValue = node.Value<bool?>("active") ?? true;
            g.tag = node.Value<string>("tag") ?? g.tag;
            foreach (JToken spec in node["components"] ?? new JArray())
            {
                string typeName = spec.Value<string>("type");
                Type type = FindComponentType(typeName);
                if (type == null)
                {
                    Debug.LogError("Recipe for '" + name + "': unknown component type '" + typeName + "'");
                    continue;
                }
                Component c = AddTracked(g, type, built);
                if (spec["fields"] is JObject fields)
                {
                    fieldSets.Add((c, fields));
                }
            }
            Transform t = g.transform;
            t.localPosition = node["localPosition"]?.ToObject<Vector3>(Serializer) ?? t.localPosition;
            t.localEulerAngles = node["localEulerAngles"]?.ToObject<Vector3>(Serializer) ?? t.localEulerAngles;
            t.localScale = node["localScale"]?.ToObject<Vector3>(Serializer) ?? t.localScale;
            ((RectTransform)t).sizeDelta = node["sizeDelta"]?.ToObject<Vector2>(Serializer) ?? ((RectTransform)t).sizeDelta;
            foreach (JToken child in node["children"] ?? new JArray())
            {
                BuildNode((JObject)child, child.Value<string>("name") ?? "GameObject", t, fieldSets, built);
            }
            return g;
        }

        static void SetMember(object target, string name, JToken value, GameObject root, string path)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
            }
            Debug.LogError("Recipe '" + path + "': " + target.GetType().Name + " has no field '" + name + "'");
        }

        static object Convert(JToken token, Type type, GameObject root)
        {
            if (token.Type == JTokenType.String && typeof(Object).IsAssignableFrom(type) && ((string)token).StartsWith("@"))
            {
                return ResolveReference(root, ((string)token).Substring(1), type);
            }
            return token.ToObject(type, Serializer);
        }

        static object ResolveReference(GameObject root, string path, Type type)
        {
            Transform t = root.transform.Find(path);
            if (t == null)
            {
                Debug.LogError("Recipe '" + root.name + "': no object at '@" + path + "'");
                return null;
            }
            if (type == typeof(GameObject))
            {
                return t.gameObject;
            }
            return typeof(Transform).IsAssignableFrom(type) ? t : t.gameObject.GetComponent(type);
        }

        /// <summary>Null serialized Component/GameObject fields get a child named after the field holding one; null arrays and lists become empty.</summary>
        static void FillReferences(Component c, int depth)
        {
            // Unlike Unity, where an unassigned reference field stays null, each null GameObject,
            // Transform or concrete component field gets a new child named after the field.
            // Components added this way are filled in turn, so at most FillDepth (4) levels of
            // such children are created.
            foreach (FieldInfo f in SceneCloner.SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                if (ft.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(c, Activator.CreateInstance(ft));
                }
                else if (depth < FillDepth && IsFillable(ft))
                {
                    var child = new GameObject(f.Name, false);
                    child.transform.SetParent(c.transform, false);
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, child);
                    }
                    else if (typeof(Transform).IsAssignableFrom(ft))
                    {
                        f.SetValue(c, child.transform);
                    }
                    else
                    {
                        var added = new List<Component>();
                        f.SetValue(c, AddTracked(child, ft, added));
                        foreach (Component a in added)
                        {
                            FillReferences(a, depth + 1);
                        }
                    }
                }
            }
        }

        static bool IsFillable(Type ft)
        {
            if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform))
            {
                return true;
            }
            return typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters
                && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour);
        }

        // ---- type lookup ----

        static IEnumerable<Type> AllTypes()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    yield return t;
                }
            }
        }

        static Type FindType(Dictionary<string, Type> memo, string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!memo.TryGetValue(name, out Type found))
            {
                Type[] candidates = AllTypes()
                    .Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && (t.FullName == name || t.Name == name))
                    .ToArray();
                found = candidates.FirstOrDefault(t => t.FullName == name)
                    ?? candidates.FirstOrDefault(t => t.Namespace == null)
                    ?? candidates.FirstOrDefault();
                memo[name] = found;
            }
            return found;
        }

        static Type FindBehaviourType(string name) => FindType(behaviourTypes, name, typeof(MonoBehaviour));

        static Type FindComponentType(string name) => FindType(componentTypes, name, typeof(Component));
    }

    /// <summary>Unity's serialization rule for JSON: public fields and [SerializeField] private fields.</summary>
    sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            bool unityRule = typeof(Object).IsAssignableFrom(objectType)
                || (objectType.IsDefined(typeof(SerializableAttribute), false) && !(objectType.Namespace ?? "").StartsWith("System"));
            return unityRule ? SceneCloner.SerializedFields(objectType).Cast<MemberInfo>().ToList() : base.GetSerializableMembers(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            if (member is FieldInfo)
            {
                p.Readable = true;
                p.Writable = true;
            }
            return p;
        }
    }

    /// <summary>Clones a live hierarchy the way Instantiate does: serialized fields copied, references inside it remapped.</summary>
    static class SceneCloner
    {
        static readonly Type[] EngineBases =
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform),
        };

        static readonly Dictionary<Type, FieldInfo[]> serializedCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public (not [NonSerialized]) or [SerializeField] instance fields, base classes too, below the engine bases.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedCache.TryGetValue(type, out FieldInfo[] fields))
            {
                fields = OwnFields(type)
                    .Where(f => !f.IsInitOnly && ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false)))
                    .ToArray();
                serializedCache[type] = fields;
            }
            return fields;
        }

        static IEnumerable<FieldInfo> OwnFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && !EngineBases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    yield return f;
                }
            }
        }

        internal static GameObject Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject clone = CloneTree(source.transform, null, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
                if (from is Behaviour fb && to is Behaviour tb)
                {
                    tb.enabled = fb.enabled;
                }
            }
            return clone;
        }

        static GameObject CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, false) { tag = src.gameObject.tag };
            g.activeSelfValue = src.gameObject.activeSelf;
            map[src.gameObject] = g;
            map[src] = g.transform;
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
            }
            foreach (Component c in src.gameObject.components.Skip(1))
            {
                if (c.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                copy.OnAdded();
                map[c] = copy;
                pairs.Add((c, copy));
            }
            g.transform.localPosition = src.localPosition;
            g.transform.localRotation = src.localRotation;
            g.transform.localScale = src.localScale;
            ((RectTransform)g.transform).sizeDelta = ((RectTransform)src).sizeDelta;
            foreach (Transform child in src.children)
            {
                CloneTree(child, g.transform, map, pairs);
            }
            return g;
        }

        /// <summary>Copies fields: all of a stand-in's own state, the serialized ones of a game class.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            Assembly stubs = typeof(Object).Assembly;
            IEnumerable<FieldInfo> fields = from.GetType().Assembly == stubs
                ? OwnFields(from.GetType()).Where(f => !f.IsInitOnly)
                : SerializedFields(from.GetType());
            foreach (FieldInfo f in fields)
            {
                if (TryCopy(f.GetValue(from), map, 0, out object value))
                {
                    f.SetValue(to, value);
                }
            }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            switch (v)
            {
                case null:
                case string:
                case ValueType:
                    return true;
                case Object o:
                    result = map.TryGetValue(o, out Object mapped) ? mapped : o;
                    return true;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(TryCopy(array.GetValue(i), map, depth + 1, out object item) ? item : null, i);
                    }
                    result = copy;
                    return true;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    list.Add(TryCopy(item, map, depth + 1, out object c) ? c : null);
                }
                result = list;
                return true;
            }
            // Nested [Serializable] objects are copied only to depth 8, while Unity's serializer
            // stops at depth 10. Past the limit, TryCopy returns false and the field keeps the
            // copy's default value.
            if (depth < 8 && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System") && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in SerializedFields(type))
                {
                    if (TryCopy(f.GetValue(v), map, depth + 1, out object fv))
                    {
                        f.SetValue(copy, fv);
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}
