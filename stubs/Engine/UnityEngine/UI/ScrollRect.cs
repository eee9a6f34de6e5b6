// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Nothing moves on screen; it keeps
// the scroll position as normalized values (0 = bottom/left, 1 = top/right) and fires
// onValueChanged when it changes. As in Unity, a content that fits inside the viewport along an
// axis reads 0 on that axis. The content's extent is the larger of its own rect and its active
// children stacked one after another (the stand-in lays a list out as a column or a row). A finger
// dragging it moves the content with the finger along each axis where it does not fit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        [SerializeField] Vector2 m_Position = new Vector2(0f, 1f);
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return new Vector2(Read(0), Read(1)); }
            set { Move(() => m_Position = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y))); }
        }
        public float horizontalNormalizedPosition
        {
            get { return Read(0); }
            set { Move(() => m_Position.x = Mathf.Clamp01(value)); }
        }
        public float verticalNormalizedPosition
        {
            get { return Read(1); }
            set { Move(() => m_Position.y = Mathf.Clamp01(value)); }
        }

        void Move(Action change)
        {
            Vector2 before = normalizedPosition;
            change();
            Vector2 after = normalizedPosition;
            if (after.x != before.x || after.y != before.y) onValueChanged.Invoke(after);
        }

        public void OnDrag(PointerEventData eventData)
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            Vector2 overflow = new Vector2(ContentExtent(0) - view.rect.size.x, ContentExtent(1) - view.rect.size.y);
            if (!Fits(0)) horizontalNormalizedPosition -= eventData.delta.x / overflow.x;
            if (!Fits(1)) verticalNormalizedPosition -= eventData.delta.y / overflow.y;
        }

        float Read(int axis) => Fits(axis) ? 0f : m_Position[axis];

        bool Fits(int axis)
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            return ContentExtent(axis) <= view.rect.size[axis];
        }

        float ContentExtent(int axis)
        {
            if (content == null) return 0f;
            float stacked = 0f;
            foreach (Transform child in content)
                if (child.gameObject.activeSelf && child is RectTransform r) stacked += r.rect.size[axis] * Mathf.Abs(r.localScale[axis]);
            return Mathf.Max(content.rect.size[axis], stacked);
        }
    }
}
