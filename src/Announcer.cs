using UnityEngine;

/// <summary>
/// Holds the announcement that AnnouncementBehaviour copies and shows.
/// </summary>
public class Announcer : MonoBehaviour
{
    public UI_Announcement announcement;
}
