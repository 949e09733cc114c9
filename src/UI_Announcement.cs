using UnityEngine;

/// <summary>
/// An announcement shown by AnnouncementBehaviour through its Animator's "OnAnnounce" trigger.
/// </summary>
public class UI_Announcement : MonoBehaviour
{
}
