// Stand-in for Unity's Object.Instantiate copy (what the engine does through serialization): an independent
// copy of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Copies a GameObject tree: every object (name, active flag, transform values) and every component with
    /// its fields. Game classes copy their inspector fields (see <see cref="InspectorWiring"/>) and keep their
    /// own start values for the rest, as Unity does; stand-in components copy all their fields except readonly
    /// ones. A reference to an object inside the copied tree points at its copy, one outside stays; arrays and
    /// lists are copied shallowly (elements remapped the same way); UnityEvents are never shared (the copy keeps
    /// its own); other objects are shared by a game class and left at the copy's own value by a stand-in.
    /// The copy is not wired again. Its Awake/OnEnable run once it is complete, if it is active.
    /// </summary>
    internal static class SceneCopy
    {
        private const BindingFlags DeclaredFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Instantiate(Component original, Transform parent)
        {
            var sourceRoot = original.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var components = new List<Component>();
            var copyRoot = CopyTree(sourceRoot, map, components);
            copyRoot.name = sourceRoot.name + "(Clone)";
            foreach (var source in components)
            {
                CopyFields(source, (Component)map[source], map);
            }
            if (parent != null)
            {
                copyRoot.transform.Reparent(parent);
            }
            else
            {
                copyRoot.transform.localPosition = sourceRoot.transform.position;
            }
            copyRoot.RefreshTree();
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<Component> components)
        {
            var copy = new GameObject(source.name);
            copy.SetActiveSilently(source.activeSelf);
            copy.transform.CopyValuesFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                componentCopy.Attach(copy);
                if (component is Behaviour)
                {
                    ((Behaviour)componentCopy).SetEnabledSilently(((Behaviour)component).enabled);
                }
                map[component] = componentCopy;
                components.Add(component);
            }
            foreach (var child in source.transform.Children)
            {
                CopyTree(child.gameObject, map, components).transform.Reparent(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            foreach (var field in InspectorWiring.InspectorFields(source.GetType()))
            {
                CopyField(field, source, copy, map, true);
            }
            for (var type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                if (InspectorWiring.IsGameType(type))
                {
                    continue;
                }
                foreach (var field in type.GetFields(DeclaredFields))
                {
                    if (!field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        CopyField(field, source, copy, map, false);
                    }
                }
            }
        }

        private static void CopyField(FieldInfo field, Component source, Component copy, Dictionary<Object, Object> map, bool gameType)
        {
            var value = field.GetValue(source);
            var own = field.GetValue(copy);
            if (value is UnityEventBase)
            {
                field.SetValue(copy, own ?? Activator.CreateInstance(value.GetType()));
                return;
            }
            field.SetValue(copy, CopyValue(value, map, gameType, own));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool gameType, object own)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object)
            {
                return Remap(value, map);
            }
            var array = value as Array;
            if (array != null)
            {
                var arrayCopy = (Array)array.Clone();
                for (int i = 0; i < arrayCopy.Length; i++)
                {
                    arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    listCopy.Add(Remap(item, map));
                }
                return listCopy;
            }
            return gameType ? value : own;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var unityObject = value as Object;
            Object mapped;
            if ((object)unityObject != null && map.TryGetValue(unityObject, out mapped))
            {
                return mapped;
            }
            return value;
        }
    }
}
