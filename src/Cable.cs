/*
 * Describes which power connectors a cable may join, and builds the cable between two of them.
 * Each side has a serialized id list, which a GenericId can widen with a group of ids taken from
 * genericIds. GetOriginPoints and GetEndPoints return these expanded lists, and Awake caches them.
 * CreateCableInstance takes an index into each list and finds the matching PowerConnectors. It
 * refuses ends that are missing or already connected, builds a child of the case with two plugs, a
 * CableInstance and a CableMesh routed through points, then marks both connectors connected. In
 * the PhotoMode scene the component removes itself in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

public class Cable : MonoBehaviour
{
    /// <summary>
    /// Number of slot ids generated for the fan groups built with GenerateIds below: CASEFAN_MB,
    /// FANCASE, CASEFAN_CHAIN and CASEFAN_END.
    /// </summary>
    const int MAX_FANS_PER_CASE = 30;

    [SerializeField]
    List<string> originPoints;

    /// <summary>
    /// Each value is used as an index into genericIds, so the order here must stay in step with
    /// that table's entries.
    /// </summary>
    public enum GenericId
    {
        None, // No value set, so no expansion
        Psu6Pin,
        Psu8Pin,
        MotherboardSata,
        MotherboardFan,
        MotherboardUsb,
        CaseFan, // can be any of the excess fans (depending on case), or extra headers
        Gpu6PinBoth,
        Gpu6Pin1,
        Gpu6Pin2,
        Gpu8PinBoth,
        Gpu8Pin1,
        Gpu8Pin2,
        CpuFan,
        MotherboardCaseFan, // can be any of the excess MB fans, or extra headers
        Psu8PinCPU,
        MB8PinCPU,
        Psu24Pin,
        MB24Pin,
        HDDSata,
        HDDPower,
        FanHub,
        GpuHDMI,
        PCMains,
        Case,
        Any,
        FanChainBegin,
        FanChainEnd,
        Pump,
        FanHubPower,
        GpuRiserStart,
        GpuRiserEnd,
        InternalMains,
        PowerToElbowPSU,
    };
    /// <summary>
    /// With None, the origin list only gets the left/right fan aliases added; any other value
    /// appends its whole genericIds group.
    /// </summary>
    public GenericId originPointsGeneric = GenericId.None;
    /// <summary>
    /// Ids of connectors the cable is routed through between its two plugs, in order.
    /// CreateCableInstance skips ids that match no connector, and uses a matched connector's
    /// remoteConnector transform when one is set.
    /// </summary>
    public string[] points;

	[SerializeField]
	List<string> endPoints;
    public GenericId endPointsGeneric = GenericId.None;	

    /// <summary>
    /// Indexed by (int)GenericId. None maps to null, which is never read because
    /// InitializeGenericPoints returns early for None. Any maps to an empty array, so it adds no
    /// ids.
    /// </summary>
    public static string[][] genericIds = new string[][]{
        null,
        new string[] { "122", "123", "124", "125", "131", "132", "004" },
        new string[] { "117", "118", "119", "120", "121", "127", "128", "129", "130", "004" },
        new string[] { "036", "037", "133", "134", "135", "136" },
        new string[] { "MB_FAN_CPU" },
        new string[] { "USB1", "USB2", "USB3", "USB4", "USB5", "USB6" },
        GenerateIds("CASEFAN_MB", MAX_FANS_PER_CASE),
        new string[] { "0111", "0112", "011a1", "011b1", "011a2", "011b2" },
        new string[] { "0111", "011a1", "011b1" },
        new string[] { "0112", "011a2", "011b2" },
        new string[] { "0251", "0252", "025a1", "025b1", "025a2", "025b2" },
        new string[] { "0251", "025a1", "025b1" },
        new string[] { "0252", "025a2", "025b2" },
        new string[] { "028" },
        new string[] { "MB_FAN_LEFT", "MB_FAN_LEFT1", "MB_FAN_LEFT2","MB_FAN_LEFT3", "MB_FAN_RIGHT", "MB_FAN_RIGHT1", "MB_FAN_RIGHT2", "MB_FAN_BOTTOM", "MB_FAN_TOP" },
        new string[] { "116" },
        new string[] { "012" },
        new string[] { "115" },
        new string[] { "007" },
        GenerateIds("033", 20),
        GenerateIds("026", 20),
        GenerateIds("FANCASE", MAX_FANS_PER_CASE),
        GenerateIds("HDMI", 5),
        new string[] { "MAINS" },
        new string[] {"114"},
        new string[] {},
        GenerateIds("CASEFAN_CHAIN", MAX_FANS_PER_CASE),
        GenerateIds("CASEFAN_END", MAX_FANS_PER_CASE),
        GenerateIds("PUMP", 4),
        new string[] { "FANHUB" },
        GenerateIds("GPU_RISER", 4),
        GenerateIds("GPU_RISER_MB", 4),
        new string[] { "INTERNAL_MAINS" },
        new string[] { "POWER_TO_ELBOW_PSU" },
    };

    /// <summary>
    /// True unless the id starts with USB or HDMI or equals MAINS exactly; for example,
    /// INTERNAL_MAINS counts as internal. A null id throws.
    /// </summary>
    public static bool IsInternal(string id)
    {
        return !id.StartsWith("USB") && !id.StartsWith("HDMI") && id != "MAINS";
    }

    /// <summary>
    /// Returns max ids, one for each slot index from 0 to max - 1, each made by
    /// ComponentPC.GetConnectorIdForSlot from the same root.
    /// </summary>
    static string[] GenerateIds(string root, int max) {
        string[] result = new string[max];
        for (int i = 0; i < max; i++) {
            result[i] = ComponentPC.GetConnectorIdForSlot(root, i);
        }
        return result;
    }

    /// <summary>
    /// Expanded lists cached by Awake. While one is empty, its getter builds and returns a fresh
    /// list on each call without storing it.
    /// </summary>
    List<string> m_allOriginPoints = new List<string>();
    List<string> m_allEndPoints = new List<string>();

    /// <summary>
    /// The result is the serialized ids followed by the alias and generic ids, so originIndex in
    /// CreateCableInstance counts positions in this order.
    /// </summary>
    public List<string> GetOriginPoints() {
        if (m_allOriginPoints.Count == 0) {
            var list = new List<string>();
            list.AddRange(originPoints);
            InitializeGenericPoints(list, originPointsGeneric);
            return list;
        }
        
        return m_allOriginPoints;
    }

    /// <summary>
    /// Same as GetOriginPoints for the end side; this list's order defines endIndex.
    /// </summary>
    public List<string> GetEndPoints() {
        if (m_allEndPoints.Count == 0) {
            var list = new List<string>();
            list.AddRange(endPoints);
            InitializeGenericPoints(list, endPointsGeneric);
            return list;
        }
        
        return m_allEndPoints;
    }

    /// <summary>
    /// Removes only this component, not its GameObject, and skips filling the caches.
    /// </summary>
    void Awake() {
        if (SceneManager.GetActiveScene().name == "PhotoMode") {
            DestroyImmediate(this);
            return;
        }

        m_allOriginPoints = GetOriginPoints(); // initialize cache
        m_allEndPoints = GetEndPoints(); // initialize cache
    }

    /// <summary>
    /// Changes listIds in place. For example, [MB_FAN_LEFT] with None becomes [MB_FAN_LEFT,
    /// MB_FAN_LEFT1, MB_FAN_LEFT2]; the aliases are added only when the numbered 1 id is absent.
    /// Generic ids are appended in table order, skipping any already present.
    /// </summary>
    void InitializeGenericPoints(List<string> listIds, GenericId genericId) {
        // Handle aliases
        if (listIds.Contains("MB_FAN_LEFT") && !listIds.Contains("MB_FAN_LEFT1")) {
            // This is intended for legacy compatibility. Both classic and custom cases can have both. 
            listIds.Add("MB_FAN_LEFT1");
            listIds.Add("MB_FAN_LEFT2");
        }

        if (listIds.Contains("MB_FAN_RIGHT") && !listIds.Contains("MB_FAN_RIGHT1")) {
            // This is intended for legacy compatibility. Both classic and custom cases can have both. 
            listIds.Add("MB_FAN_RIGHT1");
            listIds.Add("MB_FAN_RIGHT2");
        }

        if (genericId == GenericId.None) {
            return; // no work left to do!
        }

        string[] generic_ids = genericIds[(int)genericId];
        foreach(var addId in generic_ids) {
            if (!listIds.Contains(addId)) {
                listIds.Add(addId);
            }
        }
    }

    /// <summary>
    /// Removes id from both serialized lists and reports whether either side now has no explicit
    /// ids and no generic group. The lists cached in Awake are not changed.
    /// </summary>
    public bool RemoveConnector(string id) {
        originPoints.Remove(id);
        endPoints.Remove(id);
        return (originPoints.Count == 0 && originPointsGeneric == GenericId.None) || (endPoints.Count == 0 && endPointsGeneric == GenericId.None);
    }

    /// <summary>
    /// originIndex and endIndex must be valid positions in the expanded lists, or the indexer
    /// throws. The checks run in this order: missing end, end already connected, start already
    /// connected. Each failure logs both ids and returns null before anything is built.
    /// </summary>
    public CableInstance CreateCableInstance(PartDesc cableType, Case caseParent, IEnumerable<PowerConnector> connectors, int originIndex, int endIndex, bool _shouldShowWarnings)
    {
        // Null entries in connectors are skipped, and the first connector whose id matches wins.
        var startPowerConnector = connectors.Where(x => x != null && x.id == GetOriginPoints()[originIndex]).FirstOrDefault();
        var endPowerConnector = connectors.Where(x => x != null && x.id == GetEndPoints()[endIndex]).FirstOrDefault();

        if (!startPowerConnector || !endPowerConnector)
        {
	        Job.LogPCOrJobWarningFormat(_shouldShowWarnings, "Couldn't make cable ({0}-{1}) because one or both of the ends were missing", GetOriginPoints()[originIndex], GetEndPoints()[endIndex]);
            return null;
        }

        if(endPowerConnector.IsConnected())
        {
	        Job.LogPCOrJobWarningFormat(_shouldShowWarnings, "Ignored this cable ({0}-{1}) because the other end is already connected", GetOriginPoints()[originIndex], GetEndPoints()[endIndex]);
            return null;
        }

        if(startPowerConnector.IsConnected())
        {
	        Job.LogPCOrJobWarningFormat(_shouldShowWarnings, "Ignored this cable ({0}-{1}) because the start end is already connected", GetOriginPoints()[originIndex], GetEndPoints()[endIndex]);
            return null;
        }

        // A non-empty override on the start connector replaces cableType from PartsDatabase, and
        // further down it turns off m_playerChoice.
        bool hasOverride = !string.IsNullOrEmpty(startPowerConnector.m_overrideCableVisuals);
        if (hasOverride) {
            cableType = PartsDatabase.GetDesc(startPowerConnector.m_overrideCableVisuals);
        }

        var cable = new GameObject();
        cable.name = name;
        cable.transform.parent = caseParent.transform;
        cable.transform.localPosition = Vector3.zero;
        cable.transform.localRotation = Quaternion.identity;

        // The CableDesc is chosen from the connector id pair alone; cableType only feeds m_desc
        // and GetCableVisuals.
        var cableDesc = PartsDatabase.ChooseCableDesc(startPowerConnector.id, endPowerConnector.id);

        // A connector's overridePlug takes precedence over the plug prefab from cableDesc.
        var startPlug = InstantiatePlug(startPowerConnector.overridePlug ? startPowerConnector.overridePlug : cableDesc.m_start, startPowerConnector, cable, true);
        var endPlug = InstantiatePlug(endPowerConnector.overridePlug ? endPowerConnector.overridePlug : cableDesc.m_end, endPowerConnector, cable, false);

        var points = new List<Transform>();

        // The route starts at the plug's m_cablePoint when it has one, otherwise at the plug
        // itself; the end point is handled the same way.
        points.Add(startPlug.m_cablePoint ? startPlug.m_cablePoint : startPlug.transform);

        for (int i = 0; i < this.points.Length; i++)
        {
            foreach (var connector in connectors)
            {
                if (connector.id == this.points[i])
                {
                    if(connector.remoteConnector == null)
                    {
                        points.Add(connector.transform);
                    }
                    else
                    {
                        points.Add(connector.remoteConnector.transform);
                    }
                    break;
                }
            }
        }

        points.Add(endPlug.m_cablePoint ? endPlug.m_cablePoint : endPlug.transform);

        var cableInstance = cable.AddComponent<CableInstance>();
        cableInstance.m_start = startPowerConnector;
        cableInstance.m_end = endPowerConnector;
        cableInstance.m_desc = cableType;
        // Players may change the cable's look only when the desc allows non-default visuals, the
        // start connector has no visual override, and the desc is interactive.
        cableInstance.m_playerChoice = !cableDesc.m_alwaysUseDefaulVisuals && !hasOverride && !cableDesc.m_nonInteractive;
        caseParent.currentCables.Add(cableInstance);

        var theCable = cable.AddComponent<CableMesh>();
        cableInstance.m_cableMesh = theCable;

        // When the start connector has no Case above it, the end rigidity comes from
        // m_deskCableRigidity on the Case that owns the end connector, instead of from the desc.
        float endRigidity = cableDesc.m_endRigidity;
        // Exception to use the deskCableRigidity
        if (startPowerConnector.gameObject.GetComponentInParent<Case>() == null)
        {
            endRigidity = endPowerConnector.gameObject.GetComponentInParent<Case>().m_deskCableRigidity;
        }
        theCable.Init(cableDesc, PartsDatabase.GetCableVisuals(cableType), points.ToArray(), startPowerConnector.hasEndConnector, cableDesc.m_startRigidity, endRigidity, true);
        caseParent.OnChangePart(endPlug.gameObject);

        // Marking both ends connected makes any later call for either connector stop at the
        // IsConnected checks above.
        startPowerConnector.SetConnected(true);
        endPowerConnector.SetConnected(true);
        return cableInstance;
    }

    /// <summary>
    /// Returns a plug parented to slot and scaled to 0.2 of its local scale. A start plug on a slot
    /// without hasEndConnector, or any plug with a null prefab, gets a bare Plug placed at the slot
    /// origin. Otherwise the prefab is instantiated and set back from the slot along the plug's
    /// forward axis. Start plugs are turned 180 degrees about their up axis.
    /// </summary>
    Plug InstantiatePlug(Plug prefab, PowerConnector slot, GameObject cable, bool start)
    {
		// Ignore prefab 
        if(start && !slot.hasEndConnector)
        {
            var plug = new GameObject().AddComponent<Plug>();
			plug.m_cable = cable;
			plug.transform.rotation = slot.transform.rotation;
			//attach backwards
			if (start)
			{
				plug.transform.Rotate(plug.transform.up, 180f);
			}
			plug.transform.position = slot.transform.position;
			plug.transform.parent = slot.transform;
			plug.transform.localScale *= 0.2f;
			return plug;
		}

		if(prefab == null)
        {
			var plug = new GameObject().AddComponent<Plug>();
			plug.m_cable = cable;
			plug.transform.rotation = slot.transform.rotation;
			//attach backwards
			if (start)
			{
				plug.transform.Rotate(plug.transform.up, 180f);
			}
			plug.transform.position = slot.transform.position;
			plug.transform.parent = slot.transform;
			plug.transform.localScale *= 0.2f;
			return plug;
		}

        var newPlug = Instantiate(prefab);
        newPlug.transform.rotation = slot.transform.rotation;
        
        if (start)
        {
            newPlug.transform.Rotate(newPlug.transform.up, 180f);
        }
        
        var slotBox = slot.GetComponent<BoxCollider>();
        
        // Fix rotation of instantiated plugs
        if (slotBox)
        {
	        // Turns the plug a quarter turn when the slot's collider, once scaled, is taller than
	        // it is wide. For example, local scale (1, 1, 1) with size (0.5, 2, 1) gives 2 > 0.5,
	        // so the plug turns.
	        if (slot.transform.localScale.y * slotBox.size.y > slot.transform.localScale.x * slotBox.size.x)
	        {
		        newPlug.transform.Rotate(newPlug.transform.forward, 90.0f);
	        }
        }

        var plugBox = newPlug.GetComponent<BoxCollider>();
        // dist is the world distance from the slot origin to its collider centre pushed back by a
        // third of the collider depth (size.z / 1.5 / 2). The plug then sits behind the slot along
        // -forward by that distance plus its own collider depth, times 0.2; for example, dist 1
        // and plug depth 2 give an offset of 0.6.
        var dist = Vector3.Distance(slot.transform.TransformPoint(slotBox.center - new Vector3(0.0f, 0.0f, slotBox.size.z/1.5f/2.0f)), slot.transform.position);
        newPlug.transform.position = slot.transform.position + (newPlug.transform.forward * (-plugBox.size.z - dist) * 0.2f);
        newPlug.transform.parent = slot.transform;
        newPlug.transform.localScale *= 0.2f;
		newPlug.m_cable = cable;
        return newPlug;
    }
}
