using UnityEngine;

/// <summary>
/// Holds the announcement that AnnouncementBehaviour shows; it does nothing without one.
/// </summary>
public class Announcer : MonoBehaviour
{
    public UI_Announcement announcement;
}
