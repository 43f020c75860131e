// Stand-in for the Unity engine's physics queries (Collider, BoxCollider, Rigidbody, LayerMask,
// Physics.Raycast): no simulation; trigger messages are the host's part. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0, ["UI"] = 5 };

        public int value;

        /// <summary>Host: names a user layer.</summary>
        public static void SetLayerName(int layer, string name)
        {
            layers[name] = layer;
        }

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var layer) ? layer : -1;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled box collider of an active object on a layer in the mask that the ray
        /// meets within the distance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            // Only box colliders are tested here, whereas Unity's Raycast also meets sphere,
            // capsule, mesh and other colliders.
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
                Vector3 o = inverse * (origin - box.transform.position) - box.center;
                Vector3 d = inverse * direction.normalized;
                if (Slabs(o, d, box.size / 2f, out float distance) && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { transform = box.transform };
                }
            }
            return hitInfo.transform != null;
        }

        private static bool Slabs(Vector3 o, Vector3 d, Vector3 half, out float distance)
        {
            // Because near starts at 0, a ray whose origin lies inside a box hits it at distance
            // 0, whereas Unity's Raycast does not detect a collider that the ray starts inside.
            float near = 0f, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > hs[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }
}
