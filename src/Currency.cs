using UnityEngine;

/// <summary>
/// A currency asset (e.g. "coin"). TotalCurrency and the UI find each other by this reference.
/// </summary>
public class Currency : ScriptableObject
{
    public Sprite icon;
}
