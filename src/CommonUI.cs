/*
 * Awake copies the inspector references into static fields, so any code can reach the message box,
 * key bindings, input glyphs, back button, tooltip and pipe aids without holding this object. The
 * instance itself is kept in s_instance, which the crosshair and interaction-prompt methods read;
 * when it is null they do nothing. The back button's click goes to GameController's
 * GoBackExternal. Start draws the back button's glyph after Awake has filled backButton and
 * inputIcon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The scene's shared UI, reachable from anywhere: message box, key bindings, input glyphs, back
// button, tooltip, crosshair, the prompts for what the player looks at, and the pipe-routing aids.
public class CommonUI : MonoBehaviour
{
    public static MessageBox messageBox;
    public static KeyBindingMenu keyBindings;
    public static InputIcon inputIcon;
    public static Button backButton;
    public static Text tooltip;

    public static GameObject PipeNodePreview { get; private set; }
    public static PipeDepthHint PipeDepthHint { get; private set; }

    [SerializeField]
    private MessageBox m_messageBox;
    [SerializeField]
    private KeyBindingMenu m_keyBindings;
    [SerializeField]
    private InputIcon m_inputIcon;
    [SerializeField]
    private Button m_backButton;
    [SerializeField]
    private Text m_tooltip;
    [SerializeField]
    private GameObject m_crosshair;
    [SerializeField]
    private GameObject m_pipeNodePreview;
    [SerializeField]
    private PipeDepthHint m_pipeDepthHint;
    // One row (a copy of the template) per interaction, under the list.
    [SerializeField]
    private Transform m_interactionList;
    [SerializeField]
    private Text m_interactionTemplate;

    /// <summary>
    /// Set by each Awake, so the most recently woken CommonUI is the one the static methods use.
    /// </summary>
    private static CommonUI s_instance;
    /// <summary>
    /// Shared by all instances so ShowBackIcon can remove the previous glyph before making a new
    /// one, leaving a single icon on the button.
    /// </summary>
    private static GameObject s_backIcon;

    private void Awake()
    {
        s_instance = this;
        messageBox = m_messageBox;
        keyBindings = m_keyBindings;
        inputIcon = m_inputIcon;
        backButton = m_backButton;
        tooltip = m_tooltip;
        PipeNodePreview = m_pipeNodePreview;
        PipeDepthHint = m_pipeDepthHint;
        if (m_backButton)
        {
            m_backButton.onClick.AddListener(() => GameController.Get().GoBackExternal());
        }
        if (m_tooltip)
        {
            m_tooltip.gameObject.SetActive(false);
        }
        // The template stays as an inactive child of the list; only its copies are shown.
        if (m_interactionTemplate)
        {
            m_interactionTemplate.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        ShowBackIcon();
    }

    private void OnDestroy()
    {
        // Cleared only if no newer CommonUI has already replaced this one.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    // Null or empty clears the prompts.
    public static void ShowWorldInteractionInfo(List<WorldInteraction> _interactions)
    {
        if (!s_instance || !s_instance.m_interactionTemplate || !s_instance.m_interactionList)
        {
            return;
        }
        Transform list = s_instance.m_interactionList;
        // The template lives under the list too, so it is skipped. Destroy removes rows at the end
        // of the frame, so the loop can keep going over the children.
        foreach (Transform row in list)
        {
            if (row != s_instance.m_interactionTemplate.transform)
            {
                Destroy(row.gameObject);
            }
        }
        if (_interactions == null)
        {
            return;
        }
        foreach (WorldInteraction interaction in _interactions)
        {
            Text row = Instantiate(s_instance.m_interactionTemplate, list);
            row.name = "Interaction";
            row.text = interaction.m_text;
            row.gameObject.SetActive(true);
            InputBase input = interaction.GetInput();
            // A row without an input, or a scene without an input icon set, shows text only.
            if (input != null && inputIcon)
            {
                inputIcon.CreateForCurrent(input, row.transform);
            }
        }
    }

    public static void EnableCrosshair()
    {
        SetCrosshair(true);
    }

    public static void DisableCrosshair()
    {
        SetCrosshair(false);
    }

    private static void SetCrosshair(bool _on)
    {
        if (s_instance && s_instance.m_crosshair)
        {
            s_instance.m_crosshair.SetActive(_on);
        }
    }

    // Redraws the exit action's glyph on the back button, e.g. after the key was rebound.
    public static void ShowBackIcon()
    {
        if (!backButton || !inputIcon)
        {
            return;
        }
        // With no earlier glyph, a new one is simply created.
        if (s_backIcon)
        {
            Destroy(s_backIcon);
        }
        s_backIcon = inputIcon.CreateForCurrent(PCBSInput.m_exit, backButton.transform);
    }
}
