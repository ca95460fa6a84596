/*
 * Opens the popup only when the localized text differs from the last one seen. The text's hash is
 * compared with the value stored in PlayerPrefs, and a new hash is stored before showing. On
 * enable, the body gets that text with every link wrapped in underline tags.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WhatsNewPopUp : MonoBehaviour
{
    [SerializeField]
    private TMP_Text m_body;

    public void ShowWhatsNewIfRequired()
    {
        string whatsNew = ((Component)m_body).GetComponent<I2.Loc.Localize>().Term.Localized();
        int hash = Animator.StringToHash(whatsNew);
        if (PlayerPrefs.GetInt("LastWhatsNewHash", 0) != hash)
        {
            PlayerPrefs.SetInt("LastWhatsNewHash", hash);
            gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        string whatsNew = ((Component)m_body).GetComponent<I2.Loc.Localize>().Term.Localized();
        m_body.text = whatsNew.Replace("<link", "<u><link").Replace("</link>", "</u></link>");
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
