// Stand-in for Crest's OceanRenderer: a flat sea at its transform's height (no waves, no drawing).
using UnityEngine;

namespace Crest
{
    public class OceanRenderer : MonoBehaviour
    {
        public static OceanRenderer Instance { get; private set; }

        public float SeaLevel => transform.position.y;

        void OnEnable() => Instance = this;

        void OnDisable()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }

        void OnDestroy() => OnDisable();
    }
}
