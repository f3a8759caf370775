using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameObjectExtension
{
    /// <summary>
    /// The layer of every object in the hierarchy, for SetHierarchyLayers to restore.
    /// </summary>
    public static Dictionary<GameObject, int> GetHierarchyLayers(this GameObject gameObject)
    {
        return gameObject.GetComponentsInChildren<Transform>(true).ToDictionary(t => t.gameObject, t => t.gameObject.layer);
    }

    /// <summary>
    /// Objects added to the hierarchy since the layers were taken keep theirs.
    /// </summary>
    public static void SetHierarchyLayers(this GameObject gameObject, Dictionary<GameObject, int> layers)
    {
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (layers.TryGetValue(t.gameObject, out int layer))
            {
                t.gameObject.layer = layer;
            }
        }
    }

    /// <summary>
    /// Sets the layer of the whole hierarchy.
    /// </summary>
    public static void SetLayer(this GameObject gameObject, int layer)
    {
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Copies the hierarchy keeping only components of the allowed types (or types derived from
    /// them); the copy is named after the original with the suffix.
    /// </summary>
    public static GameObject CloneIncludeComponents(this GameObject gameObject, List<Type> allowedComponents, string nameSuffix)
    {
        GameObject clone = Object.Instantiate(gameObject);
        clone.name = gameObject.name + " " + nameSuffix;
        foreach (Component component in clone.GetComponentsInChildren<Component>(true))
        {
            if (!allowedComponents.Any(type => type.IsInstanceOfType(component)))
            {
                Object.DestroyImmediate(component);
            }
        }
        return clone;
    }
}
