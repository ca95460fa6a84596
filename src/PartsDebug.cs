/*
 * Draws a parts inspection panel in up to three columns: per-type availability counts with the
 * best buildable rig, the parts of a chosen type sorted by descending quality, and a preview of
 * the chosen part with rotation and zoom sliders. Counts and the best rig are cached and rebuilt
 * whenever career kudos differ from the cached value. When the selection switches to another part
 * type, the preview pose is loaded from ComponentPreview; the preview is re-rendered when the
 * sliders change it or when another part of the same type is picked.
 */
using System.Linq;
using UnityEngine;

public class PartsDebug
{
	private PartDesc.Type? m_selectedType;
	private PartDesc m_selectedPart;
	private bool m_available;
	private ComputerSave m_best;
	/// <summary>
	/// Starts at -1 so the first DoParts call fills the cache.
	/// </summary>
	private int m_kudos = -1;
	private int[] m_availableByType = new int[0];
	private int[] m_totalByType = new int[0];

	private float m_rotY;
	private float m_rotX;
	private float m_rotZ;
	private float m_zoom = 1.0f;



	public void DoParts()
	{
		using (new GUILayout.HorizontalScope())
		{
			using (new GUILayout.VerticalScope())
			{
				GUILayout.Label("Available parts");
				// Type values 0 through 34 are cast to PartDesc.Type for the counts and the
				// buttons.
				int indeces = 35;

				// The arrays start empty and are sized on the first call.
				if (m_totalByType.Length == 0)
				{
					m_totalByType = new int[indeces];
					m_availableByType = new int[indeces];
				}

				if (m_kudos != CareerStatus.Get().GetKudos())
				{
					m_kudos = CareerStatus.Get().GetKudos();
					for (int i = 0; i < indeces; i++)
					{
						PartDesc.Type type = (PartDesc.Type)i;
						m_availableByType[i] = PartsDatabase.GetAllParts().Count(x => x.m_type == type && CareerStatus.Get().IsAvailableInShop(x));
						m_totalByType[i] = PartsDatabase.GetAllParts().Count(x => x.m_type == type);
					}

					// Rebuilt together with the counts, so the best rig also follows kudos
					// changes.
					m_best = RandomJobComputer.BuildBestPossibleRig();
				}
				for (int i = 0; i < indeces; i++)
				{
					PartDesc.Type type = (PartDesc.Type)i;
					if (GUILayout.Button(string.Format("{0}: {1}/{2}", type, m_availableByType[i], m_totalByType[i])))
						m_selectedType = type;
				}

				if (m_best != null)
				{
					GUILayout.Label("Best possible computer");
					GUILayout.Label("Cost: " + m_best.GetResaleValue().ToCash());
					GUILayout.Label("3DMarkCPU: " + m_best.Get3dMarkCPUScore());
					GUILayout.Label("3DMarkGPU: " + m_best.Get3dMarkGPUScore());
					GUILayout.Label("3DMark: " + m_best.Get3dMarkScore());


					DoPart(m_best.caseID);
					DoPart(m_best.motherboardID);
					DoPart(m_best.cpuID);
					DoPart(m_best.cpuCoolerID);
					DoPart(m_best.psuID);
					DoParts(m_best.ramSlots);
					DoParts(m_best.pciSlots);
					DoParts(m_best.storageSlots);
				}
				else
				{
					// When no best rig can be built, shows the best CPU and GPU chosen for an
					// empty ComputerSave instead.
					GUILayout.Label("Best possible computer can't be build (check log)");
					DoPart(RandomJobComputer.GetBestPart(new ComputerSave(), PartDesc.Type.CPU));
					DoPart(RandomJobComputer.GetBestPart(new ComputerSave(), PartDesc.Type.GPU));
				}
			}

			if (m_selectedType != null)
			{
				using (new GUILayout.VerticalScope())
				{
					m_available = GUILayout.Toggle(m_available, "Show only available parts");

					foreach (PartDesc part in PartsDatabase.GetAllParts()
						.Where(x => x.m_type == m_selectedType && (!m_available || CareerStatus.Get().IsAvailableInShop(x)))
						.OrderByDescending(x => x.GetQuality()))
					{
						// Quality is shown with up to two decimals, and parts not yet available
						// add their unlock kudos.
						string label = string.Format("{0} ({1:.##})", part.m_uiName, part.GetQuality());
						if (!CareerStatus.Get().IsAvailableInShop(part))
							label += string.Format(" <{0}K>", part.m_kudosUnlock);

						if (GUILayout.Button(label))
						{
							// Picking a part of another type loads that type's stored pose without
							// re-rendering; picking a part of the same type keeps the current pose
							// and renders at once.
							if (m_selectedPart == null || m_selectedPart.m_type != part.m_type)
							{
								Vector4 rotZoomForPart = Object.FindObjectOfType<ComponentPreview>().GetRotZoomForPart(part);
								m_rotX = rotZoomForPart.x;
								m_rotY = rotZoomForPart.y;
								m_rotZ = rotZoomForPart.z;
								m_zoom = rotZoomForPart.w;
							}
							else
							{
								ComponentPreview.RefreshPreview(part, true, new Vector3(m_rotX, m_rotY, m_rotZ), m_zoom);
							}

							m_selectedPart = part;
						}
					}
				}
			}

			if (m_selectedPart != null)
			{
				using (new GUILayout.VerticalScope())
				{
					GUILayout.Label(m_selectedPart.m_uiName);
					GUILayout.Label(m_selectedPart.m_id);
					GUILayout.Label("Current Image");
					Sprite icon = PartsDatabase.GetProductIcon(m_selectedPart);
					if (icon)
						GUILayout.Box(icon.texture);

					GUILayout.Label("Make Screenshot");
					GUILayout.Box(ComponentPreview.GetPreview(m_selectedPart, false).texture);

					// Rotations are floored to whole degrees, while zoom stays fractional between
					// 0.001 and 2.
					float rotY = Mathf.Floor(GUILayout.HorizontalSlider(m_rotY, -180, 180));
					float rotX = Mathf.Floor(GUILayout.HorizontalSlider(m_rotX, -180, 180));
					float rotZ = Mathf.Floor(GUILayout.HorizontalSlider(m_rotZ, -180, 180));
					float zoom = GUILayout.HorizontalSlider(m_zoom, 0.001f, 2.0f);
					GUILayout.Label(string.Format("{0} {1} {2} {3}", rotX, rotY, rotZ, zoom));


					// The preview is re-rendered only when a value has changed, not on every pass.
					if (rotX != m_rotX || rotY != m_rotY || rotZ != m_rotZ || zoom != m_zoom)
					{
						m_rotX = rotX;
						m_rotY = rotY;
						m_rotZ = rotZ;
						m_zoom = zoom;

						ComponentPreview.RefreshPreview(m_selectedPart, true, new Vector3(m_rotX, m_rotY, m_rotZ), m_zoom);
					}
				}
			}
		}
	}

	private void DoParts(PartInstance[] part)
	{
		foreach (PartInstance p in part)
			DoPart(p);
	}

	/// <summary>
	/// Null entries, such as empty slots, are skipped.
	/// </summary>
	private void DoPart(PartInstance part)
	{
		if (part != null)
			GUILayout.Label(part.GetPart().m_uiName);
	}

	private void ApplyNewOrientation(PartDesc p, Vector4 rotZoom)
	{
	}
}
