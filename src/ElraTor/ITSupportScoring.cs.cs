/*
 * Holds the inspector-set scoring tables and turns scores into happiness levels, happiness sprites
 * and influencer levels. FloorScoring keeps per-floor counts of available and completed primary
 * and secondary objectives. GetCurrentScore weights those counts by the multipliers for the
 * floor's category, fetched through the scene singleton's Scoring, and maps the earned fraction
 * through m_scoreBands to a HappinessLevel. UpdateScoringOnFinishedJob walks a finished job's
 * objectives, tallies satisfied primary and secondary ones and logs each. Progression is resolved
 * from the scene singleton on first read and cached.
 */
using UnityEngine;

namespace ElraTor
{
    public class ITSupportScoring : MonoBehaviour
    {
        /// <summary>
        /// Exclusive upper bound for the category index that GetScoreMultiplierForCategory accepts;
        /// indices 0 to 5 pass the check and go straight into m_floorScoring.
        /// </summary>
        public const int c_maxFloorScoringCategories = 6;

        /// <summary>
        /// Score Multipliers for each floor of each job. Indexed by score category 
        /// 0 = Easy job per floor is 1
        /// 1 = Medium job
        /// 2 = Hard job, etc
        /// </summary>
        [SerializeField]
        private FloorScoreMultipliers[] m_floorScoring;

        /// <summary>
        /// Score fractions that need to be reached for the different happiness levels
        /// </summary>
        [SerializeField]
        private float[] m_scoreBands;

        /// <summary>
        /// Sprites assigned to different happiness levels
        /// </summary>
        [SerializeField]
        private Sprite[] m_happinessSprites;

        /// <summary>
        /// Minimum score for each influencer level, read by index; GetInfluencerLevel returns the
        /// highest index whose value the score reaches.
        /// </summary>
        [SerializeField]
        private int[] m_influencerBands;

        /// <summary>
        /// Looked up from the scene singleton only while m_progression is still null; later reads
        /// return the cached reference.
        /// </summary>
        private ITSupportStoryDLC.ITSupportProgression Progression
        {
            get
            {
                if (m_progression == null)
                {
                    m_progression = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression;
                }
                return m_progression;
            }
        }

        private ITSupportStoryDLC.ITSupportProgression m_progression;

        public void ResetWeekObjectiveScores()
        {
        }

        public void StoreJobScoringInfo( ITSupportJob _job )
        {
        }

        /// <summary>
        /// Evaluate the objectives of a finished job
        /// </summary>
        /// <param name="_job">The job to evaluate</param>
        /// <param name="_awardScore">Whether to actually award the score or not</param>
        public void UpdateScoringOnFinishedJob( ITSupportJob _job, bool _awardScore )
        {
            //Handle Objective Scoring
            //Get Info from Job
            System.Collections.Generic.List<Objective> objectiveList = _job.GetObjectives();
            // Logs the job id and objective count before the per-objective lines so the log can be
            // read as one block per job.
            Debug.LogFormat( "Evaluating Job [{0}] Job has {1} Objectives", _job.GetDesc().m_id, objectiveList.Count );
            int numPrimaryObjectives = 0;
            int numSecondaryObjectives = 0;

            //Step through each objective and find how many points we should award
            for( int i = 0; i < objectiveList.Count; i++ )
            {
                Objective objective = objectiveList[i];
                // A satisfied objective is worth exactly one point here whatever its type;
                // weighting by category multipliers happens per floor in
                // FloorScoring.GetCurrentScore.
                bool satisfied = objective.IsSatisified();
                int points = 0;
                if( satisfied )
                {
                    points = 1;
                }

                //Award on State
                if( !_awardScore )
                {
                    points = 0; //No Scores for some reason
                    // Each objective is still logged when scoring is off, with the marker text in
                    // place of the satisfied flag, so skipped awards stay visible.
                    Debug.LogFormat( "- Objective {0} {1} {2} {3}", i, objective.GetType(), 
                                     objective.GetITSupportObjective().m_objectiveType,  " [NO SCORE FOR SOME REASON]" );
                }
                else
                {
                    Debug.LogFormat( "- Objective {0} {1} {2} {3}", i, objective.GetType(), 
                                     objective.GetITSupportObjective().m_objectiveType,  satisfied );
                }

                //Update Count Based on Type
                switch( objective.GetITSupportObjective().m_objectiveType )
                {
                    // Primary and secondary points go to separate counts because floors weight
                    // them with separate multipliers.
                    case ITSupportObjective.ITSupportObjectiveType.PRIMARY:
                    {
                        numPrimaryObjectives += points;
                        break;
                    }

                    case ITSupportObjective.ITSupportObjectiveType.SECONDARY:
                    {
                        numSecondaryObjectives += points;
                        break;
                    }

                    // Any other objective type adds nothing; continue just moves on to the next
                    // objective.
                    default:
                        continue;
                }
            }
            
            // Random jobs stop here with a warning after their objectives have been tallied and
            // logged.
            if( _job.IsRandomJob )
            {
                Debug.LogWarning( "ITSupportScoring:UpdateScoringOnFinishedJob:Random Jobs are currently unscored. THIS NEEDS IMPLEMENTED" );
                return;
            }
        }

