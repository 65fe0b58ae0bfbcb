// Stands in for Unity's 2D physics components; Engine.runFrame moves the bodies and sends the trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        RigidbodyType2D type;

        // A static body has no velocity.
        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static)
                {
                    velocity = Vector2.zero;
                    angularVelocity = 0;
                }
            }
        }

        public float rotation
        {
            get { return transform.rotation.angle; }
            set { transform.rotation = new Quaternion(value); }
        }

        /// <summary>
        /// Torque goes straight into angularVelocity, whatever the body type, where Unity divides
        /// by the body's inertia and moves only dynamic bodies.
        /// </summary>
        public void AddTorque(float torque)
        {
            angularVelocity += torque;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;

        internal abstract IEnumerable<Vector3> worldPoints();

        public Bounds bounds
        {
            get
            {
                List<Vector3> points = worldPoints().ToList();
                return new Bounds
                {
                    min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z)),
                    max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z))
                };
            }
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override IEnumerable<Vector3> worldPoints()
        {
            return points.Select(transform.toWorld);
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 p = transform.toLocal(point);
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                if ((points[i].y > p.y) != (points[j].y > p.y) &&
                    p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
                    inside = !inside;
            return inside;
        }
    }
}
