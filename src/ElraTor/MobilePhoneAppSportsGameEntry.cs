/*
 * Fills one game panel, using the game's logo as the banner and its localised description as the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MobilePhoneAppSportsGameEntry : MonoBehaviour
    {
        [SerializeField] RawImage m_gameBanner;
        [SerializeField] Text m_gameDescription;

        public void Setup(EsportsGameDesc _game)
        {
            m_gameBanner.texture = _game.Logo;
            m_gameDescription.text = _game.GetLocalisedDescription();
        }
    }
}
