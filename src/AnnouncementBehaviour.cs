/*
 * When the animator enters this state, a copy of the Announcer's announcement prefab is spawned
 * under the animator's transform and its OnAnnounce trigger is fired. Leaving the state destroys
 * that copy.
 */
using System;
using UnityEngine;

public class AnnouncementBehaviour : StateMachineBehaviour
{
	/// <summary>
	/// Keeps the spawned copy from enter to exit so that OnStateExit can destroy it.
	/// </summary>
	private UI_Announcement activeAnnouncement;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator == null)
		{
			return;
		}
		Announcer announcer = UnityEngine.Object.FindObjectOfType<Announcer>();
		if (announcer == null)
		{
			return;
		}
		this.activeAnnouncement = UnityEngine.Object.Instantiate(announcer.announcement);
		Animator announcementAnimator = this.activeAnnouncement.GetComponent<Animator>();
		this.activeAnnouncement.transform.SetParent(animator.transform);
		announcementAnimator.SetTrigger("OnAnnounce");
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (this.activeAnnouncement == null)
		{
			return;
		}
		UnityEngine.Object.Destroy(this.activeAnnouncement.gameObject);
	}
}
