using UnityEngine;
using MLAPI;
using MLAPI.Configuration;
using MLAPI.Connection;
using MLAPI.Spawning;
using MLAPI.Transports.UNET;

namespace JalmeTec
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class JalmeTecNetworkManager : MonoBehaviour
    {
    }
}
