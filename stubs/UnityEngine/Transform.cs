// Stands in for Unity's Transform: a position and a rotation about z, local to the parent, no scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation;

        internal Transform(GameObject owner)
        {
            gameObject = owner;
        }

        // Keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                attach(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        // Keeps the local position and rotation.
        internal void attach(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        float parentAngle => parentTransform == null ? 0 : parentTransform.rotation.angle;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + turn(localPosition, parentAngle); }
            set { localPosition = parentTransform == null ? value : turn(value - parentTransform.position, -parentAngle); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(parentAngle + localRotation.angle); }
            set { localRotation = new Quaternion(value.angle - parentAngle); }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                if ((found = found.children.Find(child => child.gameObject.name == part)) == null)
                    return null;
            return found;
        }

        /// <summary>
        /// The x and y angles are ignored and only z turns, where Unity rotates about all three
        /// axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = new Quaternion(localRotation.angle + zAngle);
        }

        internal Vector3 toWorld(Vector2 point)
        {
            return position + turn(point, rotation.angle);
        }

        internal Vector2 toLocal(Vector2 point)
        {
            return turn(new Vector3(point.x - position.x, point.y - position.y), -rotation.angle);
        }

        static Vector3 turn(Vector3 v, float degrees)
        {
            double radians = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
        }
    }
}
