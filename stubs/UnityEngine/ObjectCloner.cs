// Part of the Unity engine stand-in: Object.Instantiate. A deep copy of a GameObject hierarchy: components made
// fresh (any constructor visibility), serialized fields copied, references to parts of the copied hierarchy
// pointed at the copies, [Serializable] values copied deeply; then Awake/OnEnable if the copy is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const int MaxDepth = 10;

        public static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if ((object)original == null || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            var go = original as GameObject;
            if ((object)go == null && original is Component comp)
                go = comp.gameObject;
            if ((object)go == null)
                return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(go, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, map, 0);
            }
            copy.name = go.name + "(Clone)";

            var ct = copy.transform;
            var ot = go.transform;
            if ((object)parent == null)
            {
                ct.localPosition = ot.position;
                ct.localRotation = ot.rotation;
                ct.localScale = ot.lossyScale;
                copy.m_rootScene = SceneRegistry.activeSceneData;
                copy.m_rootScene.roots.Add(copy);
            }
            else
            {
                ct.m_parent = parent;
                parent.m_children.Add(ct);
                if (worldSpace)
                {
                    ct.position = ot.position;
                    ct.rotation = ot.rotation;
                }
            }

            if (copy.inScene && copy.activeInHierarchy)
                EngineLoop.OnActiveChanged(copy, false, true);
            return (Object)map[original];
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
                ScriptableObject.SendCreated(so);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, null, src.transform is RectTransform);
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.SetActiveSilently(src.activeSelf);
            copy.transform.CopyLocalFrom(src.transform);
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform)
                    continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = copy;
                copy.m_components.Add(nc);
                if (c is Behaviour b)
                    ((Behaviour)nc).SetEnabledSilently(b.enabled);
                map[c] = nc;
            }
            foreach (var ch in src.transform.m_children)
            {
                var chCopy = CloneTree(ch.gameObject, map);
                chCopy.transform.m_parent = copy.transform;
                copy.transform.m_children.Add(chCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields.Of(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (SerializedFields.IsPlainValue(type))
                return value;
            if (depth > MaxDepth)
                return null;
            if (type.IsArray)
            {
                var src = (Array)value;
                var arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    arr.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (SerializedFields.IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType)
            {
                // a fresh box: plain fields as they are, serialized ones copied
                var box = Activator.CreateInstance(type);
                // Unity rebuilds a serializable struct from its serialized fields alone, but here
                // every field of the struct, serialized or not, carries over to the copy.
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(box, f.GetValue(value));
                CopyFields(value, box, map, depth + 1);
                return box;
            }
            object copy;
            try
            {
                copy = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return value;
            }
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
