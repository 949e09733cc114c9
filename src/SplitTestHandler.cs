using UnityEngine;

/// <summary>
/// Serves the split-test configs once remote config has synced. It is resolved when
/// RemoteConfigManager raises OnCompleteSync, which also happens after a failed fetch (defaults).
/// </summary>
public class SplitTestHandler : MonoBehaviour
{
    public bool IsResolved { get; private set; }

    private void Awake()
    {
        RemoteConfigManager.OnCompleteSync += OnCompleteSync;
    }

    private void OnDestroy()
    {
        RemoteConfigManager.OnCompleteSync -= OnCompleteSync;
    }

    private void OnCompleteSync()
    {
        IsResolved = true;
    }

    /// <summary>
    /// The initialised config object for the parameter, or null.
    /// </summary>
    public RemoteConfigObject GetConfigObject(string parameter)
    {
        return RemoteConfigManager.Instance.GetConfigObject(parameter);
    }

    public string GetStringValue(string key)
    {
        return RemoteConfigManager.Instance.GetValueAsString(key);
    }
}
