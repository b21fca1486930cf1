/*
 * Lazy singleton for a component type: it returns the cached instance, otherwise one found in the
 * scene, otherwise one added to a new GameObject.
 */
using UnityEngine;

public abstract class UGUIDirector<T> : UGUIHandler where T : Component 
{
    protected static T __instance;
    
    public static T Instance
    {
        get
        {
            if (__instance != null)
            {
                return __instance;
            }
            
            __instance = FindObjectOfType<T>();
            
            if (__instance != null)
            {
                return __instance;
            }

            // The new GameObject is named after the type.
            __instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
            return __instance;
        }
    }
}
