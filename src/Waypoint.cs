/*
 * Links each waypoint to the next through a public reference.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public Waypoint next;
}
