using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Job objective - install at least the required number of a specific part
	/// </summary>
	[System.Serializable]
	public class EsportsInstallSpecificPartObjective : InstallPartObjective
	{
		public EsportsInstallSpecificPartObjective( ObjectiveDesc desc, Job forJob ) : base( desc, forJob )
		{
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			int numInstalled = save.GetNumberInstalled(m_partId);
			return numInstalled >= m_numberToInstall;
		}
	}
}
