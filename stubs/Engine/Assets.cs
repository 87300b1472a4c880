// Stand-in for Unity's asset types UnityEngine.Sprite, Material, TextAsset, AudioClip and for
// UnityEngine.Resources: the game's art is not here, so a loaded sprite is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// A blank placeholder Sprite named after the path (the same one for the same path); null for other
        /// asset types.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(Sprite)))
            {
                return null;
            }
            Sprite sprite;
            if (!Sprites.TryGetValue(path, out sprite))
            {
                sprite = new Sprite();
                sprite.name = path;
                Sprites[path] = sprite;
            }
            return (T)(Object)sprite;
        }

        /// <summary>Forgets the loaded placeholders (Engine.Reset).</summary>
        internal static void Clear()
        {
            Sprites.Clear();
        }
    }

    /// <summary>A blank sprite: only its name.</summary>
    public sealed class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Text data, e.g. a settings CSV; its name is the file name without extension.</summary>
    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            _text = text;
        }

        public string text
        {
            get { return _text; }
        }
    }
}
