using UnityEngine;
using System.Collections;

namespace PCBS
{    
    /// <summary>
    /// Screen fade overlay effect.
    /// </summary>
    public class ScreenFade : Singleton<ScreenFade>
    {
        // shader to use for the full screen quad
        [SerializeField]
	    private string m_shader = "Hidden/Internal-Colored";
	    
        // color of fade
        [SerializeField]
        private Color m_color = Color.black;
	    
        // alpha blend curve (blend in and out)
        [SerializeField]
        private AnimationCurve m_curve = new AnimationCurve( new Keyframe(0, 1), new Keyframe( 0.5f, 0.5f, -1.5f, -1.5f ), new Keyframe(1, 0) );

        /// <summary>
        /// Current overlay opacity, 0 for clear and 1 for fully covered. Nothing is drawn while it
        /// is 0.
        /// </summary>
        float m_alpha = 0;
        /// <summary>
        /// +1 walks the curve forward (time 0 to 1), -1 walks it backward (time 1 to 0), and 0
        /// means idle.
        /// </summary>
        int m_direction = 0;
        float m_time = 0f;
        /// <summary>
        /// Curve units per second. A 2 second duration gives 0.5, so the time covers 0..1 in two
        /// seconds.
        /// </summary>
        float m_timeSpeed = 1;

        Material m_mat;
        WaitForEndOfFrame m_waitForEndOfFrame;

        /// <summary>
        /// True only while a fade is running. It turns false once the curve reaches 0 or 1.
        /// </summary>
        public bool IsFading { get { return m_direction != 0; } }

        public void OnEnable()
        {
            // Cached so the endless loop does not allocate a new wait object every frame.
            m_waitForEndOfFrame = new WaitForEndOfFrame();
            StartCoroutine( CoUpdateFade() );
        }

        public void OnDisable()
        {
            // Stops the draw loop. OnEnable starts a fresh one, so one loop runs per enable.
            StopAllCoroutines();
        }

        /// <summary>
        /// fade in over a certain time
        /// </summary>
        public void FadeIn( float duration )
        {
            // Only starts from a fully covered screen, so calling FadeIn while already clear or
            // mid-fade does nothing.
            if( m_alpha >= 1 )
            {
                m_alpha = 1;
                m_time = 0;
                m_direction = 1;
                // The 0.001 floor keeps a zero or negative duration from dividing by zero. Such a
                // fade then finishes in about one frame.
                m_timeSpeed = 1.0f / Mathf.Max(duration, 0.001f);
            }
        }


        /// <summary>
        /// Fade out over a certain time
        /// </summary>
        public void FadeOut( float duration )
        {
            // Only starts while the overlay is not fully covered. A repeat call mid fade-out
            // restarts it from clear.
            if( m_alpha < 1 )
            {
                m_alpha = 0;
                // Starting at time 1 and walking backward reads the default curve from 0 up to 1,
                // so the screen darkens.
                m_time = 1;
                m_direction = -1;
                m_timeSpeed = 1.0f / Mathf.Max(duration, 0.001f);
            }
        }

        IEnumerator CoUpdateFade()
        {
            while (true)
            {
                // also wait for event confirms it's okay to draw because the camera's
                // render target is properly set at this point.
                yield return m_waitForEndOfFrame;

                UpdateFadeValues();
                // A clear screen skips both the material work and the GL draw.
                if (m_alpha > 0)
                {
                    UpdateMaterial();
                    DrawQuad();
                }
            }
        }


        void UpdateFadeValues()
        {
            if (m_direction != 0)
            {
                // Scaled delta time, so a time scale of 0 freezes the fade. Example: speed 2 at 60
                // fps moves about 0.033 per frame.
                m_time += m_direction * Time.deltaTime * m_timeSpeed;
                m_alpha = m_curve.Evaluate(m_time);
                // The curve clamps past its ends. Reaching 0 or 1 stops the fade and leaves the
                // alpha at that end.
                if (m_alpha <= 0 || m_alpha >= 1)
                {
                    m_direction = 0;
                }   
            }
        }


        void UpdateMaterial()
        {
            // Created lazily on the first visible frame. If the shader is missing, m_mat stays
            // null and the next line dereferences it.
            if (m_mat == null)
            {
                InitMaterial();
            }

            // Only writes the colour when the alpha changed, so a steady overlay does not touch
            // the material every frame.
            if (m_mat.color.a != m_alpha)
            {
                // dirty material -> update it
                Color fadeColor = m_mat.color;
                fadeColor.a = m_alpha;
                m_mat.color = fadeColor;
            }
        }


        /// <summary>
        /// Create internal material
        /// </summary>
        void InitMaterial()
        {
            Shader shader = Shader.Find(m_shader);

            if (shader != null)
            {
                // don't save in scene and not editable
                m_mat = new Material(shader);
                m_mat.color = m_color;
                // Kept out of the scene and out of saves, so it must be created at runtime.
                m_mat.hideFlags = HideFlags.HideAndDontSave;

                // set some default z writing modes
                m_mat.SetInt("_ZWrite", 0);
                // Always passing the depth test and not writing depth lets the quad cover the
                // whole frame whatever was drawn before.
                m_mat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always );
            }
            else
            {
                Debug.LogErrorFormat("SHADER {0} COULD NOT BE FOUND", m_shader);
            }
        }


        /// <summary>
        /// Draws a quad over the 0..1 orthographic space, which spans the full viewport.
        /// </summary>
        void DrawQuad()
        {
            GL.PushMatrix();
            GL.LoadOrtho();

            // Skips drawing when the shader pass cannot be set up this frame.
            if (m_mat.SetPass(0))
            {
                GL.Begin(GL.QUADS);

                GL.Vertex3(0, 0, 0);
                GL.Vertex3(1, 0, 0);
                GL.Vertex3(1, 1, 0);
                GL.Vertex3(0, 1, 0);

                GL.End();
            }

            GL.PopMatrix();
        }
    }
}
