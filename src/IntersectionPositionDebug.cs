/*
 * Each frame, in edit mode as well, copies this object's world position into the assigned
 * material's intersection-position vector.
 */
using UnityEngine;

[ExecuteAlways]
public class IntersectionPositionDebug : MonoBehaviour
{

    public Material material;
    void Start()
    {
        
    }

    void Update()
    {
        if(material == null)
        {
            return;
        }
        material.SetVector("_IntersectionPosition", transform.position);
    }
}
