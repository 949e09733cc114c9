using UnityEngine;

/// <summary>
/// Marks a shot effect on screen; the level-cleared screen removes any still alive.
/// </summary>
public class UI_Shot : MonoBehaviour
{
}
