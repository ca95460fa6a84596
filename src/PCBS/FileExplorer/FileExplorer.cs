/*
 * Runs a file picker that starts by listing the logical drives as directory rows. Clicking a
 * directory row calls SetCurrentDirectory, which rebuilds the rows from its subfolders and then
 * its files, and shows its path. Clicking a file row calls SetSelectedFile, which records the file
 * and raises FileSelectedEvent. The parent button climbs one level, or goes from a root back to
 * the drive list. Row data objects carry these callbacks, FileExplorerRow renders them, and m_rows
 * tracks the rendered rows so each rebuild can destroy them first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace PCBS.FileExplorer
{
    public class FileExplorer : MonoBehaviour
    {
        [SerializeField]
        private FileExplorerRow m_rowPrefab = null;

        [SerializeField]
        private Transform m_container = null;

        [SerializeField]
        private Text m_currentPathLabel = null;

        [SerializeField]
        private Button m_goToParent = null;

        /// <summary>
        /// Wildcard patterns passed to Directory.GetFilePaths. An empty array shows every file.
        /// </summary>
        [SerializeField]
        private string[] m_fileFilters = null;

        [SerializeField]
        private bool m_showHiddenDirectories = false;

        private Directory m_currentDirectory = null;

        private File m_selectedFile = null;

        private List<FileExplorerRow> m_rows = new List<FileExplorerRow>();

        public event EventHandler FileSelectedEvent;

        private void Start()
        {
            if(m_goToParent)
            {
                m_goToParent.onClick.AddListener(GoToParentDirectory); 
            }
            LoadLogicalDrives();
        }

        private void ClearRows()
        {
            // DestroyImmediate takes the old rows out of the container at once, before the caller
            // creates the new rows.
            for(int i = (m_rows.Count - 1); i >= 0; i--)
            {
                DestroyImmediate(m_rows[i].gameObject);
            }
            m_rows.Clear();
        }

        public Directory CreateDirectoryRow(string directoryPath)
        {
            if(Tools.DirectoryExists(directoryPath))
            {
                return new Directory(directoryPath, SetCurrentDirectory);
            }
            return null;
        }

        public File CreateFileRow(string filePath)
        {
            return new File(filePath, SetSelectedFile);
        }

        /// <summary>
        /// Does nothing until a directory has been opened. At a root, the empty parent path sends
        /// the view back to the drive list. m_currentDirectory keeps the root, so pressing the
        /// button again reloads the drives.
        /// </summary>
        private void GoToParentDirectory()
        {
            if (m_currentDirectory != null)
            {
                string parentPath = m_currentDirectory.GetParentFullPath();
                if (string.IsNullOrEmpty(parentPath) == false)
                {
                    SetCurrentDirectory(CreateDirectoryRow(parentPath));
                }
                else
                {
                    LoadLogicalDrives();
                }
            }
        }

        private void LoadLogicalDrives()
        {
            ClearRows();
            string[] logicalDrives = System.IO.Directory.GetLogicalDrives();
            for (int i = 0; i < logicalDrives.Length; i++)
            {
                // Drives for which DirectoryExists is false get no row.
                var row = CreateDirectoryRow(logicalDrives[i]);
                if (row != null)
                {
                    m_rows.Add(InstantiateRow(row));
                }
            }
            SetLabelPathText(string.Empty);
        }

        private void LoadCurrentDirectoryRows()
        {
            if (m_currentDirectory != null)
            {
                ClearRows();
                List<InteractableRow> allRows = new List<InteractableRow>();
                // Folders are added before files, so subfolders are listed first. If listing
                // fails, the rows gathered before the failure remain, so a failure while listing
                // files still shows the subfolders.
                try
                {
                    allRows.AddRange(GetCurrentDirectories());
                    allRows.AddRange(GetCurrentFiles());
                }
                catch (UnauthorizedAccessException)
                {
                    // A folder the user may not list shows as empty.
                }
                for(int i = 0; i < allRows.Count; i++)
                {
                    m_rows.Add(InstantiateRow(allRows[i]));
                }
                m_rows.TrimExcess();
            }
        }

        private FileExplorerRow InstantiateRow(InteractableRow rowInfo)
        {
            return m_rowPrefab.Instantiate(rowInfo, m_container);                
        }

        /// <summary>
        /// True when any filter patterns are configured.
        /// </summary>
        public bool IsExtensionFilterEnabled()
        {
            return m_fileFilters.Length > 0;
        }

        private Directory[] GetCurrentDirectories()
        {
            string[] directoryPaths = m_currentDirectory.GetDirectoryPaths(m_showHiddenDirectories);
            var directories = new Directory[directoryPaths.Length];
            for (int i = 0; i < directories.Length; i++)
            {
                directories[i] = CreateDirectoryRow(directoryPaths[i]);
            }
            return directories;
        }

        private File[] GetCurrentFiles()
        {
            string[] filePaths = m_currentDirectory.GetFilePaths(m_fileFilters);
            var files = new File[filePaths.Length];
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = CreateFileRow(filePaths[i]);
            }
            return files;
        }

        public File GetSelectedFile()
        {
            return m_selectedFile;
        }

        public string GetSelectedFileName()
        {
            if(m_selectedFile != null)
            {
                return m_selectedFile.GetName();
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads and decodes the file from disk on every call, returning a new sprite each time.
        /// Returns null when nothing is selected or the image cannot be decoded.
        /// </summary>
        public Sprite GetSelectedFilePreview()
        {
            if (m_selectedFile != null)
            {
                return Tools.LoadSpriteFromFilePath(m_selectedFile.GetFullPath());
            }
            return null;
        }

        private void SetCurrentDirectory(InteractableRow newDirectory)
        {
            Directory currentDirectory = newDirectory as Directory;
            if (currentDirectory != null)
            {
                m_currentDirectory = currentDirectory;
                LoadCurrentDirectoryRows();
                SetLabelPathText(m_currentDirectory.GetFullPath());
            }
        }

        private void SetSelectedFile(InteractableRow item)
        {
            var currentFile = item as File;
            // Fires only when a different File object is picked. Each directory load builds new
            // File objects, so picking the same file again after reopening its folder fires the
            // event again.
            if (currentFile != null && currentFile != m_selectedFile)
            {
                m_selectedFile = currentFile;

                if(FileSelectedEvent != null)
                {
                    FileSelectedEvent(this, EventArgs.Empty);
                }
            }
        }

        private void SetLabelPathText(string path)
        {
            if(m_currentPathLabel)
            {
                m_currentPathLabel.text = path;
            }
        }
    }
}
