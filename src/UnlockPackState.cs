using UnityEngine;

/// <summary>
/// On exit, calls NotEnoughStars only if the pack is still locked; an unlocked pack does nothing.
/// </summary>
public class UnlockPackState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_LevelPack component = animator.GetComponent<UI_LevelPack>();
		if (component == null || component.levelPack == null)
		{
			return;
		}
		if (!component.levelPack.IsUnlocked)
		{
			component.NotEnoughStars();
		}
	}
}
