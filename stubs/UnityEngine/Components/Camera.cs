// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera whose projection is plain math over Screen; nothing renders.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_FieldOfView = 60f;

        // The first enabled camera tagged "MainCamera" (as in Unity), else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (any == null)
                    {
                        any = camera;
                    }
                }
                return any;
            }
        }

        // Screen pixels (x right, y up) and z = depth along the view direction.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var tanHalf = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float width = Screen.width;
            float height = Screen.height;
            if (p.z == 0f)
            {
                return new Vector3(width * 0.5f, height * 0.5f, 0f);
            }
            var x = p.x / (p.z * tanHalf * (width / height));
            var y = p.y / (p.z * tanHalf);
            return new Vector3((x + 1f) * 0.5f * width, (y + 1f) * 0.5f * height, p.z);
        }

        // A ray from the camera position through the screen pixel.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var tanHalf = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float width = Screen.width;
            float height = Screen.height;
            var x = (pos.x / width * 2f - 1f) * tanHalf * (width / height);
            var y = (pos.y / height * 2f - 1f) * tanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
