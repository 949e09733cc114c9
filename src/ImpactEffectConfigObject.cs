using UnityEngine;
using SimpleJSON;

public class ImpactEffectConfigObject : RemoteConfigObject
{
    // JSON keys
    private static string impactEffectKey = "impactEffect";

    // Variables
    [HideInInspector]
    public string ImpactEffect;

    // Reads in the JSON data
    public override void ProcessData(JSONObject jsonData)
    {
        base.ProcessData(jsonData);

        string effect = jsonData[impactEffectKey];
        // An empty value keeps the current effect, as for the smash effect.
        if (effect.Length > 0)
        {
            ImpactEffect = effect;
        }

        IsInitialised = true;
    }
}
