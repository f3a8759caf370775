/*
 * Enumerates the two cast shapes: a ray or a sphere.
 */
using UnityEngine;

public enum CastShape { Ray, Sphere}
