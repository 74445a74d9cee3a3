// Stand-in for Unity's UnityEngine.RectTransform, RectTransformUtility and Canvas: the rect maths of a
// screen-space overlay canvas (one world unit is one screen pixel); nothing is laid out or drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parent is RectTransform p)
                {
                    Vector2 ps = p.rect.size;
                    size = new Vector2(size.x + ps.x * (anchorMax.x - anchorMin.x), size.y + ps.y * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The pivot's place relative to the anchor reference point in the parent's rect.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 a = AnchorReference();
                Vector3 l = localPosition;
                return new Vector2(l.x - a.x, l.y - a.y);
            }
            set
            {
                Vector2 a = AnchorReference();
                localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z);
            }
        }

        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return new Vector2(0, 0);
            Vector2 ps = p.rect.size;
            float x = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x - p.pivot.x;
            float y = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y - p.pivot.y;
            return new Vector2(ps.x * x, ps.y * y);
        }
    }

    public static class RectTransformUtility
    {
        // On an overlay canvas a screen point is already a world point; it takes the rect's depth.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return true;
        }
    }
}
