/*
 * Reads a save stream written by GameDataWriter; every value has to be read back in the order it
 * was written. Primitive reads pass through to BinaryReader. Vectors and quaternions are read
 * field by field. References to other saved objects are resolved through the identifier map it is
 * given, which must already contain every object the stream refers to.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameDataReader
{
    private BinaryReader reader;
    private Dictionary<string, Persistable> objects;

    public GameDataReader(BinaryReader reader, Dictionary<string, Persistable> objects)
    {
        this.reader = reader;
        this.objects = objects;
    }

    public int ReadInt() => reader.ReadInt32();
    public float ReadFloat() => reader.ReadSingle();
    public string ReadString() => reader.ReadString();
    public bool ReadBoolean() => reader.ReadBoolean();

    public ArticulationReducedSpace ReadArticulationReducedSpace()
    {
        // A count of 0 to 3 says how many floats follow. Any other count means the stream is out
        // of step or damaged, so loading throws.
        switch (reader.ReadInt32())
        {
            case 0: return new ArticulationReducedSpace();
            case 1: return new ArticulationReducedSpace(ReadFloat());
            case 2: return new ArticulationReducedSpace(ReadFloat(), ReadFloat());
            case 3: return new ArticulationReducedSpace(ReadFloat(), ReadFloat(), ReadFloat());
            default: throw new InvalidDataException("Invalid degree-of-freedom count");
        }
    }

    public Quaternion ReadQuaternion()
    {
        // Component order x, y, z, w matches GameDataWriter.Write(Quaternion).
        Quaternion value;
        value.x = reader.ReadSingle();
        value.y = reader.ReadSingle();
        value.z = reader.ReadSingle();
        value.w = reader.ReadSingle();
        return value;
    }

    public Vector3 ReadVector3()
    {
        Vector3 value;
        value.x = reader.ReadSingle();
        value.y = reader.ReadSingle();
        value.z = reader.ReadSingle();
        return value;
    }

    public T ReadReference<T>() where T : class
    {
        string id = reader.ReadString();
        // The literal string "null" is what GameDataWriter writes for a missing reference.
        if (id == "null")
        {
            return null;
        }
        else if (objects.ContainsKey(id))
        {
            // Returns the component of type T on the referenced object's GameObject.
            return objects[id].GetComponent<T>();
        }
        else
        {
            Debug.LogError("Loading stopped. File corrupt. Could not find reference " + id);
            // An identifier missing from the map aborts the entire load rather than leaving a
            // broken reference.
            throw new System.Exception("Loading stopped. File corrupt");
        }
    }
}
