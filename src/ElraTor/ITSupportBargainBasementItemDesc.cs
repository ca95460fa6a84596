/*
 * Describes one bargain-basement bundle read from a table row. ImportProp receives each column
 * name and value, the private parsers store them, and Validate then reports every missing or
 * invalid field in one log line. Fields start at DataError missing-markers, and bad input is
 * stored as invalid-markers rather than thrown, which is how Validate tells the two apart. Column
 * order matters: Type must precede PartID, and Id and Min level must precede Min % through.
 * ApplyIncorrectFlaw later swaps bundled parts for bundles flagged Incorrect.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ElraTor
{
  public class ITSupportBargainBasementItemDesc : ITSupportShopItemDescBase, HTMLTableReadable
  {
    public enum BargainBasementBundleType
    {
      NOT_SET = -1,
      CPU,
      CPUCooling,
      Motherboards,
      RAM,
      GPU,
      Storage,
      Misc,
      Cables,
      WaterCooling,
      Mixed,
      Prebuilds
    }

    /// <summary>
    /// Starts as NOT_SET so that Validate can report MISSING_TYPE when no Type column was read.
    /// </summary>
    private BargainBasementBundleType m_bundleType = BargainBasementBundleType.NOT_SET;
    /// <summary>
    /// These default to DataError missing-markers; Validate compares against them to tell an absent
    /// column from a bad value.
    /// </summary>
    private int m_percentageFlaw = DataError.missingPercentageFlaw;
    private BargainBasementFlawType m_flaw = DataError.missingFlaw;
    public int percentageFlaw { get { return m_percentageFlaw; } }
    public BargainBasementFlawType flaw { get { return m_flaw; } }
    /// <summary>
    /// Holds part IDs, or prebuild IDs for Prebuilds bundles. An unresolved ID is kept as
    /// DataError.invalidPartID so that its position can be reported.
    /// </summary>
    private List<string> m_parts = new List<string>();
    public BargainBasementBundleType bundleType { get { return m_bundleType; } }
    public List<string> parts { get { return m_parts; } }

    private string m_iconAsset;
    #region IValidatable Implementation

    public void Initialise ()
    {
    }

    /// <summary>
    /// Always returns true. A non-number or negative cost such as "-5" or "abc" is stored as
    /// DataError.invalidCost for Validate to report.
    /// </summary>
    private bool ParseCost (string _value)
    {
      bool valid = Int32.TryParse (_value, out m_cost);
      if (!valid || m_cost < 0)
        {
          m_cost = DataError.invalidCost;
        }

      return true;
    }

    /// <summary>
    /// Accepts 0 to 100 inclusive. Input such as "101" or "x" becomes
    /// DataError.invalidPercentageFlaw, and the method still returns true.
    /// </summary>
    private bool ParsePercentageFlaw (string _value)
    {
      bool valid = Int32.TryParse (_value, out m_percentageFlaw);
      if (!valid || m_percentageFlaw < 0 || m_percentageFlaw > 100)
      {
        m_percentageFlaw = DataError.invalidPercentageFlaw;
      }

      return true;
    }

    /// <summary>
    /// Accepts only the exact, case-sensitive names Broken, Late and Incorrect. Anything else
    /// returns false and leaves m_flaw at its missing default.
    /// </summary>
    private bool ParseFlaw (string _value)
    {
      switch (_value)
        {
          case "Broken":
            m_flaw = BargainBasementFlawType.Broken;
            break;
          case "Late":
            m_flaw = BargainBasementFlawType.Late;
            break;
          case "Incorrect":
            m_flaw = BargainBasementFlawType.Incorrect;
            break;
          default:
            return false;
        }

      return true;
    }

    private string GetPartsDebugString ()
    {
      List<string> flawedListDebugString = new List<string>();

      foreach (string partItem in m_parts)
      {
        flawedListDebugString.Add(partItem);
      }

      return String.Join(" | ", flawedListDebugString.ToArray());
    }


    /// <summary>
    /// BargainBasement can flaw items by setting a flag on the item desc. This provides the actual flaw on the item which the tech needs to repair for a refund.
    /// </summary>
    public void ApplyIncorrectFlaw ()
    {
      // Does nothing unless this bundle's flaw is Incorrect.
      if (m_flaw != BargainBasementFlawType.Incorrect)
      {
        return;
      }

      // Keeps only shop parts that are not variants of another part. The query is deferred, so it
      // is re-run for each bundled part below.
      IEnumerable<PartDesc> allPartDescs = PartsDatabase.GetAllParts().Where(x => x.m_inShop && string.IsNullOrEmpty(x.m_variantOf)); // Use empty variant to filter out variants.

      for (int i = 0; i < m_parts.Count; i++)
      {
        // The option set always holds the current part, so a swap can land back on the same ID.
        // For example, the current part plus 4 other same-type parts gives 5 options and a 1 in 5
        // chance of no change.
        HashSet<string> incorrectPartOptions = new HashSet<string>();
        incorrectPartOptions.Add(m_parts[i]);
        PartDesc.Type partType = PartsDatabase.GetDesc(m_parts[i], null).m_type;
        foreach (PartDesc partDesc in allPartDescs)
        {
          if (partType == partDesc.m_type)
            {
              incorrectPartOptions.Add(partDesc.m_id);
            }
        }
        // A part with no other same-type option is left alone.
        if (incorrectPartOptions.Count > 1)
        {
          // Range(0, 101) on ints yields 0 to 100, and a swap happens when threshold <=
          // percentageFlaw. With 30, 31 of the 101 values pass, and even 0 passes once in 101.
          int threshold = UnityEngine.Random.Range(0, 101);
          if (threshold <= percentageFlaw) 
          {
            string[] incorrectProductsArray = incorrectPartOptions.ToArray();
            int index = UnityEngine.Random.Range(0, incorrectPartOptions.Count);
            m_parts[i] = incorrectProductsArray[index];
          }
        }
      }
    }




    /// <summary>
    /// The lookup used depends on m_bundleType, so the Type column must already have been read;
    /// until then the part database is searched.
    /// </summary>
    private bool ParsePartID (string _value)
    {
      PartDesc desc = null;
      ComputerSpec prebuildPart = null;
      if (m_bundleType == BargainBasementBundleType.Prebuilds)
      {
        prebuildPart = CareerDesc.GetPreBuild(_value, true);
      }
      else
      {
        desc = PartsDatabase.GetDesc (_value);
      }
      
      // Records a placeholder rather than skipping, so Validate can show which position failed.
      if (desc == null && prebuildPart == null)
      {
        m_parts.Add (DataError.invalidPartID);
        return false;
      }
      
      m_parts.Add (_value);
      return true;
    }

    /// <summary>
    /// Empty cells return false and leave the field at its default. Recognised headers return their
    /// parser's result, and unknown headers log an error and return false.
    /// </summary>
    public bool ImportProp (string name, string value, GetString errorStack)
    {
      if (string.IsNullOrEmpty (value))
      {
        return false;
      }


      switch (name)
      {
        case "Id":
          m_id = value;
          break;
        case "Type":
          m_bundleType = (BargainBasementBundleType)HTMLTableReader.GetEnumFromString(errorStack, Enum.GetNames(typeof(BargainBasementBundleType)), value);
          break;
        case "Cost":
          return ParseCost (value);
        case "Percentage Flaw":
          return ParsePercentageFlaw (value);
        case "Flaw":
          return ParseFlaw (value);
        case "PartID":
          return ParsePartID (value);
        case "Expires":
        case "Day":
        case "Total Value $$$":  // Not actually used in code...
          break;
        case "Min level":
          m_minLevel = HTMLTableReader.GetIntFromString(errorStack, value); //  Note difference between machine level and player level
          break;
        case "Min % through":
          // Uses m_id and m_minLevel, so the Id and Min level columns must come earlier in the
          // row.
          m_minPreReqKudos = LevelProgression.GetPercentThroughLevel(errorStack, m_id, m_minLevel, value);
          break;
        case "Days Available":
          m_numDaysRemainsOnSale = HTMLTableReader.GetIntFromString(errorStack, value);
          break;
        case "Already Available":
          // Only "yes", in any letter case, sets availability; other values leave it false.
          if (string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase))
          {
            m_availableAtStart = true;
          }
          break;
        default:
          Debug.LogErrorFormat("BargainBasement: Parsing error. Unrecognized header \"{0}\" with value \"{1}\"", name, value);
          return false;
      }

      return true;
    }

    /// <summary>
    /// Collects every problem before returning, so one log line lists them all, e.g. "MISSING_COST,
    /// PART_ID:OK|INVALID".
    /// </summary>
    public bool Validate ()
    {
      List<string> errorList = new List<string>();
      
      if (m_id == DataError.missingID)
      {
        errorList.Add ("MISSING_ID");
      }
      else if (m_id == DataError.invalidID)
      {
        errorList.Add ("INVALID_ID");
      }
      
      if (m_bundleType == BargainBasementBundleType.NOT_SET)
      {
        errorList.Add ("MISSING_TYPE");
      }
      
      if (m_cost == DataError.missingCost)
      {
        errorList.Add ("MISSING_COST");
      }
      else if (m_cost == DataError.invalidCost)
      {
        errorList.Add ("INVALID_COST");
      }

      if (m_percentageFlaw == DataError.missingPercentageFlaw)
      {
        errorList.Add ("MISSING_PERCENTAGE_FLAW");
      }
      else if (m_percentageFlaw == DataError.invalidPercentageFlaw)
      {
        errorList.Add ("INVALID_PERCENTAGE_FLAW");
      }

      if (m_flaw == DataError.missingFlaw)
      {
        errorList.Add ("MISSING_FLAW");
      }
      else if (m_flaw == DataError.invalidFlaw)
      {
        errorList.Add ("INVALID_FLAW");
      }
      
      if (m_parts == null || m_parts.Count == 0)
      {
        errorList.Add ("ERROR_PART_LIST_EMPTY");
      }
      else // partID counts as explicit error handling. 
      {
        bool badPart = false;  // need to identify whether we got a bad part; there are potentially multiple bundled parts
        List<string> listCode = new List<string>();
        // Builds a per-part status list in bundle order; parts [a, bad, c] yield
        // PART_ID:OK|INVALID|OK.
        foreach (string partDesc in m_parts)
        {
          if (partDesc == DataError.invalidPartID)
          {
            badPart = true;
            listCode.Add ("INVALID");
          }
          else
          {
            listCode.Add ("OK");
          }
        }

        if (badPart)
        {
          string codeList = string.Join ("|", listCode.ToArray ());
          errorList.Add (string.Format("PART_ID:{0}", codeList));

          m_parts.RemoveAll (partDesc => partDesc == null);
        }
      }

      if (errorList.Count > 0)
      {
        string errorString = string.Join (", ", errorList.ToArray ());
        Debug.LogErrorFormat ("BargainBasement: Item \"{0}\" is invalid, because of {1}!", m_id, errorString);
        return false;
      }

      return true;
    }

    public string GetNameLocalised()
    {
      // The localisation key is TabletShopBargainBasement/ plus the item id; the description below
      // uses the same key with _DESC appended.
      string refName = string.Format("TabletShopBargainBasement/{0}", id);
      return StringExt.Localized(refName, true);
    }

    public string GetDescriptionLocalised()
    {
      string refDescription = string.Format("TabletShopBargainBasement/{0}_DESC", id);
      return StringExt.Localized(refDescription, true);
    }

    #endregion
  }
}
