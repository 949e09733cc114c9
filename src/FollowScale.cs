/*
 * Copies the target's local scale onto this object every frame; with no target assigned it does
 * nothing.
 */
using UnityEngine;

public class FollowScale : MonoBehaviour
{
	public Transform targetTransform;

    void Update ()
	{        
        if (targetTransform != null)
        {
            gameObject.transform.localScale = targetTransform.localScale;
        }
	}
}
