/*
 * Declares no members; all save and load behaviour comes from Persistable.
 */
using UnityEngine;

public class PersistentTransform : Persistable
{
}
