/*
 * Refresh rebuilds every loop from scratch. It clears each part's m_loop, first regroups parts by
 * the unrouted saves, then flood-fills the remaining parts through their pipes. Coolant and the
 * fill-animation end move from the previous loops to new ones that share a part. FillLoop and Save
 * refresh first, while EmptyLoop acts on the reservoir's loop as last computed. Load installs the
 * unrouted saves before its Refresh, so a save without pipes regroups its parts as saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// One water-cooling circuit in a case: the parts joined by pipes, and its coolant.
public class WaterLoop
{
    /// <summary>
    /// SetCoolant sets m_animationEnd to Time.time plus this value, so a fill or drain at time 10
    /// animates until 12.
    /// </summary>
    public const float c_fillSeconds = 2f;

    public List<ComponentPC> m_parts = new List<ComponentPC>();
    public string m_coolant;
    public bool m_complete;
    public float m_animationEnd;

    public bool IsFull() => !string.IsNullOrEmpty(m_coolant);
    public bool IsComplete() => m_complete;
    public bool IsAnimating() => Time.time < m_animationEnd;
}

// The loops of a case (Case.m_loops), worked out from its pipes: parts are joined by a pipe between
// two of their WaterConnectors; a loop is complete when it holds a reservoir and none of its
// connectors is left open. A PC saved with loops but no pipe routes (a generated one) keeps its
// saved loops until a pipe is put in.
public class WaterLoops
{
    private readonly Case m_case;
    private List<WaterLoop> m_loops = new List<WaterLoop>();
    private List<WaterLoopSave> m_unrouted = new List<WaterLoopSave>();

    public WaterLoops(Case _case)
    {
        m_case = _case;
    }

    public void Refresh()
    {
        List<WaterLoop> old = m_loops;
        m_loops = new List<WaterLoop>();
        List<ComponentPC> parts = m_case.GetComponentsInChildren<WaterConnector>().Select(x => x.GetComponentInParent<ComponentPC>())
            .Where(x => x && !x.m_isPlaceholder).Distinct().ToList();
        foreach (ComponentPC part in parts)
        {
            part.m_loop = null;
        }
        // A pipe not inside any part is a routed pipe. Once one exists, the unrouted saves are
        // dropped and only pipes decide the loops.
        if (m_case.GetComponentsInChildren<WaterPipe>().Any(x => !x.GetComponentInParent<ComponentPC>()))
        {
            m_unrouted.Clear();
        }
        foreach (WaterLoopSave saved in m_unrouted)
        {
            WaterLoop loop = new WaterLoop { m_coolant = saved.m_coolant, m_complete = saved.m_complete };
            // A part already claimed by an earlier save is not taken again.
            loop.m_parts = parts.Where(x => x.m_loop == null && saved.m_parts.Contains(x.GetPartInstance())).ToList();
            loop.m_parts.ForEach(x => x.m_loop = loop);
            // Takes the latest end among the old loops that share a part. When none share one,
            // DefaultIfEmpty gives 0 and the loop is not animating.
            loop.m_animationEnd = old.Where(x => x.m_parts.Intersect(loop.m_parts).Any()).Select(x => x.m_animationEnd).DefaultIfEmpty().Max();
            m_loops.Add(loop);
        }
        foreach (ComponentPC start in parts)
        {
            if (start.m_loop != null)
            {
                continue;
            }
            WaterLoop loop = new WaterLoop();
            Stack<ComponentPC> open = new Stack<ComponentPC>();
            open.Push(start);
            start.m_loop = loop;
            bool closed = true;
            while (open.Count > 0)
            {
                ComponentPC part = open.Pop();
                loop.m_parts.Add(part);
                foreach (WaterConnector wc in Connectors(part))
                {
                    if (!wc.IsConnected())
                    {
                        closed = false;
                        continue;
                    }
                    WaterConnector other = wc.m_pipe.m_from == wc ? wc.m_pipe.m_to : wc.m_pipe.m_from;
                    ComponentPC next = other ? other.GetComponentInParent<ComponentPC>() : null;
                    // Parts outside the list, such as placeholders, are not followed. Marking a
                    // part when it is pushed keeps it from being stacked twice.
                    if (next && next.m_loop == null && parts.Contains(next))
                    {
                        next.m_loop = loop;
                        open.Push(next);
                    }
                }
            }
            // A reservoir, radiator and block with every port piped make a complete loop. One open
            // radiator port makes closed false, and the loop is incomplete.
            loop.m_complete = closed && loop.m_parts.Any(x => x.GetPartDesc() != null && x.GetPartDesc().m_type == PartDesc.Type.RESERVOIR);
            // Coolant stays with the loop that still holds the reservoir it was poured into.
            WaterLoop before = old.FirstOrDefault(x => x.IsFull() && x.m_parts.Intersect(loop.m_parts).Any());
            // An incomplete loop starts without coolant, so breaking a loop open drains it.
            if (before != null && loop.m_complete)
            {
                loop.m_coolant = before.m_coolant;
                loop.m_animationEnd = before.m_animationEnd;
            }
            m_loops.Add(loop);
        }
    }

    private static IEnumerable<WaterConnector> Connectors(ComponentPC _part)
    {
        // Connectors of another part nested under this one belong to that part, not to this one.
        return _part.GetComponentsInChildren<WaterConnector>().Where(x => x.GetComponentInParent<ComponentPC>() == _part);
    }

    public void FillLoop(ComponentPC _reservoir, PartDesc _coolant)
    {
        Refresh();
        WaterLoop loop = _reservoir.m_loop;
        if (loop != null && loop.IsComplete() && _coolant != null)
        {
            SetCoolant(loop, _coolant.m_id);
        }
    }

    private void SetCoolant(WaterLoop _loop, string _coolant)
    {
        _loop.m_coolant = _coolant;
        _loop.m_animationEnd = Time.time + WaterLoop.c_fillSeconds;
        // Unrouted saves that share a part get the same coolant. The next Refresh rebuilds those
        // loops from the saves and would otherwise undo the change.
        foreach (WaterLoopSave saved in m_unrouted.Where(x => _loop.m_parts.Any(p => x.m_parts.Contains(p.GetPartInstance()))))
        {
            saved.m_coolant = _coolant;
        }
    }

    public void EmptyLoop(ComponentPC _reservoir)
    {
        if (_reservoir.m_loop != null)
        {
            SetCoolant(_reservoir.m_loop, null);
        }
    }

    public void Save(Case _case, ComputerSave _save)
    {
        Refresh();
        // Only loops that contain a radiator are written to the save.
        _save.m_loops = m_loops.Where(x => x.m_parts.Any(p => p.GetPartDesc() != null && p.GetPartDesc().m_type == PartDesc.Type.RADIATOR))
            .Select(x => new WaterLoopSave { m_parts = x.m_parts.Select(p => p.GetPartInstance()).ToList(), m_coolant = x.m_coolant, m_complete = x.m_complete })
            .ToList();
    }

    // Pipes are in place when this runs; the saved coolant goes back into the loop holding its parts.
    public void Load(Case _case, ComputerSave _save)
    {
        // The saves are cloned so that later coolant changes to the unrouted saves do not write
        // into the save's own objects.
        m_unrouted = _save.pipesInstalled.Length == 0 ? _save.m_loops.Select(x => x.Clone()).ToList() : new List<WaterLoopSave>();
        Refresh();
        foreach (WaterLoop loop in m_loops)
        {
            // A saved loop that shares any part is preferred, or else one saved with no parts. Its
            // coolant is restored only into a complete loop.
            WaterLoopSave saved = _save.m_loops.FirstOrDefault(x => x.m_parts.Any(p => loop.m_parts.Any(c => p.Equals(c.GetPartInstance()))))
                ?? _save.m_loops.FirstOrDefault(x => x.m_parts.Count == 0);
            if (saved != null && loop.m_complete)
            {
                loop.m_coolant = saved.m_coolant;
            }
        }
    }
}
