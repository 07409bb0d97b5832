// Stand-in for UnityEngine's script attributes (Unity engine).
using System;

namespace UnityEngine
{
    // A private field the serializer (and Instantiate) carries.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    // Adding the script also adds the component it requires.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        readonly Type _type;

        public RequireComponent(Type requiredComponent)
        {
            _type = requiredComponent;
        }

        internal static void AddRequired(GameObject go, Type scriptType)
        {
            foreach (RequireComponent r in (RequireComponent[])scriptType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r._type != null && go.GetComponent(r._type) == null)
                {
                    go.AddComponent(r._type);
                }
            }
        }
    }
}
