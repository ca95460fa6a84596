/*
 * One themed loading screen, picked by its CareerID, whose visuals stay hidden until LoadScene.
 * LoadScene shows them, hides the main-menu logo and starts LoadASync, which clears UI selection,
 * turns input off, fades the background in, loads the scene asynchronously, fades background, logo
 * and fan out, then turns input back on, hides everything and resets alphas. While loading, Update
 * spins the fan.
 */
using System;
using System.Collections;
using PCBS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LoadingScreenContext : MonoBehaviour
{

    [SerializeField]
    private CareerID m_id;
    [SerializeField]
    private Image m_background;
    [SerializeField]
    private Image m_fan;
    [SerializeField]
    private Image m_fanBack;
    [SerializeField]
    private GameObject m_logoParent;
    [SerializeField]
    private Image m_logo;
    [SerializeField]
    private GameObject m_overlay;

    [Header("Fading transition")]
    [SerializeField]
    private float m_fadeTime;
    [SerializeField]
    private Image[] m_imagesToFade;

    /// <summary>
    /// Seconds for each of the fade-in and the fade-out.
    /// </summary>
    private const float TRANSITION_DURATION = 1.5f;

    bool m_loading = false;

    private void Awake()
    {
        // Starts hidden; LoadScene shows it.
        SetAllActive(false);
    }

    public CareerID GetID()
    {
        return m_id;
    }

    private void SetAllActive(bool active)
    {
        m_background.gameObject.SetActive(active);
        m_fan.gameObject.SetActive(active);
        m_fanBack.gameObject.SetActive(active);
        m_logoParent.SetActive(active);
        if (m_overlay != null)
        {
            m_overlay.SetActive(active);
        }
    }

    private void StartFadeTransition()
    {
        for (int i = 0; i < m_imagesToFade.Length; ++i)
        {
            UIUtils.CrossFadeAlphaFixed(m_imagesToFade[i], true, m_fadeTime);
        }
    }

    public void LoadScene(string scene, bool isWorkshopScene)
    {
        m_loading = true;
        SetAllActive(true);
        {
            var menuContext = FindObjectOfType<MenuContext>();
            // The main-menu logo is hidden while loading, when a MenuContext exists.
            if (menuContext)
            {
                menuContext.m_logo.SetActive(false);
            }
        }

        StartCoroutine(LoadASync(scene, isWorkshopScene));
    }

    private IEnumerator FadeGroup(float from, float to, float duration)
    {
        SetAlpha(from, to > from);

        // t grows by unscaled frame time over duration; with 1.5 seconds at 60 frames per second
        // each step adds about 0.011, and at t = 0.5 a fade from 0 to 1 sets alpha 0.5.
        float t = 0;
        while (t < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            t += (Time.unscaledDeltaTime / duration);
            SetAlpha(from + t * (to - from), to > from);
        }

        // t can overshoot 1, so the final value is set exactly.
        SetAlpha(to, to > from);
    }

    IEnumerator LoadASync(string scene, bool isWorkshopScene)
    {
        // Clears UI selection and waits one frame before input is switched off.
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;
        PCBSInput.m_isInputEnabled = false;

        yield return FadeGroup(0.0f, 1.0f, TRANSITION_DURATION);

        AsyncOperation asyncLoad;
        if (isWorkshopScene)
        {
            // For workshop scenes the name comes from WorkshopManager and the scene argument is
            // ignored.
            asyncLoad = SceneManager.LoadSceneAsync(Singleton<WorkshopManager>.Instance.WorkshopToLoad);
        }
        else
        {
            asyncLoad = SceneManager.LoadSceneAsync(scene);
        }

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // Only in this case are unused assets unloaded and garbage collected before the fade-out.
        if (GameController.IsElraTorDLC())
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        yield return FadeGroup(1.0f, 0.0f, TRANSITION_DURATION);

        m_loading = false;
        PCBSInput.m_isInputEnabled = true;
        SetAllActive(false);
        // Alphas are put back to 1 so the next load starts with a visible logo and fan.
        SetImageAlpha(m_logo, 1.0f);
        SetImageAlpha(m_fan, 1.0f);
        SetImageAlpha(m_fanBack, 1.0f);
    }

    private void Update()
    {
        if (m_loading)
        {
            // 360 degrees per second on unscaled time, so the fan keeps spinning when timeScale is
            // zero.
            m_fan.transform.eulerAngles += new Vector3(0.0f, 0.0f, 360.0f * Time.unscaledDeltaTime);
        }
    }

    private void SetAlpha(float a, bool fadeUp)
    {
        Color c = new Color(1, 1, 1, a);
        m_background.color = c;

        // When fading in only the background changes; logo, fan and fan back fade only on the way
        // out.
        if (!fadeUp)
        {
            SetImageAlpha(m_logo, a);
            SetImageAlpha(m_fan, a);
            SetImageAlpha(m_fanBack, a);
        }
    }

    private void SetImageAlpha(Image image, float a)
    {
        Color c = image.color;
        c.a = a;
        image.color = c;
    }
}
