/*
 * On start, moves toBeCentered to the centre of toCenterTo's renderer bounds, or to its position
 * if it has no Renderer; nothing happens if either is unassigned.
 */
using UnityEngine;

public class CenterObject : MonoBehaviour 
{
	public GameObject toBeCentered;
	public GameObject toCenterTo;

	// Use this for initialization
	void Start () 
	{
		if (toBeCentered && toCenterTo)
		{
			Renderer centerRenderer = toCenterTo.GetComponent<Renderer>();
			if (centerRenderer != null)
			{
				toBeCentered.transform.position = centerRenderer.bounds.center;
			}
			else
			{
				toBeCentered.transform.position = toCenterTo.transform.position;
			}
		}
	}
}
