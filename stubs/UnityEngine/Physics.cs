// Stand-in for the Unity engine: vectors and a little physics (velocities, explosions, overlap tests).
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString()
        {
            return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
        }
    }

    public enum RigidbodyConstraints
    {
        None,
        FreezePosition
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool freezeRotation;
        public Vector3 velocity;

        /// <summary>
        /// upwardsModifier is ignored and velocity changes directly, without mass; a radius of 0
        /// moves nothing here, while Unity then applies the full force at any distance.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (constraints != RigidbodyConstraints.FreezePosition && distance > 0 && distance <= explosionRadius)
            {
                velocity += away * (explosionForce * (1 - distance / explosionRadius) / distance);
            }
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.scene.Where(o => o.activeSelf).Select(o => o.GetComponent<Collider>())
                .Where(c => c != null && (c.transform.position - position).magnitude <= radius).ToArray();
        }
    }
}
