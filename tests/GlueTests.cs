/*
 * Exercises the glue tool, the part units it joins and the save format. The taping sequences carry
 * the pointer from Part A to Part B; taping B enters construction mode with a copy of A posed
 * against B, after which Confirm, Cancel or Fire2 join, discard or undo the join. Other tests call
 * unit, tape and save methods directly. Each test instance owns a temporary save file that the
 * constructor hands to Persistence and Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GlueTests : SceneTest, IDisposable
{
    // Tape on Part A's face, then turn to Part B and tape it; the join starts.
    static readonly string[] TapeA = { "wait 20", "Fire1", "-Fire1", "Mouse_X=1", "wait 3", "Mouse_X=0", "wait 10", "Fire1", "-Fire1" };
    static readonly string[] TapeB = { "Mouse_X=2", "wait 9", "Mouse_X=0", "wait 2", "Fire1", "-Fire1", "Mouse_X=1", "wait 2", "Mouse_X=0", "wait 10", "Fire1", "-Fire1", "wait 30" };
    readonly string save = Path.GetTempFileName();

    public GlueTests() => Get<Persistence>("Persistence").savePath = save;

    /// <summary>
    /// File.Delete does not throw for a missing file, so a test that deletes the save itself still
    /// disposes cleanly.
    /// </summary>
    public void Dispose() => File.Delete(save);

    static AtomicUnit A => Get<AtomicUnit>("Part A");
    static AtomicUnit B => Get<AtomicUnit>("Part B");
    static InflatingDoubleSidedStickyTape[] Tapes => Object.FindObjectsOfType<InflatingDoubleSidedStickyTape>();

    static void Glue()
    {
        Run(TapeA);
        Run(TapeB);
        Run("click Confirm", "wait 25");
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void GlueGunJoinsTheTapedPartsAndFire2UnGluesThem()
    {
        Run(TapeA);
        Run(TapeB);
        // Taping the second part switches to construction: time stops, the cursor is freed and
        // Part A is hidden behind its copy.
        Assert.Equal(GameMode.Construction, GameManager.Instance.mode);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Get<UnityEngine.UI.Button>("Confirm").interactable);
        Assert.Equal(LayerMask.NameToLayer("Hidden"), A.gameObject.layer);
        var fake = Get<Transform>("Part A Faksimile");
        // Turned to face B's tape, resting against B's face, not in it.
        Assert.Equal(180, fake.eulerAngles.y, 1);
        Assert.InRange(fake.position.z, -0.55f, -0.5f);
        // A quarter turn and back: the push out of B taken while turned is taken back.
        Run("Fire1 Mouse_X=10", "wait 3", "-Fire1 Mouse_X=0", "wait 3", "Fire1 Mouse_X=-10", "wait 3", "-Fire1 Mouse_X=0", "wait 10");
        Assert.Equal(180, fake.eulerAngles.y, 1);
        Assert.InRange(fake.position.z, -0.55f, -0.5f);
        Assert.Equal(1, Get<GlueQualityPanel>("Glue Panel").currentQuality, 2);
        Assert.True(Get<UnityEngine.UI.Button>("Confirm").interactable);
        // The copy's pose is where Part A must end up once the join is confirmed.
        Pose pose = fake.GetPose();
        int foam = new[] { A, B }.Sum(u => u.GetComponentInChildren<InflatingDoubleSidedStickyTape>().transform.childCount);

        // Confirming parents A to B at the copy's pose, merges the two tapes into one running from
        // B to A, removes the copy, restores A's layer and returns to first person.
        Run("click Confirm", "wait 25");
        Assert.Equal(B.transform, A.transform.parent);
        Near(pose.position, A.transform.position);
        var tape = Assert.Single(Tapes);
        Assert.Equal(B, tape.target);
        Assert.Equal(A, tape.otherTarget);
        // The merged tape holds the foam of both.
        Assert.Equal(foam, tape.transform.childCount);
        Assert.Null(Engine.FindGameObject("Glue Faksimile", true));
        Assert.Equal(0, A.gameObject.layer);
        Assert.Equal(GameMode.FirstPerson, GameManager.Instance.mode);

        // Fire2 undoes the join: A leaves B but stays where it was glued, and the tape goes.
        Run("Fire2", "wait 2");
        Assert.Null(A.transform.parent);
        Near(pose.position, A.transform.position);
        Assert.Empty(Tapes);
    }

    [Fact]
    public void CancelDestroysBothTapesAndNoPartMoves()
    {
        Run(TapeA);
        Run(TapeB);
        Run("click Cancel", "wait 25");
        Assert.Empty(Tapes);
        Assert.Null(Engine.FindGameObject("Glue Faksimile", true));
        Assert.Null(A.transform.parent);
        Near(new Vector3(0, 1.7f, 0), A.transform.position);
    }

    [Fact]
    public void ASecondTapeOnTheSameAssemblyWarnsInstead()
    {
        Run(TapeA);
        // Turning left instead of toward B aims at the same assembly, so Fire1 plays the screen's
        // sound and shows a warning instead of starting a second tape.
        Run("Mouse_X=-1", "wait 2", "Mouse_X=0", "wait 10", "Fire1");
        Assert.True(Get<AudioSource>("Glue Gun Screen").isPlaying);
        Assert.True(Engine.FindGameObject("Warning", true).activeSelf);
        Assert.Single(Tapes);
        Assert.Null(Get<GlueGun>("Glue Gun").currentStickyTape);
    }

    [Fact]
    public void ASecondTapeOnAGluedPartOfTheSameAssemblyWarnsToo()
    {
        Glue();
        // After the join, two taping clicks place a first tape on A; the next Fire1 lands on the
        // same assembly and must warn.
        Run("Mouse_X=1", "wait 4", "Mouse_X=0", "wait 2", "Fire1", "-Fire1", "Mouse_X=1", "wait 1", "Mouse_X=0", "wait 10", "Fire1", "-Fire1", "wait 10");
        Assert.Equal(A, Get<GlueGun>("Glue Gun").firstStickyTape.target);
        Run("Fire1");
        Assert.True(Engine.FindGameObject("Warning", true).activeSelf);
        Assert.Null(Get<GlueGun>("Glue Gun").currentStickyTape);
    }

    [Fact]
    public void OverlapIsOneForCoincidentTapesAndFallsWithDistance()
    {
        // Builds a tape on A at height y, laid from x 0 to x 0.25 on the face at z -0.25 that
        // points along -z.
        InflatingDoubleSidedStickyTape Tape(float y)
        {
            var t = new GameObject("T").AddComponent<InflatingDoubleSidedStickyTape>();
            t.Init(A, new Vector3(0, y, -0.25f), -Vector3.forward);
            t.SetTarget(new Vector3(0.25f, y, -0.25f), true);
            return t;
        }
        var tape = Tape(1.7f);
        Assert.Equal(3, tape.localPoints.Count);
        // Overlap is 1 for tapes at the same height, 0.5 for tapes 0.15 apart and 0 for tapes 0.3
        // apart.
        Assert.Equal(1, tape.Overlap(Tape(1.7f)), 3);
        Assert.Equal(0.5f, tape.Overlap(Tape(1.85f)), 3);
        Assert.Equal(0, tape.Overlap(Tape(2f)), 3);
    }

    [Fact]
    public void AttachMakeRootAndDetachKeepWorldPoses()
    {
        B.transform.rotation = Quaternion.Euler(0, 30, 0);
        Pose a = A.transform.GetPose(), b = B.transform.GetPose();
        B.AttachTo(A, new Vector3(0.6f, 1.7f, 0));
        Run("wait 3");
        Assert.Equal(A, B.rootUnit);
        Near(b.position, B.transform.position);
        Assert.Equal(0, Quaternion.Angle(b.rotation, B.transform.rotation), 1);

        // Kept from before MakeRoot so its parent-side anchor can be compared with A's own anchor
        // after the swap.
        var joint = B.body;
        // MakeRoot turns the hierarchy round: B becomes the root and A its child, and neither
        // moves.
        B.MakeRoot();
        Run("wait 3");
        Assert.Equal(B.transform, A.transform.parent);
        Assert.Null(B.transform.parent);
        Assert.Equal(joint.parentAnchorPosition, A.body.anchorPosition);
        Near(a.position, A.transform.position);
        Near(b.position, B.transform.position);

        A.Detach();
        Run("wait 3");
        Assert.Equal(A, A.rootUnit);
        Near(a.position, A.transform.position);
    }

    [Fact]
    public void CloneIncludeComponentsKeepsOnlyAllowedTypes()
    {
        // Keeps only components of the listed types or types derived from them, so the BoxCollider
        // passes as a Collider; the suffix is appended to the name after a space.
        var clone = A.gameObject.CloneIncludeComponents(new List<Type> { typeof(Transform), typeof(Collider) }, "Copy");
        Assert.Equal("Part A Copy", clone.name);
        Assert.Equal(new[] { typeof(Transform), typeof(BoxCollider) }, clone.GetComponents<Component>().Select(c => c.GetType()));
        Assert.NotNull(A.GetComponent<ArticulationBody>());
    }

    [Fact]
    public void SaveAndLoadRestoresTheGluedAssembly()
    {
        Glue();
        Pose a = A.transform.GetPose();
        var saved = Tapes[0].localPoints.ToList();
        // Saves with O, then unglues with Fire2 and moves B away, so only the load can bring back
        // the join and the positions.
        Run("O", "Fire2", "wait 2");
        B.body.TeleportRoot(new Vector3(3, 1, 3), Quaternion.identity);
        Run("L", "wait 2");
        Assert.Equal(B.transform, A.transform.parent);
        Near(a.position, A.transform.position);
        Near(new Vector3(1.2f, 1.7f, 0), B.transform.position);
        var tape = Assert.Single(Tapes);
        Assert.True(tape.runtimeGenerated);
        Assert.Equal(saved, tape.localPoints);
        Assert.Equal(saved.Count, tape.transform.childCount);
        Assert.Equal(B, tape.parentUnit);
        Assert.Equal(A, tape.otherUnit);
    }

    [Fact]
    public void ASaveWithThePartsApartLoadsThemApart()
    {
        Run("O");
        Glue();
        Run("L", "wait 2");
        Assert.Null(A.transform.parent);
        Near(new Vector3(0, 1.7f, 0), A.transform.position);
        Assert.Empty(Tapes);
    }

    [Fact]
    public void EachTypeIsReadBackInOrder()
    {
        var stream = new MemoryStream();
        var w = new GameDataWriter(new BinaryWriter(stream));
        w.Write(true); w.Write(7); w.Write(1.5f); w.Write("s");
        w.Write(new Vector3(1, 2, 3)); w.Write(new Quaternion(0, 0.6f, 0, 0.8f));
        var spaces = new[] { new ArticulationReducedSpace(), new ArticulationReducedSpace(1), new ArticulationReducedSpace(1, 2), new ArticulationReducedSpace(1, 2, 3) };
        foreach (var s in spaces) w.Write(s);
        // After a null and a reference come an int 4 and the string nobody, which the last two
        // reads must reject.
        w.Write((Persistable)null); w.Write(A); w.Write(4); w.Write("nobody");
        stream.Position = 0;
        // References are read by key, and the map gives part-a for A, so the test relies on A
        // being written under that key.
        var r = new GameDataReader(new BinaryReader(stream), new Dictionary<string, Persistable> { { "part-a", A } });
        Assert.True(r.ReadBoolean());
        Assert.Equal(7, r.ReadInt());
        Assert.Equal(1.5f, r.ReadFloat());
        Assert.Equal("s", r.ReadString());
        Assert.Equal(new Vector3(1, 2, 3), r.ReadVector3());
        Assert.Equal(new Quaternion(0, 0.6f, 0, 0.8f), r.ReadQuaternion());
        foreach (var s in spaces)
        {
            var read = r.ReadArticulationReducedSpace();
            Assert.Equal(s.dofCount, read.dofCount);
            for (int i = 0; i < s.dofCount; i++) Assert.Equal(s[i], read[i]);
        }
        Assert.Null(r.ReadReference<AtomicUnit>());
        Assert.Equal(A, r.ReadReference<AtomicUnit>());
        // A count of 4 is more degrees of freedom than a reduced space holds, so the read throws
        // InvalidDataException.
        Assert.Throws<InvalidDataException>(() => r.ReadArticulationReducedSpace());
        Assert.ThrowsAny<Exception>(() => r.ReadReference<AtomicUnit>());
    }

    [Fact]
    public void AnUnknownKeyOrAMissingFileStopsTheLoad()
    {
        using (var w = new BinaryWriter(File.Open(save, FileMode.Create)))
        {
            // A hand-written save naming the key ghost, which no component in the scene carries.
            w.Write(0); w.Write(0); w.Write(1); w.Write("ghost"); w.Write("Ghost");
        }
        Run("L", "wait 1");
        Assert.Contains("Didn't find component with key ghost", log.ToString());
        Assert.Contains("Loading stopped", log.ToString());
        File.Delete(save);
        // With the file gone the load logs the missing file, and walking afterwards must still
        // move the player, so a failed load leaves the game running.
        Run("L", "wait 1", "Vertical=1", "wait 5");
        Assert.Contains("Could not find file", log.ToString());
        Assert.InRange(Get<Transform>("Player").position.z, -2.9f, 5f);
    }
}
