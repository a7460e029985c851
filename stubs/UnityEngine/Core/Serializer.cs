// Stand-in for the engine's serializer (UnityEngine): field defaults on creation, Instantiate's copy, JSON assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Engine-side types (this assembly, UnityEngine.*) keep their whole state in fields; scripts follow the serializer's rule.
        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && Serializable(e);
            }
            if (t.Assembly == typeof(object).Assembly) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericParameter || t.IsPointer) return false;
            if (t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var cached)) return cached;
            bool all = IsEngine(t);
            var list = new List<FieldInfo>();
            for (var c = t; c != null && !IsBase(c); c = c.BaseType)
                foreach (var f in c.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!all && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
                    list.Add(f);
                }
            return fieldCache[t] = list.ToArray();
        }

        // Null List/array/serializable-class fields get an empty instance, as after the engine's deserialization.
        internal static void ApplyDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(o) != null || !Serializable(t) || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                object v = null;
                if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    v = Activator.CreateInstance(t, true);
                    if (!IsList(t)) ApplyDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        internal static Component NewComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            ApplyDefaults(c);
            return c;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var r) ? r : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[e.Key] = CopyValue(e.Value, map, depth);
                return n;
            }
            if (depth > 10 || !Serializable(t) || (t.IsValueType && IsEngine(t))) return v;
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            if (map == null) return d;
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var p = part;
                if (p.Target is Object target && map.TryGetValue(target, out var clone))
                    p = Delegate.CreateDelegate(d.GetType(), clone, p.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var rootGo = original as GameObject ?? (original as Component)?.gameObject;
            if (rootGo == null)
            {
                var n = (Object)New(original.GetType());
                CopyFields(original, n, null, 0);
                n.name = original.name + "(Clone)";
                (n as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                return n;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var clone = CloneTree(rootGo, map, pairs);
            clone.name = rootGo.name + "(Clone)";
            foreach (var (src, dst) in pairs)
            {
                if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
                CopyFields(src, dst, map, 0);
            }
            foreach (var (_, dst) in pairs) (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            var ct = clone.transform; var ot = rootGo.transform;
            if (parent != null)
            {
                ct.parentT = parent;
                parent.children.Add(ct);
            }
            else { ct.localPos = ot.position; ct.localRot = ot.rotation; }
            if (clone.activeInHierarchy) EngineHost.Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var st = src.transform;
            var g = new GameObject(src.name, st is RectTransform ? new[] { typeof(RectTransform) } : null);
            g.tag = src.tag; g.layer = src.layer; g.SetActiveQuiet(src.activeSelf);
            var t = g.transform;
            t.localPos = st.localPos; t.localRot = st.localRot; t.localScl = st.localScl;
            if (st is RectTransform sr && t is RectTransform tr)
            { tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.anchoredPosition = sr.anchoredPosition; tr.sizeDelta = sr.sizeDelta; tr.pivot = sr.pivot; }
            map[src] = g; map[st] = t;
            foreach (var c in src.components)
            {
                if (c == st || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in st.children)
            {
                var cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        // Fills serialized fields of plain values (text, numbers, flags) from a JSON object keyed by field name.
        internal static void FillFromJson(object target, JsonElement e)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out var p) || p.ValueKind == JsonValueKind.Null) continue;
                // Enum, array, list and nested-class fields are skipped even when the JSON holds
                // them, whereas Unity restores every serialized field of a loaded asset.
                if (f.FieldType == typeof(string)) f.SetValue(target, p.GetString());
                else if (f.FieldType.IsPrimitive) f.SetValue(target, Convert.ChangeType(p.GetRawText(), f.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }
}
