// Stand-in for the Unity engine: Transform. A child's world position is its parent's plus its
// local position (translation only); angles add up the same way, which is exact for 2D turns.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        Self
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localEulerValue;
        /// <summary>
        /// Unity scales a child's offset by its parent's scale when it works out world position;
        /// this stub keeps localScale but never uses it for position.
        /// </summary>
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.position + localPositionValue; }
            set { localPositionValue = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return Quaternion.Normalize(localEulerValue); }
            set { localEulerValue = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Quaternion.Normalize(WorldEuler()); }
            set { localEulerValue = parentValue == null ? value : value - parentValue.WorldEuler(); }
        }

        Vector3 WorldEuler()
        {
            return parentValue == null ? localEulerValue : parentValue.WorldEuler() + localEulerValue;
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>Moving under an active or inactive parent wakes or sends to sleep as Unity does.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position, worldEuler = WorldEuler();
            Attach(newParent);
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) Engine.Deactivate(gameObject);
            else if (!wasActive && isActive) Engine.Activate(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            localEulerValue += new Vector3(xAngle, yAngle, zAngle);
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            localPositionValue += rotation * new Vector3(x, y, z);
        }
    }
}
