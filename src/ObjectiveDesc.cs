using System;
using System.Collections.Generic;
using System.Linq;

// One row of the objectives table. Columns: Id, Type (an Objective.Type name), Param and Param2
// (repeatable, one value a cell), Target (sets both ends) or Min Target / Max Target.
[Serializable]
public class ObjectiveDesc : HTMLTableReadable
{
    public string m_id;
    public Objective.Type m_type;
    public List<string> m_params = new List<string>();
    public List<string> m_params2 = new List<string>();
    public int m_minTarget;
    public int m_maxTarget;

    public bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Id": m_id = value; break;
            case "Type": m_type = (Objective.Type)HTMLTableReader.GetEnumFromString(errorStack, Enum.GetNames(typeof(Objective.Type)), value); break;
            case "Param": if (value.Length > 0) m_params.Add(value); break;
            case "Param2": if (value.Length > 0) m_params2.Add(value); break;
            case "Target": m_minTarget = m_maxTarget = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Min Target": m_minTarget = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Target": m_maxTarget = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return false;
        }
        return true;
    }

    public Objective Generate(Job job)
    {
        return Objective.Create(this, job);
    }

    // A whole number from Min Target to Max Target, both included.
    public int GetTarget()
    {
        return UnityEngine.Random.Range(m_minTarget, Math.Max(m_minTarget, m_maxTarget) + 1);
    }

    public string GetSingleParam(Job job)
    {
        bool invalid = false;
        return GetSingleParam(job, ref invalid);
    }

    // One of the params at random, skipping those that objectives of this type already in the job
    // took (EliminateDupeParam); invalid when every param is taken. Empty when there are no params.
    public string GetSingleParam(Job job, ref bool invalid)
    {
        List<Objective> others = job?.GetObjectives() ?? new List<Objective>();
        List<string> free = m_params.Where(p => !others.Any(o => o != null && o.GetType() == m_type && string.Equals(o.EliminateDupeParam(), p, StringComparison.OrdinalIgnoreCase))).ToList();
        invalid = m_params.Count > 0 && free.Count == 0;
        return (invalid ? m_params : free).ChooseRandom() ?? string.Empty;
    }
}
