/*
 * Holds the data for one kind of cable: the generic id groups it joins, its start and end plug
 * prefabs, a MaterialUse for each pin on each end, its radii and its rigidity. GeneratePinOut
 * pairs start pins with end pins by matching MaterialUse. Validate reports when the pin arrays
 * don't match the plugs' pin counts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class CableDesc : MonoBehaviour
{
    public Cable.GenericId m_fromId;
    public Cable.GenericId m_toId;
    public Plug m_start;
    public Plug m_end;
    public CableVisuals.MaterialUse[] m_pinOutFrom = new CableVisuals.MaterialUse[]{};
    public CableVisuals.MaterialUse[] m_pinOutTo = new CableVisuals.MaterialUse[]{};

    public float m_pinRadius;
    public float m_looseRadius;

    public float m_sleeveRadius;
    public float m_sleeveWidth;

    [FormerlySerializedAs("m_rigidity")]
    public float m_startRigidity = 0.25f;

    public float m_endRigidityOrZeroToUseStart;
    /// <summary>
    /// Zero means reuse the start value. With start 0.25, an end field of 0 gives 0.25, while an
    /// end field of 0.5 gives 0.5.
    /// </summary>
    public float m_endRigidity => m_endRigidityOrZeroToUseStart != 0 ? m_endRigidityOrZeroToUseStart : m_startRigidity;

    public bool m_alwaysSleeved;
    public bool m_alwaysUseDefaulVisuals;

    [Tooltip("Ignore player interactions with this cable. Sets the CableMesh GameObject layer to IgnoreRaycast")]
    public bool m_nonInteractive;

    /// <summary>
    /// Each pair is (from index, to index). With no to pins, every connected from pin maps to its
    /// own index. Otherwise the first pass gives each connected from pin the first unused to pin
    /// with the same MaterialUse. A second pass then gives each leftover to pin a from pin,
    /// counting use only within that pass; for example, from [A] and to [A, A] yields (0,0) and
    /// then (0,1).
    /// </summary>
    public KeyValuePair<int, int>[] GeneratePinOut() {
        var result = new List<KeyValuePair<int,int>>();
        var pinFourCounterparts = new bool[m_pinOutTo.Length];

        for(int i = 0; i < m_pinOutFrom.Length; i++) {
            if (m_pinOutFrom[i] == CableVisuals.MaterialUse.NotConnected) {
                continue;
            }

            if (m_pinOutTo.Length == 0) {
                result.Add(new KeyValuePair<int, int>(i, i));
                continue;
            }

            for (int j = 0; j < m_pinOutTo.Length; j++) {
                if (m_pinOutTo[j] == m_pinOutFrom[i] && !pinFourCounterparts[j]) {
                    pinFourCounterparts[j] = true;
                    result.Add(new KeyValuePair<int, int>(i, j));
                    break;
                }
            }
        }

        // Ensure that all the pins TO match with a pin FROM - first into second connectors
        if(pinFourCounterparts.Any((x) => x == false )) {
            var pinFromCounterparts = new bool[m_pinOutFrom.Length];
            for (int j = 0; j < m_pinOutTo.Length; j++) {
                if (!pinFourCounterparts[j]) {
                    for (int i = 0; i < m_pinOutFrom.Length; i++) {
                        if (m_pinOutTo[j] == m_pinOutFrom[i] && !pinFromCounterparts[i]) {
                            pinFromCounterparts[i] = true;
                            result.Add(new KeyValuePair<int, int>(i, j));
                            break;
                        }
                    }
                }
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Adds one message to errors for each length mismatch instead of throwing.
    /// </summary>
    public void Validate(List<string> errors)
    {
        if (m_pinOutFrom.Length != m_start.m_pins.Length)
        {
            errors.Add($"Mismatched pins: m_pinOutFrom has {m_pinOutFrom.Length} but start plug has {m_start.m_pins.Length}");
        }

        if (m_pinOutTo.Length != m_end.m_pins.Length)
        {
            errors.Add($"Mismatched pins: m_pinOutTo has {m_pinOutTo.Length} but end plug has {m_end.m_pins.Length}");
        }
    }
}
