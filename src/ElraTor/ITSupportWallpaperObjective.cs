/*
 * Objective met when the PC's wallpaper is one of a comma-separated set named by the objective's
 * parameter. The test compares the part of the wallpaper path after its first slash with that set,
 * but only once m_loaded is true. FinaliseObjective sets m_loaded, and Tick and
 * ConditionRandomComputer set it according to whether the save they look at has software. For
 * build jobs a save without software fails without logging an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

namespace ElraTor
{
	[Serializable]
	public class ITSupportWallpaperObjective : Objective
	{
		private bool m_loaded;
		/// <summary>
		/// The save from the latest test, kept so Tick can follow whether its software has
		/// appeared.
		/// </summary>
		private ComputerSave m_computerSave;

		private bool m_isBuildJob;
				
		private string m_objective = "err";
		private string m_wallpaperSetKey = "err";

		List<string> wallpaperSet = new List<string>();

		public ITSupportWallpaperObjective(ObjectiveDesc desc, Job forJob) : base(desc)
		{
			m_objective = desc.m_id;
			m_wallpaperSetKey = desc.GetSingleParam(forJob, ref m_invalid);

			if (string.IsNullOrEmpty(m_wallpaperSetKey))
			{
				UnityEngine.Debug.LogError("ITSupportWallpaperObjective: empty wallpaper parameter name");
				return;
			}
			
			if (m_objective == "err") { Debug.LogError("ITSupportWallpaperObjective : Invalid objective ID provided"); };

			// The parameter is the comma-separated set of accepted wallpapers.
			wallpaperSet = m_wallpaperSetKey.Split(',').ToList();

			// Build and fake build jobs are marked so a missing software config is not logged as
			// an error.
			m_isBuildJob = forJob.GetJobType() == JobDesc.Type.BUILD || forJob.GetJobType() == JobDesc.Type.DLC1_FAKE_BUILD;
		}

		public override void Tick()
		{
			base.Tick();
			if (m_computerSave != null)
			{
				if (!(m_computerSave.m_software == null))
				{
					m_loaded = true;
				}
				else
				{
					m_loaded = false;
				}
			}
		}

		public override void FinaliseObjective()
		{
			m_loaded = true;
		}

		public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
		{
			if (start != null)
			{
				if (!(start.m_software == null))
				{
					m_loaded = true;
				}
				else
				{
					m_loaded = false;
				}
			}
		}

		public override string GetTagContents(Job job)
		{
			string wallpaperKey = "WallpaperType";

			//Override Wallpaper
			if (GameController.IsITSupportDLC())
			{
				wallpaperKey = "WallpaperTypeDLC2";
			}

			// For the set "red,blue" the key is "WallpaperType/red,blue", or
			// "WallpaperTypeDLC2/red,blue" in the IT support DLC; the whole parameter forms the
			// key.
			string translationKey = string.Format("{0}/{1}", wallpaperKey, m_wallpaperSetKey);
			return translationKey.Localized();
		}

		public override bool TestSatisifiedBy(Job job, ComputerSave save)
		{
			if (save != null)
			{
				m_computerSave = save;
			}
			// Until m_loaded is set, every test fails whatever the save holds.
			if (m_loaded)
			{
				if (save == null)
				{
					UnityEngine.Debug.LogError("ITSupportWallpaperObjective: ComputerSave object is null");
					return false;
				}

				if (save.m_software == null)
				{
					//Since build jobs are checked the moment that the PC is created, the software config won't be found. So we skip it. Boot software jobs will have software config ready.
					if (!m_isBuildJob)
					{
						UnityEngine.Debug.LogError("ITSupportWallpaperObjective: ComputerSave software is null");
					}
					return false;
				}
				if (save.m_software.m_wallpaper == null)
				{
					UnityEngine.Debug.LogError("ITSupportWallpaperObjective: Wallpaper object is null");
					return false;
				}

				// A wallpaper "folder/sea" gives "sea" and "a/b/c" gives "b"; a path with no slash
				// fails.
				string[] stringSplit = save.m_software.m_wallpaper.Split('/');

				if (stringSplit.Length < 2)
				{
					return false;
				}

				string s = stringSplit[1];

				// The match is exact and case-sensitive, so spaces after commas in the parameter
				// stay part of the set entries.
				if (wallpaperSet.Contains(s))
				{
					return true;
				}

			}
			return false;
		}
	}
}
