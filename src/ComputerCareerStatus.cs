/*
 * Per-computer career flags; OnChangePart clears boot, benchmark and OCCT results, leaving
 * lastBenchMark, needsScan and inDelivery untouched.
 */
using UnityEngine;

[System.Serializable]
public class ComputerCareerStatus
{
	public int			jobID			= 0;

	public bool			bootedToOS 		= false;
	public int 			lastBenchMark 	= 0;
	public bool 		benchMarkIsCurrent = false;
	public bool 		ranBenchMark = false;
	public bool 		ranOCCT = false;
	public bool			needsScan		= false;
	public bool			inDelivery		= false;

	public void OnChangePart()
	{
		bootedToOS 			= false;
		ranBenchMark 		= false;
		ranOCCT 			= false;
		benchMarkIsCurrent 	= false;
	}
}
