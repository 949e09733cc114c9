/*
 * Opens the animator's UI_LevelPack once this animator state exits; without that component,
 * nothing happens.
 */
using UnityEngine;

public class OpenPackState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_LevelPack uiLevelPack = animator.GetComponent<UI_LevelPack>();
		if (uiLevelPack == null)
		{
			return;
		}
		uiLevelPack.Open();
	}
}
