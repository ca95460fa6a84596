/*
 * Holds per-level tuning numbers for the IT support career and fills them from a design table at
 * load time. Three static classes each keep 33 integer fields, one per level, plus a lookup that
 * maps a level number to its field with a switch. ITSupportDesignConstants.Load reads an HTML
 * table row by row and joins the first two cells into a dotted path such as
 * "ITSupportLevelNewJobsPerDay.Level_3". It resolves that path by reflection and writes the third
 * cell into the field it names. A lookup made before Load, or for a level the table omits, returns
 * the field's default of 0.
 */
using I2.Loc;
using System;
using UnityEngine;

namespace ElraTor
{
    /// <summary>
    /// Per-level counts read by GetNumHiddenForLevel. The fields are public and static so Load can
    /// find them by class and field name; renaming either means the matching table rows no longer
    /// resolve.
    /// </summary>
    public static class ITSupportLevelRandomHiddenObjectives
    {
        /// <summary>
        /// Level_1 is also the fallback for every out-of-range level in GetNumHiddenForLevel, so
        /// its value is returned for level 0, for negatives and for anything above 33.
        /// </summary>
        public static int Level_1;
        public static int Level_2;
        public static int Level_3;
        public static int Level_4;
        public static int Level_5;
        public static int Level_6;
        public static int Level_7;
        public static int Level_8;
        public static int Level_9;
        public static int Level_10;
        public static int Level_11;
        public static int Level_12;
        public static int Level_13;
        public static int Level_14;
        public static int Level_15;
        public static int Level_16;
        public static int Level_17;
        public static int Level_18;
        public static int Level_19;
        public static int Level_20;
        public static int Level_21;
        public static int Level_22;
        public static int Level_23;
        public static int Level_24;
        public static int Level_25;
        public static int Level_26;
        public static int Level_27;
        public static int Level_28;
        public static int Level_29;
        public static int Level_30;
        public static int Level_31;
        public static int Level_32;
        public static int Level_33;

        /// <summary>
        /// Levels are 1-based and run from 1 to 33; each case returns the matching field unchanged,
        /// e.g. _level 12 returns Level_12.
        /// </summary>
        public static int GetNumHiddenForLevel(int _level)
        {
            switch (_level)
            {
                case 1:
                    return ITSupportLevelRandomHiddenObjectives.Level_1;
                case 2:
                    return ITSupportLevelRandomHiddenObjectives.Level_2;
                case 3:
                    return ITSupportLevelRandomHiddenObjectives.Level_3;
                case 4:
                    return ITSupportLevelRandomHiddenObjectives.Level_4;
                case 5:
                    return ITSupportLevelRandomHiddenObjectives.Level_5;
                case 6:
                    return ITSupportLevelRandomHiddenObjectives.Level_6;
                case 7:
                    return ITSupportLevelRandomHiddenObjectives.Level_7;
                case 8:
                    return ITSupportLevelRandomHiddenObjectives.Level_8;
                case 9:
                    return ITSupportLevelRandomHiddenObjectives.Level_9;
                case 10:
                    return ITSupportLevelRandomHiddenObjectives.Level_10;
                case 11:
                    return ITSupportLevelRandomHiddenObjectives.Level_11;
                case 12:
                    return ITSupportLevelRandomHiddenObjectives.Level_12;
                case 13:
                    return ITSupportLevelRandomHiddenObjectives.Level_13;
                case 14:
                    return ITSupportLevelRandomHiddenObjectives.Level_14;
                case 15:
                    return ITSupportLevelRandomHiddenObjectives.Level_15;
                case 16:
                    return ITSupportLevelRandomHiddenObjectives.Level_16;
                case 17:
                    return ITSupportLevelRandomHiddenObjectives.Level_17;
                case 18:
                    return ITSupportLevelRandomHiddenObjectives.Level_18;
                case 19:
                    return ITSupportLevelRandomHiddenObjectives.Level_19;
                case 20:
                    return ITSupportLevelRandomHiddenObjectives.Level_20;
                case 21:
                    return ITSupportLevelRandomHiddenObjectives.Level_21;
                case 22:
                    return ITSupportLevelRandomHiddenObjectives.Level_22;
                case 23:
                    return ITSupportLevelRandomHiddenObjectives.Level_23;
                case 24:
                    return ITSupportLevelRandomHiddenObjectives.Level_24;
                case 25:
                    return ITSupportLevelRandomHiddenObjectives.Level_25;
                case 26:
                    return ITSupportLevelRandomHiddenObjectives.Level_26;
                case 27:
                    return ITSupportLevelRandomHiddenObjectives.Level_27;
                case 28:
                    return ITSupportLevelRandomHiddenObjectives.Level_28;
                case 29:
                    return ITSupportLevelRandomHiddenObjectives.Level_29;
                case 30:
                    return ITSupportLevelRandomHiddenObjectives.Level_30;
                case 31:
                    return ITSupportLevelRandomHiddenObjectives.Level_31;
                case 32:
                    return ITSupportLevelRandomHiddenObjectives.Level_32;
                case 33:
                    return ITSupportLevelRandomHiddenObjectives.Level_33;
                // Any other level, e.g. 0 or 34, logs a warning with the level and falls back to
                // Level_1's value rather than throwing, so callers always get a number.
                default:
                    Debug.LogWarning("GetNumHiddenForLevel:No value set up for this level: " + _level.ToString());
                    return ITSupportLevelRandomHiddenObjectives.Level_1;
            }
        }
    }

