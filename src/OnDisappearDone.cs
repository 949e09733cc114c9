/*
 * On leaving this animator state, it calls OnDisappearDone on the animator's UI_BlockNumber,
 * skipping a null animator or a missing component.
 */
using UnityEngine;

public class OnDisappearDone : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator == null)
		{
			return;
		}
		UI_BlockNumber uiBlockNumber = animator.GetComponent<UI_BlockNumber>();
		if (uiBlockNumber == null)
		{
			return;
		}
		uiBlockNumber.OnDisappearDone();
	}
}
