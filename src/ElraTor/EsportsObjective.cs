/*
 * Holds per-objective data that decides whether a job objective is shown in the UI. The three
 * hidden types stay hidden until their reveal day has passed, the job type forces a reveal, or a
 * debug or easy-mode setting shows them. UpdateRevealStatus recomputes m_revealDayIsPast, which
 * ShouldBeHiddenOnUI then reads.
 */
using System;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsObjective {
        public enum EsportsObjectiveType {
            UNSET,
            MANAGER,
            COMPETITOR,
            SPONSOR,
            MANAGER_HIDDEN,
            COMPETITOR_HIDDEN,
            SPONSOR_HIDDEN
        }

        public EsportsObjectiveType m_objectiveType;

        /// <summary>
        /// 0 means no reveal day is set.
        /// </summary>
        public int m_objectiveRevealDay;

        public bool m_revealDayIsPast;

        public static bool ShouldShowHiddenObjectives() {
            EsportsStoryDLC instance = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            // Any one of the debug flag, the easy-mode option or the debug scene cheat is enough
            // to show hidden objectives.
            if (DebugVars.s_showHiddenObjectives || instance.Progression.EasyModeData.ShowHiddenObjectives || instance.DebugSceneConfig.ForceActiveRevealHiddenObjectivesCheat) {
                return true;
            }

            return false;
        }

        public bool IsHiddenObjectiveType() {
            switch (m_objectiveType) {
                default:
                    return false;
                case EsportsObjectiveType.MANAGER_HIDDEN:
                case EsportsObjectiveType.COMPETITOR_HIDDEN:
                case EsportsObjectiveType.SPONSOR_HIDDEN:
                    return true;
            }
        }

        public bool ShouldBeHiddenOnUI() {
            if (IsHiddenObjectiveType()) {
                // A hidden objective shows once its reveal day has passed or when reveal is turned on,
                // so either condition is enough.
                if (m_revealDayIsPast || ShouldShowHiddenObjectives()) {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only non-hidden types, UNSET included, count as critical.
        /// </summary>
        public bool IsCritical() {
            return !IsHiddenObjectiveType();
        }

        public void UpdateRevealStatus(EsportsJob _job, Objective _objective, int _today, bool _pastJobDeadline) {
            // Reset first, so the flag is rebuilt on every call rather than staying true from an
            // earlier call.
            m_revealDayIsPast = false;
            if (_job.IsASideJob()) {
                m_revealDayIsPast = true;
            }

            if (_job.IsPhoneJob()) {
                m_revealDayIsPast = true;
            }

            // With a reveal day of 3, day 2 leaves the objective hidden and day 3 or later reveals
            // it.
            if (m_objectiveRevealDay != 0 && _today >= m_objectiveRevealDay) {
                m_revealDayIsPast = true;
            }

            // Fallback: a hidden objective that is still unrevealed after the job deadline has
            // passed is revealed, and a warning is logged.
            if (IsHiddenObjectiveType() && !m_revealDayIsPast && _pastJobDeadline) {
                Debug.LogWarningFormat("EsportsObjective:UpdateRevealStatus:Objective [{0}] in job [{1}] does not have a Reveal Day set, or it's after the deadline for the job. Showing now as a fallback.", new object[] {
                    _objective.GetDescID(),
                    _job.GetDesc().m_id
                });
                m_revealDayIsPast = true;
            }
        }
    }
}
