// Stand-in for what Unity's scene and prefab files give a script: the objects its inspector fields point at.
// Here every empty inspector field gets a new blank object when the component is added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Fills the inspector fields of a newly added component, before its Awake. An inspector field is an
    /// instance field declared by a game class (not by a stand-in), public or [SerializeField], not
    /// [NonSerialized], readonly or a delegate. Each one of a UnityEngine.Object type that is still null gets:
    /// GameObject: a new child GameObject named after the field; Transform/RectTransform: that child's transform;
    /// another component type: a child with that component, itself filled the same way (a type already being
    /// built up the chain or an abstract type stays null); any other Object type (Sprite, Material, TextAsset,
    /// AudioMixer, ...): a new blank instance named after the field.
    /// Arrays and lists are left as they are. An AnimationCurve field gets a straight curve from (0,0) to (1,1).
    /// </summary>
    internal static class InspectorWiring
    {
        private static readonly Dictionary<Type, List<FieldInfo>> FieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static void Fill(Component component, List<Type> typesBeingBuilt)
        {
            foreach (var field in InspectorFields(component.GetType()))
            {
                // Unity serialises a curve field as a curve, never null; the scene's keys are not here, so
                // the stand-in curve runs straight from (0,0) to (1,1).
                if (field.FieldType == typeof(AnimationCurve) && field.GetValue(component) == null)
                {
                    field.SetValue(component, new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
                    continue;
                }
                if (!typeof(Object).IsAssignableFrom(field.FieldType) || (Object)field.GetValue(component) != null)
                {
                    continue;
                }
                field.SetValue(component, CreateBlank(field.FieldType, field.Name, component.transform, typesBeingBuilt));
            }
        }

        private static Object CreateBlank(Type type, string name, Transform owner, List<Type> typesBeingBuilt)
        {
            if (type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return NewChild(name, owner);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return NewChild(name, owner).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return typesBeingBuilt.Contains(type) ? null : NewChild(name, owner).AddComponent(type, typesBeingBuilt);
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static GameObject NewChild(string name, Transform owner)
        {
            var child = new GameObject(name);
            child.transform.Reparent(owner);
            return child;
        }

        /// <summary>The inspector fields of the game classes in the chain, most-derived class first.</summary>
        internal static List<FieldInfo> InspectorFields(Type type)
        {
            List<FieldInfo> fields;
            if (FieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var declaring = type; declaring != null && IsGameType(declaring); declaring = declaring.BaseType)
            {
                foreach (var field in declaring.GetFields(flags))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            FieldCache[type] = fields;
            return fields;
        }

        /// <summary>True for classes of the game (and its framework), false for the stand-ins.</summary>
        internal static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly;
        }
    }
}
