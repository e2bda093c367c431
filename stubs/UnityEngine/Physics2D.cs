// Stand-in for Unity's 2D physics, plain: each fixed step a dynamic simulated Rigidbody2D falls
// under gravity and moves by its velocity, an enabled HingeJoint2D holds its connected body at the
// offset it had when the joint was enabled, and two circle colliders that begin to overlap (one a
// trigger, one with a simulated body) send OnTriggerEnter2D to both objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = new List<Collider2D>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c is Rigidbody2D body && body.simulated && body.bodyType != RigidbodyType2D.Static) body.Integrate(dt);
                    else if (c is HingeJoint2D joint) joint.Hold();
                    else if (c is Collider2D collider && collider.enabled) colliders.Add(collider);
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!a.Touches(b)) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    if (contacts.Contains(pair)) continue;
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            // Only the enter message exists here: pairs that stay or part send nothing, where
            // Unity sends OnTriggerStay2D and OnTriggerExit2D.
            contacts.Clear();
            contacts.UnionWith(now);
        }
    }

    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// A new body here is Kinematic and ignores gravity until set to Dynamic, whereas Unity
        /// gives a newly added Rigidbody2D the Dynamic type.
        /// </summary>
        public RigidbodyType2D bodyType = RigidbodyType2D.Kinematic;
        public float gravityScale = 1f;
        public bool simulated = true;
        public float mass = 1f;
        public Vector2 velocity;
        public float angularVelocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque * 57.29578f / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            if (velocity.x == 0 && velocity.y == 0 && angularVelocity == 0) return;
            position += velocity * dt;
            transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);
        }
    }

    public sealed class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        [NonSerialized] private bool holding;
        [NonSerialized] private Vector2 offset;

        internal void Hold()
        {
            if (!enabled || connectedBody == null)
            {
                holding = false;
                return;
            }
            Vector2 anchor = transform.position;
            if (!holding)
            {
                holding = true;
                offset = connectedBody.position - anchor;
            }
            // Pinning the connected body at the stored offset and zeroing its velocity each step
            // leaves it no swing about the anchor, whereas a Unity hinge lets it rotate around the
            // joint.
            connectedBody.position = anchor + offset;
            connectedBody.velocity = Vector2.zero;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual float WorldRadius => 0f;

        internal bool Touches(Collider2D other)
        {
            // Two solid colliders never touch here, so they neither block each other nor send
            // OnCollisionEnter2D as in Unity.
            if (!isTrigger && !other.isTrigger) return false;
            var bodyA = attachedRigidbody;
            var bodyB = other.attachedRigidbody;
            if (bodyA == null && bodyB == null) return false;
            if ((bodyA != null && !bodyA.simulated) || (bodyB != null && !bodyB.simulated)) return false;
            if (bodyA != null && bodyA == bodyB) return false;
            Vector2 d = (Vector2)transform.position - (Vector2)other.transform.position;
            float reach = WorldRadius + other.WorldRadius;
            return d.x * d.x + d.y * d.y < reach * reach;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }
}
