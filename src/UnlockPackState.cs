/*
 * On exiting this animator state, it calls NotEnoughStars on the animator's UI_LevelPack while
 * that pack's assigned level pack is still locked.
 */
using UnityEngine;

public class UnlockPackState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_LevelPack uiLevelPack = animator.GetComponent<UI_LevelPack>();
		if (uiLevelPack == null || uiLevelPack.levelPack == null)
		{
			return;
		}
		if (!uiLevelPack.levelPack.IsUnlocked)
		{
			uiLevelPack.NotEnoughStars();
		}
	}
}
