// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle given by its corner (x, y) and its size; only
// the corner is kept (nothing reads the size).
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public float x { get; set; }

        public float y { get; set; }
    }
}
