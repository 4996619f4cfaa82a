// Stand-in for Unity's engine, written for this project: sphere colliders, rigidbodies with drag
// but without gravity, raycasts, and navigation agents that walk straight to their destination.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        internal virtual Vector3 WorldCenter { get { return transform.position; } }
        internal virtual float WorldRadius { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        /// <summary>
        /// Unity scales a sphere's radius by its transform's largest lossy scale axis; this stub
        /// uses the radius unscaled.
        /// </summary>
        internal override float WorldRadius { get { return radius; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Force mode changes velocity at once, using Time.deltaTime, where Unity applies it at
            // the next physics step with the fixed time step.
            velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.deltaTime / mass);
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        // The nearest active collider on a layer of the mask; a ray that starts inside a sphere
        // does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            bool found = false;
            float nearest = maxDistance;
            foreach (Collider collider in StandIn.ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                Vector3 toOrigin = origin - collider.WorldCenter;
                float radius = collider.WorldRadius;
                float c = toOrigin.sqrMagnitude - radius * radius;
                if (c <= 0) continue;
                float b = Vector3.Dot(toOrigin, d);
                float discriminant = b * b - c;
                if (discriminant < 0) continue;
                float distance = -b - (float)Math.Sqrt(discriminant);
                if (distance < 0 || distance > nearest) continue;
                found = true;
                nearest = distance;
                hitInfo = new RaycastHit { collider = collider, distance = distance, point = origin + d * distance };
            }
            return found;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        internal bool hasDestination;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public Vector3 destination { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        internal void Move(float deltaTime)
        {
            if (!hasDestination || isStopped) return;
            Vector3 toGo = destination - transform.position;
            float step = speed * deltaTime;
            transform.position = toGo.magnitude <= step ? destination : transform.position + toGo.normalized * step;
        }
    }
}
