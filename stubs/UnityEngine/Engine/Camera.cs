// Stand-in for Unity's Camera, Light, ReflectionProbe, RenderSettings, GL, command buffers and post-processing: state kept, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_cameras = new List<Camera>();
        private List<KeyValuePair<CameraEvent, CommandBuffer>> m_commandBuffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();

        public Camera() { s_cameras.Add(this); }

        // The first enabled camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                s_cameras.RemoveAll(c => !c);
                List<Camera> live = s_cameras.FindAll(c => c.isActiveAndEnabled);
                return live.Find(c => c.CompareTag("MainCamera")) ?? (live.Count > 0 ? live[0] : null);
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        // The ray from the near plane through a point given in pixels of the target (the screen, or targetTexture).
        public Ray ScreenPointToRay(Vector3 _position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            return ViewportPointToRay(new Vector3(_position.x / w, _position.y / h, 0f));
        }

        // The ray from the near plane through a point given in 0..1 of the view, (0.5, 0.5) being its middle.
        public Ray ViewportPointToRay(Vector3 _position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((_position.x * 2f - 1f) * tan * w / h, (_position.y * 2f - 1f) * tan, 1f);
            Ray ray = new Ray(transform.position + transform.rotation * (local * nearClipPlane), transform.rotation * local);
            Physics.AddCameraRay(ray);
            return ray;
        }

        // Nothing is drawn: the target keeps what it held.
        public void Render() { }

        public void AddCommandBuffer(CameraEvent _event, CommandBuffer _buffer)
        {
            m_commandBuffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(_event, _buffer));
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
    }

    public class ReflectionProbe : Behaviour
    {
        private static int s_lastRender;

        // Returns the id of the render, as Unity does; nothing is rendered.
        public int RenderProbe() { return ++s_lastRender; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/Procedural"));
        public static Light sun { get; set; }
    }

    // Immediate drawing: there is no screen, so the calls draw nothing.
    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int _mode) { }
        public static void Vertex3(float _x, float _y, float _z) { }
        public static void End() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { AfterEverything = 20 }

    public enum CompareFunction { Always = 8 }

    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }

    public class CommandBuffer
    {
        private readonly List<(Renderer, Material, int)> m_draws = new List<(Renderer, Material, int)>();

        public string name { get; set; } = "";

        public void Clear() { m_draws.Clear(); }

        public void DrawRenderer(Renderer _renderer, Material _material, int _submeshIndex) { m_draws.Add((_renderer, _material, _submeshIndex)); }
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object { }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
