using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part with an articulation body. Parts glued together form one articulation tree through the
/// transform hierarchy, each child held to its parent by a fixed joint.
/// </summary>
public class AtomicUnit : Persistable
{
    public ArticulationBody body => GetComponent<ArticulationBody>();

    /// <summary>
    /// The topmost unit above this one, or this one.
    /// </summary>
    public AtomicUnit rootUnit
    {
        get
        {
            AtomicUnit root = this;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                AtomicUnit unit = t.GetComponent<AtomicUnit>();
                if (unit != null)
                {
                    root = unit;
                }
            }
            return root;
        }
    }

    private AtomicUnit parentUnit => transform.parent != null ? transform.parent.GetComponentInParent<AtomicUnit>() : null;

    /// <summary>
    /// Becomes a child of parent, keeping its world pose, with a fixed joint whose anchors meet at
    /// worldAnchor.
    /// </summary>
    public void AttachTo(AtomicUnit parent, Vector3 worldAnchor)
    {
        transform.SetParent(parent.transform, true);
        ArticulationBody ab = body;
        ab.jointType = ArticulationJointType.FixedJoint;
        ab.anchorPosition = transform.InverseTransformPoint(worldAnchor);
        ab.anchorRotation = Quaternion.identity;
        ab.parentAnchorPosition = parent.transform.InverseTransformPoint(worldAnchor);
        ab.parentAnchorRotation = Quaternion.Inverse(parent.transform.rotation) * transform.rotation;
        RefreshAssembly();
    }

    /// <summary>
    /// Leaves the parent with its own subtree and becomes a root where it stands.
    /// </summary>
    public void Detach()
    {
        AtomicUnit formerRoot = rootUnit;
        if (formerRoot == this)
        {
            return;
        }
        transform.SetParent(null, true);
        formerRoot.RefreshAssembly();
        RefreshAssembly();
    }

    /// <summary>
    /// Re-roots the assembly at this unit: the parent links up the chain are reversed, each reversed
    /// joint taking the anchors of the joint it replaces, swapped.
    /// </summary>
    public void MakeRoot()
    {
        List<AtomicUnit> chain = new List<AtomicUnit>();
        for (AtomicUnit unit = this; unit != null; unit = unit.parentUnit)
        {
            chain.Add(unit);
        }
        if (chain.Count == 1)
        {
            return;
        }
        List<ArticulationJointInformation> joints = new List<ArticulationJointInformation>();
        for (int i = 0; i < chain.Count - 1; i++)
        {
            joints.Add(JointInformation(chain[i].body));
        }
        Transform outside = chain[chain.Count - 1].transform.parent;
        transform.SetParent(outside, true);
        for (int i = 0; i < chain.Count - 1; i++)
        {
            chain[i + 1].transform.SetParent(chain[i].transform, true);
            ArticulationBody ab = chain[i + 1].body;
            ab.jointType = joints[i].jointType;
            ab.anchorPosition = joints[i].parentAnchorPosition;
            ab.anchorRotation = joints[i].parentAnchorRotation;
            ab.parentAnchorPosition = joints[i].anchorPosition;
            ab.parentAnchorRotation = joints[i].anchorRotation;
            ab.xDrive = joints[i].xDrive;
        }
        RefreshAssembly();
    }

    private static ArticulationJointInformation JointInformation(ArticulationBody ab)
    {
        return new ArticulationJointInformation
        {
            jointType = ab.jointType,
            anchorPosition = ab.anchorPosition,
            anchorRotation = ab.anchorRotation,
            parentAnchorPosition = ab.parentAnchorPosition,
            parentAnchorRotation = ab.parentAnchorRotation,
            jointPosition = ab.jointPosition,
            jointVelocity = ab.jointVelocity,
            xDrive = ab.xDrive
        };
    }

    /// <summary>
    /// Proxies look their body up again after the tree changed.
    /// </summary>
    private void RefreshAssembly()
    {
        foreach (IPhysicsProxy proxy in rootUnit.GetComponentsInChildren<IPhysicsProxy>(true))
        {
            proxy.Refresh();
        }
    }

    /// <summary>
    /// Whether it was a root comes first, so Read can detach it before the body is restored.
    /// </summary>
    public override void Write(GameDataWriter writer)
    {
        writer.Write(parentUnit == null);
        body.Write(writer);
    }

    public override void Read(GameDataReader reader)
    {
        if (reader.ReadBoolean())
        {
            Detach();
        }
        body.Read(reader);
    }
}
