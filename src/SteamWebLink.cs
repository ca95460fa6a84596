/*
 * Clicking this object's Button opens m_url in the Steam overlay browser; the Button must be on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SteamWebLink : MonoBehaviour 
{
	public string m_url;

	void Awake()
	{
		Button button = GetComponent<Button>();
		button.onClick.AddListener(VisitURL);
	}

	void VisitURL()
	{
		SteamFriends.ActivateGameOverlayToWebPage(m_url, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
	}
}
