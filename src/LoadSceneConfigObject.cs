using System.Collections.Generic;
using SimpleJSON;

public class LoadSceneConfigObject : RemoteConfigObject
{
    // JSON keys
    private static string scenesKey = "scenes";
    private static string sceneConfigKey = "sceneConfig";
    private static string addressKey = "address";

    /// <summary>
    /// Scene config name (e.g. "levelScene") to the scene address to load in its place.
    /// </summary>
    public Dictionary<string, string> sceneMap = new Dictionary<string, string>();

    // Reads in the JSON data
    public override void ProcessData(JSONObject jsonData)
    {
        base.ProcessData(jsonData);

        // Rebuilt on every call, so a config left out of the payload loads its default scene.
        sceneMap = new Dictionary<string, string>();
        JSONArray scenes = jsonData[scenesKey] as JSONArray;
        if (scenes != null)
        {
            foreach (JSONObject scene in scenes)
            {
                sceneMap[scene[sceneConfigKey]] = scene[addressKey];
            }
        }

        IsInitialised = true;
    }
}
