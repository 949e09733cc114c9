using UnityEngine;

/// <summary>
/// Display name and icon of a purchaseable or item. The display name also identifies an item across
/// scene instances and prefabs.
/// </summary>
public class Info : MonoBehaviour
{
    public string displayName;
    public Sprite icon;
}
