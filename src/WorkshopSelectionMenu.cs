using System.Collections.Generic;
using PCBS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// One button per base-game workshop (named after its scene): picking one starts a new career or
// free build there, or moves the game in play to it.
public class WorkshopSelectionMenu : MonoBehaviour
{
    public enum Mode
    {
        CareerNewGame,
        FreeBuild,
        ChangeWorkshop
    }

    // The template copied for each workshop.
    [SerializeField]
    private Button m_workshopButton;
    [SerializeField]
    private Transform m_list;

    private Mode m_mode;
    private readonly List<Button> m_buttons = new List<Button>();

    private void Awake()
    {
        if (m_workshopButton)
        {
            m_workshopButton.gameObject.SetActive(false);
        }
    }

    public void Init(Mode _mode)
    {
        m_mode = _mode;
        foreach (Button old in m_buttons)
        {
            Destroy(old.gameObject);
        }
        m_buttons.Clear();
        string current = SceneManager.GetActiveScene().name;
        foreach (WorkshopManager.WorkshopData workshop in Singleton<WorkshopManager>.Instance.GetWorkshops(GameMode.CAREER))
        {
            string scene = workshop.sceneName;
            Button button = Instantiate(m_workshopButton, m_list);
            button.name = scene;
            Text label = button.GetComponentInChildren<Text>(true);
            if (label)
            {
                string text = ("Menu/" + scene).Localized(false);
                label.text = text.Length > 0 ? text : scene;
            }
            button.interactable = _mode != Mode.ChangeWorkshop || scene != current;
            button.onClick.AddListener(() => Select(scene));
            button.gameObject.SetActive(true);
            m_buttons.Add(button);
        }
    }

    private void Select(string _scene)
    {
        LevelLoadPersistency llp = Singleton<LevelLoadPersistency>.Instance;
        if (m_mode == Mode.ChangeWorkshop)
        {
            // Saved as the workshop it leaves, so the player starts at the new one's entrance.
            WorkshopController.Get().slsys.SaveCurrentGameForDLC(SceneManager.GetActiveScene().name);
            llp.LoadCurrentGame(_scene);
        }
        else
        {
            Singleton<WorkshopManager>.Instance.WorkshopToLoad = _scene;
            llp.StartNewGame(m_mode == Mode.FreeBuild);
        }
    }

    public void OnBack()
    {
        GameController.Get().GoToPreviousState();
    }
}
