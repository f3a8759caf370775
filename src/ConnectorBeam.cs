/*
 * Renders and simulates a rope-like link between two connectors. Init records both ends, points
 * their targets at each other and takes the current anchor distance as the rest length. Update
 * lets the sum of both winch axes lengthen or shorten it, grows or fades the line by the
 * line-of-sight check, and destroys the object once a dying beam has faded out. FixedUpdate pulls
 * the two anchors together with an equal and opposite spring-damper force, but only while the link
 * is stretched past its rest length.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ConnectorBeam : MonoBehaviour
{
    public Connector from;
    public Connector to;
    public LineRenderer lineRenderer;
    public float maxWidth = 0.2f;
    public float maxWindingSpeed = 1;
    public float spring = 1000;
    public float damper = 100;
    public float width = 0f;
    public float restLength;
    public bool dying;
    void Start()
    {

    }
    public void Init(Connector from, Connector to)
    {
        this.from = from;
        this.to = to;
        from.target = to;
        to.target = from;
        restLength = (from.Anchor - to.Anchor).magnitude;
    }
    void Update()
    {
        float totalWinchInput = from.winchAxis.value + to.winchAxis.value;
        // Clamped below at 0 only; with maxWindingSpeed 1 and a total input of 2, the rest length
        // grows by 2 units per second.
        restLength = Mathf.Clamp(restLength + maxWindingSpeed * totalWinchInput * Time.deltaTime, 0, float.PositiveInfinity);

        if (Check())
        {
            width = Mathf.Clamp(width + Time.deltaTime, 0, 1);

            for (int i = 0; i < lineRenderer.positionCount; i++)
            {
                Vector3 p = Vector3.Lerp(from.beamHook.position, to.beamHook.position, (float)i / (lineRenderer.positionCount - 1));
                lineRenderer.SetPosition(i, p);
            }

        }
        else
        {
            width = Mathf.Clamp(width - Time.deltaTime, 0, 1);
        }
        lineRenderer.widthMultiplier = maxWidth * width;

        if (width < 0.001f && dying)
        {
            Destroy(gameObject);
        }
    }
    void FixedUpdate()
    {
        if (from == null || to == null)
        {
            return;
        }
        Vector3 diff = from.Anchor - to.Anchor;
        float distance = diff.magnitude;
        if (distance < restLength)
        {
            return;
        }
        float stretch = distance - restLength;
        // This is the relative speed along the rope; subtracting it times damper resists
        // stretching and shrinking. A stretch of 0.1 with spring 1000 gives a pull of 100 before
        // damping.
        Vector3 velocity = Vector3.Project(to.AnchorVelocity - from.AnchorVelocity, diff.normalized);
        Vector3 springForce = stretch * spring * diff.normalized - velocity * damper;

        from.physicsBody.AddForceAtPosition(-springForce, from.Anchor, ForceMode.Force);
        to.physicsBody.AddForceAtPosition(springForce, to.Anchor, ForceMode.Force);
    }

    /// <summary>
    /// checks whether the beam can actually connect or will break
    /// </summary>
    bool Check()
    {
        if (from == null || to == null)
        {
            return false;
        }
        if (from.pairingIdx != to.pairingIdx)
        {
            // Once the indices differ, dying stays set even if they match again later, so the beam
            // fades and Update destroys it.
            dying = true;
        }
        if (dying)
        {
            return false;
        }
        RaycastHit hit;
        if (Physics.Raycast(new Ray(from.beamHook.position, from.beamHook.up), out hit))
        {
            if (hit.collider.gameObject == to.orb.gameObject)
            {
                return true;
            }
        }

        return false;
    }
    private void OnDestroy()
    {
        // Frees both connectors so either can pair again; one that has already paired anew keeps its
        // new target.
        if (from.target == to)
        {
            from.target = null;
        }
        if (to.target == from)
        {
            to.target = null;
        }
    }
}
