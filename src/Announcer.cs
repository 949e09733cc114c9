using UnityEngine;

/// <summary>
/// Marks a scene that shows announcements; AnnouncementBehaviour does nothing without one.
/// </summary>
public class Announcer : MonoBehaviour
{
}
