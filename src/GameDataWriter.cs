/*
 * Writes save data to a BinaryWriter in the exact layout GameDataReader expects. Numbers, strings
 * and booleans pass straight through. Vectors and quaternions are written field by field,
 * articulation spaces as a count followed by that many floats, and references to persistable
 * objects as their persistence identifier.
 */
using System.IO;
using UnityEngine;

public class GameDataWriter
{
    private BinaryWriter writer;

    public GameDataWriter(BinaryWriter writer)
    {
        this.writer = writer;
    }

    public void Write(bool value) => writer.Write(value);
    public void Write(Quaternion value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
        writer.Write(value.w);
    }

    public void Write(Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    public void Write(ArticulationReducedSpace space)
    {
        // The count comes first so the reader knows how many floats follow.
        Write(space.dofCount);
        for (int i = 0; i < space.dofCount; i++)
        {
            Write(space[i]);
        }
    }

    public void Write(Persistable persistable)
    {
        if (persistable != null)
        {
            Write(persistable.persistenceIdentifier);
        }
        else
        {
            // Stands in for a missing reference; GameDataReader.ReadReference turns it back into
            // null.
            Write("null");
        }
    }

    public void Write(int i) => writer.Write(i);

    public void Write(float f) => writer.Write(f);

    public void Write(string s) => writer.Write(s);
}