    /// <summary>
    /// Per-level values read by GetMaxNewJobsPerDayForLevel. As with the other two classes, the
    /// class and field names must match the design table's first two cells for Load to set them.
    /// </summary>
    public static class ITSupportLevelNewJobsPerDay
    {
        /// <summary>
        /// Level_1 doubles as the fallback returned for any level outside 1 to 33.
        /// </summary>
        public static int Level_1;
        public static int Level_2;
        public static int Level_3;
        public static int Level_4;
        public static int Level_5;
        public static int Level_6;
        public static int Level_7;
        public static int Level_8;
        public static int Level_9;
        public static int Level_10;
        public static int Level_11;
        public static int Level_12;
        public static int Level_13;
        public static int Level_14;
        public static int Level_15;
        public static int Level_16;
        public static int Level_17;
        public static int Level_18;
        public static int Level_19;
        public static int Level_20;
        public static int Level_21;
        public static int Level_22;
        public static int Level_23;
        public static int Level_24;
        public static int Level_25;
        public static int Level_26;
        public static int Level_27;
        public static int Level_28;
        public static int Level_29;
        public static int Level_30;
        public static int Level_31;
        public static int Level_32;
        public static int Level_33;

        /// <summary>
        /// Maps a 1-based level to its field; e.g. level 7 returns Level_7.
        /// </summary>
        public static int GetMaxNewJobsPerDayForLevel(int _level)
        {
            switch (_level)
            {
                case 1:
                    return ITSupportLevelNewJobsPerDay.Level_1;
                case 2:
                    return ITSupportLevelNewJobsPerDay.Level_2;
                case 3:
                    return ITSupportLevelNewJobsPerDay.Level_3;
                case 4:
                    return ITSupportLevelNewJobsPerDay.Level_4;
                case 5:
                    return ITSupportLevelNewJobsPerDay.Level_5;
                case 6:
                    return ITSupportLevelNewJobsPerDay.Level_6;
                case 7:
                    return ITSupportLevelNewJobsPerDay.Level_7;
                case 8:
                    return ITSupportLevelNewJobsPerDay.Level_8;
                case 9:
                    return ITSupportLevelNewJobsPerDay.Level_9;
                case 10:
                    return ITSupportLevelNewJobsPerDay.Level_10;
                case 11:
                    return ITSupportLevelNewJobsPerDay.Level_11;
                case 12:
                    return ITSupportLevelNewJobsPerDay.Level_12;
                case 13:
                    return ITSupportLevelNewJobsPerDay.Level_13;
                case 14:
                    return ITSupportLevelNewJobsPerDay.Level_14;
                case 15:
                    return ITSupportLevelNewJobsPerDay.Level_15;
                case 16:
                    return ITSupportLevelNewJobsPerDay.Level_16;
                case 17:
                    return ITSupportLevelNewJobsPerDay.Level_17;
                case 18:
                    return ITSupportLevelNewJobsPerDay.Level_18;
                case 19:
                    return ITSupportLevelNewJobsPerDay.Level_19;
                case 20:
                    return ITSupportLevelNewJobsPerDay.Level_20;
                case 21:
                    return ITSupportLevelNewJobsPerDay.Level_21;
                case 22:
                    return ITSupportLevelNewJobsPerDay.Level_22;
                case 23:
                    return ITSupportLevelNewJobsPerDay.Level_23;
                case 24:
                    return ITSupportLevelNewJobsPerDay.Level_24;
                case 25:
                    return ITSupportLevelNewJobsPerDay.Level_25;
                case 26:
                    return ITSupportLevelNewJobsPerDay.Level_26;
                case 27:
                    return ITSupportLevelNewJobsPerDay.Level_27;
                case 28:
                    return ITSupportLevelNewJobsPerDay.Level_28;
                case 29:
                    return ITSupportLevelNewJobsPerDay.Level_29;
                case 30:
                    return ITSupportLevelNewJobsPerDay.Level_30;
                case 31:
                    return ITSupportLevelNewJobsPerDay.Level_31;
                case 32:
                    return ITSupportLevelNewJobsPerDay.Level_32;
                case 33:
                    return ITSupportLevelNewJobsPerDay.Level_33;
                // Out-of-range levels log a warning and reuse Level_1's value, so a level past 33
                // gets the first level's limit, not the last.
                default:
                    Debug.LogWarning("GetMaxNewJobsPerDayForLevel:No value set up for this level: " + _level.ToString());
                    return ITSupportLevelNewJobsPerDay.Level_1;
            }
        }
    }

