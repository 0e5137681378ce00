// Stand-in for the engine's transform hierarchy (UnityEngine is not rebuilt): position, rotation
// and scale, local and in the world.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a game object, relative to its parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>Moves this under newParent; activation follows the new parent.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            List<Behaviour> before = gameObject.ActiveBehaviours();
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.Children.Remove(this);
            parentTransform = newParent;
            newParent?.Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (newParent == null)
            {
                // An object moved to the root joins whichever scene is active at that moment. In
                // Unity it stays in the scene it already belonged to.
                gameObject.scene = SceneManagement.SceneManager.GetActiveScene();
            }
            else if (newParent.gameObject.activeInHierarchy && !gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                gameObject.Register();
                return;
            }
            gameObject.Refresh(before);
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }

        /// <summary>Replaces this transform with a RectTransform holding the same place.</summary>
        internal RectTransform BecomeRect()
        {
            var rect = new RectTransform { gameObject = gameObject, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            rect.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                parentTransform.Children[parentTransform.Children.IndexOf(this)] = rect;
            }
            foreach (Transform child in Children)
            {
                child.parentTransform = rect;
                rect.Children.Add(child);
            }
            gameObject.Components[0] = rect;
            return rect;
        }

        private static float Divide(float value, float scale)
        {
            return scale == 0f ? 0f : value / scale;
        }
    }

    /// <summary>
    /// The transform of a user interface element.
    /// </summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// These are stored values only: setting sizeDelta or anchoredPosition moves or resizes
        /// nothing. In Unity they change the element's position and rect.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }

        public Rect rect
        {
            // Always a box centred on the local origin and sized by sizeDelta, with pivot and
            // anchors ignored. Unity offsets the rect by the pivot and also sizes it from the
            // anchors.
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
