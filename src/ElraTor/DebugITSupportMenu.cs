/*
 * Draws a debug panel with Unity's immediate-mode GUILayout, so DoGUI and DoJobDebugger must be
 * called during a GUI pass. Buttons spend cash, add the parts of the current jobs' cheat-buy
 * entries to the inventory, and hand current IT support jobs to the nightshift. DoJobDebugger then
 * lists every current job with Complete and Quit buttons.
 */
using PCBS;
using UnityEngine;
using System.Linq;

namespace ElraTor
{
	public class DebugITSupportMenu
	{
		public void DoGUI()
		{
			if (GUILayout.Button("Spend " + 500.ToCash()))
			{
				CareerStatus.Get().SpendCash(500, true);
			}

			if (GUILayout.Button("Cheat Buy Current Jobs"))
			{
				// Each entry's m_parts are wrapped in new PartInstance objects and added one by
				// one to the career inventory.
				foreach (ESportsCheatBuyDesc entry in SceneOnlySingleton<ITSupportStoryDLC>.Instance.CheatBuy.GetEntriesByCurrentJobsDLC2())
				{
					entry.m_parts.ForEach(x => CareerStatus.Get().AddItemToInventory(new PartInstance(x)));
				}
			}

			if (GUILayout.Button("Give All Current To Nighshift"))
			{
				// As the end of the day hands over the jobs due today, but every current job whatever its deadline.
				foreach (ITSupportJob itJob in CareerStatus.Get().GetJobs().OfType<ITSupportJob>().ToArray())
				{
					// MESSAGE jobs are skipped, and so are jobs already in the nightshift list, so
					// pressing the button again does not assign a job twice.
					if (itJob.GetJobType() != JobDesc.Type.MESSAGE && !SceneOnlySingleton<ITSupportStoryDLC>.Instance.TikkitBoard.IsJobInNightshiftList(itJob))
					{
						itJob.AssignJobToNightshift();
					}
				}
            }
			DoJobDebugger();
        }

        /// <summary>
        /// Static, so it can be drawn without a DebugITSupportMenu instance.
        /// </summary>
        public static void DoJobDebugger()
        {
            var career = CareerStatus.Get();
            GUILayout.Label("Current Jobs:");
            // Snapshot of the jobs, since Complete and Quit can change the job list while the rows
            // are still being drawn.
            foreach (var job in career.GetJobs().ToArray())
            {
                using (new GUILayout.HorizontalScope())
                {
                    // Shows the description id, the job id and the subject, e.g. "(JOB_X:7)
                    // Subject".
                    GUILayout.Label($"({job.GetDesc().m_id}:{job.GetId()}) {job.GetSubject()}");
                    if (GUILayout.Button("Complete"))
                    {
                        job.OnCollected();

                        if(GameController.IsEsportsDLC())
                            SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.DebugLogXP();

						if(GameController.IsITSupportDLC())
						{
							// The job is moved to the completed column only if OnCollected
							// actually left it in the COLLECTED status.
							if(job.GetStatus() == Job.Status.COLLECTED)
							{
								SceneOnlySingleton<ITSupportStoryDLC>.Instance.TikkitBoard.MoveJobToCompleted(job as ITSupportJob);
							}
						}
                    }
                    if (GUILayout.Button("Quit"))
                    {
                        job.OnQuit();
                    }
                }
                using (new GUILayout.VerticalScope())
                {
                    foreach (var obj in job.GetObjectives())
                    {
                        GUILayout.Label("No objective forcing unless in Editor");
                    }
                }
                GUILayout.Space(20);
                DebugEsportsTuner.GuiLine(1);
            }
        }
    }

}
