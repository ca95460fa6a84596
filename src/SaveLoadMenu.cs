/*
 * Lists the save games of one game mode in a scroll view, for loading or for saving. In save mode
 * a new-save button comes first, and clicking an existing entry waits on an overwrite prompt. A
 * new save or an accepted overwrite calls CareerSave, stores the returned file in m_renameFile and
 * reopens the list, so that file's entry enters name editing. Finishing the name renames the file
 * and clears m_renameFile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using PCBS;

public class SaveLoadMenu : MonoBehaviour
{
	public SaveGameDisplay saveGameDisplayPrefab;
	public Button newSaveGameDisplayPrefab;
	public ScrollRect m_scrollRect;

	public GameObject overwritePrompt;
	public Button acceptOverwrite, cancelOverwrite;

	public Text m_title;

	string						m_renameFile;
	GameMode					m_gameMode;
	bool						m_openForSave;
	/// <summary>
	/// Set by the prompt buttons and OnBack, polled by OverwriteSaveGame.
	/// </summary>
	OverwriteState				overwriteState;
	enum OverwriteState { Waiting, Cancelled, Accepted}
    void Start()
    {
		acceptOverwrite.onClick.AddListener(delegate() { overwriteState = OverwriteState.Accepted; });
		cancelOverwrite.onClick.AddListener(delegate () { overwriteState = OverwriteState.Cancelled; });
		m_renameFile = null;
	}

	public void OnBack()
	{
		// While the overwrite prompt shows, back only cancels the prompt. Otherwise it steps
		// GameController back, or hides this menu when there is no controller.
		if (overwritePrompt.activeSelf)
		{
			overwritePrompt.SetActive(false);
			overwriteState = OverwriteState.Cancelled;
		}
		else if (GameController.Get() != null)
			GameController.Get().GoToPreviousState();
		else
			gameObject.SetActive(false);
	}

	void Update()
	{
		// Escape is handled here only when no GameController exists.
		if (GameController.Get() == null && Input.GetKeyDown(KeyCode.Escape))
			OnBack();
	}


	public void Refresh()
	{
		Open(m_gameMode, m_openForSave);
	}
	public void Open(GameMode gameMode, bool forSave)
	{
		m_gameMode = gameMode;
		m_openForSave = forSave;

		m_title.text = forSave ? I2.Loc.ScriptLocalization.Menu.SaveGame : I2.Loc.ScriptLocalization.Menu.LoadSavedGame;

		// Destroy takes effect at frame end, so childCount stays fixed and indexing reaches every
		// old child.
		for (int i = 0; i < m_scrollRect.content.childCount; i++)
			Destroy(m_scrollRect.content.GetChild(i).gameObject);

		if (forSave)
		{
			Button b = Instantiate(newSaveGameDisplayPrefab, m_scrollRect.content);
			b.onClick.AddListener(delegate () { NewSaveGame(); });
		}

		foreach (var sg in SaveLoadSystem.GetSaveGames())
		{
			if (sg.m_header.m_gameMode != gameMode)
				continue;

			// The full path is compared with m_renameFile to find the entry waiting for a name.
			string fname = SaveLoadSystem.s_saveDir + "/" + sg.m_info.Name;
			SaveGameDisplay g = saveGameDisplayPrefab.Instantiate(sg.m_info, sg.m_header, m_scrollRect);
			// Each delegate captures this iteration's sg, so every entry acts on its own file.
			if (forSave)
				g.SubscribeForSave(delegate(){StartCoroutine(OverwriteSaveGame(sg.m_info.Name));});
			else
				g.SubscribeForLoad(delegate () { LoadGame(sg.m_info.Name, sg.m_header); });

			if (m_renameFile != null && fname == m_renameFile)
				g.EnterSaveName(delegate (string s) { SaveLoadSystem.RenameSaveGame(fname, s); WorkshopController.Get().slsys.ShowSaveImage(); m_renameFile = null; });
		}
	}
	private void LoadGame(string filename, SaveGameHeader header)
	{
		LevelLoadPersistency.Instance.LoadGameFromDir(filename, header.m_scene);
		gameObject.SetActive(false);
	}
	private void NewSaveGame()
	{
		// Ignored while an entry is still waiting for a name.
		if (m_renameFile != null)
			return;

		EnterSaveName(WorkshopController.Get().slsys.CareerSave(string.Empty));
	}
	private void EnterSaveName(string name)
	{
		m_renameFile = name;
		// Rebuilds the list in save mode, so the file now in m_renameFile is found and put into
		// name entry.
		Open(m_gameMode, true);
	}
    /// <summary>
    /// Waits for the overwrite prompt; OnBack hides it and sets the state to Cancelled, so the loop
    /// keeps polling until a button or OnBack sets Accepted or Cancelled.
    /// </summary>
    private IEnumerator OverwriteSaveGame(string name)
	{
		// With a name still pending, the prompt appears only after waiting one frame.
		if (m_renameFile != null)
			yield return null;

		overwriteState = OverwriteState.Waiting;
		overwritePrompt.SetActive(true);
		while (overwriteState == OverwriteState.Waiting)
			yield return new WaitForEndOfFrame();
		overwritePrompt.SetActive(false);

		// An accepted overwrite passes the existing name to CareerSave, and the file it returns
		// then waits for a new name.
		if (overwriteState == OverwriteState.Accepted)
			EnterSaveName(WorkshopController.Get().slsys.CareerSave(name));
	}
}
