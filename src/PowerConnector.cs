using System;
using System.Collections.Generic;
using System.Linq;
using cakeslice;
using UnityEngine;

// A socket a cable plugs into, on a part, in a case or on the desk. Which sockets a cable can join
// comes from the Cable routes of the case and the desk; id names the socket (see Cable.genericIds).
public class PowerConnector : CBlocker, ISelectable
{
    public string id;
    [Tooltip("When set, id becomes this root plus the slot's order number once the part is in a slot")]
    public string m_idRoot;
    [Tooltip("The part works without this one plugged in (spare headers, modular PSU outputs)")]
    public bool m_optional;
    [Tooltip("A pass-through on a chain (e.g. a fan's daisy-chain input): never where a cable starts")]
    public bool m_middle;
    [Tooltip("The player can start a cable here")]
    public bool m_uiStart = true;
    [Tooltip("The cable has a plug at this end (a part's own fly lead has none)")]
    public bool hasEndConnector = true;
    public string m_overrideCableVisuals;
    public Plug overridePlug;
    public PowerConnector remoteConnector;

    [NonSerialized] private bool m_connected;
    [NonSerialized] private CableInstance m_cable;
    private bool m_cannotConnect;

    public bool IsConnected() => m_connected;
    public bool IsMiddle() => m_middle;
    public bool IsUIStart() => m_uiStart;
    public bool IsInternal() => Cable.IsInternal(id);

    public void SetConnected(bool _connected, CableInstance _cable = null)
    {
        m_connected = _connected;
        m_cable = _connected ? _cable : null;
    }

    // The desk (or else the case) this connector's cables are routed in.
    private Transform Scope()
    {
        WorkStation station = GetComponentInParent<WorkStation>();
        Case c = GetComponentInParent<Case>();
        return station ? station.transform : c ? c.transform : transform.root;
    }

    // The free connectors a cable from this one can reach, by the routes that join their ids.
    public List<PowerConnector> GetConnectionCandidates()
    {
        Transform scope = Scope();
        Cable[] routes = scope.GetComponentsInChildren<Cable>();
        return scope.GetComponentsInChildren<PowerConnector>()
            .Where(x => x != this && x.enabled && !x.IsConnected() && routes.Any(r =>
                (r.GetOriginPoints().Contains(id) && r.GetEndPoints().Contains(x.id)) || (r.GetOriginPoints().Contains(x.id) && r.GetEndPoints().Contains(id))))
            .ToList();
    }

    // The connector a cable to this one comes from (e.g. the desk's monitor lead for a GPU port).
    public PowerConnector SourceConnector
    {
        get
        {
            Transform scope = Scope();
            Cable[] routes = scope.GetComponentsInChildren<Cable>().Where(r => r.GetEndPoints().Contains(id)).ToArray();
            return scope.GetComponentsInChildren<PowerConnector>().FirstOrDefault(x => x != this && routes.Any(r => r.GetOriginPoints().Contains(x.id)));
        }
    }

    // A plugged-in connector holds back what it is listed against.
    public override bool IsBlocking(Slot checkingFor)
    {
        return m_connected;
    }

    public void SetCannotConnect(bool cannot)
    {
        m_cannotConnect = cannot;
    }

    public void SetHighlighted(bool highlighted)
    {
        Highlight(gameObject, highlighted, m_cannotConnect ? CustomOutline.NOT_REMOVABLE : CustomOutline.REMOVABLE);
    }

    public void SetSelected(bool selected, bool showBlockingState)
    {
        SetHighlighted(selected);
    }

    // A cable cannot hang on to a connector that is gone.
    private void OnDestroy()
    {
        if (!m_connected)
        {
            return;
        }
        CableInstance cable = m_cable;
        if (!cable)
        {
            Case c = GetComponentInParent<Case>();
            cable = c ? c.currentCables.FirstOrDefault(x => x && (x.m_start == this || x.m_end == this)) : null;
        }
        if (cable)
        {
            Destroy(cable.gameObject);
        }
    }
}
