// Stand-in for Unity's built-in components that the game only switches, stores values in or starts:
// UnityEngine.Renderer, SpriteRenderer, MeshRenderer, PolygonCollider2D, Animator, CanvasGroup
// and ParticleSystem. Nothing is drawn, animated or simulated.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        /// <summary>A 20 x 20 box around the object's position (the art is not here).</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, new Vector3(20f, 20f, 0f)); }
        }

        /// <summary>The renderer's own material (made on first use).</summary>
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material();
                    _material.name = name;
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class PolygonCollider2D : Behaviour
    {
    }

    /// <summary>Inert: parameters are accepted and nothing animates.</summary>
    public sealed class Animator : Behaviour
    {
        public void SetBool(int id, bool value)
        {
        }

        public void SetTrigger(int id)
        {
        }

        /// <summary>A stable hash of the name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    /// <summary>Plays nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
