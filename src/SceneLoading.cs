using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by its address, replacing the open scenes. A scene's name is its address's file
/// name without folder and extension: "Assets/Scenes/MainMenu.unity" loads "MainMenu"; a plain
/// name such as "MainMenu" is used as it is. Leaving the level scene for another ends the level in
/// play (Levels' cleanup); a retry or the next level reload the level scene and keep their level.
/// </summary>
public static class SceneLoading
{
    public static void Load(string address)
    {
        string name = Path.GetFileNameWithoutExtension(address);
        Levels levels = Object.FindObjectOfType<Levels>();
        if (levels != null && name != Path.GetFileNameWithoutExtension(levels.levelScene)) levels.OnQuit();
        SceneManager.LoadScene(name);
    }
}
