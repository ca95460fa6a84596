using System.Collections.Generic;
using UnityEngine;

// The player's notes, kept with the workshop's save; a new game starts with a welcome note.
public class NotesAppCloud : MonoBehaviour
{
    private List<string> m_notes = new List<string>();

    public List<string> Notes { get { return m_notes; } }
    public bool WelcomeNoteCreated { get; private set; }

    private void Start()
    {
        if (!WelcomeNoteCreated)
        {
            m_notes.Insert(0, "Notes/WELCOME".Localized());
            WelcomeNoteCreated = true;
        }
    }

    public void SetDataFromSaveGame(List<string> _notes, bool _welcomeNoteCreated)
    {
        m_notes = _notes ?? new List<string>();
        WelcomeNoteCreated = _welcomeNoteCreated;
    }
}
