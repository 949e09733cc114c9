using System;
using UnityEngine;

/// <summary>
/// Shown after a level is won. It records the result, plays the win effects and handles back, retry
/// and video offers. The "SuccessState_done" and "SuccessState_retry" flags drive the exit.
/// </summary>
public class SuccessState : BaseGameState
{
	private bool hasFullStars;
	private bool offerVideo;
	public AudioClip winSound;
	private Stars stars;
	private UI_NextLevel uiNextLevel;
	private static string retries = "retries";

	/// <summary>
	/// Removes every Game handler, so a destroyed state is never called by later events.
	/// </summary>
	private void OnDestroy()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnGameBackEvent -= new Action(this.Game_OnGameBackEvent);
			game.OnWatchVideoEvent -= new Action<bool>(this.Game_OnWatchVideoEvent);
			game.OnVideoWatchedEvent -= new Action<bool>(this.Game_OnVideoWatchedEvent);
			game.OnLevelRetryEvent -= new Action(this.Game_OnLevelRetryEvent);
		}
	}

	/// <summary>
	/// Removes the video listener before ending, so a late video result cannot act after Back.
	/// </summary>
	private void Game_OnGameBackEvent()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnWatchVideoEvent -= new Action<bool>(this.Game_OnWatchVideoEvent);
		}
		base.SetStateFlag("SuccessState_done", true);
	}

	protected override void OnEnter()
	{
		// A win resets the retry count stored in PlayerPrefs.
		PlayerPrefs.SetFloat(SuccessState.retries, 0f);
		this.uiNextLevel = UnityEngine.Object.FindObjectOfType<UI_NextLevel>();
		// Both flags are cleared on each entry, so a previous run cannot end this one at once.
		base.SetStateFlag("SuccessState_done", false);
		base.SetStateFlag("SuccessState_retry", false);
		Track track = UnityEngine.Object.FindObjectOfType<Track>();
		if (track != null)
		{
			track.DropBlocks();
		}
		UI_BlockButtons uI_BlockButtons = UnityEngine.Object.FindObjectOfType<UI_BlockButtons>();
		if (uI_BlockButtons != null)
		{
			uI_BlockButtons.Clear();
		}
		UI_Timer uI_Timer = UnityEngine.Object.FindObjectOfType<UI_Timer>();
		if (uI_Timer != null)
		{
			uI_Timer.OnGameComplete();
		}
		UI_OnGameOver[] array = UnityEngine.Object.FindObjectsOfType<UI_OnGameOver>();
		for (int i = 0; i < array.Length; i++)
		{
			UI_OnGameOver uI_OnGameOver = array[i];
			uI_OnGameOver.Trigger();
		}
		// If no UI_RewardOffer is found, offerVideo keeps its earlier value.
		UI_RewardOffer uI_RewardOffer = UnityEngine.Object.FindObjectOfType<UI_RewardOffer>();
		if (uI_RewardOffer != null)
		{
			this.offerVideo = uI_RewardOffer.VideoRequired;
		}
		GameObject gameObject = GameObject.FindGameObjectWithTag("Floor");
		if (gameObject != null)
		{
			gameObject.SetActive(false);
		}
		ReplayUploadManager replayUploadManager = UnityEngine.Object.FindObjectOfType<ReplayUploadManager>();
		UI_Replay uI_Replay = UnityEngine.Object.FindObjectOfType<UI_Replay>();
		// The upload is skipped while a UI_Replay is present in the scene.
		if (replayUploadManager != null && uI_Replay == null)
		{
			replayUploadManager.UploadLevelComplete();
		}
		Levels levels = UnityEngine.Object.FindObjectOfType<Levels>();
		if (levels != null && levels.InGameLevel != null)
		{
			Level inGameLevel = levels.InGameLevel;
			levels.OnInGameLevelComplete();
			this.stars = inGameLevel.GetComponent<Stars>();
			// -1 marks a statistic whose component is absent, so analytics can tell it apart from
			// a real zero.
			int unseenAward = -1;
			if (this.stars != null)
			{
				// Full stars are based on the best award ever, not this game; this picks the video
				// branch later.
				this.hasFullStars = (this.stars.HighestAwarded == Stars.maxStars);
				unseenAward = this.stars.AchievedThisGame;
			}
			int remainingHearts = -1;
			Hearts component = inGameLevel.GetComponent<Hearts>();
			if (component != null)
			{
				remainingHearts = component.Remaining;
			}
			int perfect = -1;
			int great = -1;
			int ok = -1;
			int slow = -1;
			int highStreak = -1;
			float averageBreakTime = -1f;
			Streaks streaks = UnityEngine.Object.FindObjectOfType<Streaks>();
			if (streaks != null)
			{
				perfect = streaks.PerfectBlocks;
				great = streaks.GreatBlocks;
				ok = streaks.OkBlocks;
				slow = streaks.SlowBlocks;
				highStreak = streaks.HighestStreak;
				averageBreakTime = streaks.AverageBreakTime;
			}
			bool superAchieved = false;
			if (this.stars != null)
			{
				superAchieved = this.stars.SuperAchieved;
			}
			int blockCount = 0;
			UI_BlockCounter uI_BlockCounter = UnityEngine.Object.FindObjectOfType<UI_BlockCounter>();
			if (uI_BlockCounter != null)
			{
				blockCount = uI_BlockCounter.Total;
			}
			string lastReplayId = string.Empty;
			ReplayUploadManager replayUploadManager2 = UnityEngine.Object.FindObjectOfType<ReplayUploadManager>();
			if (replayUploadManager2 != null)
			{
				lastReplayId = replayUploadManager2.LastReplayId;
			}
			AnalyticsWrapper analyticsWrapper = UnityEngine.Object.FindObjectOfType<AnalyticsWrapper>();
			if (analyticsWrapper != null)
			{
				string name = inGameLevel.name;
				analyticsWrapper.OnLevelComplete(name, unseenAward, remainingHearts, levels.InGameLevel.blocksBrokenScoring, superAchieved, perfect, great, ok, slow, highStreak, averageBreakTime, blockCount, lastReplayId);
			}
		}
		UI_OnLevelCleared[] array2 = UnityEngine.Object.FindObjectsOfType<UI_OnLevelCleared>();
		for (int j = 0; j < array2.Length; j++)
		{
			UI_OnLevelCleared uI_OnLevelCleared = array2[j];
			uI_OnLevelCleared.enabled = true;
		}
		UI_StarBar_TimeRemaining uI_StarBar_TimeRemaining = UnityEngine.Object.FindObjectOfType<UI_StarBar_TimeRemaining>();
		if (uI_StarBar_TimeRemaining != null)
		{
			uI_StarBar_TimeRemaining.gameObject.SetActive(false);
		}
		UI_StarBar_BlocksSmashed uI_StarBar_BlocksSmashed = UnityEngine.Object.FindObjectOfType<UI_StarBar_BlocksSmashed>();
		if (uI_StarBar_BlocksSmashed != null)
		{
			uI_StarBar_BlocksSmashed.gameObject.SetActive(false);
		}
		if (this.winSound != null)
		{
			AudioSource audioSource = UnityEngine.Object.FindObjectOfType<AudioSource>();
			if (audioSource != null)
			{
				audioSource.PlayOneShot(this.winSound);
			}
		}
		// Retry and Back are always handled. Watch-video is subscribed once: either a reward offer
		// exists, or there is no reward and stars are still short. The two conditions never
		// overlap.
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnGameBackEvent += new Action(this.Game_OnGameBackEvent);
			game.OnLevelRetryEvent += new Action(this.Game_OnLevelRetryEvent);
			if (uI_RewardOffer != null && !uI_RewardOffer.NoReward)
			{
				game.OnFreeOfferClaimedEvent += new Action<bool>(this.Game_FreeOfferClaimed);
				game.OnWatchVideoEvent += new Action<bool>(this.Game_OnWatchVideoEvent);
			}
			if (!this.hasFullStars && (uI_RewardOffer == null || uI_RewardOffer.NoReward))
			{
				game.OnWatchVideoEvent += new Action<bool>(this.Game_OnWatchVideoEvent);
			}
		}
	}

	/// <summary>
	/// Detaches itself, so retry is flagged only once.
	/// </summary>
	private void Game_OnLevelRetryEvent()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnLevelRetryEvent -= new Action(this.Game_OnLevelRetryEvent);
		}
		base.SetStateFlag("SuccessState_retry", true);
	}

	/// <summary>
	/// UI_NextLevel may appear after entry, so it is looked up each frame until found.
	/// </summary>
	protected override void OnUpdate()
	{
		if (this.uiNextLevel == null)
		{
			this.uiNextLevel = UnityEngine.Object.FindObjectOfType<UI_NextLevel>();
		}
		if (this.uiNextLevel == null || !this.uiNextLevel.NextLevelRequested)
		{
			return;
		}
		base.SetStateFlag("SuccessState_done", true);
	}

	protected override void OnExit()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnGameBackEvent -= new Action(this.Game_OnGameBackEvent);
			game.OnWatchVideoEvent -= new Action<bool>(this.Game_OnWatchVideoEvent);
			game.OnVideoWatchedEvent -= new Action<bool>(this.Game_OnVideoWatchedEvent);
			game.OnFreeOfferClaimedEvent -= new Action<bool>(this.Game_FreeOfferClaimed);
			game.OnLevelRetryEvent -= new Action(this.Game_OnLevelRetryEvent);
		}
	}

	/// <summary>
	/// Whatever value arrives, the claim is shown as successful and the prompt is enabled.
	/// </summary>
	private void Game_FreeOfferClaimed(bool success)
	{
		UI_OnLevelCleared uI_OnLevelCleared = UnityEngine.Object.FindObjectOfType<UI_OnLevelCleared>();
		if (uI_OnLevelCleared != null)
		{
			uI_OnLevelCleared.OnOfferClaimed(true, this.hasFullStars);
		}
		UI_RewardPrompt uI_RewardPrompt = UnityEngine.Object.FindObjectOfType<UI_RewardPrompt>();
		if (uI_RewardPrompt != null)
		{
			uI_RewardPrompt.enabled = true;
		}
	}

	/// <summary>
	/// Video flow has two steps. A successful start swaps this listener for the watched listener. A
	/// failed start keeps it, so the player can try again.
	/// </summary>
	private void Game_OnWatchVideoEvent(bool success)
	{
		if (!success)
		{
			return;
		}
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game == null)
		{
			return;
		}
		game.OnWatchVideoEvent -= new Action<bool>(this.Game_OnWatchVideoEvent);
		game.OnVideoWatchedEvent += new Action<bool>(this.Game_OnVideoWatchedEvent);
	}

	private void Game_OnVideoWatchedEvent(bool success)
	{
		if (success)
		{
			// The first video pays the reward offer. offerVideo is then cleared, so the next video
			// awards full stars instead.
			if (this.offerVideo)
			{
				UI_RewardPrompt uI_RewardPrompt = UnityEngine.Object.FindObjectOfType<UI_RewardPrompt>();
				if (uI_RewardPrompt != null)
				{
					uI_RewardPrompt.enabled = true;
				}
				UI_RewardOffer uI_RewardOffer = UnityEngine.Object.FindObjectOfType<UI_RewardOffer>();
				if (uI_RewardOffer != null)
				{
					uI_RewardOffer.RewardOffer_VideoWatched();
				}
				UI_OnLevelCleared uI_OnLevelCleared = UnityEngine.Object.FindObjectOfType<UI_OnLevelCleared>();
				if (uI_OnLevelCleared != null)
				{
					if (this.hasFullStars)
					{
						uI_OnLevelCleared.OnOfferClaimed(true, true);
					}
					else
					{
						uI_OnLevelCleared.OnOfferClaimed(true, false);
					}
				}
				this.offerVideo = false;
			}
			else
			{
				// Completion is reported again after the video upgrades the stars.
				Levels levels = UnityEngine.Object.FindObjectOfType<Levels>();
				if (levels != null && levels.InGameLevel != null)
				{
					Stars component = levels.InGameLevel.GetComponent<Stars>();
					if (component != null)
					{
						component.OnAwardedByVideo();
					}
					levels.OnInGameLevelComplete();
					this.hasFullStars = true;
					UI_OnLevelCleared uI_OnLevelCleared2 = UnityEngine.Object.FindObjectOfType<UI_OnLevelCleared>();
					if (uI_OnLevelCleared2 != null)
					{
						uI_OnLevelCleared2.OnAwardFullStars(true);
					}
				}
			}
		}
		else
		{
			// A failed video clears the done flag, so the state does not end on it.
			base.SetStateFlag("SuccessState_done", false);
		}
	}
}
