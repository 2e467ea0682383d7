// Stands in for the Unity engine: UnityEngine.Object (null/destroyed semantics), ScriptableObject, field attributes.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public string name
        {
            get { return this is Component c && (object)c.gameObject != null ? c.gameObject._name : _name; }
            set { if (this is Component c && (object)c.gameObject != null) c.gameObject._name = value; else _name = value; }
        }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && !this; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives the short type name, as "Cube (GameObject)"; Unity gives the namespace-qualified
        /// name, as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Host.DestroyObject(o); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Create(typeof(T), null); }
        internal static ScriptableObject Create(Type t, string json)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            so.name = "";
            if (json != null) JsonUtility.FromJsonOverwrite(json, so);
            Host.Send(so, "Awake");
            Host.Send(so, "OnEnable");
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
}