        /// <summary>
        /// Get the scoring multiplier for a given score category
        /// </summary>
        /// <param name="_category">Category to grab the multipliet for</param>
        /// <returns>FloorScoreMultiplier object for given score category</returns>
        public FloorScoreMultipliers GetScoreMultiplierForCategory( int _category )
        {
            // Only the category range is checked here; an out-of-range value such as 6 logs an
            // error and yields null instead of a multiplier row.
            if( _category < 0 ||
                _category >= c_maxFloorScoringCategories )
            {
                Debug.LogError( "ITSupportScoring:GetPrimaryScoreMultiplierForCategory: Category is out of range: " + _category );
                return null;
            }

            return m_floorScoring[_category];
        }

        /// <summary>
        /// Get happiness level for given score
        /// </summary>
        /// <param name="_fraction">Achieved score fraction</param>
        /// <returns>Happiness Level</returns>
        public HappinessLevel GetHappinessForFraction( float _fraction )
        {
            // HappinessLevel.MAX is 5, so the scan runs from index 4 (ECSTATIC) down to 0 and
            // returns the highest level whose band the fraction reaches. m_scoreBands therefore
            // needs at least five entries. Example with bands {0, 0.25, 0.5, 0.75, 0.95}: a
            // fraction of 0.6 fails 0.95 and 0.75, meets 0.5 and returns HAPPY. A fraction below
            // every band returns UNSET.
            for( int i = (int)HappinessLevel.MAX - 1; i >= 0; --i )
            {
                if( _fraction >= m_scoreBands[i] )
                {
                    return (HappinessLevel)i;
                }
            }

            //Just rerturn UNSET
            return HappinessLevel.UNSET;
        }

        /// <summary>
        /// Get the sprite asociated with a given Happiness Level
        /// </summary>
        /// <param name="_level">Level to get the sprite for</param>
        /// <returns>Sprite to display on UI</returns>
        public Sprite GetHappinessSprite( HappinessLevel _level )
        {
            // UNSET casts to -1 and fails the lower check, so it gets a null sprite the same way
            // as a level past the end of m_happinessSprites.
            int level = (int)_level;
            if( level < 0 ||
                level >= m_happinessSprites.Length )
            {
                return null;
            }

            return m_happinessSprites[(int)_level];
        }

        public int GetInfluencerLevel( int _score )
        {
            // Top-down scan: with bands {0, 100, 250, 500}, a score of 300 fails 500, meets 250
            // and returns 2. A score below every band returns -1.
            for( int i = m_influencerBands.Length - 1; i >= 0; --i )
            {
                if( _score >= m_influencerBands[i] )
                {
                    return i;
                }
            }
            return -1;
        }

        public string GetInfluencerLevelNameLocalised( int _level )
        {
            // The key is built from the level number, so level 2 looks up
            // "Mothership/INFLUENCE_LEVEL_2".
            string localisationKey = "Mothership/INFLUENCE_LEVEL_" + _level;
            return localisationKey.Localized();
        }

        public float GetInfluencerFraction( int _influenceScore )
        {
            // Measures progress from the current level's threshold to the next one. With bands {0,
            // 100, 250, 500}, a score of 150 is level 1: the lower bound is 100 and, because 1 <
            // 2, the upper bound becomes 250, so the fraction is 50 / 150 ≈ 0.33. At level 2 the
            // default last band is already the next band. At the top level both bounds are 500.
            int currLevel = GetInfluencerLevel( _influenceScore );
            int lowerBound = m_influencerBands[currLevel];
            int upperBound = m_influencerBands[m_influencerBands.Length - 1];
            if( currLevel < m_influencerBands.Length - 2 )
            {
                upperBound = m_influencerBands[currLevel + 1];
            }
            
            float range = upperBound - lowerBound;
            // A zero-width range, which happens at the top level where both bounds are the last
            // band, returns 0 rather than dividing by zero.
            if( range == 0f )
            {
                return 0f;
            }
            
            float rem = _influenceScore - lowerBound;
            float fraction = rem / range;
            return fraction;
        }

        /// <summary>
        /// Pair of counters for one objective type on one floor; the debug string reads as
        /// (completed/available).
        /// </summary>
        [System.Serializable]
        public class ObjectiveScoring
        {
            public int m_numObjectivesAvailable;

