/*
 * A placeholder for an unbuilt furniture item. While this object is active it offers a
 * hold-to-build action, and building it deactivates this object, activates the real target and
 * reveals the real visuals. Awake deactivates the target, marks a workbench slot inside it as
 * unbuilt, and adds outline components to meshes so selection can highlight them. Start resolves
 * the furniture description by id, which supplies the level requirement and cost. DoBuild finishes
 * by asking the save system to refresh its slots.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class BuildFurniture : MonoInteractable
{
    public string m_furnitureId;
    public GameObject m_visuals;
    public GameObject m_unbuiltVisuals;
    public GameObject m_target;

    private Furniture m_furniture;
    private cakeslice.CustomOutline[] m_outlines;

    private BenchSlot m_benchslot;

    void Awake()
    {
        // The lookup includes inactive children, so the slot is found whether or not the target
        // starts active; only a workbench slot is tracked.
        BenchSlot bench = m_target.GetComponentInChildren<BenchSlot>(true);
        m_target.SetActive(false);
        if (bench && bench.m_type == BenchSlot.Type.WORKBENCH)
        {
            m_benchslot = bench;
            m_benchslot.IsBuilt = false;
        }

        if (m_interactionVisuals)
        {
            MeshRenderer[] allRenderer = m_interactionVisuals.GetComponentsInChildren<MeshRenderer>();

            // One outline per mesh renderer, each disabled until SetSelected toggles them all
            // together.
            m_outlines = new cakeslice.CustomOutline[allRenderer.Length];
            for (int i = 0; i < allRenderer.Length; ++i)
            {
                m_outlines[i] = allRenderer[i].gameObject.AddComponent<cakeslice.CustomOutline>();
                m_outlines[i].enabled = false;

            }
        }

        if (m_visuals)
        {
            MeshRenderer[] allRenderer = m_visuals.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < allRenderer.Length; ++i)
            {
                cakeslice.CustomOutline co = allRenderer[i].gameObject.AddComponent<cakeslice.CustomOutline>();
                co.enabled = false;
                // The real meshes get disabled outlines and stay hidden until DoBuild re-enables
                // their renderers.
                allRenderer[i].enabled = false;
            }
        }
    }

    void Start()
    {
        m_furniture = CareerDesc.GetFurniture(m_furnitureId);
    }

    public void DoBuild()
    {        
        m_target.SetActive(true);
        // Deactivating this object is what makes IsBuilt return true; no separate flag is stored.
        gameObject.SetActive(false);

        if (m_benchslot)
        {
            m_benchslot.IsBuilt = true;
        }

        foreach (MeshRenderer mr in m_visuals.GetComponentsInChildren<MeshRenderer>())
        {
            mr.enabled = true;
        }

        if (m_unbuiltVisuals)
        {
            m_unbuiltVisuals.SetActive(false);
        }

        WorkshopController.Get().slsys.RefreshSlots();
    }

    /// <summary>
    /// True exactly when this placeholder object is inactive.
    /// </summary>
    public bool IsBuilt()
    {
        return !gameObject.activeSelf;
    }

    public override void SetSelected(bool selected)
    {
        if (m_outlines != null)
        {
            foreach (cakeslice.CustomOutline o in m_outlines)
            {
                o.enabled = selected;
            }
        }
        else
        {
            base.SetSelected(selected);
        }
    }

    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();

        // With an unknown id, Start leaves this null, so an error is logged and no actions are
        // offered.
        if (m_furniture == null)
        {
            Debug.LogError("m_furniture is null");
            return interactions;
        }

        // The level derived from kudos must reach the furniture's minimum; otherwise only a
        // non-interactive label with the level and localized name is shown.
        if (LevelProgression.GetLevel(CareerStatus.Get().GetKudos()) < m_furniture.m_minLevel)
        {
            interactions.Add(new WorldInteraction(string.Format(ScriptLocalization.InWorldActions.CANT_BUILD_FURNITURE, m_furniture.m_minLevel, ("Furniture/" + m_furnitureId).Localized()), WorldInteraction.Control.NONE, null));
        }
        else
        {
            interactions.Add(new WorldInteraction(string.Format(ScriptLocalization.InWorldActions.BUILD_FURNITURE, ("Furniture/" + m_furnitureId).Localized(), m_furniture.m_cost.ToCash()), WorldInteraction.Control.HOLD_DEFAULT,
                (() =>
                {
                    // Nothing happens when SpendCash fails; on success the sound plays at the
                    // visuals before DoBuild enables them.
                    if (CareerStatus.Get().SpendCash(m_furniture.m_cost))
                    {
                        SoundPlayer.Get().PlaySoundAtSource(SoundPlayer.Get().m_buildFurnitureSound, m_visuals.transform);

                        Achievements.OnBuild(m_furnitureId);
                        DoBuild();
                    }
                })));
        }

        return interactions;
    }
}
