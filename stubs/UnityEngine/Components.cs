// Stand-in for the Unity engine's built-in components that the scripts use (Transform, RectTransform,
// MeshRenderer and its Material, AudioSource). There is no renderer or sound device here: a sound is
// written out.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Position follows the parent's position; rotation and scale are the object's own.
    /// Enumerating a transform gives its children in order.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        internal Transform Parent;
        internal Vector3 LocalPosition;

        public Vector3 position
        {
            get { return this.Parent == null ? this.LocalPosition : this.Parent.position + this.LocalPosition; }
            set { this.LocalPosition = this.Parent == null ? value : new Vector3(value.Numerics - this.Parent.position.Numerics); }
        }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion rotation { get; set; } = Quaternion.Identity;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = this.position;
            this.Parent?.Children.Remove(this);
            this.Parent = parent;
            parent?.Children.Add(this);
            if (worldPositionStays)
            {
                this.position = world;
            }
        }

        /// <summary>
        /// Turns the object by the angles in degrees, about its own axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            this.rotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public IEnumerator GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }
    }

    /// <summary>
    /// A UI element's transform: sizeDelta gives its rect, offsetMax its upper right corner.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMax;

        public Rect rect => new Rect { width = this.sizeDelta.x };
    }

    public class Material : Object
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f);
    }

    /// <summary>
    /// As Unity's renderer.material, each renderer has its own material: a clone does not share it.
    /// </summary>
    public class MeshRenderer : Component
    {
        private Material Own;

        public Material material => this.Own ?? (this.Own = new Material());
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Console.WriteLine("sound: " + this.gameObject.name);
        }
    }
}
