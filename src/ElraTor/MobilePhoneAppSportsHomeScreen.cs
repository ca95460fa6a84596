/*
 * Declares a component with no members and no behaviour of its own.
 */
using UnityEngine;

namespace ElraTor
{
    public class MobilePhoneAppSportsHomeScreen : MonoBehaviour
    {
    }
}
