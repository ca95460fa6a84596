/*
 * Wraps one folder for the file explorer. It lists the folder's subfolders, dropping hidden ones
 * unless asked to keep them, and lists its files by wildcard patterns. It also gives its parent
 * path and its display name. Clicks go to the callback passed to the base class.
 */
using System.IO;

namespace PCBS.FileExplorer
{
    public class Directory : InteractableRow
    {
        private DirectoryInfo m_directoryInfo = null;

        private const string k_nameFormat = "/{0}";

        public Directory(string path, OnClickCall onClick) : base(onClick)
        {
            m_directoryInfo = new DirectoryInfo(path);
        }

        /// <summary>
        /// Reads the attributes of the given path, not of this directory.
        /// </summary>
        public bool IsHidden(string path)
        {
            DirectoryInfo info = new DirectoryInfo(path);
            return info.Attributes.HasFlag(FileAttributes.Hidden);
        }

        /// <summary>
        /// With IncludeHidden false, each subfolder's attributes are read and those flagged Hidden
        /// are dropped. With true, the raw listing is returned.
        /// </summary>
        public string[] GetDirectoryPaths(bool IncludeHidden = false)
        {
            string[] allHiddenDirectories;
            
            string fullPath = GetFullPath();
            string[] allDirectories = System.IO.Directory.GetDirectories(fullPath);

            if(IncludeHidden == false)
            {
                System.Collections.Generic.List<string> listOfDirectories = new System.Collections.Generic.List<string>();

                for(int i = 0; i < allDirectories.Length; i++)
                {
                    if(IsHidden(allDirectories[i]) == false)
                    {
                        listOfDirectories.Add(allDirectories[i]);
                    }
                }
                allHiddenDirectories = listOfDirectories.ToArray();
            }
            else
            {
                allHiddenDirectories = allDirectories;
            }
            return allHiddenDirectories;
        }

        /// <summary>
        /// Each pattern runs on its own and the results are joined, so a file matching two
        /// patterns, such as "*.png" and "*.*", appears twice. An empty array lists every file.
        /// </summary>
        public string[] GetFilePaths(string[] filters)
        {
            System.Collections.Generic.List<string> listOfPaths = new System.Collections.Generic.List<string>();
            
            string fullPath = GetFullPath();
            if (string.IsNullOrEmpty(fullPath) == false)
            {
                if(filters.Length > 0)
                {
                    for (int i = 0; i < filters.Length; i++)
                    {
                        listOfPaths.AddRange(System.IO.Directory.GetFiles(fullPath, filters[i]));
                    }
                }
                else
                {
                    listOfPaths.AddRange(System.IO.Directory.GetFiles(fullPath));
                }
            }
            return listOfPaths.ToArray();
        }
        
        public string GetParentFullPath()
        {
            // A root, such as a drive, has no parent and yields an empty string, which
            // FileExplorer takes as the signal to show the drive list.
            if (m_directoryInfo.Parent != null)
            {
                return m_directoryInfo.Parent.FullName;
            }

            return string.Empty;
        }

        public override string GetName()
        {
            // Subfolders show as "/Name". A root has no parent and shows its bare name.
            if (m_directoryInfo.Parent != null)
            {
                return string.Format(k_nameFormat, m_directoryInfo.Name);
            }

            return m_directoryInfo.Name;
        }

        public override string GetFullPath()
        {
            return m_directoryInfo.FullName;
        }
    }
}
