/*
 * Serializable holder of an objective's kind; IsHiddenObjectiveType returns true only for
 * SECONDARY and false for UNSET and PRIMARY.
 */
namespace ElraTor
{
    [System.Serializable]
    public class ITSupportObjective
    {
        public ITSupportObjectiveType m_objectiveType;

        public bool IsHiddenObjectiveType()
        {
            switch (m_objectiveType)
            {
                case ITSupportObjectiveType.SECONDARY:
                    return true;
            }

            return false;
        }

        public enum ITSupportObjectiveType
        {
            UNSET,
            PRIMARY,
            SECONDARY,
        }
    }
}
