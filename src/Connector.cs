/*
 * Drives one end of a paired link. Each instance sits in a shared static list from Awake to
 * OnDestroy, and Search scans that list for connectors with the same pairing index and no target,
 * spawning a ConnectorBeam for each one it finds. The beam sets target on both ends, and Update
 * uses it to turn the orb toward the partner's anchor at a capped rate and spin the ring by how
 * far the orb is still off. ChangePairingId cycles through the four labels, shows the current one
 * on the embedded screen and searches again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Connector : MonoBehaviour
{
    public float maxDegreesPerSecond = 15;
    public AnimationCurve errorAngleRotationSpeed = AnimationCurve.Linear(0, 1, 10, 0);
    private IPhysicsProxy physicsProxy;
    public IPhysicsProxy physicsBody => physicsProxy;
    static List<Connector> allConnectors = new List<Connector>();
    string[] pairingIds = new string[] {"A", "B", "C", "D"};
    public int pairingIdx = 0;
    string PairingId => pairingIds[pairingIdx];
    public float searchRadius = 10;
    public float searchInterval = 1;
    public Transform orb;
    public Transform beamHook;
    public Vector3 Anchor => beamHook.position;
    public Vector3 AnchorVelocity => physicsProxy.GetPointVelocity(Anchor);
    public Connector target = null;
    public ConnectorBeam beamPrefab;
    public Transform ring;
    public EmbeddedUI embeddedUI;
    public InputAxis winchAxis;
    private void Awake()
    {
        allConnectors.Add(this);
    }
    private void OnDestroy()
    {
        allConnectors.Remove(this);
    }
    void Start()
    {
        physicsProxy = GetComponent<IPhysicsProxy>();
        ChangePairingId(0);
        Search();
    }
    public void ChangePairingId(int direction)
    {
        pairingIdx += direction;
        // C# % keeps the sign of the left side, so stepping back from 0 gives -1 % 4 = -1, which
        // the next step turns into 3.
        pairingIdx %= pairingIds.Length;
        if (pairingIdx < 0)
        {
            pairingIdx += pairingIds.Length;
        }
        embeddedUI.SetText(PairingId);
        Search();
    }
    void Update()
    {
        if(target == null)
        {
            return;
        }

        // Turning by -90° about local X before aiming and +90° after means the orb's local up
        // axis, not its forward, is the one that ends up pointing at the target.
        orb.Rotate(-90, 0, 0, Space.Self);
        Quaternion toRotation = Quaternion.LookRotation(target.Anchor - orb.position, orb.up);
        // The turn is capped at maxDegreesPerSecond × deltaTime; at 15°/s and 60 fps that is 0.25°
        // per frame.
        Quaternion newRotation = Quaternion.RotateTowards(orb.rotation, toRotation, Time.deltaTime * maxDegreesPerSecond);
        orb.rotation = newRotation;
        orb.Rotate(90, 0, 0, Space.Self);

        float angleError = Quaternion.Angle(toRotation, newRotation);
        // With the default curve, an error of 0° spins the ring at 90°/s, 5° at 45°/s, and at 10°
        // it stops.
        ring.localRotation = Quaternion.Euler(0, ring.localRotation.eulerAngles.y + Time.deltaTime * 90 * errorAngleRotationSpeed.Evaluate(angleError), 0);
    }
    void Search()
    {
        foreach (var other in allConnectors)
        {
            if(other == this)
            {
                continue;
            }
            if (pairingIdx != other.pairingIdx)
            {
                continue;
            }
            if (other.target != null)
            {
                continue;
            }
            Connect(other);
        }
    }

    void Connect(Connector t)
    {
        Debug.Log("instantiating beam");
        // Init on the new beam sets target on both connectors, which the target checks in Search
        // then see.
        Instantiate(beamPrefab).Init(this, t);
    }
}
