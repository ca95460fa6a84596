/*
 * Base for explorer rows. It stores a click callback that receives the row itself, so one handler
 * can serve many rows by casting to Directory or File. Name and path default to empty.
 */
namespace PCBS.FileExplorer
{
    public abstract class InteractableRow
    {
        public delegate void OnClickCall(InteractableRow onClick);

        protected OnClickCall m_onClick;

        public InteractableRow(OnClickCall onClick)
        {
            m_onClick = onClick;
        }

        public void OnClick()
        {
            m_onClick(this);
        }

        public virtual string GetName()
        {
            return string.Empty;
        }

        public virtual string GetFullPath()
        {
            return string.Empty;
        }
    }
}
