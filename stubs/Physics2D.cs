// Stand-in for Unity's 2D physics: dynamic bodies and circle colliders, a step that integrates, pushes
// solid circles apart without bounce and reports collisions and triggers, and the two queries the game makes.
// No global gravity: the game's StaticGravity does the pulling.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 linearVelocity;
        public float angularVelocity;
        internal Vector2 m_Force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        internal float InverseMass => bodyType == RigidbodyType2D.Dynamic ? 1 / mass : 0;

        /// <summary>
        /// Force changes the velocity by F/m*dt in the next step, Impulse by F/m at once.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                linearVelocity += force / mass;
            }
            else
            {
                m_Force += force;
            }
        }

        public void MoveRotation(float angle)
        {
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual float Radius => 0;

        /// <summary>
        /// The point of the collider nearest to the position.
        /// </summary>
        public Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 centre = transform.position;
            Vector2 offset = position - centre;
            return offset.magnitude <= Radius ? position : centre + offset.normalized * Radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
        public float normalImpulse;
    }

    public class Collision2D
    {
        internal ContactPoint2D m_Contact;

        public Collider2D collider { get; internal set; }

        public int contactCount => 1;

        public ContactPoint2D GetContact(int index) => m_Contact;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float ContactOffset = 0.01f;
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask)
        {
            var colliders = new List<Collider2D>();
            foreach (var collider in Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None))
            {
                if (collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0)
                {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var nearest = new RaycastHit2D { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (var collider in Colliders(layerMask))
            {
                Vector2 offset = origin - (Vector2)collider.transform.position;
                float along = -Vector2.Dot(offset, direction);
                float square = along * along - Vector2.Dot(offset, offset) + collider.Radius * collider.Radius;
                if (square < 0)
                {
                    continue;
                }
                float hit = Math.Max(along - MathF.Sqrt(square), 0);
                if (along + MathF.Sqrt(square) >= 0 && hit <= distance && hit < nearest.distance)
                {
                    nearest = new RaycastHit2D { collider = collider, distance = hit, point = origin + direction * hit };
                }
            }
            return nearest;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var collider in Colliders(layerMask))
            {
                if (Vector2.Distance(point, collider.transform.position) < radius + collider.Radius)
                {
                    return collider;
                }
            }
            return null;
        }

        /// <summary>
        /// Integrates the bodies, parts overlapping solid circles and takes their closing speed, then sends
        /// OnCollisionEnter2D and OnTriggerEnter2D for the pairs that started touching.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var body in Object.FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None))
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.linearVelocity += body.m_Force / body.mass * deltaTime;
                    body.position += body.linearVelocity * deltaTime;
                    body.transform.eulerAngles = new Vector3(0, 0, body.transform.eulerAngles.z + body.angularVelocity * deltaTime);
                }
                body.m_Force = Vector2.zero;
            }

            var colliders = Colliders(~0);
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<(GameObject, string, object)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if (bodyA == bodyB)
                    {
                        continue;
                    }
                    Vector2 offset = b.transform.position - a.transform.position;
                    float distance = offset.magnitude, radii = a.Radius + b.Radius;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (distance >= radii + (trigger ? 0 : ContactOffset))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    GameObject receiverA = bodyA != null ? bodyA.gameObject : a.gameObject;
                    GameObject receiverB = bodyB != null ? bodyB.gameObject : b.gameObject;
                    bool entered = !s_Touching.Contains((a, b));
                    if (trigger)
                    {
                        if (entered)
                        {
                            messages.Add((receiverA, "OnTriggerEnter2D", b));
                            messages.Add((receiverB, "OnTriggerEnter2D", a));
                        }
                        continue;
                    }
                    Vector2 normal = distance > 1e-5f ? offset / distance : new Vector2(1, 0);
                    float impulse = Separate(bodyA, bodyB, normal, radii - distance);
                    if (entered)
                    {
                        messages.Add((receiverA, "OnCollisionEnter2D", new Collision2D { collider = b, m_Contact = new ContactPoint2D { normal = -normal, normalImpulse = impulse } }));
                        messages.Add((receiverB, "OnCollisionEnter2D", new Collision2D { collider = a, m_Contact = new ContactPoint2D { normal = normal, normalImpulse = impulse } }));
                    }
                }
            }
            s_Touching = touching;
            foreach (var (receiver, message, argument) in messages)
            {
                Engine.SendMessage(receiver, message, argument);
            }
        }

        /// <summary>
        /// Pushes the bodies apart along the normal from a to b and removes their closing speed; returns that impulse.
        /// </summary>
        static float Separate(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float depth)
        {
            float inverseA = a != null ? a.InverseMass : 0, inverseB = b != null ? b.InverseMass : 0;
            if (inverseA + inverseB == 0)
            {
                return 0;
            }
            if (depth > 0)
            {
                if (a != null)
                {
                    a.position -= normal * (depth * inverseA / (inverseA + inverseB));
                }
                if (b != null)
                {
                    b.position += normal * (depth * inverseB / (inverseA + inverseB));
                }
            }
            Vector2 velocityA = a != null ? a.linearVelocity : Vector2.zero, velocityB = b != null ? b.linearVelocity : Vector2.zero;
            float closing = Vector2.Dot(velocityB - velocityA, normal);
            if (closing >= 0)
            {
                return 0;
            }
            float impulse = -closing / (inverseA + inverseB);
            if (a != null)
            {
                a.linearVelocity -= normal * (impulse * inverseA);
            }
            if (b != null)
            {
                b.linearVelocity += normal * (impulse * inverseB);
            }
            return impulse;
        }
    }
}
