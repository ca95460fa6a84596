/*
 * Shows a single shared modal prompt, taken from CommonUI, with a title, a body and either a
 * Yes/No pair or one OK button. Show pushes a UIState for the box, fills in the text and
 * callbacks, and can place an input-binding icon over a "{0}" placeholder in the body. OnYes and
 * OnNo each pop that state and then run the stored callback. The back/exit path goes through
 * OnExit, which picks one of those two.
 */
using I2.Loc;
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour 
{
    public Text m_title;
    public Text m_body;
    public Button m_apply;
    public Button m_no;
    public Button m_ok;

    /// <summary>
    /// Callbacks for the current prompt; each Show call overwrites them. Either may be null.
    /// </summary>
    Action m_yesAction;
    Action m_noAction;

    /// <summary>
    /// Binding icon made for the current prompt; it is kept so the next Show can destroy it.
    /// </summary>
    GameObject icon;

    public static void Show(string title, string body, Action yesAction=null, bool twoButtons=true, Action noAction=null, ActionElementMap actionElementMap=null)
    {
        MessageBox mb = CommonUI.messageBox;
        // The state's exit action goes through OnExit, so leaving the box by back/exit counts as a
        // normal answer.
        UIState be = new UIState(mb.gameObject, new Action(()=>{mb.OnExit();}));
        be.SetBackButton(false);
		GameController.Get().SetCurrentState(be);
        // The box is reused between prompts, so any icon left from the last one is removed first.
        if(mb.icon != null)
        { 
            Destroy(mb.icon);
            mb.icon = null;
        }
        if(actionElementMap != null)
        {
            string toReplace = "{0}";
            if(body.Contains(toReplace))
            {
                mb.icon = CommonUI.inputIcon.CreateForMapping(actionElementMap, mb.m_body.transform);
                mb.icon.rectTransform().anchorMin = new Vector3(0.0f, 1.0f);
                mb.icon.rectTransform().anchorMax = new Vector3(0.0f, 1.0f); 
                const int tabWidth = 7;
                // The placeholder becomes seven spaces so the laid-out text leaves a gap where the
                // icon sits.
                body = body.Replace(toReplace, new string(' ', tabWidth));
                mb.icon.transform.localScale = Vector3.one * 2.0f;
            }
        }
    
        mb.m_title.text = title;
        mb.m_body.text = body;
        mb.m_yesAction = yesAction;
        mb.m_noAction = noAction;
        mb.m_apply.gameObject.SetActive(twoButtons);
        mb.m_no.gameObject.SetActive(twoButtons);
        mb.m_ok.gameObject.SetActive(!twoButtons);

        if(mb.icon)
        {
            // Lays out the body text to read where the first character's quad falls: verts 0 and 2
            // are its opposite corners. Their midpoint, scaled by pixelsPerUnit, becomes the
            // icon's anchored position, raised by 4 units.
            TextGenerator textgen = new TextGenerator(mb.m_body.text.Length);
            textgen.Populate(mb.m_body.text, mb.m_body.GetGenerationSettings(mb.m_body.gameObject.GetComponent<RectTransform>().rect.size));
            Vector2 topLeft = new Vector2(textgen.verts[0].position.x, textgen.verts[0].position.y);
            Vector2 bottomRight = new Vector2(textgen.verts[2].position.x, textgen.verts[2].position.y);
            Vector3 centre = (topLeft + bottomRight) / 2.0f;
            centre /= mb.m_body.pixelsPerUnit;

            (mb.icon.transform as RectTransform).anchoredPosition = centre  + new Vector3(0.0f, 4.0f, 0.0f);
            (mb.icon.transform as RectTransform).pivot = new Vector2(0.0f, 0.35f);
        } 
    }

	public void OnExit() 
	{
        // A visible OK button means single-button mode, so exit counts as Yes. Otherwise exit
        // counts as No.
        if(m_ok.gameObject.activeSelf) OnYes();
        else OnNo();
	}

    public void OnYes()
    {
        // The state is popped before the callback runs, so any state the callback sets stays on
        // top.
        GameController.Get().GoToPreviousState();
        if(m_yesAction != null) 
            m_yesAction();
    }

    public void OnNo()
    {
        GameController.Get().GoToPreviousState();
        if(m_noAction != null) 
            m_noAction();
    }
 }
