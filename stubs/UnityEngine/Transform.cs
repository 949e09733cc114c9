// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (Unity engine): hierarchy and position
// (world position = parent position + localPosition; no rotation or scale maths).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = new Quaternion(0f, 0f, 0f, 1f);

        public Transform parent => parentT;
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            // A null parent throws here, whereas Unity's SetParent(null) makes the transform a
            // root.
            p.children.Add(this);
        }

        /// <summary>
        /// Only direct children's names match; Unity's Find also accepts a path such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect { height = sizeDelta.y };
    }
}
