// Stand-in for Cinemachine's CinemachineFreeLook: holds its Follow and LookAt targets (does not move any camera).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineFreeLook : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        internal override string Show() => $"follow {(Follow == null ? "none" : Follow.name)}, look at {(LookAt == null ? "none" : LookAt.name)}";
    }
}
