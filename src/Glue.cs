/*
 * Records a strip of glue as points and normals in this object's local space, spawning a growing
 * sphere particle for each point it accepts. Points arrive through PotentialAddGluePoint, which
 * drops any point too close to the previous one. Finish then reduces the points to a mean point, a
 * mean normal and a direction. Overlap scores how closely another glue's points lie to this one's,
 * and Merge takes over the other glue's children. Write and Read persist the points, local pose
 * and both unit references, and Read rebuilds the particles instantly before calling Finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class Glue : Persistable
{
    /// <summary>
    /// Used three ways: as the minimum spacing between accepted points, as the basis of particle
    /// size (diameter about 2 × minDistance, scaled by 0.8 to 1.2), and as the distance within
    /// which Overlap gives a full score.
    /// </summary>
    public float minDistance = 0.1f;
    public float growDuration = 0.5f;
    public List<Vector3> localPoints;
    public List<Vector3> localNormals;
    public Material material;
    /// <summary>
    /// This is evaluated lazily, so each enumeration uses the transform as it is at that moment.
    /// </summary>
    public IEnumerable<Vector3> worldPoints => localPoints.Select(p => transform.TransformPoint(p));
    public IEnumerable<Vector3> worldNormals => localNormals.Select(n => transform.TransformDirection(n));

    private AnimationCurve ease = AnimationCurve.EaseInOut(0, 0, 1, 1);
    private Vector3 localMeanPoint;
    private Vector3 localMeanNormal;
    private Vector3 localDirection;
    public AtomicUnit parentUnit;
    public AtomicUnit otherUnit;
    public Vector3 normal => transform.TransformDirection(localMeanNormal);
    public Vector3 position => transform.TransformPoint(localMeanPoint);
    public Vector3 direction => transform.TransformDirection(localDirection);
    /// <summary>
    /// Must run before points are added, because the lists are created here. Passing false to
    /// SetParent keeps the local values, so the glue's pose is taken as relative to the parent.
    /// </summary>
    public void Init(GameObject parent, AtomicUnit parentUnit)
    {
        this.parentUnit = parentUnit;
        transform.SetParent(parent.transform, false);
        localPoints = new List<Vector3>();
        localNormals = new List<Vector3>();
    }

    /// <summary>
    /// Expects at least one point and one normal, because it divides by both counts.
    /// </summary>
    public void Finish()
    {
        localMeanPoint = Vector3.zero;
        localMeanNormal = Vector3.zero;
        localDirection = Vector3.zero;
        var start = localPoints.Count > 0 ? localPoints[0] : Vector3.zero;
        foreach (var p in localPoints)
        {
            localMeanPoint += p;
        }
        foreach (var n in localNormals)
        {
            localMeanNormal += n;
        }
        // The offsets from the first point are averaged, giving the direction from the first point
        // toward the centroid. Example: points (0,0,0), (1,0,0) and (2,0,0) sum to (3,0,0), which
        // divided by 3 is (1,0,0) and stays (1,0,0) after normalizing.
        foreach (var p in localPoints)
        {
            localDirection += p - start;
        }
        localMeanPoint /= localPoints.Count;
        localMeanNormal /= localNormals.Count;
        localDirection /= localPoints.Count;
        localDirection.Normalize();
    }
    
    /// <summary>
    /// Scales the particle up from zero and slides it from localFrom to its current local position
    /// along the ease curve. The assignments after the loop snap it to the exact target. When
    /// duration is 0 the loop condition is false at once, so the particle snaps without the
    /// division ever running.
    /// </summary>
    private IEnumerator Grow(Transform tf, Vector3 localFrom, float duration)
    {
        float t = Time.time;
        Vector3 targetScale = tf.localScale;
        Vector3 targetLocalPosition = tf.localPosition;
        while (t > Time.time - duration)
        {
            float a = ease.Evaluate((Time.time - t) / duration);
            tf.localScale = Vector3.Lerp(Vector3.zero, targetScale, a);
            tf.localPosition = Vector3.Lerp(localFrom, targetLocalPosition, a);
            yield return null;
        }
        tf.localScale = targetScale;
        tf.localPosition = targetLocalPosition;
    }

    /// <summary>
    /// The first point is always accepted. A later point is kept only if it is more than
    /// minDistance, in world space, from the last accepted point. Example: with minDistance 0.1 and
    /// the last point at the origin, a point at (0.05,0,0) is dropped.
    /// </summary>
    public void PotentialAddGluePoint(Vector3 position, Vector3 normal)
    {
        if (localPoints.Count == 0)
        {
            AddPoint(position, normal);
        } else if (Vector3.Distance(transform.TransformPoint(localPoints[localPoints.Count-1]), position) > minDistance)
        {
            AddPoint(position, normal);
        }
    }

    private void AddPoint(Vector3 position, Vector3 normal)
    {
        // Points are stored in local space so they move with the object.
        localPoints.Add(transform.InverseTransformPoint(position));
        localNormals.Add(transform.InverseTransformDirection(normal));

        CreateFoamParticle(position);
    }
    private void CreateFoamParticle(Vector3 position)
    {
        GameObject particle = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        particle.SetLayer(gameObject.layer);
        particle.transform.SetParent(transform);
        particle.transform.position = position;
        particle.transform.rotation = UnityEngine.Random.rotation;
        particle.transform.localScale = Vector3.one * minDistance * 2 * UnityEngine.Random.Range(0.8f, 1.2f);
        particle.GetComponent<MeshRenderer>().material = material;
        // The new point is already in the list, so the second-to-last entry is the previous point
        // and the particle grows out from it. The very first particle grows from its own point.
        Vector3 middlePoint = localPoints[localPoints.Count > 1 ? localPoints.Count - 2 : 0];
        StartCoroutine(Grow(particle.transform, middlePoint, growDuration));
    }

    private void OnDrawGizmos()
    {        
        Gizmos.DrawSphere(transform.TransformPoint(localMeanPoint), 0.3f);
        Gizmos.DrawLine(transform.TransformPoint(localMeanPoint), transform.TransformPoint(localMeanPoint + localMeanNormal));
        
    }

    /*
     * returns value from 0 to 1 indicating overlap quality
     */
    public float Overlap(Glue other)
    {
        // For each point the score is Clamp01(2 − d/minDistance), where d is the distance to the
        // nearest point of the other glue. It is 1 when d ≤ minDistance and falls to 0 at twice
        // that distance. Example: with minDistance 0.1 and d = 0.15 the score is 0.5. Scores are
        // averaged over this glue's point count.
        float result = 0;
        //assuming thats there are the same amount of points in both Glues
        foreach (var p in worldPoints)
        {
            //pick a closest point
            float closestDistance = other.worldPoints
                .Select(otherP =>
                {                    
                    return (p - otherP).magnitude;
                })
                .OrderBy(x => x)
                .First();
            result += Mathf.Clamp01(1 + (minDistance-closestDistance)/minDistance);
        }
        return result / localPoints.Count ;
    }

    public void Merge(Glue other)
    {
        // Storing the other glue's unit lets Dispose and Write treat this glue as a join between
        // two units.
        otherUnit = other.parentUnit;
        // A copy of the child list, since moving a child while enumerating would skip the next one.
        foreach (Transform child in other.transform.Cast<Transform>().ToList())
        {
            child.SetParent(transform, true);
        }
        //destroy remainings
        Destroy(other.gameObject);
    }

    /// <summary>
    /// The write order is count and points, count and normals, local pose, then the two references.
    /// Read consumes the values in exactly this order.
    /// </summary>
    public override void Write(GameDataWriter writer)
    {
        writer.Write(localPoints.Count);
        foreach (var p in localPoints)
        {
            writer.Write(p);
        }
        writer.Write(localNormals.Count);
        foreach (var n in localNormals)
        {
            writer.Write(n);
        }
        writer.Write(transform.localPosition);
        writer.Write(transform.localRotation);
        writer.Write(parentUnit);
        writer.Write(otherUnit);
    }

    public override void Read(GameDataReader reader)
    {
        // Old particles are removed first so that rebuilding does not duplicate them.
        transform.ClearChildren();
        localPoints = new List<Vector3>();
        localNormals = new List<Vector3>();
        int pointsCount = reader.ReadInt();
        for (int i = 0; i < pointsCount; i++)
        {
            localPoints.Add(reader.ReadVector3());
        }
        int normalsCount = reader.ReadInt();
        for (int i = 0; i < normalsCount; i++)
        {
            localNormals.Add(reader.ReadVector3());
        }        
        transform.localPosition = reader.ReadVector3();
        transform.localRotation = reader.ReadQuaternion();
        parentUnit = reader.ReadReference<AtomicUnit>();
        otherUnit = reader.ReadReference<AtomicUnit>();
        // A zero duration makes Grow snap each rebuilt particle to full size.
        growDuration = 0;
        for (int i = 0; i < pointsCount; i++)
        {
            CreateFoamParticle(transform.TransformPoint(localPoints[i]));   
        }
        Finish();
    }

    /// <summary>
    /// Only a merged glue, one with both units set, separates its units: the parent unit becomes a
    /// root and the other unit detaches.
    /// </summary>
    public void Dispose()
    {
        if (parentUnit != null && otherUnit != null)
        {
            parentUnit.MakeRoot();
            otherUnit.Detach();
        }
        Destroy(gameObject);
    }
}
