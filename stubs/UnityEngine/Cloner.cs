// Stand-in for Unity's Instantiate (engine not available here): copies a hierarchy, its components' serialized fields,
// and re-points references that lead inside the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Host-side: the copying behind Object.Instantiate.
    // Game classes copy what Unity serializes (public or [SerializeField] fields of serializable types);
    // stand-in classes (this assembly) copy all their fields except [NonSerialized] ones, since those fields are the engine's state.
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject;
            if (original is Component sourceComponent)
            {
                sourceObject = sourceComponent.owner;
            }
            if (sourceObject == null)
            {
                return CloneAsset(original);
            }
            if (parent != null && parent.destroyed)
            {
                parent = null;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone;
            World.suspendDepth++;
            try
            {
                clone = CloneTree(sourceObject, map, pairs, parent != null ? World.SceneOf(parent) : World.activeScene);
                clone.name = sourceObject.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                Transform t = clone.transformComponent;
                Transform src = sourceObject.transformComponent;
                if (parent != null)
                {
                    World.SetParent(t, parent, false);
                }
                if (parent == null || position.HasValue)
                {
                    t.position = position ?? src.position;
                    t.rotation = rotation ?? src.rotation;
                }
            }
            finally
            {
                World.suspendDepth--;
            }
            World.Refresh(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, SceneData scene)
        {
            GameObject go = new GameObject(source.name, source.transformComponent is RectTransform, scene);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeFlag = source.activeFlag;
            map[source] = go;
            go.transformComponent.CopyPlacementFrom(source.transformComponent);
            map[source.transformComponent] = go.transformComponent;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                World.Register(copy);
            }
            foreach (Transform child in source.transformComponent.children)
            {
                if (child.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child.owner, map, pairs, scene);
                World.SetParent(childCopy.transformComponent, go.transformComponent, false);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Create(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // A new game component gets Unity's serialized defaults: empty strings, arrays and lists instead of null.
        internal static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (f.FieldType == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (f.FieldType.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
                    {
                        continue;
                    }
                    if (!engine && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || !IsSerializableType(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map, engine, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engine, int depth)
        {
            // A null value stays null in the copy, whereas Unity's serializer, which cannot store
            // null for [Serializable] class fields, gives such a field a new instance.
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            // A struct is returned as is, so Object references inside a [Serializable] struct keep
            // pointing at the original hierarchy, unlike Unity's Instantiate, which re-points them
            // to the copy.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, engine, depth), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, engine, depth));
                }
                return copy;
            }
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return engine ? value : null;
            }
            // Past ten nested levels the instance is shared with the original, whereas Unity's
            // serializer stops at that depth and does not carry the object over.
            if (IsSerializableType(type) && depth < 10)
            {
                object copy = Create(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // Other class instances are shared (engine stand-ins only; game fields of such types are not copied).
            return value;
        }

        // Types Unity serializes: primitives, enums, strings, engine objects, one-level arrays and lists of
        // these, and [Serializable] classes and structs.
        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(t.GetGenericArguments()[0]);
            }
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        private static bool IsSerializableElement(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }
    }
}
