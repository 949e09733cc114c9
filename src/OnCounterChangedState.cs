/*
 * Whenever this animator state is exited, it tells the animator's UI_TotalCurrency that its
 * counter has finished; if that component is absent, it does nothing.
 */
using UnityEngine;

public class OnCounterChangedState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_TotalCurrency uiTotalCurrency = animator.GetComponent<UI_TotalCurrency>();
		if (uiTotalCurrency == null)
		{
			return;
		}
		uiTotalCurrency.OnCounterComplete();
	}
}
