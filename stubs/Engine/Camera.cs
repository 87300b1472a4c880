// Stand-in for Unity's UnityEngine.Camera: an orthographic camera looking along +z, with the screen-to-world
// and screen-to-viewport conversions worked out from its position, size and the screen.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object, in creation order.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Half the height of the view, in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        /// <summary>The world point under a screen pixel; the z of the point is its distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var viewport = ScreenToViewportPoint(position);
            var centre = transform.position;
            return new Vector3(centre.x + (viewport.x - 0.5f) * 2f * orthographicSize * aspect,
                               centre.y + (viewport.y - 0.5f) * 2f * orthographicSize,
                               centre.z + position.z);
        }

        /// <summary>Screen pixels to 0..1 across the screen; z is kept.</summary>
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }
}
