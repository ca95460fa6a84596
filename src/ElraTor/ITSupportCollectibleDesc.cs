/*
 * Holds one collectible's row from a table read through HTMLTableReader. The reader hands each
 * column name and cell text to ImportProp, which stores the id and content text as they are and
 * turns the type text into an ITSupportCollectibleType value.
 */
namespace ElraTor
{

    //-------------------------------------------------------------------------
    /// <summary>
    /// Description of a collectible item stored in a csv database (using HTMLTableReader). Describes what the
    /// collectible item is and what it does.
    /// </summary>
    public class ITSupportCollectibleDesc : HTMLTableReadable
    {
        private string m_id;
        private ITSupportCollectibleType m_type;
        private string m_content;

        /// <summary>
        /// Returns true only for the three column names it recognises (Id, Type, Content), so the
        /// caller can tell handled columns from unknown ones. errorStack is not used here.
        /// </summary>
        public bool ImportProp(string name, string value, GetString errorStack)
        {
            switch (name)
            {
                case "Id":
                    m_id = value;
                    return true;
                case "Type":
                    ParseType(value);
                    return true;
                case "Content":
                    m_content = value;
                    return true;
            }
            return false;
        }

        //-------------------------------------------------------------------------
        private void ParseType(string _type)
        {
            // Null or empty text logs this error and then also reaches the default branch below,
            // so two errors are logged and m_type keeps whatever value it had before.
            if (_type == null || _type == System.String.Empty)
            {
                UnityEngine.Debug.LogErrorFormat("CollectibleEmptyTypeError: Type is empty! Check database.");
            }

            switch (_type)
            {
                case "Plants":
                    m_type = ITSupportCollectibleType.Plants;
                    break;

                case "PosterFrame":
                    m_type = ITSupportCollectibleType.PosterFrame;
                    break;

                case "Aquarium":
                    m_type = ITSupportCollectibleType.Aquarium;
                    break;

                case "Lamp":
                    m_type = ITSupportCollectibleType.Lamp;
                    break;

                case "WaterDispenser":
                    m_type = ITSupportCollectibleType.WaterDispenser;
                    break;

                case "VendingMachine":
                    m_type = ITSupportCollectibleType.VendingMachine;
                    break;

                case "SectionUnlock":
                    m_type = ITSupportCollectibleType.SectionUnlock;
                    break;

                case "CerealJar":
                    m_type = ITSupportCollectibleType.CerealJar;
                    break;

                case "MothershipItem":
                    m_type = ITSupportCollectibleType.MothershipItem;
                    break;

                // Matching is exact and case-sensitive, so "plants" or " Plants" lands here.
                // m_type then stays unchanged, which for a fresh object is the enum's default
                // value.
                default:
                    UnityEngine.Debug.LogErrorFormat("CollectibleUnrecognizedTypeError: Type \"{0}\" is undefined or not recognized.", _type);
                    break;
            }
        }
    }
}
