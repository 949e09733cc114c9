using UnityEngine;

/// <summary>
/// Names the scene it sits in, so LoadScene can tell whether that scene is still loaded.
/// </summary>
public class SceneTag : MonoBehaviour
{
    public string sceneTag;
}
