using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by its address, replacing the open scenes. A scene's name is its address's file
/// name without folder and extension: "Assets/Scenes/MainMenu.unity" loads "MainMenu"; a plain
/// name such as "MainMenu" is used as it is.
/// </summary>
public static class SceneLoading
{
    public static void Load(string address)
    {
        SceneManager.LoadScene(Path.GetFileNameWithoutExtension(address));
    }
}
