/*
 * Game state that runs one wave of blocks. Each frame it drops the wave after a delay, starts it
 * when the detector first sees a block, and pauses or resumes the wave timer for the tutorial. It
 * raises the complete flag when all objectives are met or the track empties, and a broken rule
 * raises the fail flag. The rule listener is added on entry and removed on exit and on destroy.
 */
using System;
using UnityEngine;

public class WaveState : BaseGameState
{
	private float dropTimer;
	private Rules rules;
	/// <summary>
	/// Persists across entries of this component; for scoring levels it limits the counter reset
	/// and wave preparation to the first entry.
	/// </summary>
	private bool firstEntry = true;
	private Objectives objectives;
	private Levels levels;
	private Level level;
	private Streaks streaks;
	private BlockWaveSpawner blockWaveSpawner;
	private BlockDetector blockDetector;
	private BlockTutorial blockTutorial;
	private BlockWaveTimer blockWaveTimer;
	private AnalyticsWrapper analytics;
	private bool started;
	private bool initiatedNewWave;
	public float dropTime = 1f;

	private void OnDestroy()
	{
		if (this.rules != null)
		{
			this.rules.RemoveListener(this.OnRuleBroken);
		}
	}

	protected override void OnEnter()
	{
		this.rules = UnityEngine.Object.FindObjectOfType<Rules>();
		if (this.rules != null)
		{
			this.rules.AddListener(this.OnRuleBroken);
		}
		Levels levels = UnityEngine.Object.FindObjectOfType<Levels>();
		if (levels != null)
		{
			this.level = levels.InGameLevel;
		}
		this.objectives = UnityEngine.Object.FindObjectOfType<Objectives>();
		this.blockWaveSpawner = UnityEngine.Object.FindObjectOfType<BlockWaveSpawner>();
		this.blockWaveSpawner.enabled = true;
		// For scoring levels, later entries reuse the already prepared spawner and only restart
		// the buttons and the timer UI.
		if (this.level.blocksBrokenScoring)
		{
			if (this.firstEntry)
			{
				this.streaks = UnityEngine.Object.FindObjectOfType<Streaks>();
				if (this.streaks != null)
				{
					this.streaks.ResetScoringCounters();
				}
				this.blockWaveSpawner.PrepareNewWave();
				this.firstEntry = false;
			}
			else
			{
				UI_BlockButtons uiBlockButtons = UnityEngine.Object.FindObjectOfType<UI_BlockButtons>();
				if (uiBlockButtons != null)
				{
					uiBlockButtons.OnWaveStart();
				}
				UI_Timer uiTimer = UnityEngine.Object.FindObjectOfType<UI_Timer>();
				if (uiTimer != null)
				{
					uiTimer.OnNewTimer(this.blockWaveTimer, true);
				}
			}
		}
		else
		{
			this.blockWaveSpawner.PrepareNewWave();
		}
		UI_StarBar_BlocksSmashed starBar = UnityEngine.Object.FindObjectOfType<UI_StarBar_BlocksSmashed>();
		if (starBar != null)
		{
			starBar.star1.SparkleOff(false);
			starBar.star2.SparkleOff(false);
			starBar.star3.SparkleOff(false);
			starBar.perfect.SparkleOff(false);
		}
		// The timer belongs to the spawner's current wave; it is null when there is none.
		this.blockWaveTimer = this.blockWaveSpawner.Current != null ? this.blockWaveSpawner.Current.GetComponent<BlockWaveTimer>() : null;
		this.initiatedNewWave = false;
		this.started = false;
		this.blockDetector = UnityEngine.Object.FindObjectOfType<BlockDetector>();
		this.blockTutorial = UnityEngine.Object.FindObjectOfType<BlockTutorial>();
		this.dropTimer = this.dropTime;
		base.SetStateFlag("WaveState_complete", false);
		base.SetStateFlag("WaveState_fail", false);
	}

	protected override void OnUpdate()
	{
		if (this.objectives != null && this.objectives.AllComplete)
		{
			base.SetStateFlag("WaveState_complete", true);
			return;
		}
		// Counts down dropTime (1 s by default) and drops the wave once, on the frame the
		// countdown crosses zero; after that, the guard stops it from dropping again.
		if (this.dropTimer > 0f)
		{
			this.dropTimer -= Time.deltaTime;
			if (this.dropTimer <= 0f)
			{
				this.blockWaveSpawner.DropNewWave();
			}
		}
		// The first frame in which the detector sees a block starts the wave, once per entry.
		if (!this.started && this.blockDetector.detectedBlocks.Count > 0)
		{
			this.started = true;
			this.blockWaveSpawner.StartNewWave();
		}
		if (!this.blockWaveSpawner.TrackIsEmpty)
		{
			if (this.started && this.blockTutorial != null)
			{
				bool blocksPresent = this.blockDetector.detectedBlocks.Count > 0;
				// Pauses the running timer while blocks are on the track and either the tutorial
				// still needs breaks, or it pauses for each new wave and this wave has not been
				// resumed yet.
				if (this.blockWaveTimer.TimerStarted && blocksPresent && (this.blockTutorial.breaksNeeded > 0 || (this.blockTutorial.alwaysPauseForNewWave && !this.initiatedNewWave)))
				{
					this.blockWaveTimer.TimerStarted = false;
				}
				else if (!this.blockWaveTimer.TimerStarted && (!blocksPresent || this.blockTutorial.breaksNeeded == 0))
				{
					// Resumes when no blocks are detected or no breaks are needed. Setting
					// initiatedNewWave stops alwaysPauseForNewWave from pausing this wave again.
					this.blockWaveTimer.TimerStarted = true;
					this.initiatedNewWave = true;
				}
			}
			return;
		}
		base.SetStateFlag("WaveState_complete", true);
	}

	protected override void OnExit()
	{
		if (this.rules != null)
		{
			this.rules.RemoveListener(this.OnRuleBroken);
		}
	}

	private void OnRuleBroken(Rule rule)
	{
		Debug.Log("Rule broken: " + rule);
		base.SetStateFlag("WaveState_fail", true);
	}
}
