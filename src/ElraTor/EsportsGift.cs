/*
 * Presents a prize object on a display. SetUp resolves a competitor from a lookup string, then
 * that competitor's team, then the team's event, and tints the model by gift level, or hides it
 * when the level is NONE. GetInteractions turns the three resolved records into the hover label,
 * so SetUp must run before the label can show anything but the fallback. Awake calls SetUp with
 * NONE, so each gift starts hidden until it is set up with a real level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor {
    public class EsportsGift : MonoInteractable {
        public enum GiftLevel {
            NONE       = -1,
            Low        =  0,
            Medium     =  1,
            High       =  2
        }

        [SerializeField]
        private Renderer m_renderer;

        private EsportsCompetitorDesc m_competitor;

        private EsportsTeamDesc m_team;

        private EsportsEventDesc m_event;

        private void Awake() {
            SetUp(null, GiftLevel.NONE, string.Empty);
            // Adds the outline component to the renderer's object only when it is absent, and
            // starts it disabled so the gift is not outlined until something turns it on.
            if (m_renderer.gameObject.GetComponent<cakeslice.CustomOutline>() == null) {
                m_renderer.gameObject.AddComponent<cakeslice.CustomOutline>();
                m_renderer.gameObject.GetComponent<cakeslice.CustomOutline>().enabled = false;
            }
        }

        /// <summary>
        /// Compares the name, ignoring case, against a fixed list of three names; any other name,
        /// including an empty one, returns false.
        /// </summary>
        public static bool IsSignedGift(string _name) {
            string[] array = new string[3] {
                "C_3B2",
                "C_3B3",
                "C_3C2"
            };
            for (int i = 0; i < array.Length; i++) {
                if (_name.Equals(array[i], System.StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }

            return false;
        }

        private EsportsCompetitorDesc GetCompetitor(string _id) {
            return SceneOnlySingleton<EsportsStoryDLC>.Instance.Competitors.GetCompetitor(_id);
        }

        private EsportsTeamDesc GetTeam(EsportsCompetitorDesc _competitor) {
            return SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeamFromCompetitor(_competitor);
        }

        private EsportsEventDesc GetEvent(EsportsTeamDesc _team) {
            return SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetEventFromTeam(_team);
        }

        /// <summary>
        /// Each lookup runs only when the step before it produced a value; when a step is skipped,
        /// the field keeps whatever an earlier call stored.
        /// </summary>
        public void SetUp(GiftDisplayCase _displayInfo, GiftLevel _level, string _locLookUp) {
            if (_displayInfo != null) {
                m_competitor = GetCompetitor(_locLookUp);
            }

            if (m_competitor != null) {
                m_team = GetTeam(m_competitor);
            }

            if (m_team != null) {
                m_event = GetEvent(m_team);
            }

            if (_level == GiftLevel.NONE) {
                base.gameObject.SetActive(false);
            } else {
                base.gameObject.SetActive(true);
                // Cyan remains only if the level is none of the three known values, and in that
                // case a warning is logged.
                Color col = Color.cyan;
                switch (_level) {
                    case GiftLevel.Low:
                        col = _displayInfo.m_lowColour;
                        break;
                    case GiftLevel.Medium:
                        col = _displayInfo.m_medColour;
                        break;
                    case GiftLevel.High:
                        col = _displayInfo.m_highColour;
                        break;
                    default:
                        Debug.LogWarning("EsportsGift:Unknown gift level:" + _level + " : " + base.name);
                        break;
                }

                // Uses renderer.material, which gives this renderer its own material instance, so
                // the mask colour does not change other objects sharing the material.
                m_renderer.material.SetColor("_MaskColour", col);
            }
        }

        public void OnValidate() {
            if (m_renderer == null) {
                m_renderer = GetComponentInChildren<Renderer>();
            }

            if (m_interactionVisuals == null && m_renderer != null) {
                m_interactionVisuals = m_renderer.gameObject;
            }
        }

        public override List<WorldInteraction> GetInteractions() {
            List<WorldInteraction> list = new List<WorldInteraction>();
            // The label keeps the placeholder unless competitor, team and event were all resolved.
            string label = "NOT FOUND";
            if (m_competitor != null && m_team != null && m_event != null) {
                label = string.Format("{0} - {1} ({2})", m_competitor.GetLocalisedName(), m_team.GetLocalisedName(), m_event.GetLocalisedName());
            }

            list.Add(new WorldInteraction(label));
            return list;
        }
    }
}
