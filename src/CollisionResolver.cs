using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// While it lives, pushes the faksimile out along the glue's normal each frame until its colliders'
/// bounds no longer overlap those of the glued part's assembly. Each frame starts from where the join
/// put the copy: its own earlier push is taken back first, unless the join has moved the copy since.
/// Runs in frames, not physics steps, since game time is paused while joining.
/// </summary>
public class CollisionResolver : IDisposable
{
    private const float step = 0.01f;
    private const int maxStepsPerFrame = 500;

    private GlueFaksimile faksimile;
    private Glue glue;
    private MonoBehaviour runner;
    private Coroutine coroutine;

    public CollisionResolver(GlueFaksimile faksimile, Glue glue)
    {
        this.faksimile = faksimile;
        this.glue = glue;
        faksimile.cloneTransform.GetComponent<Rigidbody>().isKinematic = true;
        runner = Object.FindObjectOfType<GlueJoiner>();
        coroutine = runner.StartCoroutine(Resolve());
    }

    private IEnumerator Resolve()
    {
        Vector3 pushed = Vector3.zero;
        Vector3 left = faksimile.transform.position;
        while (true)
        {
            if (faksimile.transform.position == left)
            {
                faksimile.transform.position -= pushed;
            }
            pushed = Vector3.zero;
            List<Collider> others = glue.parentUnit.rootUnit.GetComponentsInChildren<Collider>()
                .Where(c => c.gameObject.layer == 0).ToList();
            for (int i = 0; i < maxStepsPerFrame && Overlaps(others); i++)
            {
                faksimile.transform.position += glue.normal * step;
                pushed += glue.normal * step;
            }
            left = faksimile.transform.position;
            yield return null;
        }
    }

    private bool Overlaps(List<Collider> others)
    {
        return faksimile.colliders.Any(c => others.Any(o => c.bounds.Intersects(o.bounds)));
    }

    public void Dispose()
    {
        runner.StopCoroutine(coroutine);
    }
}
