/*
 * Objective met when the OS startup clip in the SoundPlayer has the sound name given as the
 * objective's parameter. That name is also shown as the tag.
 */
using System;

namespace ElraTor
{
	[Serializable]
	public class ITSupportSetPCBootAudioObjective : Objective
	{
		/// <summary>
		/// Not serialized; the test fetches it again instead of relying on the value set in the
		/// constructor.
		/// </summary>
		[NonSerialized]
		private SoundPlayer m_soundPlayer;
		private string m_targetStartupSoundName;
		private string m_currentStartupSoundName;

		public ITSupportSetPCBootAudioObjective(ObjectiveDesc desc, Job forJob) : base(desc)
		{
			m_soundPlayer = SoundPlayer.Get();
			if (m_soundPlayer == null)
			{
				UnityEngine.Debug.LogError("ITSupportSetPCBootAudioObjective: No SoundPlayer object available");
				return;
			}
			
			// Without a SoundPlayer the target name is never read, so every later test logs an
			// error and fails.
			m_targetStartupSoundName = desc.GetSingleParam(forJob, ref m_invalid);
		}

		public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
		{

		}

		public override string GetTagContents(Job job)
		{
			return m_targetStartupSoundName;
		}

		public override bool TestSatisifiedBy(Job job, ComputerSave save)
		{
			// The startup clip is read again at each test, so a sound set after the job began is seen.
			m_soundPlayer = SoundPlayer.Get();
			if (m_soundPlayer != null)
			{
				// Only the clip name of the first AudioSource under m_osStartSound is used, and
				// the comparison is exact and case-sensitive.
				m_currentStartupSoundName = m_soundPlayer.m_osStartSound.GetComponentInChildren<UnityEngine.AudioSource>().clip.name;
			}
#pragma warning disable RECS0018
			if (m_targetStartupSoundName == null || m_currentStartupSoundName == null)
			{
				UnityEngine.Debug.LogError("ITSupportSetPCBootAudioObjective: Source or target sounds are not intialised");
				return false;
			}
#pragma warning restore RECS0018

			return m_currentStartupSoundName == m_targetStartupSoundName;
		}
	}
}
