// Stand-in for the Unity engine: RectTransform, the transform of every object here (a rectangle around its position).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_OffsetMin;
        internal Vector2 m_SizeDelta;

        public Vector2 offsetMin
        {
            get { return m_OffsetMin; }
            set { m_OffsetMin = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>The corners of a rectangle of size sizeDelta centred on position: 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 c = position;
            float hx = m_SizeDelta.x * 0.5f, hy = m_SizeDelta.y * 0.5f;
            fourCornersArray[0] = new Vector3(c.x - hx, c.y - hy, c.z);
            fourCornersArray[1] = new Vector3(c.x - hx, c.y + hy, c.z);
            fourCornersArray[2] = new Vector3(c.x + hx, c.y + hy, c.z);
            fourCornersArray[3] = new Vector3(c.x + hx, c.y - hy, c.z);
        }
    }
}
