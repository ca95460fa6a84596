/*
 * Turns esports story progress into achievement progress. Each Check method reads the scene's
 * story state or its arguments, decides which triggers apply and hands them to one of four
 * INTERNAL helpers. Those helpers fetch every achievement registered for a trigger and set its
 * progress through Achievements.DLCSetProgress. They set it to 1 for a one-shot unlock, to a
 * running total for count achievements, or to 1 when a value lies on the required side of the
 * achievement's m_intParam threshold.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElraTor
{
    public static class ESportsAchievements
    {
        /// <summary>
        /// Sets progress to 1 on every achievement for the trigger; a trigger with no registered
        /// achievements does nothing.
        /// </summary>
        static public void INTERNAL_TriggerOneShotAchievement(Achievements.Trigger _id)
        {
            IEnumerable<AchievementDesc> achievements = Achievements.GetAchievements(_id);

            foreach (AchievementDesc ach in achievements)
            {
                //Default Set.
                Achievements.DLCSetProgress(ach, 1);
            }
        }

        /// <summary>
        /// Progress is set to the count passed in, not added to it, so callers pass the whole total
        /// each time.
        /// </summary>
        static public void INTERNAL_UpdateCountAchievement(Achievements.Trigger _id, int _newCount)
        {
            IEnumerable<AchievementDesc> achievements = Achievements.GetAchievements(_id);

            foreach (AchievementDesc ach in achievements)
            {
                //Default Set.
                Achievements.DLCSetProgress(ach, _newCount);
            }
        }

        /// <summary>
        /// m_intParam is the threshold; each achievement whose threshold is met is set.
        /// </summary>
        static public void INTERNAL_TriggerUnderLimitAchievement(Achievements.Trigger _trigger, float _checkVal)
        {
            // Inclusive test: with m_intParam 120, a time of 120 sets the achievement but 120.5
            // does not; the integer threshold is compared as a float.
            IEnumerable<AchievementDesc> achievements = Achievements.GetAchievements(_trigger);

            foreach (AchievementDesc ach in achievements)
            {
                if(_checkVal <= ach.m_intParam)
                {
                    Achievements.DLCSetProgress(ach, 1);
                }
            }
        }

        /// <summary>
        /// Sets each achievement whose m_intParam the value reaches.
        /// </summary>
        static public void INTERNAL_TriggerOverLimitAchievement(Achievements.Trigger _trigger, float _checkVal)
        {
            IEnumerable<AchievementDesc> achievements = Achievements.GetAchievements(_trigger);

            foreach (AchievementDesc ach in achievements)
            {
                // Also inclusive: with m_intParam 10, a value of 10 or more sets the achievement.
                if (_checkVal >= ach.m_intParam)
                {
                    Achievements.DLCSetProgress(ach, 1);
                }
            }
        }

        /// <summary>
        /// Builds a map of the franchises offered as team choices at the second-last event and
        /// marks each franchise the player has joined a team from. It then sets the all-franchise
        /// achievement if every franchise in the map is marked, and the team-A achievement if
        /// enough teams were joined and all of them belong to COMPANY_A.
        /// </summary>
        static public void CheckTeamJoinAchievements()
        {
            //Setup Achievement Progress.
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;

            Dictionary<string, bool> franchises = new Dictionary<string, bool>();

            //Find all Possible teams.
            EsportsEventDesc finalEvent = SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetSecondLastEvent();
            for (int i = 0; i < finalEvent.EndLeagueTeamChoice.Length; ++i)
            {
                EsportsTeamDesc possibleTeam = finalEvent.EndLeagueTeamChoice[i];

                // ContainsKey skips repeats, since several offered teams can share one franchise.
                if (!franchises.ContainsKey(possibleTeam.Franchise))
                {
                    franchises.Add(possibleTeam.Franchise, false);
                }
            }

            //Check team joined.
            ReadOnlyCollection<string> prevTeamsJoined = progression.PrevTeamsJoined;

            foreach (string currTeam in prevTeamsJoined)
            {
                EsportsTeamDesc team = SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeam(currTeam, true);
                // The indexer also adds a franchise that was not among the offered choices,
                // already marked as joined.
                franchises[team.Franchise] = true;
            }

            {
                bool fullFranchiseCompleted = true;
                {
                    bool ourTeamCompleted = true;

                    foreach (KeyValuePair<string, bool> franchise in franchises)
                    {
                        if (!franchise.Value)
                        {
                            fullFranchiseCompleted = false;
                        }

                        if (franchise.Value)
                        {
                            // Franchise names are matched ignoring case here, while
                            // CheckPlayedAgainstAchievement compares them exactly.
                            if (!string.Equals(franchise.Key, "COMPANY_A", System.StringComparison.OrdinalIgnoreCase))
                            {
                                ourTeamCompleted = false;
                            }
                        }
                    }

                    //DO Trigger.
                    if (fullFranchiseCompleted)
                    {
                        INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_ALL_FRANCHISE);
                    }
                    {
                        int numEvents = SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetEventCount();

                        // Example: with five events and five joined teams all from COMPANY_A, the
                        // team-A achievement is set; four joined teams are not enough.
                        if (prevTeamsJoined.Count >= numEvents)
                        {
                            if (ourTeamCompleted)
                            {
                                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_TEAM_A);
                            }
                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// Sets the traitor achievement when the rival shares a franchise with any team the player
        /// joined before.
        /// </summary>
        static public void CheckPlayedAgainstAchievement(EsportsTeamDesc _rival)
        {
            //Setup Achievement Progress.
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;

            EsportsTeamDesc currTeam = progression.CurrentTeam;

            bool isTraitor = false;
            ReadOnlyCollection<string> prevTeamsJoined = progression.PrevTeamsJoined;

            foreach (string pTeam in prevTeamsJoined)
            {
                EsportsTeamDesc team = SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeam(pTeam, true);

                // Exact, case-sensitive string comparison; the first match ends the loop.
                if(team.Franchise == _rival.Franchise)
                {
                    isTraitor = true;
                    break;
                }
            }

            if(isTraitor)
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_TRAITOR);
            }
        }

        /// <summary>
        /// Gift-data keys that do not resolve to a team are counted as gifts; keys that do resolve
        /// to a team carry that team's watch level.
        /// </summary>
        static public void CheckGiftAchievements()
        {
            //Setup Achievement Progress.
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
            EsportsStoryDLC.EsportsProgression.GiftDictionary giftData = progression.GetGiftData();

            int numGifts = 0;
            int numSignedGifts = 0;

            bool bronzeWatch = false;
            bool silverWatch = false;
            bool goldWatch = false;

            foreach (var pair in giftData.Dictionary)
            {
                // A null lookup marks the key as a gift rather than a team.
                if (SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeam(pair.Key, false) == null)
                {
                    numGifts++;

                    if(EsportsGift.IsSignedGift(pair.Key))
                    {
                        numSignedGifts++;
                    }
                } 
                else
                {
                    // Any team's watch level counts.
                    bronzeWatch |= (pair.Value >= EsportsGift.GiftLevel.Low);
                    // GiftLevel values compare by enum order, so one team at High sets all three
                    // flags, and one at Medium sets bronze and silver.
                    silverWatch |= (pair.Value >= EsportsGift.GiftLevel.Medium);
                    goldWatch |= (pair.Value >= EsportsGift.GiftLevel.High);
                }
            }

            // Totals are pushed each call; for example, three gifts, one of them signed, set
            // progress to 3 and 1.
            INTERNAL_UpdateCountAchievement(Achievements.Trigger.DLC_ESPORTS_GIFT, numGifts);
            INTERNAL_UpdateCountAchievement(Achievements.Trigger.DLC_ESPORTS_SIGNED_GIFT, numSignedGifts);

            if(bronzeWatch)
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_BRONZE_WATCH);
            }

            if (silverWatch)
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_SILVER_WATCH);
            }

            if (goldWatch)
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_GOLD_WATCH);
            }
        }

        static public void CheckEmojisAchievements()
        {
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;

            // Progress becomes the total number of emojis sent so far.
            INTERNAL_UpdateCountAchievement(Achievements.Trigger.DLC_ESPORTS_SENT_EMOJIS, progression.NumEmojisSent);
        }

        /// <summary>
        /// Sets the lost-match achievement on any loss, and the top-league achievement when the
        /// current team heads the league table for the current event's results.
        /// </summary>
        static public void CheckMatchResultsAchievements(bool _didWeWin)
        {
            //Setup Achievement Progress.
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
            EsportsEventResults results = SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetResults(progression.CurrentEvent);
            System.Collections.Generic.List<EsportsEventResults.EsportsEventRoundLeagueTableEntry> table = results.GetLeagueTable();

            if(!_didWeWin)
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_LOST_MATCH);
            }

            // Scans for the current team's row and stops there; only a row at index 0 counts, so
            // second place or lower sets nothing.
            for (int i = 0; i < table.Count; ++i)
            {
                if(table[i].Team == progression.CurrentTeam)
                {
                    if(i == 0)
                    {
                        INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_TOP_LEAGUE);
                    }
                    break;
                }
            }
        }

        static public void CheckCompetitorLikes(int _numLikes)
        {
            // Likes are widened to float and passed to the inclusive over-limit test.
            INTERNAL_TriggerOverLimitAchievement(Achievements.Trigger.DLC_ESPORTS_HAPPY_COMPETITOR, _numLikes);
        }

        static public void CheckNewWorkshop(string _workshopName)
        {
            // Names match ignoring case under the invariant culture; any other name sets nothing,
            // and a null name throws on the Equals call.
            if (_workshopName.Equals("Workshop_DLC1_Office", System.StringComparison.InvariantCultureIgnoreCase))
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_UNOCK_SECOND_WORKSHOP);
            }
            else if(_workshopName.Equals("Workshop_DLC1_TopTier", System.StringComparison.InvariantCultureIgnoreCase))
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_UNLOCK_THIRD_WORKSHOP);
            }
        }

        static public void CheckSideJob(EsportsJob _job)
        {
            //Only CEO side Jobs are an Achievement
            if(_job.GetFromType() != StoryScheduleEventDesc.StoryEventFrom.CEO)
            {
                return;
            }

            // A failed CEO job sets nothing.
            if (_job.IsSuccess())
            {
                INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_COMPLETE_CEO_SIDE_JOB);
            }
        }

        public static void CheckCompleteArenaSetUp(float _timeTakenInSeconds, bool _isInterval)
        {
            // The flag picks which trigger's thresholds the time is checked against, plain set-up
            // or disaster interval; both use the inclusive under-limit test.
            if(_isInterval == false)
            {
                INTERNAL_TriggerUnderLimitAchievement(Achievements.Trigger.DLC_ESPORTS_COMPLETE_ARENA_SET_UP_TIME, _timeTakenInSeconds);
            }
            else
            {
                INTERNAL_TriggerUnderLimitAchievement(Achievements.Trigger.DLC_ESPORTS_COMPLETE_ARENA_DISASTER_TIME, _timeTakenInSeconds);
            }
        }

        public static void TriggerNoCheatAchievement()
        {
            INTERNAL_TriggerOneShotAchievement(Achievements.Trigger.DLC_ESPORTS_COMPLETE_NO_CHEAT);
        }
    }
}
