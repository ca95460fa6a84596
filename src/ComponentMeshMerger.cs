/*
 * Merges the static meshes under a root transform into one mesh with one submesh per material,
 * replacing the original renderers. The constructor first records the root's own fans and LEDs.
 * DoChildren then walks the active hierarchy, with IncludeChild stopping at nodes that carry
 * slots, pins, screws, LEDs, fan rotators and similar parts, and AddMesh keeping mergeable
 * renderers. BuildMeshAndRenderer appends each kept mesh through ConsumeMesh into shared vertex
 * arrays and a per-material index table, disables the originals and adds a child with the merged
 * result. A CPU slot shield found below the root is then merged on its own.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

// Helper for merging meshes within a component

public class ComponentMeshMerger
{
    /// <summary>
    /// Renderers kept by AddMesh, merged in this order by BuildMeshAndRenderer.
    /// </summary>
    private readonly List<MeshRenderer> m_mergeable = new List<MeshRenderer>();
    /// <summary>
    /// Growing vertex streams in root-local space; each merged mesh is appended at the current
    /// length.
    /// </summary>
    private Vector3[] m_vertices = new Vector3[]{};
    private Vector3[] m_normals = new Vector3[]{};
    private Color32[] m_colours = new Color32[]{};
    private Vector2[] m_uv0 = new Vector2[]{};
    /// <summary>
    /// Triangle indices per material, already offset into the shared vertex arrays; each key
    /// becomes one submesh.
    /// </summary>
    private Dictionary<Material, int[]> m_indicesByMaterial = new Dictionary<Material, int[]>();
    private Transform m_rootTransform;
    private GameObject gameObject;
    private LGASlot m_lgaSlot;
    private AM3Slot m_am3Slot;
    private Fan[] m_fans;
    private LED[] m_leds;

    public ComponentMeshMerger(Transform transform)
    {
        // Generate submeshes by material
        m_rootTransform = transform;
        gameObject = m_rootTransform.gameObject;

        m_lgaSlot = gameObject.GetComponentInChildren<LGASlot>();
        m_am3Slot = gameObject.GetComponentInChildren<AM3Slot>();

        // Keep only fans and LEDs whose nearest ComponentPC or Case is this root, so parts nested
        // inside another component are left to that component's merger.
        // A fan or LED may have no ComponentPC or no Case above it; a missing one does not match.
        bool OwnedByRoot(Component x)
        {
        	ComponentPC pc = x.GetComponentInParent<ComponentPC> ();
        	Case caseC = x.GetComponentInParent<Case> ();
        	return (pc && pc.transform == transform) || (caseC && caseC.transform == transform);
        }

        m_fans = transform.GetComponentsInChildren<Fan> ().Where (OwnedByRoot).ToArray ();
        
        m_leds = transform.GetComponentsInChildren<LED> ().Where (OwnedByRoot).ToArray ();

        // The fan and LED lists must be filled before this walk, since IncludeChild and AddMesh
        // read them.
        DoChildren(transform);
        BuildMeshAndRenderer();
        // The shield is merged with itself as root; the check skips this when the root itself
        // carries the slot component.
        if (!gameObject.GetComponent<LGASlot>() && m_lgaSlot)
        {
            new ComponentMeshMerger(m_lgaSlot.shield.transform);
        }
        if (!gameObject.GetComponent<AM3Slot>() && m_am3Slot)
        {
            new ComponentMeshMerger(m_am3Slot.slotShield);
        }
    }

    void DoChildren(Transform trans)
    {
        // The node itself is always offered to AddMesh, the root included; only children are
        // filtered by IncludeChild.
        AddMesh(trans.gameObject);

        foreach(Transform child in trans)
        {
            // An inactive child is skipped together with its whole subtree.
            if (!child.gameObject.activeSelf)
                continue;
            
            if (IncludeChild(child.gameObject))
            {
                DoChildren(child);
            }
        }
    }

    bool IncludeChild(GameObject node)
    {
        // A node carrying any of these components is excluded with its entire subtree, since
        // DoChildren does not descend into it.
        if (node.GetComponent<ComponentPC>() || 
            node.GetComponent<Slot>() || 
            node.GetComponent<Pin>() ||
            node.GetComponent<Screw>() ||
            node.GetComponent<LED>() ||
            node.GetComponent<LEDDisplay>() ||
            node.GetComponent<Pump>() ||
            node.GetComponent<PowerConnector>() ||
            node.GetComponent<MGPUBridgeLocator>()) {
            return false;
        }

        if (m_am3Slot)
        {
            // The slot objects and their pins are also kept out of this merge.
            if (node.transform == m_am3Slot.transform || node.transform == m_am3Slot.slotPin)
            {
                return false;
            }
        }

        if (m_lgaSlot)
        {
            if (node.transform == m_lgaSlot.transform || node.transform == m_lgaSlot.pin.transform)
            {
                return false;
            }
        }
        
        foreach (Fan f in m_fans)
        {
            // Fan rotator objects stay separate too.
            if (f.rotator == node)
            {
                return false;
            }
        }

        return true;
    }

    void AddMesh(GameObject node)
    {
        MeshFilter filter = node.GetComponent<MeshFilter>();
        Mesh sharedMesh = filter ? filter.sharedMesh : null;
        MeshRenderer renderer = node.GetComponent<MeshRenderer>();

        if (!filter || !renderer || !sharedMesh || !renderer.enabled) 
            return;

        // ConsumeMesh reads vertex data on the CPU, which needs a readable mesh.
        if (!sharedMesh.isReadable)
        { 
            Debug.LogWarning("ComponentMeshMerger:AddMesh:Skipping unreadable mesh: " + node.name);
            return;
        }

        foreach (var led in m_leds)
         { 
             // Renderers listed by an owned LED are left as they are.
             if (led.m_renderers.Contains(renderer))
             {
                 return;
             }
         }

        for (int i = 0; i < sharedMesh.subMeshCount; i++)
        {
            // The merged mesh uses triangle topology only, so a single non-triangle submesh
            // rejects the whole mesh.
            if (sharedMesh.GetTopology(i) != MeshTopology.Triangles)
            {
                return;
            }
        }
        m_mergeable.Add(renderer);
    }

    void ConsumeMesh(MeshRenderer meshRenderer)
    {
        // prevLen is where this mesh's vertices begin in the shared arrays.
        int prevLen = m_vertices.Length;
        Mesh sharedMesh = meshRenderer.GetComponent<MeshFilter>().sharedMesh;
        System.Array.Resize(ref m_vertices, prevLen + sharedMesh.vertexCount);
        System.Array.Resize(ref m_normals, prevLen + sharedMesh.vertexCount);
        System.Array.Resize(ref m_colours, prevLen + sharedMesh.vertexCount);
        System.Array.Resize(ref m_uv0, prevLen + sharedMesh.vertexCount);

        Vector3[] verts = sharedMesh.vertices;
        Vector3[] norms = sharedMesh.normals;
        for (int i = 0;  i < sharedMesh.vertexCount; i++)
        {
            // Each vertex goes from mesh-local to world and then to root-local space, so it lines
            // up under a child at the root's identity transform. Normals are converted only where
            // the mesh has them; missing ones stay zero.
            m_vertices[prevLen + i] = m_rootTransform.InverseTransformPoint(meshRenderer.transform.TransformPoint(verts[i]));
            if (i < norms.Length)
                m_normals[prevLen + i] = m_rootTransform.InverseTransformDirection(meshRenderer.transform.TransformDirection(norms[i]));
        }
        Color32[] clrs = sharedMesh.colors32;
        // Vertices beyond the mesh's own colour count, all of them when it has none, get opaque
        // white instead of zero.
        System.Array.Copy(clrs, 0, m_colours, prevLen, clrs.Length);
        // default to opaque white
        Color32 opaque = new Color32(0xff, 0xff, 0xff, 0xff);
        for (int i = clrs.Length; i < sharedMesh.vertexCount; ++i)
        {
            m_colours[prevLen + i] = opaque;
        }

        // A mesh without UVs leaves zero UVs for its vertices.
        System.Array.Copy(sharedMesh.uv, 0, m_uv0, prevLen, sharedMesh.uv.Length);

        for (int i = 0; i < meshRenderer.sharedMaterials.Length; i++)
        {
            Material mat = meshRenderer.sharedMaterials[i];
            int[] indices;

            if (!m_indicesByMaterial.TryGetValue(mat, out indices))
            {
                indices = new int[] {};
            }
            int indicesLen = indices.Length;
            // Material i uses submesh i, and materials beyond the submesh count reuse the last
            // one. Indices are offset by prevLen: with prevLen 100, index 5 becomes 105.
            int[] rawIds = sharedMesh.GetIndices(Mathf.Min(i, sharedMesh.subMeshCount - 1));
            System.Array.Resize(ref indices, indices.Length + rawIds.Length);
            for (int k = 0; k < rawIds.Length; k++)
            {
                indices[indicesLen++] = rawIds[k] + prevLen;
            }
            // Meshes sharing a material append to the same index list and end up in one submesh.
            m_indicesByMaterial[mat] = indices;
        }
    }

    void BuildMeshAndRenderer()
    {
        // With zero or one candidate nothing is merged and the original renderer stays enabled.
        if (m_mergeable.Count <= 1)
        {
            return;
        }
        foreach (MeshRenderer renderer in m_mergeable)
        {
            ConsumeMesh(renderer);
            // Disable it now that we've merged it
            renderer.enabled = false;
        }

        // Setup new GameObject
        GameObject mergedPart = new GameObject();
        // An identity local transform under the root matches the root-local vertex positions.
        mergedPart.transform.parent = m_rootTransform;
        mergedPart.transform.localPosition = Vector3.zero;
        mergedPart.transform.localRotation = Quaternion.identity;
        mergedPart.transform.localScale = Vector3.one;

        // Setup mesh and renderer
        MeshFilter newFilter = mergedPart.AddComponent<MeshFilter>();
        MeshRenderer newRenderer = mergedPart.AddComponent<MeshRenderer>();
        Mesh newMesh = new Mesh();

        // If we have more than 65536 vertices (2^16) we need to use the 32 bit index buffer. 
        // If it's less, stay with 16 bit to allow the GPU to cache the mesh indicies better
        newMesh.indexFormat = m_vertices.Length <= 65536 ? IndexFormat.UInt16 : IndexFormat.UInt32;
        
        // Apply the are vertex arrays
        newMesh.vertices = m_vertices;
        newMesh.normals = m_normals;
        newMesh.colors32 = m_colours;
        newMesh.uv = m_uv0;

        // Apply the indices
        newMesh.subMeshCount = m_indicesByMaterial.Count;
        // Submesh order follows dictionary enumeration, and mats fills in the same pass so submesh
        // i pairs with mats[i].
        int meshIndex = 0;
        Material[] mats = new Material[m_indicesByMaterial.Count];
        foreach (KeyValuePair<Material, int[]> mapping in m_indicesByMaterial)
        {
            mats[meshIndex] = mapping.Key;
            newMesh.SetIndices(mapping.Value, MeshTopology.Triangles, meshIndex);
            meshIndex += 1;
        }
        // Passing true frees the CPU copy of the data, so the merged mesh is no longer readable.
        newMesh.UploadMeshData(true);
        newRenderer.sharedMaterials = mats;
        newFilter.mesh = newMesh;
    }
}
