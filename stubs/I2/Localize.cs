// Stand-in for I2 Localization's Localize component and LocalizedString: a term, translated when read.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string Term { get; set; }
    }

    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString _s) { return LocalizationManager.GetTranslation(_s.mTerm); }
    }
}
