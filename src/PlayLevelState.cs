/*
 * Exiting this animator state starts the animator's UI_Level through Play, if that component is
 * present.
 */
using UnityEngine;

public class PlayLevelState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_Level uiLevel = animator.GetComponent<UI_Level>();
		if (uiLevel == null)
		{
			return;
		}
		uiLevel.Play();
	}
}
