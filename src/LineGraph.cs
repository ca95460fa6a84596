/*
 * Draws a line graph inside a RectTransform by building a Mesh for a CanvasRenderer. Init sets the
 * x scale and the y range. SetValues, SetXOffset and any transform change rebuild the mesh. Point
 * x is shifted so m_xOffset sits at local x zero and is then scaled. Only the newest points
 * reaching one rect width to the left are drawn. An optional gradient strip below the line is
 * built first, then the line itself, each as a strip of vertex pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LineGraph : MonoBehaviour
{
	public Material	m_material;

	/// <summary>
	/// Each entry uses x as the graph position and y as the value; z is not read.
	/// </summary>
	protected List<Vector3>		m_values = new List<Vector3>();

	float 				m_lineWidth = 1.0f;

	CanvasRenderer		m_rend;
	Mesh				m_mesh;
	Material			m_rendMat;

	float				m_gradientFill;
	float				m_gradientStrength;

	float				m_scaleX;
	float				m_maxValue;
	float				m_minValue;

	/// <summary>
	/// Graph x that maps to local x zero; points with a larger x draw to its right.
	/// </summary>
	protected float		m_xOffset;

	public void Init(float scaleX, float minValue, float maxValue)
	{
		m_scaleX = scaleX;
		m_minValue = minValue;
		m_maxValue = maxValue;
	}
	public void SetXOffset(float ofs)
	{
		m_xOffset = ofs;
		RegenerateMesh();
	}
	public void SetGradientFill(float fill, float strength)
	{
		m_gradientFill = fill;
		m_gradientStrength = strength;
	}
	public void SetLineWidth(float width)
	{
		m_lineWidth = width;
	}
	public void SetValues(List<Vector3> values)
	{
		m_values = values;
		RegenerateMesh();
	}

	void Awake()
	{
		m_rend = gameObject.AddComponent<CanvasRenderer>();
		// SetColor needs m_rend, so it must come after the renderer is added.
		SetColor(Color.white);

		m_mesh = new Mesh();
		m_rend.SetMesh(m_mesh);
	}
	public void SetColor(Color col)
	{
		// A new material is made on each call, so the colour never changes the shared m_material.
		m_rendMat = new Material(m_material);
		m_rendMat.SetColor("_Color", col);

		m_rend.materialCount = 1;
		m_rend.SetMaterial(m_rendMat, 0);
	}
	void Update()
	{
		if (transform.hasChanged)
		{
			RegenerateMesh();
			transform.hasChanged = false;
		}
	}
	protected void RegenerateMesh()
	{
		Rect rect = (transform as RectTransform).rect;

		int	start = 0;
		// Walks back from the last point and stops at the first one lying more than a rect width
		// left of zero, so start is the newest point just outside. Example: offset 10, scaleX 2
		// and width 10 put a point at x 4 at -12, which ends the scan. If no point lies outside,
		// start ends at 0.
		for (int i = m_values.Count - 1; i >= 0; i--)
		{
			start = i;
			if (-(m_xOffset - m_values[i].x) * m_scaleX < -rect.width)
				break;
		}
		// Counts segments rather than points, so a single point in range counts as nothing to
		// draw.
		int numPoints = m_values.Count - 1 - start;

		m_mesh.Clear();
		if (numPoints <= 0 || rect.width <= 0)
		{
			// The emptied mesh is still handed to the renderer, so the previous line stops
			// showing.
			m_rend.SetMesh(null);
			m_rend.SetMesh(m_mesh);
			return;
		}

		List<Vector3> verts = new List<Vector3>();
		List<Color> colors = new List<Color>();

		// Maps m_minValue to local y 0 and m_maxValue to rect.height.
		float scaleY = rect.height / (m_maxValue - m_minValue);

		int fillStartIndex = 0;

		Color fillStart = new Color(1f, 1f, 1f, m_gradientStrength);
		Color fillEnd = new Color(1f, 1f, 1f, 0f);

		// Pass 0 builds the fill and runs only when m_gradientFill is positive; pass 1 builds the
		// line. Every point adds two vertices in either pass.
		for (int fi = m_gradientFill > 0.0f ? 0 : 1; fi < 2; fi++)
		{
			bool fill = fi == 0;

			Vector3 prev = Vector3.zero;
			for (int i = start; i < m_values.Count; i++)
			{
				Vector3	p0 = new Vector3(-(m_xOffset - m_values[i].x) * m_scaleX, (m_values[i].y - m_minValue) * scaleY, 0.0f);

				if (fill)
				{
					verts.Add(p0);
					// The fill pair is the point and a point m_gradientFill units below it, fading
					// from m_gradientStrength alpha to transparent.
					verts.Add(p0.WithY(p0.y - m_gradientFill));
					colors.Add(fillStart);
					colors.Add(fillEnd);
				}
				else
				{
					Vector3 dir = new Vector3(-1.0f, 0.0f, 0.0f);
					if (i > 0)
					{
						dir = p0 - prev;
						dir.Normalize();
					}
					if (i < m_values.Count - 1)
					{
						Vector3 dirNext = new Vector3(-(m_xOffset - m_values[i + 1].x) * m_scaleX, (m_values[i + 1].y - m_minValue) * scaleY, 0.0f) - p0;
						dirNext.Normalize();
						// At inner points the direction is the average of the incoming and
						// outgoing unit directions, so the vertex pair sits across the joint.
						dir = dir * 0.5f + dirNext * 0.5f;
					}
						
					// Rotates dir a quarter turn: (1,0) becomes (0,-1). The pair then lies
					// m_lineWidth either side of a straight run.
					float temp = dir.x; dir.x = dir.y; dir.y = -temp;
					dir *= m_lineWidth;
					verts.Add(p0 + dir);
					verts.Add(p0 - dir);
					colors.Add(Color.white);
					colors.Add(Color.white);
				}

				prev = p0;
			}

			if (fill)
				fillStartIndex = verts.Count;
		}

		int numVert = verts.Count - fillStartIndex;
		m_mesh.SetVertices(verts);
		m_mesh.SetColors(colors);


		// A strip of numVert vertices gives numVert - 2 triangles. Example: 4 points give 8
		// vertices, 6 triangles and 18 indices per pass.
		int[] newTriangles = new int[(numVert - 2) * 3 * (m_gradientFill > 0.0f ? 2 : 1)];
		int ni = 0;
		int	s = 0;
		for (int fi = m_gradientFill > 0.0f ? 0 : 1; fi < 2; fi++)
		{
			for (int i = 0; i < numVert - 2; i++)
			{
				// s moves the second pass past the first pass's vertices; each triangle uses three
				// consecutive vertices from ofs.
				int ofs = i + s;

				newTriangles[ni++] = ofs;
				newTriangles[ni++] = (ofs % 1) != 0 ? ofs + 2 : ofs + 1;
				newTriangles[ni++] = (ofs % 1) != 0 ? ofs + 1 : ofs + 2;
			}
			s += numVert;
		}
		

		m_mesh.SetIndices(newTriangles, MeshTopology.Triangles, 0);

		m_rend.SetMesh(null);
		m_rend.SetMesh(m_mesh);

		Canvas canvas = GetComponentInParent<Canvas>();
		// Rect clipping uses the canvas rect combined with this graph's rect mapped into canvas
		// space.
		Rect clippingRect = ((canvas.transform as RectTransform).rect).Union(rect.Transform(transform, canvas.transform));
		m_rend.EnableRectClipping(clippingRect);
	}
}
