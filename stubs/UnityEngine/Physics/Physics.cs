// Stand-in for Unity's Physics queries and step, RaycastHit and LayerMask: ray and sphere casts against box and
// sphere colliders (a sphere against a box is cast as a ray against the box grown by the radius); it leaves out
// collision response (bodies pass through each other), triggers and the other queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) => Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);

        public static void SyncTransforms()
        {
        }

        /// Nearest collider a sphere of the radius (0 for a ray) meets, skipping those it starts in.
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float length = direction.magnitude;
            if (length <= 0f)
            {
                return false;
            }
            direction /= length;
            bool found = false;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Cast(origin, direction, radius, out float distance, out Vector3 normal)
                    && distance <= maxDistance && (!found || distance < hit.distance))
                {
                    hit = new RaycastHit
                    {
                        point = origin + direction * distance - normal * radius,
                        normal = normal,
                        distance = distance,
                        collider = collider
                    };
                    found = true;
                }
            }
            return found;
        }

        /// One fixed step, run by the engine after FixedUpdate: rigid bodies and articulation roots integrate,
        /// then the other articulation links follow their joints, parents first.
        internal static void Simulate(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Step(dt);
            }
            var links = Object.FindObjectsOfType<ArticulationBody>().Where(b => b.enabled).ToList();
            var roots = links.Where(b => b.isRoot).ToList();
            roots.ForEach(b => b.StepRoot(dt));
            foreach (var link in links.Except(roots).OrderBy(b => Depth(b.transform)))
            {
                link.Place(dt);
            }
        }

        static int Depth(Transform t) => t.parent == null ? 0 : 1 + Depth(t.parent);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        int mask;
        static string[] layers;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static int NameToLayer(string layerName) =>
            string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);

        /// The layer names of ProjectSettings/TagManager.asset, found above the current or the program's folder.
        static string[] Layers => layers ?? (layers = Load());

        static string[] Load()
        {
            string path = StandIn.Engine.FindFile(Path.Combine("ProjectSettings", "TagManager.asset"));
            return path == null ? new string[0] : File.ReadAllLines(path).SkipWhile(l => l.Trim() != "layers:").Skip(1)
                .TakeWhile(l => l.TrimStart().StartsWith("-"))
                .Select(l => l.TrimStart().Substring(1).Trim().Trim('"', '\'')).ToArray();
        }
    }
}
