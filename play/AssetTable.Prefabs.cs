// The prefabs and panels that the code loads with Resources.Load (model.md 4.1): only what the scripts read.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class AssetTable
{
    static void RegisterPrefabs()
    {
        Host.Placeholders["Texture/"] = typeof(Texture2D);
        Host.Placeholders["Sound/"] = typeof(AudioClip);
        Host.Placeholders["Shader/"] = typeof(Shader);
    }
}
