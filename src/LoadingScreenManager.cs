/*
 * A singleton that picks which loading screen to use and passes each load to it. Each load
 * deactivates the current context and picks the one whose CareerID, as an int, equals
 * CareerModeToLoad, or the default when that value is -1.
 */
using PCBS;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreenManager : Singleton<LoadingScreenManager>
{
    [SerializeField]
    private LoadingScreenContext m_defaultContext;
    [SerializeField]
    private LoadingScreenContext[] m_contexts;

    private LoadingScreenContext m_currentContext;

    protected override void Awake()
    {
        base.Awake();

        if (!m_currentContext)
        {
            m_currentContext = m_defaultContext;
        }

        m_currentContext.gameObject.SetActive(true);
    }

    public void LoadScene(string scene, bool isWorkshopScene)
    {
        SetCurrentContext();
        m_currentContext.LoadScene(scene, isWorkshopScene);
    }

    private void SetCurrentContext()
    {
        m_currentContext.gameObject.SetActive(false);

        int careerModeToLoad = Singleton<CareerModeManager>.Instance.CareerModeToLoad;
        // If no context matches, the previous context stays and is shown again; null entries are
        // skipped.
        if (careerModeToLoad != -1)
        {
            for (int i = 0; i < m_contexts.Length; ++i)
            {
                if (m_contexts[i] && (int)m_contexts[i].GetID() == careerModeToLoad)
                {
                    m_currentContext = m_contexts[i];
                    break;
                }
            }
        }
        else
        {
            m_currentContext = m_defaultContext;
        }

        m_currentContext.gameObject.SetActive(true);
    }
}
