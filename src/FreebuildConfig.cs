using System;
using UnityEngine;

// Sits in a workshop scene; told when the scene was reloaded by a free-build workshop reset, so
// listeners (the player's look) can drop their start-up delays.
public class FreebuildConfig : MonoBehaviour
{
    public event EventHandler RaiseResetConfigure;

    public void ResetConfigure()
    {
        RaiseResetConfigure?.Invoke(this, EventArgs.Empty);
    }
}
