using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class GlueFaksimile : IDisposable
{
    /// <summary>
    /// Only components of these types are copied onto the clone by CloneIncludeComponents.
    /// </summary>
    List<Type> allowedComponents = new List<Type>()
    {
        typeof(Transform), typeof(AtomicUnit), typeof(MeshRenderer), typeof(MeshFilter), typeof(Collider),
        typeof(InflatingDoubleSidedStickyTape),
    };

    public Transform transform;
    
    public Transform alignedTransform;
    
    public Transform cloneTransform;

    public InflatingDoubleSidedStickyTape fakeGlue;
    public Rigidbody rb;
    public List<Collider> colliders;
    GameObject original;
    Dictionary<GameObject, int> layerHierarchy;
    public GlueFaksimile(InflatingDoubleSidedStickyTape glue)
    {
        transform = new GameObject("Glue Faksimile").transform;
        alignedTransform = new GameObject("Glue Aligned Transform").transform;
        transform.position = glue.position;
        // The root's forward axis is set opposite the tape normal and its up axis opposite the
        // tape direction. Aligning this root with another tape's normal and direction pose then
        // makes the two tapes face each other.
        transform.rotation = Quaternion.LookRotation(-glue.normal, -glue.direction);
        alignedTransform.position = glue.position;
        alignedTransform.rotation = glue.transform.parent.rotation;
        alignedTransform.SetParent(transform, true);
        original = glue.transform.parent.gameObject;
        GameObject clone = glue.transform.parent.gameObject.CloneIncludeComponents(allowedComponents, "Faksimile");
        clone.AddComponent<Rigidbody>();
        clone.transform.SetParent(transform, true);
        cloneTransform = clone.transform;
        fakeGlue = clone.GetComponentInChildren<InflatingDoubleSidedStickyTape>();
        colliders = new List<Collider>(clone.GetComponentsInChildren<Collider>());
        // Only colliders on layer 0 are kept.
        colliders = colliders.Where(c => c.gameObject.layer == 0).ToList();
        // The layers are recorded before hiding so that Dispose can put each object back on its
        // own layer.
        layerHierarchy = GameObjectExtension.GetHierarchyLayers(original);
        original.SetLayer(LayerMask.NameToLayer("Hidden"));
    }
    
    public void Deactivate()
    {
        transform.gameObject.SetActive(false);
    }

    public void Sweep()
    {
        
    }

    public void Dispose()
    {
        original.SetHierarchyLayers(layerHierarchy);
        Object.Destroy(transform.gameObject);
    }
}
