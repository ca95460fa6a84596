/*
 * Static hooks that game code calls when IT support events happen; each either fires a one-shot
 * achievement trigger or increments a counter in the progression's AchievementData and reports the
 * new total. Both kinds are routed through the ESportsAchievements INTERNAL_ methods by the two
 * private helpers. Purchase checks count distinct item IDs, so a repeat purchase of the same item
 * adds nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElraTor
{
	/// <summary>
	/// Detecting ITSupport specific achievements (rather than the ITSupportStoryDLC's achievementData struct).
	/// </summary>
	public static class ITSupportAchievements
	{
		// Util for auto check to not unlock EsportAchievements.
		private static void TriggerOneShotAchievement(Achievements.Trigger _id)
		{
			// Every one-shot trigger in this class goes through here.
			ESportsAchievements.INTERNAL_TriggerOneShotAchievement(_id);
		}

		private static void UpdateCountAchievement(Achievements.Trigger _id, int _newCount)
		{
			ESportsAchievements.INTERNAL_UpdateCountAchievement(_id, _newCount);
		}

		/// <summary>
		/// Fires with no condition; the caller decides when going offsite counts.
		/// </summary>
		public static void CheckGoingOffsetAchievement()
		{
			TriggerOneShotAchievement(Achievements.Trigger.DLC_ITSUPPORT_FIRST_OFFSITE);
		}

		public static void CheckJobCompleteAchievements(ITSupportJob _job)
		{
			ITSupportStoryDLC.ITSupportProgression.AchievementData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAchievementData();

			// Number of jobs completed.
			data.m_numJobsCompleted++;

			// Reports the running total, e.g. the third completed job passes 3 for COMPLETE_JOBS.
			UpdateCountAchievement(Achievements.Trigger.DLC_ITSUPPORT_COMPLETE_JOBS, data.m_numJobsCompleted);

			// Specific jobs.
			IEnumerable<AchievementDesc> achievements = Achievements.GetAchievements(Achievements.Trigger.DLC_ITSUPPORT_SPECIFIC_STORY);
			foreach(AchievementDesc achievement in achievements)
			{
				// Case-insensitive ordinal match, so a param of "job_a" matches a job id of
				// "JOB_A"; every matching achievement gets progress 1.
				bool matchingId = string.Equals(achievement.m_param, _job.GetDesc().m_id, System.StringComparison.OrdinalIgnoreCase);
				if(matchingId)
				{
					Achievements.DLCSetProgress(achievement, 1);
				}
			}
		}

		public static void CheckStoryCompleteAchievement()
		{
			TriggerOneShotAchievement(Achievements.Trigger.DLC_ITSUPPORT_COMPLETED_ALL_STORY_JOBS);
		}

		public static void TriggerNoCheatAchievement()
		{
			TriggerOneShotAchievement(Achievements.Trigger.DLC_ITSUPPORT_COMPLETE_NO_CHEAT);
		}

		public static void CheckPrinterAchievements()
		{
			ITSupportStoryDLC.ITSupportProgression.AchievementData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAchievementData();

			data.m_numPrinterBashes++;
			
			UpdateCountAchievement(Achievements.Trigger.DLC_ITSUPPORT_PRINTER_HIT, data.m_numPrinterBashes);
		}

		/// <summary>
		/// Index 0 grants nothing, indices 1 and 2 fire their workshop one-shots, and any other
		/// value, negative ones included, is logged as an error.
		/// </summary>
		public static void CheckChangeWorkshopAchievement(int _workshopIndex)
		{
			if(_workshopIndex == 0) // Initial workshop.
			{
				
			}
			else if(_workshopIndex == 1) // Second workshop.
			{
				TriggerOneShotAchievement(Achievements.Trigger.DLC_ITSUPPORT_SECOND_WORKSHOP);
			}
			else if(_workshopIndex == 2) // Third workshop.
			{
				TriggerOneShotAchievement(Achievements.Trigger.DLC_ITSUPPORT_THIRD_WORKSHOP);
			}
			else
			{
				Debug.LogError("CheckChangeWorkshopAchievement:Unknown Workshop: " + _workshopIndex);
			}
		}

		public static void CheckPCSellingAchievements()
		{
			ITSupportStoryDLC.ITSupportProgression.AchievementData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAchievementData();

			data.m_numPCsSold++;

			UpdateCountAchievement(Achievements.Trigger.DLC_ITSUPPORT_SELL_PC, data.m_numPCsSold);
		}

		public static void CheckSlideAchievements()
		{
			ITSupportStoryDLC.ITSupportProgression.AchievementData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAchievementData();

			data.m_numDownSlide++;
			
			UpdateCountAchievement(Achievements.Trigger.DLC_ITSUPPORT_SLIDE_COUNT, data.m_numDownSlide);
		}

		public static void CheckMothershipAchievements(string _itemID)
		{
			ITSupportStoryDLC.ITSupportProgression.AchievementData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAchievementData();

			// Only an ID not seen before is added and reported, so the count is the number of
			// distinct items bought; buying "ITEM_A" twice leaves it at 1.
			if(!data.m_boughtMothershipItems.Contains(_itemID))
			{
				data.m_boughtMothershipItems.Add(_itemID);

				UpdateCountAchievement(Achievements.Trigger.DLC_ITSUPPORT_MOTHERSHIP_PURCHASES, data.m_boughtMothershipItems.Count);
			}
		}

		public static void CheckUncleTimAchievements(string _itemID)
		{
			ITSupportStoryDLC.ITSupportProgression.AchievementData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAchievementData();

			// Same distinct-ID counting as the mothership purchases, kept in its own list.
			if(!data.m_boughtUncleTimItems.Contains(_itemID))
			{
				data.m_boughtUncleTimItems.Add(_itemID);

				UpdateCountAchievement(Achievements.Trigger.DLC_ITSUPPORT_UNCLE_TIM_PURCHASES, data.m_boughtUncleTimItems.Count);
			}
		}
	}
}
