/*
 * Lists parts in a pooled set of JobStatusPart rows. Awake pre-creates m_numOfInstances inactive
 * rows. Each Init reuses rows in order, creates extra rows when there are more parts than rows,
 * and hides the leftovers. For a main Esports job the parts come from the job's saved computer
 * with prices hidden; otherwise the job's new parts are shown at invoice price.
 */
using System.Collections.Generic;
using System.Linq;
using ElraTor;
using UnityEngine;

public class JobStatusPartsPane : MonoBehaviour
{
	public Transform m_container;
	public JobStatusPart m_partPrefab;
	public int m_numOfInstances = 20;


	private List<JobStatusPart> JobStatusPartList = new List<JobStatusPart>();
	private void Awake()
	{
		for(int i = 0; i < m_numOfInstances; i++)
		{
			var newPart = Instantiate(m_partPrefab, m_container);
			if (newPart)
			{
				JobStatusPartList.Add(newPart);
				newPart.gameObject.SetActive(false);
			}
		}
	}

	public void Init(Job job)
	{
		PartInstance[] parts = job.GetNewParts().ToArray();
		bool showPartPrice = true;

		if (GameController.IsEsportsDLC())
		{
			// Whenever the Esports DLC is active, the job is cast to EsportsJob and used without a
			// null check.
			var esportsJob = job as EsportsJob;
			if (!esportsJob.IsASideJob())
			{
				var computerSave = WorkshopController.Get().slsys.GetComputerForJob(job);
				parts = computerSave.GetAllParts().ToArray();
				showPartPrice = false;
			}
		}
		
		// With 20 pooled rows and 23 parts, rows 0 to 19 are reused, the next loop creates three
		// rows, and the hiding loop doesn't run.
		for (int i = 0; i < JobStatusPartList.Count && i < parts.Length; i++)
		{
			JobStatusPartList[i].gameObject.SetActive(true);
			JobStatusPartList[i].Init(parts[i], JobStatusPart.PriceMode.Invoice, showPartPrice);
		}


    
		for (int i = JobStatusPartList.Count; i < parts.Length; i++)
		{
			var pc = Instantiate(m_partPrefab, m_container);

			JobStatusPartList.Add(pc);
			pc.Init(parts[i], JobStatusPart.PriceMode.Invoice, showPartPrice);
		}
		
		// With 5 parts, rows 5 to 19 are hidden and stay in the pool for the next call.
		for (int i = parts.Length; i < JobStatusPartList.Count; i++)
		{
			JobStatusPartList[i].gameObject.SetActive(false);
		}
		
		
	}

	/// <summary>
	/// Uses the same pooling as the job overload, for any saved computer, with prices always shown
	/// in the given mode.
	/// </summary>
	public void Init(ComputerSave pc, JobStatusPart.PriceMode priceMode)
	{
		PartInstance[] parts = pc.GetAllParts().ToArray();

		for (int i = 0; i < JobStatusPartList.Count && i < parts.Length; i++)
		{
			JobStatusPartList[i].gameObject.SetActive(true);
			JobStatusPartList[i].Init(parts[i], priceMode);
		}

		for (int i = JobStatusPartList.Count; i < parts.Length; i++)
		{
			var newPart = Instantiate(m_partPrefab, m_container);
			JobStatusPartList.Add(newPart);
			newPart.Init(parts[i], priceMode);
		}
		
		for (int i = parts.Length; i < JobStatusPartList.Count; i++)
		{
			JobStatusPartList[i].gameObject.SetActive(false);
		}
	}
}
