using UnityEngine;

namespace ElraTor
{
    // The board of the tablet's notes app.
    public class NotesAppBoardView : MonoBehaviour
    {
    }
}
