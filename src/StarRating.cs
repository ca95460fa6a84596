/*
 * Fills a row of star images from a fractional rating, one star per unit of rating.
 */
using UnityEngine;
using UnityEngine.UI;
using ElraTor;

public class StarRating : MonoBehaviour
{
	public Image[] m_stars;

	private const float k_fullStar = 1f;
	private const float k_emptyStar = 0f;

	public float m_margin = 0.185f;

	private float m_lastRating = -1f;

	public void SetRating(float r)
	{
		// Repeated ratings and values outside 0 to the star count are ignored. m_lastRating starts
		// at -1, so the first valid call always draws.
		if (r != m_lastRating && r >= 0f && r <= m_stars.Length)
		{
			if (GameController.IsITSupportDLC())
			{
				DLC2SetStarRating(r);
			}
			else
			{
				// For 2.6 with five stars, stars 0 and 1 are full, star 2 is filled 0.6, and stars
				// 3 and 4 are empty.
				int floor = Mathf.FloorToInt(r);
				float halfStar = r - floor;

				for (int i = 0; i < m_stars.Length; i++)
				{
					var star = m_stars[i];

					if (i < floor)
					{
						SetStarFill(star, k_fullStar);
					}
					else
					{
						if (Mathf.Approximately(i, floor))
						{
							SetStarFill(star, halfStar);
						}
						else
						{
							SetStarFill(star, k_emptyStar);
						}
					}
				}
			}

			m_lastRating = r;
		}
	}

	private void SetStarFill(Image star, float value)
	{
		// Maps the fill into the margin band: with 0.185, empty draws 0.185, half draws 0.5 and
		// full draws 0.815.
		star.fillAmount = value * (1f - (2f * m_margin)) + m_margin;
	}

	/// <summary>
	/// Same layout as SetRating's default branch, but the fill is written directly without the
	/// margin band.
	/// </summary>
	public void DLC2SetStarRating(float r)
	{
		int floor = Mathf.FloorToInt(r);
		float halfStar = r - floor;

		for (int i = 0; i < m_stars.Length; i++)
		{
			var star = m_stars[i];

			if (i < floor)
			{
				star.fillAmount = k_fullStar;
			}
			else
			{
				if (Mathf.Approximately(i, floor))
				{
					star.fillAmount = halfStar;
				}
				else
				{
					star.fillAmount = k_emptyStar;
				}
			}
		}
	}
}
