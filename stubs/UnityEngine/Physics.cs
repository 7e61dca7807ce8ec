// Plain stand-in for the engine's physics, not the real engine: box colliders, rays against them,
// and a character controller that walks on what the rays find; no walls.
using System;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal abstract bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            var toLocal = Quaternion.Inverse(transform.rotation);
            var localOrigin = toLocal * (origin - transform.position) - center;
            var localDirection = toLocal * direction;
            float[] o = { localOrigin.x, localOrigin.y, localOrigin.z }, d = { localDirection.x, localDirection.y, localDirection.z };
            float[] half = { size.x / 2, size.y / 2, size.z / 2 }, faceNormal = new float[3];
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int entry = 0;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    far = Math.Abs(o[i]) > half[i] ? float.NegativeInfinity : far;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    entry = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            faceNormal[entry] = -Math.Sign(d[entry]);
            normal = transform.rotation * new Vector3(faceNormal[0], faceNormal[1], faceNormal[2]);
            // A ray starting on a face, within a small tolerance, hits it at distance 0.
            distance = Math.Max(near, 0);
            return near <= far && near >= -1e-3f;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        // The nearest hit within maxDistance among the colliders on the mask's layers.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = default;
            var found = false;
            foreach (var collider in EngineLoop.scene.Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components.OfType<Collider>()))
            {
                if (collider.Raycast(origin, direction, out var distance, out var normal) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = collider };
                    found = true;
                }
            }
            return found;
        }

        // The stand-in has no collider pairs for a layer setting to act on: this does nothing.
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
    }

    public struct LayerMask
    {
        private static readonly string[] builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        // -1 for a layer that is not built in.
        public static int NameToLayer(string layerName) => Array.IndexOf(builtInLayers, layerName);
    }

    // No raycast target: rays pass through the player.
    public class CharacterController : Component
    {
        public float height = 2, slopeLimit = 45, stepOffset = 0.3f;
        public Vector3 center = new Vector3(0, 1, 0);

        public bool isGrounded { get; private set; }

        // Moves the feet, then puts them on the surface under them where they are at or below it.
        public void Move(Vector3 motion)
        {
            var feet = transform.position + motion;
            var above = stepOffset + Math.Max(0, -motion.y);
            isGrounded = Physics.Raycast(feet + Vector3.up * above, Vector3.down, out var hit, above + 1e-3f);
            transform.position = isGrounded ? new Vector3(feet.x, hit.point.y, feet.z) : feet;
        }
    }
}
