using System;
using UnityEngine;

public static class CacheResources
{
    // Frees what the last session loaded (textures, meshes, part assets) once back on the menu.
    public static void ClearCache()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
