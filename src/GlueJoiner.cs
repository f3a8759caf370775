/*
 * Runs the interactive joining of two tapes. Init focuses the camera on tape A, enters
 * construction mode and starts Join, which sets active so that GlueGun ignores input. Join makes
 * B's unit a root, builds a faksimile of it, eases that onto tape A's pose, lets the rotate
 * manipulator turn it, and sends the overlap quality to the panel each frame until Glue or Cancel
 * is pressed. On Glue the real unit takes the clone's pose, attaches to A's unit, and A merges B.
 * On Cancel the faksimile eases back and both tapes are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlueJoiner : MonoBehaviour
{
    GlueCameraHelper glueCameraHelper;

    InflatingDoubleSidedStickyTape glueA;
    InflatingDoubleSidedStickyTape glueB;

    AtomicUnit unitA;
    AtomicUnit unitB;

    GlueFaksimile debugFaksimile;
    Bounds debugBounds;

    GameManager gameManager;

    public bool active;
    public void Init(InflatingDoubleSidedStickyTape glueA, InflatingDoubleSidedStickyTape glueB)
    {
        gameManager = FindObjectOfType<GameManager>();

        this.glueA = glueA;
        this.glueB = glueB;
        unitA = glueA.target;
        unitB = glueB.target;
        glueCameraHelper = FindObjectOfType<GlueCameraHelper>(true);
        glueCameraHelper.SetCameraTarget(glueA.transform);
        GameManager.EnterMode(GameMode.Construction);
        StartCoroutine(Join());
    }

    IEnumerator Join()
    {
        active = true;
        // Realtime waits do not depend on Time.timeScale.
        yield return new WaitForSecondsRealtime(0.5f);
        bool abort = false;
        bool parent = false;
        GlueQualityPanel gluePanel = FindObjectOfType<GlueQualityPanel>();
        gluePanel.OnCancelPressed.AddListener(() => { abort = true; });
        // Glue sets both flags, and the loop ends on either one.
        gluePanel.OnGluePressed.AddListener(() => { parent = true; abort = true; });
        unitB.MakeRoot();
        

        
        // On exit the using blocks dispose in reverse order. The faksimile is disposed last, which
        // restores the original layers and destroys the clone.
        using (GlueFaksimile faksimile = new GlueFaksimile(glueB))
        using (new CollisionResolver(faksimile, glueA))
        {
            debugFaksimile = faksimile;
            Pose correctPose = new Pose()
            {
                position = glueA.position,
                rotation = Quaternion.LookRotation(glueA.normal, glueA.direction)
            };
            Pose originalPose = new Pose()
            {
                position = faksimile.transform.position,
                rotation = faksimile.transform.rotation
            };
            StartCoroutine(SmoothTransition(faksimile.transform, correctPose, 1f));
            glueCameraHelper.ActivateManipulator(faksimile.alignedTransform);
            glueCameraHelper.rotateManipulator.OnRotate.AddListener((axis, angle) =>
            {
                faksimile.transform.Rotate(axis, angle, Space.World);
            });
            glueCameraHelper.rotateManipulator.snapTarget = glueA.target.transform;
            
            
            while (!abort)
            {                
                gluePanel.currentQuality = glueA.Overlap(faksimile.fakeGlue);
                yield return null;
            }

            glueCameraHelper.rotateManipulator.Dispose();
            if (parent)
            {
                // The clone's pose is read while the faksimile still exists.
                Parent(faksimile.cloneTransform.GetPose());
            }
            else
            {
                StartCoroutine(SmoothTransition(faksimile.transform, originalPose, 1f));
            }
            // The wait lets the return transition play before the faksimile is disposed.
            yield return new WaitForSecondsRealtime(1f);
        }

        debugFaksimile = null;
        gluePanel.OnCancelPressed.RemoveAllListeners();
        gluePanel.OnGluePressed.RemoveAllListeners();


        if (!parent)
        {
            Destroy(glueA.gameObject);
            Destroy(glueB.gameObject);
        }
        else
        {
            glueA.Merge(glueB);
        }
        GameManager.EnterMode(GameMode.FirstPerson);
        yield return new WaitForSeconds(1f);
        active = false;
    }
    
    void Parent(Pose pose)
    {        
        unitB.transform.SetPose(pose);
        // The unit is attached at tape A's world position.
        unitB.AttachTo(unitA, glueA.position);
    }

    IEnumerator SmoothTransition(Transform tf, Pose targetPose, float duration)
    {
        float t = 0;
        // The curve is keyed from 0 to duration, so elapsed seconds can be evaluated directly.
        // ClampForever holds the value at 1 past the end.
        AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, duration, 1);
        curve.postWrapMode = WrapMode.ClampForever;
        Pose sourcePose = new Pose()
        {
            position = tf.position,
            rotation = tf.rotation,
        };
        while (t < duration)
        {
            float a = curve.Evaluate(t);
            tf.SetPose(sourcePose.LerpPose(targetPose, a));
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        tf.SetPose(targetPose);
    }

    public void OnDrawGizmos()
    {
        
        if (debugFaksimile != null)
        {
            // Syncing first makes the collider bounds reflect transforms moved this frame.
            Physics.SyncTransforms();
            foreach (var c in debugFaksimile.colliders)
            {
                Gizmos.DrawWireCube(c.bounds.center, c.bounds.size);
            }
            Gizmos.DrawWireCube(debugBounds.center, debugBounds.size);
        }        
    }
}
