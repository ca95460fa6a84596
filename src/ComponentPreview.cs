/*
 * Renders 3D preview sprites of parts with an offscreen camera and caches them by part id and sub
 * part. GetPreview hands back a blank sprite at once and queues a request, and Update starts one
 * TakeAShot coroutine at a time to fill it. RefreshPreview instead steps the coroutine by hand
 * until the queue is empty, so the result is ready on return. Each shot builds a temporary object
 * from the parts database, sets background and lighting, orients and frames it, renders into the
 * sprite's texture and then destroys the object.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ComponentPreview : MonoBehaviour {

    public GameObject m_PCComponentsBackground;
    public GameObject m_PeripheralsBackground;
    public GameObject m_ToolsBackground;
    public GameObject m_WaterCoolingBackground;

    public GameObject m_DefaultLighting;
    public GameObject m_CaseLighting;

	/// <summary>
	/// Both default and case sizes are 512, so sprite textures match the shared render target
	/// unless these constants diverge.
	/// </summary>
	private const int k_previewWidthDefault = 512;
	private const int k_previewHeightDefault = 512;

	private const int k_previewWidthCases = 512;
	private const int k_previewHeightCases = 512;

    [Serializable]
    public struct PartTransform
    {
        public Vector3 position;
        public Vector3 eulerAngles;
    }

    /// <summary>
    /// Rotations for sub part previews: wide when the smallest bounds axis index is 0 or 2, tall
    /// otherwise.
    /// </summary>
    public Vector3 m_eulerTall;
    public Vector3 m_eulerWide;
    /// <summary>
    /// Indexed by part type as int, with xyz as Euler angles and w as the zoom multiplier.
    /// </summary>
    public Vector4[] m_perTypeEuler;
    /// <summary>
    /// One entry per part in a combo chain, applied in chain order relative to the combo container.
    /// </summary>
    public PartTransform[] m_comboPartTransforms;

    /// <summary>
    /// Set only while an Update-started shot is in flight, so Update never runs two coroutines over
    /// the shared queue.
    /// </summary>
    static bool s_takingShot = false;
    /// <summary>
    /// FIFO of pending shots; at most one entry per key, as GetPreview checks before enqueueing.
    /// </summary>
    static Queue<PreviewRequest> m_requests = new Queue<PreviewRequest>();
    static Dictionary<string, Sprite> m_generated = new Dictionary<string, Sprite>();

    /// <summary>
    /// A struct, but the sprite is a reference, so a queued copy still writes into the sprite
    /// already returned to callers.
    /// </summary>
    private struct PreviewRequest
    {
        public string     m_id;
        public Sprite       m_outSprite;
    };

    static ComponentPreview s_instance;
    Camera m_camera;

	RenderTexture m_renderTarget;

    // Requests and generated sprites are keyed by the part id, with "/subPart" when a sub part is set.
    static string PreviewKey(PartDesc part) {

        if (part.m_subPart == null) {
            return part.m_id;
        } else {
            return part.m_id + "/" + part.m_subPart;
        }
    }

    static public Sprite GetPreview(PartDesc part, bool forceNew = false) {

        string  partId = PreviewKey(part);

        // Lets GetPreview work before the component's own Awake has run by initialising the scene
        // instance on demand.
        if (!s_instance) {
            ComponentPreview ob = GameObject.FindObjectOfType<ComponentPreview>();
            ob.Awake();
        } 

        // forceNew skips the cache but still reuses a request already queued for the same key.
        if (!forceNew && m_generated.ContainsKey(partId)) {
            return m_generated[partId];
        }

        if (m_requests.Count(x => x.m_id == partId) == 0) {

            PreviewRequest  pr = new PreviewRequest();
            pr.m_id = partId;

			int w = k_previewWidthDefault;
			int h = k_previewHeightDefault;

			if (part.m_type == PartDesc.Type.CASE)
			{
				w = k_previewWidthCases;
				h = k_previewHeightCases;
			}

			// The blank texture is the final destination; TakeAShot later reads the render into
			// it, so callers can hold this sprite before it is drawn.
			Texture2D tex = new Texture2D(w, h, TextureFormat.RGB24, false);
			pr.m_outSprite = Sprite.Create(tex, new Rect(0, 0, w, h), Vector2.zero);
            m_requests.Enqueue(pr);
        }

        return m_requests
            .Where(x => x.m_id == partId)
            .Select(x=>x.m_outSprite)
            .First();
    }

    static public Sprite RefreshPreview(PartDesc part, bool customSetting, Vector3 rot, float zoom) {

        // Forces a fresh request so the custom rotation and zoom are applied even when a cached
        // sprite exists.
        GetPreview(part, true);

        // Each TakeAShot run dequeues one request, so this drains every pending request, not just
        // this part's, all with the same custom settings.
        while (m_requests.Count > 0) {
            System.Collections.IEnumerator co = s_instance.TakeAShot(customSetting, rot, zoom);
            // Stepping the enumerator to completion runs the whole shot synchronously; the yield
            // inside costs no frame here.
            do { } while (co.MoveNext());
        }

        // Looks up with the same key as the request.
        string partId = PreviewKey(part);
        if (m_generated.ContainsKey(partId)) {
            return m_generated[partId];
        }
        return null;
    }

    static public void Regenerate() {
        // Copied first because the dictionary is cleared before re-queuing; existing sprites are
        // reused, so their textures are redrawn in place and anyone holding them sees the update.
        var previous = m_generated.ToArray();
        m_generated.Clear();

        foreach(KeyValuePair<string, Sprite> kv in previous) {

            PreviewRequest  pr = new PreviewRequest();
            pr.m_id = kv.Key;
            pr.m_outSprite = kv.Value;
            m_requests.Enqueue(pr);
        }

    }
    public Vector4 GetRotZoomForPart(PartDesc part) {

        // Decorations take the rotation of the type they decorate; for example a decoration for
        // CASE reads the CASE entry.
        int idx = (int)(part.m_type != PartDesc.Type.DECORATION ? part.m_type : (part as PartDescDecoration).m_forType);
        if (idx >= m_perTypeEuler.Length) {
            // Types past the array end get zero rotation and a zero zoom.
            return Vector4.zero;
        }
        return m_perTypeEuler[idx];
    }

    void Awake() {
        s_instance = this;
        m_camera = GetComponentInChildren<Camera>();
        // Disabled so the camera draws only through the explicit Render call in TakeAShot.
        m_camera.enabled = false;
        m_DefaultLighting.SetActive(false);
        m_CaseLighting.SetActive(false);
        m_renderTarget = new RenderTexture(k_previewWidthCases, k_previewHeightCases, 24);
    }

	void Update()
	{
		if (m_requests.Count > 0 && !s_takingShot)
		{
			s_takingShot = true;
			StartCoroutine(TakeAShot(false, Vector3.zero, 1.0f));
		}
	}

    IEnumerator TakeAShot(bool customSetting, Vector3 rot, float customZoom) {

        // Dequeued before any check, so a request whose object cannot be built is dropped, leaving
        // its sprite blank and uncached.
        PreviewRequest pr = m_requests.Dequeue();
        
        PartDesc part = PartsDatabase.GetDesc(pr.m_id);

        bool isCombo;
        GameObject comp = GeneratePreviewObject(part, out isCombo);

		if (comp == null) 
		{
			s_takingShot = false;
			yield break;
		}

        SetBackground(part);
        SetLighting(part);

        comp.transform.parent = m_camera.transform;
        // Placing the object at the origin first makes the bounds centre an offset that can be
        // subtracted to centre it later.
        comp.transform.position = Vector3.zero;

        Bounds  bnd = new Bounds();

        if (!UnityExt.GetBounds(comp.gameObject, ref bnd)) {
            Debug.LogError("Couldn't identify bounds of " + pr.m_id);
        }

        int minDim = UnityExt.MinDim(bnd.size);

        float zoom = 1.0f;

        // treat combos like cases, don't set their rotation.
        if (!isCombo) {
            if (customSetting) {
                comp.transform.eulerAngles = rot;
                zoom = customZoom;
            } else if (part.m_subPart == null) {
                Vector4 rz = GetRotZoomForPart(part);
                comp.transform.eulerAngles = rz.xyz();
                zoom = rz.w;
            } else if (minDim == 0 || minDim == 2) {
                comp.transform.eulerAngles = m_eulerWide;
            } else {
                comp.transform.eulerAngles = m_eulerTall;
            }
        }

        // Bounds are recomputed because the rotation above changes the axis-aligned extent.
        UnityExt.GetBounds(comp.gameObject, ref bnd);

        int maxDim = bnd.size.MaxDim();

        // Distance at which the largest extent, scaled by 0.8, fits the vertical field of view;
        // with size 2, a 60 degree FOV and zoom 1 this gives 2 * 0.8 / tan(30°) ≈ 2.77.
        float focusDist = bnd.size[maxDim] * 0.8f / Mathf.Tan(m_camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * zoom;
        // Moves the bounds centre onto the camera's forward axis at the focus distance.
        comp.transform.position = new Vector3(-bnd.center.x, -bnd.center.y, -bnd.center.z) + m_camera.transform.position + m_camera.transform.forward * focusDist;

		RenderTexture renderTarget = m_renderTarget;
		// When the sprite size differs from the shared target, a temporary target of matching size
		// is made and destroyed after the read.
		if (pr.m_outSprite.texture.width != renderTarget.width)
		{
			int width = pr.m_outSprite.texture.width;
			int height = pr.m_outSprite.texture.height;
			renderTarget = new RenderTexture(width, height, 24);
		}

		m_camera.targetTexture = renderTarget;

        // Under Update this waits one frame after placement before rendering.
        yield return null;

        m_camera.Render();

		RenderTexture.active = renderTarget;
		// ReadPixels copies from RenderTexture.active into the sprite texture, and Apply uploads
		// the change to the GPU.
		pr.m_outSprite.texture.ReadPixels(new Rect(0, 0, pr.m_outSprite.texture.width, pr.m_outSprite.texture.height), 0, 0);
		pr.m_outSprite.texture.Apply();
		m_camera.targetTexture = null;
		m_generated[pr.m_id] = pr.m_outSprite;

        m_DefaultLighting.SetActive(false);
        m_CaseLighting.SetActive(false);

		DestroyImmediate(comp.gameObject);

		if (renderTarget != m_renderTarget)
		{
			// The shared target is made active again before the temporary one is destroyed.
			RenderTexture.active = m_renderTarget;
			DestroyImmediate(renderTarget);
		}

        s_takingShot = false;

    }

    private GameObject  GeneratePreviewObject(PartDesc  part, out bool isCombo) {

        isCombo = false;

        if (part.m_type == PartDesc.Type.CABLE) {
            CableVisuals  vis = PartsDatabase.GetCableVisuals(part);
            return vis.BuildPreview(m_camera.transform);

        } else if (part.m_type == PartDesc.Type.PIPE_CONNECTORS) {
            PipeConnectorDesc   pief = PartsDatabase.GetPrefab(part).GetComponent<PipeConnectorDesc>();
            return pief.BuildPreview(m_camera.transform);

        } else if (part.m_type == PartDesc.Type.PIPES) {
            // Pipes are previewed with the connector prefab of the first PIPE_CONNECTORS part
            // found in the database.
            PipeConnectorDesc   cons = PartsDatabase.GetPrefab(PartsDatabase.GetAllParts().FirstOrDefault(x => x.m_type == PartDesc.Type.PIPE_CONNECTORS)).GetComponent<PipeConnectorDesc>();
            PipeDesc    pipe = PartsDatabase.GetPrefab(part).GetComponent<PipeDesc>();
            return pipe.BuildPreview(part as PartDescPipe, cons, m_camera.transform, null);


        } else if (part.m_type == PartDesc.Type.PIPE_COOLANT) {
            PipeConnectorDesc   cons = PartsDatabase.GetPrefab(PartsDatabase.GetAllParts().FirstOrDefault(x => x.m_type == PartDesc.Type.PIPE_CONNECTORS)).GetComponent<PipeConnectorDesc>();
            // Coolant has no own shape, so it is shown inside a fixed pipe description with the
            // coolant's material instance.
            PartDescPipe    pipeD = PartsDatabase.GetDesc("WC_PIPE_FLEXIBLE_CLEAR") as PartDescPipe;
            PipeDesc    pipe = PartsDatabase.GetPrefab(pipeD).GetComponent<PipeDesc>();
            WaterCoolant    wc = PartsDatabase.GetPrefab(part).GetComponent<WaterCoolant>();
            return pipe.BuildPreview(pipeD, cons, m_camera.transform, wc.GetMaterialInstance(part));

        } else {

            GameObject prefab = PartsDatabase.GetPrefab(part);
            if (!prefab) {
                return null;
            }

            ComponentPC pc = prefab.GetComponent<ComponentPC>();
            // A prefab without a next combo id is a single part; otherwise the chain of
            // NextPartIdInCombo links is built as one combo object.
            if (pc == null || string.IsNullOrEmpty(pc.NextPartIdInCombo)) {
                return InstantiateSinglePart(part, m_camera.transform);
            } else {
                isCombo = true;
                // this is a combo : fetch all parts in the case and position them along "preview" dummies
                // from the camera, forming a case.

                GameObject container = new GameObject();
                container.transform.parent = m_camera.transform;

                int         indexInTransforms = 0;
                ComponentPC prevCompPC = null;
                PartDesc    curPartInCombo = part;
                while (curPartInCombo != null) {

                    GameObject curCompGO = InstantiateSinglePart(curPartInCombo, container.transform);
                    ComponentPC curCompPC = curCompGO.GetComponent<ComponentPC>();
                    // Links each instance to its neighbours both ways, as the running game would,
                    // before the radiator step that searches the combo.
                    curCompPC.PreviousComponentInCombo = prevCompPC;
                    if (prevCompPC != null) {
                        prevCompPC.NextComponentInCombo = curCompPC;
                    }

                    if (indexInTransforms < m_comboPartTransforms.Length) {
                        curCompGO.transform.localPosition = m_comboPartTransforms[indexInTransforms].position;
                        curCompGO.transform.localEulerAngles = m_comboPartTransforms[indexInTransforms].eulerAngles;
                    } else {
                        Debug.LogError("Not enough transforms in Combo Part Transforms property.", this);
                    }

                    var pump = curCompPC.GetComponent<Radiator>();
                    if (pump != null && pump.m_pump == null) {
                        // Outside play mode the radiator's Awake is called by hand before it
                        // connects to a pump in the combo.
                        if (!Application.isPlaying)
                            pump.Awake();
                        pump.FindPumpInComboAndConnect();
                    }

                    // The walk ends when a part has no ComponentPC or no next id; each step
                    // advances the transform index.
                    curPartInCombo = (curCompPC != null && !string.IsNullOrEmpty(curCompPC.NextPartIdInCombo)) ? (PartsDatabase.GetDesc(curCompPC.NextPartIdInCombo)) : null;
                    prevCompPC = curCompPC;
                    indexInTransforms++;
                }

                // Detached so TakeAShot can reparent the container to the camera like any single
                // part.
                container.transform.parent = null;
                return container;
            }
        }
    }

    private GameObject InstantiateSinglePart(PartDesc partDesc, Transform parent) {

        MaterialSwap    matSwap = null;
        GameObject prefab = PartsDatabase.GetPrefab(partDesc, out matSwap);
        GameObject    obj = Instantiate(prefab, parent);

        if (matSwap) {
            // Object swaps are skipped for sub parts, while material swaps always apply; PostSwap
            // runs after both.
            if (partDesc.m_subPart == null) {
                matSwap.ApplyObjectSwaps(obj);
            }
            matSwap.ApplyMaterialSwaps(obj);
        }

        var component = obj.GetComponent<ComponentPC>();
        if (component)
        {
            component.PostSwap();
        }
        
        obj.SetActive(true);

        // Parts not marked scale V2, other than cases, are shown at a fifth of the prefab's world
        // scale.
        if (partDesc.m_isScaleV2 || partDesc.m_type == PartDesc.Type.CASE) {
            obj.transform.localScale = prefab.transform.lossyScale;
        } else {
            obj.transform.localScale = prefab.transform.lossyScale * 0.2f;
        }

        return obj;
    }

    private void SetBackground(PartDesc part) {

        // Every background is switched off first so only the one chosen below stays active;
        // coolant previews get none.
        m_PCComponentsBackground.SetActive(false);
        m_PeripheralsBackground.SetActive(false);
        m_ToolsBackground.SetActive(false);
        m_WaterCoolingBackground.SetActive(false);

        if (part.m_type == PartDesc.Type.PIPE_COOLANT) {
            return;
        }

        if (PartDesc.s_peripheralTypes.Contains(part.m_type)) {
            m_PeripheralsBackground.SetActive(true);
        } else if (part.m_type == PartDesc.Type.WATER_COOLED_GPU ||
            part.m_type == PartDesc.Type.CPU_BLOCK ||
            part.m_type == PartDesc.Type.PIPES ||
            part.m_type == PartDesc.Type.PIPE_CONNECTORS ||
            part.m_type == PartDesc.Type.RESERVOIR ||
            part.m_type == PartDesc.Type.RADIATOR) {
            m_WaterCoolingBackground.SetActive(true);
        } else if (part.m_type == PartDesc.Type.TOOL || part.m_type == PartDesc.Type.USB_DRIVE) {
            m_ToolsBackground.SetActive(true);
        } else {
            m_PCComponentsBackground.SetActive(true);
        }

    }
    private void SetLighting(PartDesc part)
    {
        // Exactly one lighting rig is active during a shot, and TakeAShot turns both off again
        // after reading the pixels.
        if (part.m_type == PartDesc.Type.CASE)
        {
            m_DefaultLighting.SetActive(false);
            m_CaseLighting.SetActive(true);
        }
        else
        {
            m_DefaultLighting.SetActive(true);
            m_CaseLighting.SetActive(false);
        }
    }
}
