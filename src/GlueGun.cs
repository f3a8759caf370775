/*
 * Drives tape placement from mouse input while no join is running. Fire1 on a part starts a tape
 * at the hit point, hovering that part stretches the tape, and a second Fire1 on the same part
 * finishes it. Two finished tapes on different assemblies are handed to the joiner. Fire2 discards
 * the tape in progress and disposes the tape under the cursor. The enter and exit callbacks track
 * what is under the cursor.
 */
using UnityEngine;

public class GlueGun : MonoBehaviour
{
    public AtomicUnit atomicUnit;
    public Glue thisGlue;
    public Glue gluePrefab;
    public AudioSource source;

    public Glue spotA;
    public Glue spotB;

    public AtomicUnit unitA;
    public AtomicUnit unitB;

    public GlueJoiner joiner;

    public InflatingDoubleSidedStickyTape pointedGlue;
    public AtomicUnit pointedAtomicUnit;
    public RayData pointedAtomicUnitRayData;

    public bool dragOk;

    public InflatingDoubleSidedStickyTape stickyTapePrefab;
    public InflatingDoubleSidedStickyTape firstStickyTape;
    public InflatingDoubleSidedStickyTape currentStickyTape;

    public void Update()
    {
        // All input is ignored while a join is in progress.
        if (joiner.active)
            return;

        if (Input.GetButtonDown("Fire2"))
        {
            if (currentStickyTape != null)
            {
                Destroy(currentStickyTape.gameObject);
            }

            RemovePointedGlue();
        }

        // A glue joining two parts under the cursor is handled before a part under the cursor.
        if (Input.GetButtonDown("Fire1"))
        {
            if (pointedGlue != null && pointedGlue.otherTarget != null)
            {
                Debug.Log("Pointed glue takes precedense");
                OnGlueClick(pointedGlue);
                return;
            }

            if (pointedAtomicUnitRayData != null)
            {
                OnAtomicUnitClick(pointedAtomicUnit, pointedAtomicUnitRayData);
            }
        }
    }

    public void OnGlueClick(InflatingDoubleSidedStickyTape glue)
    {
        // Separates the two units the tape connects. It then builds a counterpart tape on the
        // other unit, running from end to start with the normal flipped, and starts a new join
        // between the original tape and this counterpart.
        AtomicUnit unit = glue.target;
        AtomicUnit otherUnit = glue.otherTarget;
        unit.MakeRoot();
        otherUnit.Detach();
        InflatingDoubleSidedStickyTape tape = Persistable.InstantiatePersistable(stickyTapePrefab);
        tape.Init(otherUnit, glue.endPosition, -glue.normal);
        tape.SetTarget(glue.startPosition, true);
        tape.Finish();
        Join(glue, tape);
    }

    public void OnAtomicUnitClick(AtomicUnit unit, RayData data)
    {
        if (currentStickyTape == null)
        {
            // A tape on the same root assembly as the first finished tape is refused and a warning
            // is shown instead.
            if (firstStickyTape != null && firstStickyTape.target.rootUnit == unit.rootUnit)
            {
                Object.FindObjectOfType<GlueGunScreen>(true)?.ShowWarning();
            }
            else
            {
                currentStickyTape = Persistable.InstantiatePersistable(stickyTapePrefab);
                // data.hit.Value throws if the ray data carries no hit.
                currentStickyTape.Init(unit, data.hit.Value.point, data.hit.Value.normal);
            }
        }
        else
        {            
            // While a tape is being drawn, clicks on any other unit are ignored.
            if (currentStickyTape.target == unit)
            {
                currentStickyTape.Finish();
                if (firstStickyTape != null)
                {
                    // The joiner moves the unit of its second argument, so the part carrying the
                    // first tape is brought to the second tape.
                    Join(currentStickyTape, firstStickyTape);
                    firstStickyTape = null;
                }
                else
                {                    
                    firstStickyTape = currentStickyTape;
                }
                currentStickyTape = null;                
            }          
        }
    }

    private void Join(InflatingDoubleSidedStickyTape tape1, InflatingDoubleSidedStickyTape tape2)
    {
        joiner.Init(tape1, tape2);
    }

    public void Hover(AtomicUnit unit, RayData data)
    {
        if (currentStickyTape != null)
        {
            if (unit == currentStickyTape.target)
            {
                currentStickyTape.SetTarget(data.hit.Value.point);
            }
        }
    }

    public void OnAtomicUnitEnter(AtomicUnit u, RayData data)
    {
        pointedAtomicUnit = u;
        pointedAtomicUnitRayData = data;
    }

    public void OnAtomicUnitExit(AtomicUnit u, RayData data)
    {
        pointedAtomicUnit = null;
        pointedAtomicUnitRayData = null;
    }

    public void OnGlueEnter(InflatingDoubleSidedStickyTape glue, RayData data)
    {
        pointedGlue = glue;
    }

    public void OnGlueExit(InflatingDoubleSidedStickyTape glue, RayData data)
    {
        pointedGlue = null;
    }

    private void RemovePointedGlue()
    {
        if (pointedGlue != null)
        {
            // Clearing spotA keeps it from holding a reference to a tape that is about to be
            // disposed.
            if (pointedGlue == spotA)
            {
                spotA = null;
            }

            pointedGlue.Dispose();
        }
    }
}
