using UnityEngine;

/// <summary>
/// Marks the text of a purchase label; it has no members.
/// </summary>
public class UI_Text : MonoBehaviour
{
}
