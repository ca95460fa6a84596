/*
 * Picks one random variant of each numbered term on a localization sheet and expands bracketed
 * tags in the chosen texts. The constructor builds the sheet's term lists once into static caches,
 * then, under a seed, fills m_chosenTerms through LocalizeRandom for every slot name. GetTerm
 * looks a key up in m_chosenTerms through GetTermInternal, falling back to the key itself, and
 * DoSubstitutions replaces each [Tag] through DoTag, recursing into the texts it inserts. Match
 * pairs from a DO_NOT_TRANSLATE_MATCH term make one slot reuse the variant number chosen for
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class RandomText
{
    /// <summary>
    /// Keys are slot names, "slot~n" alternatives, matched slots and BigNum; values are localized
    /// text.
    /// </summary>
    Dictionary<string, string> m_chosenTerms = new Dictionary<string, string>();
    private string m_locSheet;
    private Func<string, string> m_tagHandler;
    private string m_blackList;
    private string m_forcedSignOffNameLookUp;
    private const int c_maxAlternativeTerms = 5;

    public RandomText(int seed, string locSheet, Func<string, string> tagHandler, string blackList = "")
    {
        m_tagHandler = tagHandler;
        m_locSheet = locSheet;
        m_blackList = blackList;
        Init(seed);
    }

    public string GetFrom()
    {
        return GetTerm("Email");
    }

    public string GetTerm(string t, int _repeatedTermIndex = 0, string _isoTerm = null)
    {
        string result = DoSubstitutions(GetTermInternal(_isoTerm ?? t, _repeatedTermIndex));
        return result;
    }

    public string GetReview()
    {
        string result = GetTerm("Review");
        return result;
    }

    string GetTermInternal(string value, int _repeatedTermIndex = 0)
    {
        string originalValue = value;

        bool doingAlts = false;

        // Only indexes 1 through 5 look up a "~n" alternative; 0 or anything larger uses the plain
        // key.
        if (_repeatedTermIndex > 0 && _repeatedTermIndex <= c_maxAlternativeTerms)
        {
            doingAlts = true;

            value += "~" + _repeatedTermIndex.ToString();
        }

        if (m_chosenTerms.ContainsKey(value))
        {
            return m_chosenTerms[value];
        }

        if (doingAlts)
        {
            Debug.LogWarningFormat("RandomText:GetTermInternal:Unable to find a Repeated Term text for [{0}]. Will fall back to the default. Consider adding more variations", value);

            return GetTermInternal(originalValue);
        }
        else
        {
            // An unknown key comes back unchanged as its own text.
            return value;
        }
    }

    public void SetForcedSignOffNameLookUp(string _lookUp)
    {
        m_forcedSignOffNameLookUp = _lookUp;
    }

    static Dictionary<string, List<string>> s_terms = new Dictionary<string, List<string>>();
    static Dictionary<string, List<string>> s_slotNames = new Dictionary<string, List<string>>();
    // Localisation to non random terms
    static Dictionary<string, Dictionary<string, string>> s_matches = new Dictionary<string, Dictionary<string, string>>();

    static void Init(string sheet)
    {
        // Terms whose localized text starts with "<!-" are left out of every slot.
        s_terms[sheet] = I2.Loc.LocalizationManager.GetTermsList(sheet).Where(x => !x.Localized().StartsWith("<!-")).ToList();

        // Strip the do_not_translate match term from the random terms
        s_terms[sheet].Remove(sheet + "/DO_NOT_TRANSLATE_MATCH");

        // Slot names drop the sheet prefix and the last underscore part, so "Sheet/Name_3" gives
        // "Name"; a term with no underscore is its own slot.
        s_slotNames[sheet] = s_terms[sheet].Select(ExtractTag).Distinct().ToList();

        var cross = (sheet + "/DO_NOT_TRANSLATE_MATCH").Localized();
        s_matches[sheet] = new Dictionary<string, string>();
        foreach (var c in cross.Split(';'))
        {
            var d = c.Split('=');
            if (d.Length == 2)
            {
                // "A=B" is stored with B as key and A as value, so A takes whatever variant number
                // is chosen for B.
                s_matches[sheet][d[1]] = d[0];
            }
        }

    }


    static string ExtractTag(string full)
    {
        int start = full.LastIndexOf("/");
        int end = full.LastIndexOf("_");
        if (end == -1)
        {
            return full;
        }
        return full.Substring(start + 1, end - start - 1);
    }

    void Init(int seed)
    {
        if (!s_terms.ContainsKey(m_locSheet))
        {
            Init(m_locSheet);
        }

        using (var r = new RandomSeed(seed))
        {
            foreach (string slot in s_slotNames[m_locSheet])
            {
                LocalizeRandom(slot);
            }

            // Int Range excludes its maximum, so BigNum is 111 to 998.
            m_chosenTerms["BigNum"] = UnityEngine.Random.Range(111, 999).ToString();
        }
    }

    void LocalizeRandom(string tagRoot)
    {
        // A slot on the left of a match pair is filled only when its partner is chosen.
        if (s_matches[m_locSheet].Values.Contains(tagRoot))
        {
            return;
        }
        string baseName = m_locSheet + "/" + tagRoot;

        var currentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        bool blackListValid = !string.IsNullOrEmpty(m_blackList);

        // m_blackList names a language; while scanning, variants are judged in it and the current
        // language is put back before any choice is made.
        if (blackListValid)
        {
            I2.Loc.LocalizationManager.CurrentLanguage = m_blackList;
        }

        int i = 0;
        List<int> validIndexes = new List<int>();
        while (true)
        {
            // Variants are numbered from 1 and the scan stops at the first missing number, so
            // variants after a gap are never seen.
            string name = baseName + "_" + (i + 1);
            if (!s_terms[m_locSheet].Contains(name))
            {
                break;
            }
            
            // With a blacklist, only variants whose text is empty in that language stay valid.
            if (!blackListValid ||
                string.IsNullOrEmpty(I2.Loc.ScriptLocalization.Get(name)))
            {
                validIndexes.Add(i);
            }
            i++;
        }

        I2.Loc.LocalizationManager.CurrentLanguage = currentLanguage;

        // No valid variant leaves validIndexes empty, and the slot is then left unchosen.
        if (validIndexes.Count == 0)
        {
            return;
        }
        int selectedIndex = validIndexes[UnityEngine.Random.Range(0, validIndexes.Count)] + 1;
        
        if (GameController.IsITSupportDLC())
        {
            var shuffledLits = new List<int>(validIndexes.Count);

            // The shuffle holds the valid variant numbers, each one more than its index in
            // validIndexes.
            for (int x = 1; x < validIndexes.Count + 1; x++)
            {
                shuffledLits.Add(validIndexes[x - 1] + 1);
            }
            shuffledLits.CTShuffleUnityRandom();

            // first one will be same selectedIndex, alternative terms will just be in next positions
            selectedIndex = shuffledLits[0];
            // Entries 1 up to Range-1 of the shuffle become "~1" onward, so "~5" is never filled;
            // valid indexes [0, 2, 3] shuffled to [3, 1, 4] give the slot variant 3, "~1" variant
            // 1 and "~2" variant 4.
            int Range = Mathf.Min(c_maxAlternativeTerms, validIndexes.Count);

            for (int indx = 1; indx < Range; indx++)
            {
                string alternativeTagRoot = "~" + indx;
                m_chosenTerms[tagRoot + alternativeTagRoot] = (string.Format("{0}_{1}", baseName, shuffledLits[indx])).Localized();
            }
        }
        else
        {
            selectedIndex = validIndexes[UnityEngine.Random.Range(0, validIndexes.Count)] + 1;
        }

        m_chosenTerms[tagRoot] = (baseName + "_" + selectedIndex).Localized();

        foreach (var c in s_matches[m_locSheet])
        {
            if (tagRoot == c.Key)
            {
                // The matched slot reads the same variant number on its own term, sheet/A_n.
                m_chosenTerms[c.Value] = (m_locSheet + "/" + c.Value + "_" + selectedIndex).Localized();
            }
        }

    }

    string DoSubstitutions(string text)
    {
        // Only brackets around word characters are tags; other bracketed text is left as it is.
        text = Regex.Replace(text, @"\[(\w+)\]", DoTag);
        return text;
    }

    string DoTag(Match match)
    {
        var tag = match.Groups[1].Value.ToString();

        // SignOff, in any case, is replaced by the forced look-up string without a look at chosen
        // terms.
        if (GameController.IsEsportsDLC() && tag.Equals("SignOff", StringComparison.OrdinalIgnoreCase))
        {
            return m_forcedSignOffNameLookUp;
        }
        else if (!m_chosenTerms.ContainsKey(tag))
        {
            if (m_tagHandler != null)
            {
                string result = m_tagHandler(tag);
                if (!string.IsNullOrEmpty(result))
                {
                    return DoSubstitutions(result);
                }
            }
            // A tag with no chosen term and no handler text is put back with its brackets.
            return "[" + match.Groups[1].Value + "]";
        }
        else
        {
            return DoSubstitutions(GetTerm(tag));
        }
    }
}
