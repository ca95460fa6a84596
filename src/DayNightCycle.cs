/*
 * Drives the sun light and a skybox material from time-of-day keyframes and slowly spins the sky
 * cubemap. Setting TimeOfDay clamps it to the keyframe range and calls ApplyTime. ApplyTime finds
 * the keyframes around that time and interpolates light and sky values between them. Awake
 * prepares the keyframe list and a private skybox copy before applying the default time; Update
 * only handles rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class DayNightCycle : MonoBehaviour
{
    [System.Serializable]
    public struct Keyframe
    {
        public float      time;
        public float      skyBlendFactor;
        public Color      sunLightColor;
        public float      sunLightIntensity;
        public float      shadowStrength;
        public Color      skyColor;
        public Color      horizonColor;
        public Color      cloudsColor;
    }

    /// <summary>
    /// Sorted by time in Awake; EarliestTimeOfDay and LatestTimeOfDay read its first and last
    /// entries.
    /// </summary>
    [SerializeField] private List<Keyframe>     m_keyframes;
    [SerializeField] private Light              m_sun;
    [SerializeField] private float              m_skyRotationSpeed = 0.5f;
    [SerializeField] private float              m_defaultTimeOfDay;

    private Material                      m_skyboxMaterial;

    private float m_time;


    public float TimeOfDay
    {
        get
        { 
            return m_time;
        }
        set
        {
            m_time = Mathf.Clamp(value, EarliestTimeOfDay, LatestTimeOfDay);
            ApplyTime();
        }
    }
    public float EarliestTimeOfDay
    {
        get { return m_keyframes[0].time; }
    }
    public float LatestTimeOfDay
    {
        get { return m_keyframes[m_keyframes.Count - 1].time; }
    }

    public void Awake()
    {
        // At least two keyframes exist after this, so the range properties and ApplyTime always
        // have data.
        if (m_keyframes.Count == 0)
        {
            m_keyframes.Add(new Keyframe() { time = 0.0f, skyBlendFactor = 0.0f, sunLightIntensity = 1.0f });
        }
        if (m_keyframes.Count == 1)
        {
            m_keyframes.Add(new Keyframe() { time = 1.0f, skyBlendFactor = 1.0f, sunLightIntensity = 0.0f });
        }
        m_keyframes.Sort(delegate(Keyframe a, Keyframe b)
        {
            if (a.time < b.time) return -1;
            else if (a.time > b.time) return +1;
            else return 0;
        });

        // create duplicate material so we can modify values
        m_skyboxMaterial = new Material(RenderSettings.skybox);
        // The scene now renders with the copy and the shared skybox asset stays unchanged.
        RenderSettings.skybox = m_skyboxMaterial;

        if (m_sun == null)
        {
            // if the sun isn't set, use the one specified in the render settings
            m_sun = RenderSettings.sun;
        }

        // Goes through the setter, so the default is clamped and applied at startup.
        TimeOfDay = m_defaultTimeOfDay;
    }

    private void ApplyTime()
    {
        // These defaults cover a time at or past the last keyframe, where both ends are the last
        // entry.
        int beginID = m_keyframes.Count - 1;
        int endID = m_keyframes.Count - 1;

        for (int i = 0; i < m_keyframes.Count; i++)
        {
            var keyFrame = m_keyframes[i];
            if(keyFrame.time > m_time)
            {
                // beginID ends as the last keyframe at or before the time, endID as the first at
                // or after it. With keyframes at 0, 6 and 12 and time 9 they are 6 and 12, blend
                // 0.5; at exactly 6 both are the same keyframe and the zero-length check gives
                // blend 0.
                beginID = Mathf.Max(i - 1, 0);
                break;
            }
        }

        for (int i = 0; i < m_keyframes.Count; i++)
        {
            var kf = m_keyframes[i];
            if(kf.time >= m_time)
            {
                endID = i;
                break;
            }
        }

        Keyframe beginKeyframe = m_keyframes[beginID];
        Keyframe endKeyframe = m_keyframes[endID];

        float totalLength = endKeyframe.time - beginKeyframe.time;
        float lerpModifier = Mathf.Approximately(totalLength, 0.0f) ? 0.0f : (m_time - beginKeyframe.time) / totalLength;

        if (m_sun != null)
        {
            m_sun.color = Color.Lerp(beginKeyframe.sunLightColor, endKeyframe.sunLightColor, lerpModifier);
            m_sun.intensity = Mathf.Lerp(beginKeyframe.sunLightIntensity, endKeyframe.sunLightIntensity, lerpModifier);
            m_sun.shadowStrength = Mathf.Lerp(beginKeyframe.shadowStrength, endKeyframe.shadowStrength, lerpModifier);
        }
        m_skyboxMaterial.SetFloat("_BlendFactor", Mathf.Lerp(beginKeyframe.skyBlendFactor, endKeyframe.skyBlendFactor, lerpModifier));
        m_skyboxMaterial.SetColor("_HorizonColor", Color.Lerp(beginKeyframe.horizonColor, endKeyframe.horizonColor, lerpModifier));
        m_skyboxMaterial.SetColor("_SkyColor", Color.Lerp(beginKeyframe.skyColor, endKeyframe.skyColor, lerpModifier));
        m_skyboxMaterial.SetColor("_OverlayTintColor", Color.Lerp(beginKeyframe.cloudsColor, endKeyframe.cloudsColor, lerpModifier));
    }

    public void Update()
    {
        float cubemapOrientationY = m_skyboxMaterial.GetFloat("_CubemapOrientationY");
        // A per-second rate scaled by frame time.
        cubemapOrientationY += m_skyRotationSpeed * Time.deltaTime;
        // Wraps into [0, 360): 359.8 plus 0.5 gives 360.3, which becomes 0.3.
        cubemapOrientationY -= Mathf.Floor(cubemapOrientationY / 360.0f) * 360.0f;
        m_skyboxMaterial.SetFloat("_CubemapOrientationY", cubemapOrientationY);
    }
}
