/*
 * Reads the smash effect name from remote JSON and marks the config initialised.
 */
using UnityEngine;
using SimpleJSON;

[CreateAssetMenu(menuName = "ColorTap Config/Smash Effect")]
public class SmashEffectConfigObject : RemoteConfigObject
{
    // JSON keys
    private static string smashEffectKey = "smashEffect";

    // Variables
    [HideInInspector]
    public string SmashEffect;

    // Reads in the JSON data
    public override void ProcessData(JSONObject jsonData)
    {
        base.ProcessData(jsonData);

        string effect = jsonData[smashEffectKey];
        // An empty value keeps the existing SmashEffect.
        if(effect.Length > 0)
        {
            SmashEffect = effect;
        }

        IsInitialised = true;
    }
}
