/*
 * At Awake, attaches the configured button sound to every Button, WorkingOnPCButton and Toggle on
 * or under this object, inactive ones included. Toggles sound on every value change, and controls
 * added after Awake get no sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISounds : MonoBehaviour
{
	public Transform m_buttonSound;

    private void Awake()
    {
        Button[] buttons = GetComponentsInChildren<Button>(true);
        foreach(Button b in buttons)
        {
            b.onClick.AddListener(() =>
            {
                SoundPlayer.Get().Play2DSound(m_buttonSound);
            });
        }

        WorkingOnPCButton[] wokingOnPCButtons = GetComponentsInChildren<WorkingOnPCButton>(true);
        foreach(WorkingOnPCButton w in wokingOnPCButtons)
        {
            // Assignment replaces any click-sound delegate already set on the button rather than
            // adding to it.
            w.m_onClickSound = () =>
            {
                SoundPlayer.Get().Play2DSound(m_buttonSound);
            };
        }

        Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        foreach(Toggle t in toggles)
        {
            t.onValueChanged.AddListener((b) =>
            {
                SoundPlayer.Get().Play2DSound(m_buttonSound);
            });
        }
    }
}
