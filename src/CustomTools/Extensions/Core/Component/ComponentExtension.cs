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
            // ReferenceEquals detects only a true null reference, bypassing Unity's overloaded
            // equality for components.
            if (ReferenceEquals(component, null))
                component = c.gameObject.AddComponent<T>();

            return component;
        }
    }

}
