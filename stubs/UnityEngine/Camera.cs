// Stand-in for the engine's Camera (UnityEngine): an orthographic view centred on the camera's position,
// orthographicSize high (half) and aspect times that wide; Camera.main; world to screen and viewport points.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        private float fixedAspect;

        /// <summary>The first active, enabled camera whose object is tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.SceneObjects)
                {
                    if (go == null || !go.activeInHierarchy || go.tag != "MainCamera")
                        continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        /// <summary>Screen.width / Screen.height unless set.</summary>
        public float aspect
        {
            get { return fixedAspect > 0 ? fixedAspect : (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>(0,0) at the view's bottom left, (1,1) at its top right; z is the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3((position.x - c.x) / (2 * w) + 0.5f, (position.y - c.y) / (2 * h) + 0.5f, position.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        internal bool Sees(Bounds b)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * aspect;
            Vector3 lo = b.min, hi = b.max;
            return lo.x <= c.x + w && hi.x >= c.x - w && lo.y <= c.y + h && hi.y >= c.y - h;
        }
    }
}
