using UnityEngine;

namespace CustomTools.Extensions.Core.Component
{
    public static class ComponentExtension
    {		
        /// <summary>
        /// Try get component. If it is not exist, create.
        /// </summary>
        public static T GetOrAddComponent<T>(this UnityEngine.Component c) where T : UnityEngine.Component
        {
            T component = c.GetComponent<T>();
            // The engine's equality also treats a missing or destroyed component as null.
            if (component == null)
                component = c.gameObject.AddComponent<T>();

            return component;
        }
    }

}
