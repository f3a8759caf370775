/*
 * Base for components saved and restored through GameDataWriter and GameDataReader, with empty
 * virtual hooks for subclasses and a string identifier per object. InstantiatePersistable clones
 * an object, gives the copy a fresh GUID identifier and marks it as created at runtime.
 */
using UnityEngine;

public abstract class Persistable : MonoBehaviour
{
    public string persistenceIdentifier;
    public string runtimeGenerationIdentifier;
    public bool runtimeGenerated = false;
    public static string GetNewIdentifier()
    {
        return System.Guid.NewGuid().ToString();
    }
    [ContextMenu("New persistence identifier")]
    void NewIdentifier()
    {
        persistenceIdentifier = GetNewIdentifier();
    }

    public virtual void BeforeRead()
    {

    }

    public virtual void AfterRead()
    {

    }

    public virtual void Write(GameDataWriter writer)
    {

    }

    public virtual void Read(GameDataReader reader)
    {

    }

    public static T InstantiatePersistable<T>(T original) where T : Persistable
    {
        T p = Instantiate(original);
        p.persistenceIdentifier = GetNewIdentifier();
        p.runtimeGenerated = true;
        return p;
    }
}