    /// <summary>
    /// Per-level values read by GetMaxLiveJobsPerLevel and written by Load like the other tables.
    /// </summary>
    public static class ITSupportLevelMaxJobsAtOnce
    {
        /// <summary>
        /// Also the fallback value for any level outside 1 to 33.
        /// </summary>
        public static int Level_1;
        public static int Level_2;
        public static int Level_3;
        public static int Level_4;
        public static int Level_5;
        public static int Level_6;
        public static int Level_7;
        public static int Level_8;
        public static int Level_9;
        public static int Level_10;
        public static int Level_11;
        public static int Level_12;
        public static int Level_13;
        public static int Level_14;
        public static int Level_15;
        public static int Level_16;
        public static int Level_17;
        public static int Level_18;
        public static int Level_19;
        public static int Level_20;
        public static int Level_21;
        public static int Level_22;
        public static int Level_23;
        public static int Level_24;
        public static int Level_25;
        public static int Level_26;
        public static int Level_27;
        public static int Level_28;
        public static int Level_29;
        public static int Level_30;
        public static int Level_31;
        public static int Level_32;
        public static int Level_33;

        /// <summary>
        /// Uses the same 1-based mapping as the other lookups; level 33 returns Level_33, the
        /// highest level with its own field.
        /// </summary>
        public static int GetMaxLiveJobsPerLevel(int _level)
        {
            switch (_level)
            {
                case 1:
                    return ITSupportLevelMaxJobsAtOnce.Level_1;
                case 2:
                    return ITSupportLevelMaxJobsAtOnce.Level_2;
                case 3:
                    return ITSupportLevelMaxJobsAtOnce.Level_3;
                case 4:
                    return ITSupportLevelMaxJobsAtOnce.Level_4;
                case 5:
                    return ITSupportLevelMaxJobsAtOnce.Level_5;
                case 6:
                    return ITSupportLevelMaxJobsAtOnce.Level_6;
                case 7:
                    return ITSupportLevelMaxJobsAtOnce.Level_7;
                case 8:
                    return ITSupportLevelMaxJobsAtOnce.Level_8;
                case 9:
                    return ITSupportLevelMaxJobsAtOnce.Level_9;
                case 10:
                    return ITSupportLevelMaxJobsAtOnce.Level_10;
                case 11:
                    return ITSupportLevelMaxJobsAtOnce.Level_11;
                case 12:
                    return ITSupportLevelMaxJobsAtOnce.Level_12;
                case 13:
                    return ITSupportLevelMaxJobsAtOnce.Level_13;
                case 14:
                    return ITSupportLevelMaxJobsAtOnce.Level_14;
                case 15:
                    return ITSupportLevelMaxJobsAtOnce.Level_15;
                case 16:
                    return ITSupportLevelMaxJobsAtOnce.Level_16;
                case 17:
                    return ITSupportLevelMaxJobsAtOnce.Level_17;
                case 18:
                    return ITSupportLevelMaxJobsAtOnce.Level_18;
                case 19:
                    return ITSupportLevelMaxJobsAtOnce.Level_19;
                case 20:
                    return ITSupportLevelMaxJobsAtOnce.Level_20;
                case 21:
                    return ITSupportLevelMaxJobsAtOnce.Level_21;
                case 22:
                    return ITSupportLevelMaxJobsAtOnce.Level_22;
                case 23:
                    return ITSupportLevelMaxJobsAtOnce.Level_23;
                case 24:
                    return ITSupportLevelMaxJobsAtOnce.Level_24;
                case 25:
                    return ITSupportLevelMaxJobsAtOnce.Level_25;
                case 26:
                    return ITSupportLevelMaxJobsAtOnce.Level_26;
                case 27:
                    return ITSupportLevelMaxJobsAtOnce.Level_27;
                case 28:
                    return ITSupportLevelMaxJobsAtOnce.Level_28;
                case 29:
                    return ITSupportLevelMaxJobsAtOnce.Level_29;
                case 30:
                    return ITSupportLevelMaxJobsAtOnce.Level_30;
                case 31:
                    return ITSupportLevelMaxJobsAtOnce.Level_31;
                case 32:
                    return ITSupportLevelMaxJobsAtOnce.Level_32;
                case 33:
                    return ITSupportLevelMaxJobsAtOnce.Level_33;
                // Unknown levels log a warning and return Level_1's value.
                default:
                    Debug.LogWarning("GetMaxLiveJobsPerLevel:No value set up for this level: " + _level.ToString());
                    return ITSupportLevelMaxJobsAtOnce.Level_1;
            }
        }
    }

