/*
 * Game state that waits out a fixed delay after a wave. If objectives remain, it then raises the
 * next flag. When every objective is complete, it instead raises the empty flag once the
 * time-remaining star bar has settled.
 */
using System;
using UnityEngine;

public class WaveCompleteState : BaseGameState
{
	public float duration = 3f;
	private float timer;
	private bool allComplete;
	/// <summary>
	/// Extra wait, counted down only while the time bar is not increasing, before the empty flag is
	/// raised.
	/// </summary>
	private float starbarTimer = 0.3f;

	protected override void OnEnter()
	{
		base.SetStateFlag("WaveCompleteState_next", false);
		base.SetStateFlag("WaveCompleteState_empty", false);
		this.timer = this.duration;
		this.starbarTimer = 0.3f;
		this.allComplete = false;
		Objectives objectives = UnityEngine.Object.FindObjectOfType<Objectives>();
		if (objectives != null)
		{
			this.allComplete = objectives.AllComplete;
		}
	}

	protected override void OnUpdate()
	{
		this.timer -= Time.deltaTime;
		if (this.timer > 0f)
		{
			return;
		}
		if (this.allComplete)
		{
			UI_StarBar_TimeRemaining timeBar = UnityEngine.Object.FindObjectOfType<UI_StarBar_TimeRemaining>();
			if (timeBar != null)
			{
				if (!timeBar.Increasing)
				{
					this.starbarTimer -= Time.deltaTime;
					if (this.starbarTimer <= 0f)
					{
						base.SetStateFlag("WaveCompleteState_empty", true);
					}
				}
				return;
			}
			// There is no time bar in the scene, so there is nothing to wait for.
			base.SetStateFlag("WaveCompleteState_empty", true);
			return;
		}
		else
		{
			base.SetStateFlag("WaveCompleteState_next", true);
		}
	}

	protected override void OnExit()
	{
	}
}
