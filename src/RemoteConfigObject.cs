using UnityEngine;
using SimpleJSON;

/// <summary>
/// Base of the remote config assets. RemoteConfigManager reads the value named by parameter, hands
/// ProcessData the entry whose version equals supportedVersion, then calls Sync.
/// </summary>
public class RemoteConfigObject : ScriptableObject
{
    public string parameter;
    public int supportedVersion = 1;

    /// <summary>
    /// Set by a subclass once it has read its data; RemoteConfigManager serves only initialised
    /// objects.
    /// </summary>
    public bool IsInitialised { get; protected set; }

    // Reads in the JSON data
    public virtual void ProcessData(JSONObject jsonData)
    {
    }

    // Called after every sync, whether or not data for supportedVersion was found.
    public virtual void Sync()
    {
    }
}