    /// <summary>
    /// Load is the only member. The class holds no state of its own and writes into static or
    /// nested fields of other types in the same namespace.
    /// </summary>
    public class ITSupportDesignConstants
    {
        /// <summary>
        /// Expects a table with a row whose column 1 reads "Global", and treats every row after it
        /// as a setting. Column 1 names a type, column 2 names a field or a dotted chain of fields,
        /// and column 3 holds the value as text. Rows whose path cannot be resolved are logged and
        /// skipped, so one bad row does not stop the rest.
        /// </summary>
        public static void Load(TextAsset from)
        {
            HTMLTableReader htmlTableReader = new HTMLTableReader(from);
            // Moves forward until the current row's column 1 is "Global". The check runs before
            // NextRow, so if the reader already sits on that row it does not move. Rows before it
            // are never applied.
            while (htmlTableReader.GetColumn(1) != "Global" && htmlTableReader.NextRow())
            {
            }
            // NextRow runs before the first read, so the "Global" row itself is never applied and
            // processing starts with the row after it.
            while (htmlTableReader.NextRow())
            {
                // E.g. cells "ITSupportLevelMaxJobsAtOnce" and "Level_5" give the path
                // "ITSupportLevelMaxJobsAtOnce.Level_5"; a dot inside column 2 adds more segments
                // for nested fields.
                string fieldPath = htmlTableReader.GetColumn(1) + "." + htmlTableReader.GetColumn(2);
                // Raw value text, parsed further down according to the resolved field's type.
                string column = htmlTableReader.GetColumn(3);
                // These three are reset for each row, so nothing from a previous row's path
                // carries into the next.
                object fieldOwner = null;
                System.Reflection.FieldInfo fieldInfo = null;
                Type type = null;
                // The first segment resolves a type and each later segment resolves one field. A
                // failed lookup breaks out with fieldInfo null, and the check after the loop
                // reports it.
                foreach (string segment in fieldPath.Split('.'))
                {
                    if (type == null)
                    {
                        // Type.GetType given a namespace-qualified name with no assembly name
                        // searches only the calling assembly and the core library. The table can
                        // therefore only name types in this assembly that share
                        // ITSupportCareerConstants' namespace.
                        type = Type.GetType(typeof(ITSupportCareerConstants).Namespace + "." + segment);
                        // An unknown type name ends the walk with fieldInfo still null.
                        if (type == null)
                            break;
                    }
                    else
                    {
                        // Walks down nested fields. fieldOwner stays null while the fields are static,
                        // and becomes the instance that owns the next field.
                        fieldOwner = fieldInfo == null ? null : fieldInfo.GetValue(fieldOwner);
                        // GetField with no binding flags finds only public fields, static or
                        // instance, so non-public fields cannot be set from the table. With the
                        // example path, fieldOwner is null and type.GetField("Level_5") returns
                        // the static field.
                        fieldInfo = fieldOwner != null ? fieldOwner.GetType().GetField(segment) : type.GetField(segment);
                        if (fieldInfo == null)
                            break;
                    }
                }
                // Covers both an unknown type and an unknown field. An empty column 2 also lands
                // here, because the path then ends in an empty segment that matches no field.
                if (fieldInfo == null)
                {
                    // Logged as an error but not thrown; the row is skipped and loading continues
                    // with the next one.
                    Debug.LogErrorFormat("{0} is not a valid type path at {1} x", new object[2]
                    {
            fieldPath,
            htmlTableReader.Describe()
                    });
                }
                else if (fieldInfo.FieldType == typeof(float))
                    fieldInfo.SetValue(fieldOwner, HTMLTableReader.GetFloatFromString(new GetString(htmlTableReader.Describe), column));
                else if (fieldInfo.FieldType == typeof(int))
                    fieldInfo.SetValue(fieldOwner, HTMLTableReader.GetIntFromString(new GetString(htmlTableReader.Describe), column));
                else if (fieldInfo.FieldType == typeof(bool))
                    fieldInfo.SetValue(fieldOwner, HTMLTableReader.GetBoolFromString(new GetString(htmlTableReader.Describe), column));
                else if (fieldInfo.FieldType == typeof(LocalizedString))
                {
                    // For a LocalizedString field, only mTerm is replaced with the cell text
                    // before the value is written back, so its other settings are kept. A resolved
                    // field of any type outside float, int, bool, LocalizedString and string is
                    // left unchanged and nothing is logged.
                    LocalizedString localizedString = (LocalizedString) fieldInfo.GetValue(fieldOwner);
                    localizedString.mTerm = column;
                    fieldInfo.SetValue(fieldOwner, localizedString);
                }
                else if (fieldInfo.FieldType == typeof(string))
                    fieldInfo.SetValue(fieldOwner, column);
            }
        }
    }
}
