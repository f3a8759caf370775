/*
 * Saves the scene's Persistable components to one binary file when O is pressed and restores them
 * when L is pressed. Both use a map from persistence identifier to component, rebuilt from the
 * scene whenever objects may have changed. The file holds three sections in order: runtime-spawned
 * objects, child-to-parent links, then each component's own data, and Load must read them in that
 * order. Loading first re-creates spawned objects from the runtimeGameObjects templates and
 * restores parenting, so that references read afterwards can be resolved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Persistence : MonoBehaviour
{
    public string savePath;
    public Dictionary<string, Persistable> objects;
    public Persistable[] runtimeGameObjects;

    private void Awake()
    {
        // The save always goes to the same file in Unity's persistent data folder; each save
        // overwrites it.
        savePath = Path.Combine(Application.persistentDataPath, "saveFile");
        objects = new Dictionary<string, Persistable>();
        UpdateObjectsDictionary();
    }

    private void UpdateObjectsDictionary()
    {
        objects = new Dictionary<string, Persistable>();

        // Passing true includes inactive objects, so disabled persistables are saved too.
        foreach (Persistable component in FindObjectsOfType<Persistable>(true))
        {
            if (component.persistenceIdentifier == null || component.persistenceIdentifier.Length == 0)
            {
                Debug.Log($"Identifier null. Creating new for object {component.name} {component.GetType()}", component);
                component.persistenceIdentifier = Persistable.GetNewIdentifier();
            }

            // If two components share an identifier, the one found later gets a fresh identifier,
            // keeping the map keys unique.
            if (objects.ContainsKey(component.persistenceIdentifier))
            {
                Debug.Log("Duplicate identifier. Creating new for object " + component.name, component);
                component.persistenceIdentifier = Persistable.GetNewIdentifier();
            }

            objects.Add(component.persistenceIdentifier, component);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            Save();
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            Load();
        }
    }

    private void Save()
    {
        // Rebuilt first so anything spawned since the last rebuild has an identifier and is saved.
        UpdateObjectsDictionary();

        Debug.Log("Saving");

        int i = 0;

        foreach (var pair in objects)
        {
            Debug.Log($"{i}: {pair.Key} : {pair.Value}");
            i++;
        }

        using (var writer = new BinaryWriter(File.Open(savePath, FileMode.Create)))
        {
            Debug.Log("Created writer for file " + savePath);

            var runtimeGeneratedObjects = new List<(string runtimeGenerationIdentifier, string persistenceIdentifier)>();

            foreach (var pair in objects)
            {
                var component = pair.Value;

                if (component.runtimeGenerated)
                {
                    runtimeGeneratedObjects.Add((component.runtimeGenerationIdentifier, component.persistenceIdentifier));
                }
            }

            writer.Write(runtimeGeneratedObjects.Count);
            Debug.Log($"Writing {runtimeGeneratedObjects.Count} runtime generated objects");
            foreach (var runtimeGameObjectData in runtimeGeneratedObjects)
            {
                writer.Write(runtimeGameObjectData.runtimeGenerationIdentifier);
                writer.Write(runtimeGameObjectData.persistenceIdentifier);
            }

            var childParentRelationships = new List<(string childId, string parentId)>();
            foreach (var pair in objects)
            {
                var childId = pair.Key;
                var child = pair.Value;
                // The parent is the nearest Persistable at or above the transform's parent.
                // Objects with none above them are not written to this section.
                var parent = child.transform.parent != null ? child.transform.parent.GetComponentInParent<Persistable>() : null;

                if (parent != null)
                {
                    childParentRelationships.Add((childId, parent.persistenceIdentifier));
                }
            }

            writer.Write(childParentRelationships.Count);
            Debug.Log($"Writing {childParentRelationships.Count} child-parent relationships");
            foreach (var relationship in childParentRelationships)
            {
                Debug.Log($"{relationship.childId} : {relationship.parentId}");
                writer.Write(relationship.childId);
                writer.Write(relationship.parentId);
            }

            // Each component record is its key, its object name (used only for the error message
            // on load) and then its own data.
            writer.Write(objects.Count);

            Debug.Log($"Writing {objects.Count} component data");

            GameDataWriter dataWriter = new GameDataWriter(writer);

            foreach (var pair in objects)
            {
                var key = pair.Key;
                var component = pair.Value;

                Debug.Log("Writing " + key + " : " + component);

                writer.Write(key);
                writer.Write(component.name);
                component.Write(dataWriter);
            }
        }
    }

    private void Load()
    {
        Debug.Log("Loading");
        using (var reader = new BinaryReader(File.Open(savePath, FileMode.Open)))
        {
            Debug.Log("Created reader for file " + savePath);

            foreach (var pair in objects)
            {
                // Every existing persistable is told a read is starting before anything is
                // destroyed or re-created.
                pair.Value.BeforeRead();
            }

            UpdateObjectsDictionary();

            // Runtime-generated objects are destroyed at once so the map rebuilt below no longer
            // holds them when their saved copies are spawned. One already gone with an earlier
            // entry's object (a child of it, or on the same object) is skipped.
            foreach (var pair in objects)
            {
                if (pair.Value == null || !pair.Value.runtimeGenerated)
                {
                    continue;
                }

                DestroyImmediate(pair.Value.gameObject);
            }

            // The first section: pairs of template identifier and saved persistence identifier.
            int runtimeGeneratedCount = reader.ReadInt32();

            Debug.Log($"Reading {runtimeGeneratedCount} runtime generated objects");
            var runtimeGeneratedObjects = new List<(string runtimeGenerationIdentifier, string persistenceId)>();
            for (int n = 0; n < runtimeGeneratedCount; n++)
            {
                var runtimeGenerationIdentifier = reader.ReadString();
                var persistenceId = reader.ReadString();

                runtimeGeneratedObjects.Add((runtimeGenerationIdentifier, persistenceId));
            }

            foreach (var runtimeGeneratedObject in runtimeGeneratedObjects)
            {
                var runtimeGenerationIdentifier = runtimeGeneratedObject.runtimeGenerationIdentifier;
                var persistenceId = runtimeGeneratedObject.persistenceId;
                // Finds the template by its runtime generation identifier. An unknown template is
                // skipped, and its saved data will then stop the load at the component section.
                var original = runtimeGameObjects.FirstOrDefault(r => r.runtimeGenerationIdentifier == runtimeGenerationIdentifier);
                if (original != null)
                {
                    var persistable = Instantiate(original);
                    persistable.persistenceIdentifier = persistenceId;
                    persistable.runtimeGenerated = true;
                }
            }

            // Picks up the new instances under their restored identifiers so that parenting and
            // references can find them.
            UpdateObjectsDictionary();

            int i = 0;

            foreach (var pair in objects)
            {
                Debug.Log($"{i}: {pair.Key} : {pair.Value}");
                i++;
            }

            int relationshipCount = reader.ReadInt32();
            Debug.Log($"Reading {relationshipCount} child-parent relationships");
            for (int j = 0; j < relationshipCount; j++)
            {
                var childPersistenceId = reader.ReadString();
                var parentPersistenceId = reader.ReadString();
                // A missing identifier throws here and ends the load part way through.
                var parent = objects[parentPersistenceId];
                var child = objects[childPersistenceId];
                Debug.Log($"Parenting {child.name} -> {parent.name}");
                // World position stays unchanged; the saved transform data read later sets the
                // final placement.
                child.transform.SetParent(parent.transform, true);
            }

            int count = reader.ReadInt32();
            Debug.Log($"Reading {count} component data");
            GameDataReader dataReader = new GameDataReader(reader, objects);

            for (int k = 0; k < count; k++)
            {
                var key = reader.ReadString();
                var componentName = reader.ReadString();

                if (!objects.ContainsKey(key))
                {
                    Debug.Log($"Didn't find component with key {key}. Object name was {componentName}");
                    Debug.LogError("Loading stopped. File corrupt");
                    // Stops without reading further data and without calling AfterRead.
                    return;
                }
                var component = objects[key];
                Debug.Log("Reading " + key + " : " + component);
                component.Read(dataReader);
            }

            foreach (var pair in objects)
            {
                // Runs only after every record has been read, so AfterRead can rely on the other
                // objects' data.
                pair.Value.AfterRead();
            }
        }
    }
}
