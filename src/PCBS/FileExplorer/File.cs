/*
 * Wraps one file for the explorer; FileInfo is created only if the path names an existing file
 * when the row is built, and name and path come from it.
 */
using System.IO;

namespace PCBS.FileExplorer
{
    public class File : InteractableRow
    {
        private FileInfo m_file = null;

        public File(string path, OnClickCall onClick) : base(onClick)
        {
            if (Tools.FileExists(path))
            {
                m_file = new FileInfo(path);
            }
        }

        public override string GetName()
        {
            return m_file.Name;
        }

        public override string GetFullPath()
        {
            return m_file.FullName;
        }
    }
}
