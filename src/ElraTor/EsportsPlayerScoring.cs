namespace ElraTor
{
    public static class EsportsPlayerScoring
    {
        public enum HappinessLevel
        {
            NOT_SET,
            UNHAPPY,
            NEUTRAL,
            HAPPY
        }

        // Tallies the job's objectives set by one giver (MANAGER, COMPETITOR or SPONSOR); its hidden ones count too.
        public static EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo ScoreObjectives(Job _job, EsportsObjective.EsportsObjectiveType _giver)
        {
            var score = new EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo();
            foreach (Objective objective in _job.GetObjectives())
            {
                EsportsObjective.EsportsObjectiveType type = objective.GetEsportsObjective().m_objectiveType;
                if (type == _giver || type.ToString() == _giver + "_HIDDEN")
                {
                    score.m_numObjectivesAvailable++;
                    if (objective.IsSatisified())
                    {
                        score.m_numObjectivesCompleted++;
                    }
                }
            }
            return score;
        }

        // Every objective met is HAPPY, at least half NEUTRAL, fewer UNHAPPY; with none to meet, HAPPY.
        public static HappinessLevel GetHappinessLevel(EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo _score)
        {
            if (_score.m_numObjectivesCompleted >= _score.m_numObjectivesAvailable)
            {
                return HappinessLevel.HAPPY;
            }
            return _score.m_numObjectivesCompleted * 2 >= _score.m_numObjectivesAvailable ? HappinessLevel.NEUTRAL : HappinessLevel.UNHAPPY;
        }

        // Goes between the team ID and the round in the manager's message keys: "Team/TEAM_A_1_HAPPY_2".
        public static string GetHappinessPostFix(HappinessLevel _level)
        {
            return _level == HappinessLevel.NOT_SET ? string.Empty : "_" + _level;
        }
    }
}
