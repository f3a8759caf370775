/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace JalmeTec
{
    public class JalmeTecNetworkManager : MonoBehaviour
    {
    }
}