            public int m_numObjectivesCompleted;

            public void Reset()
            {
                m_numObjectivesAvailable = 0;
                m_numObjectivesCompleted = 0;
            }

            public void AddAvailableObjectives( int _additional )
            {
                m_numObjectivesAvailable += _additional;
            }

            public void AddCompletedObjectives( int _additional )
            {
                m_numObjectivesCompleted += _additional;
            }
            
            public string GetDebugString()
            {
                return string.Format("({0}/{1})", m_numObjectivesCompleted, m_numObjectivesAvailable);
            }
        }

        /// <summary>
        /// Running objective totals for one floor; m_scoreCategory picks the multiplier row used
        /// when the floor is scored.
        /// </summary>
        [System.Serializable]
        public class FloorScoring
        {
            public string m_floorID;

            public int m_scoreCategory;

            public ObjectiveScoring m_primaryObjectives;

            public ObjectiveScoring m_secondaryObjectives;

            /// <summary>
            /// Both counters are created here, so Reset and GetCurrentScore can use them without
            /// null checks.
            /// </summary>
            public FloorScoring( string _floorID, int _category )
            {
                m_floorID = _floorID;
                m_scoreCategory = _category;
                m_primaryObjectives = new ObjectiveScoring();
                m_secondaryObjectives = new ObjectiveScoring();
            }

            /// <summary>
            /// Only the counts are cleared; the floor id and score category stay as they are.
            /// </summary>
            public void Reset()
            {
                m_primaryObjectives.Reset();
                m_secondaryObjectives.Reset();
            }

            /// <summary>
            /// Fetches the scoring component through the scene singleton rather than from an owning
            /// instance. Example with primary 2/3 at multiplier 2 and secondary 1/2 at multiplier
            /// 1: earned is 4 + 1 = 5, available is 6 + 2 = 8, and 0.625 goes to
            /// GetHappinessForFraction.
            /// </summary>
            public void GetCurrentScore( out float _pointsEarned, out float _pointsAvailable, out HappinessLevel _happiness )
            {
                ITSupportScoring scoring = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Scoring;
                FloorScoreMultipliers multipliers = scoring.GetScoreMultiplierForCategory( m_scoreCategory );

                float earnedPrimary = m_primaryObjectives.m_numObjectivesCompleted * multipliers.m_primaryObjective;
                float availablePrimary = m_primaryObjectives.m_numObjectivesAvailable * multipliers.m_primaryObjective;
                float earnedSecondary = m_secondaryObjectives.m_numObjectivesCompleted * multipliers.m_secondaryObjective;
                float availableSecondary = m_secondaryObjectives.m_numObjectivesAvailable * multipliers.m_secondaryObjective;

                _pointsEarned = earnedPrimary + earnedSecondary;
                _pointsAvailable = availablePrimary + availableSecondary;

                // With nothing available this divides 0 by 0 and gives NaN, but that value is only
                // used in the else branch; a floor with no objectives counts as ECSTATIC.
                float progress = _pointsEarned / _pointsAvailable;
                if( _pointsAvailable == 0.0f )
                {
                    _happiness = HappinessLevel.ECSTATIC;
                }
                else
                {
                    _happiness = scoring.GetHappinessForFraction( progress );
                }
            }

            public string GetDebugString()
            {
                string result = string.Empty;

                float pointsEarned;
                float pointsAvailable;
                HappinessLevel happiness;
                // Recomputes the score so the debug text shows weighted points and happiness next
                // to the raw counts.
                GetCurrentScore( out pointsEarned, out pointsAvailable, out happiness );

                result += "Floor: " + m_floorID + "\n";
                result += "  Primary: " + m_primaryObjectives.GetDebugString() + "\n";
                result += "  Secondary: " + m_secondaryObjectives.GetDebugString() + "\n";
                result += string.Format( "  Score: Cat:[{0}] ({1}/{2}) [{3}]\n", m_scoreCategory, pointsEarned, pointsAvailable, happiness.ToString() );

                return result;
            }
        }

        /// <summary>
        /// Both weights default to 1, so an unedited row scores every objective at face value.
        /// </summary>
        [System.Serializable]
        public class FloorScoreMultipliers
        {
            public float m_primaryObjective = 1f;
            public float m_secondaryObjective = 1f;
        }

        /// <summary>
        /// Levels 0 to 4 index m_scoreBands and m_happinessSprites directly; MAX is the level count
        /// used as the scan limit, and UNSET at -1 marks a fraction below every band.
        /// </summary>
        public enum HappinessLevel
        {
            UNSET = -1,
            UNHAPPY,
            OK,
            HAPPY,
            VERY_HAPPY,
            ECSTATIC,
            MAX
        }
    }
}
