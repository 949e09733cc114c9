using UnityEngine;

/// <summary>
/// When the animation state exits, starts the UI_Level on the same object.
/// </summary>
public class PlayLevelState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_Level level = animator.GetComponent<UI_Level>();
		if (level == null)
		{
			return;
		}
		level.Play();
	}
}
