// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box given by its centre and size; only the
// size is kept (nothing reads the centre).
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.size = size;
        }

        public Vector3 size { get; }
    }
}
