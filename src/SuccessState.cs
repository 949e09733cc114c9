/*
 * Game state entered when a level is won. On entry it tears down the play area, records the
 * completion and sends analytics, reveals the level-cleared UI, plays a win sound and subscribes
 * to Game events for back, retry, free offer and video. The handlers and OnUpdate set the
 * SuccessState_done and SuccessState_retry flags, which both start false on each entry. A video
 * takes two steps: a successful watch request swaps the handler over to the video-watched event,
 * and that result either completes a reward offer or awards full stars.
 */
using System;
using UnityEngine;

public class SuccessState : BaseGameState
{
	/// <summary>
	/// True when the level's highest awarded stars equal Stars.maxStars; it is also set once stars
	/// are granted by video.
	/// </summary>
	private bool hasFullStars;
	/// <summary>
	/// Copied from UI_RewardOffer.VideoRequired on entry. It decides whether a watched video
	/// completes the reward offer or awards stars, and it is cleared after the first offer use.
	/// </summary>
	private bool offerVideo;
	public AudioClip winSound;
	private Stars stars;
	private UI_NextLevel uiNextLevel;
	/// <summary>
	/// PlayerPrefs key for the retry count, which is reset to 0 when a level is won.
	/// </summary>
	private static string retries = "retries";

	private void OnDestroy()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnGameBackEvent -= this.Game_OnGameBackEvent;
			game.OnWatchVideoEvent -= this.Game_OnWatchVideoEvent;
			game.OnVideoWatchedEvent -= this.Game_OnVideoWatchedEvent;
			game.OnLevelRetryEvent -= this.Game_OnLevelRetryEvent;
		}
	}

	/// <summary>
	/// A back press ends the state and stops listening for new video requests.
	/// </summary>
	private void Game_OnGameBackEvent()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnWatchVideoEvent -= this.Game_OnWatchVideoEvent;
		}
		base.SetStateFlag("SuccessState_done", true);
	}

	protected override void OnEnter()
	{
		PlayerPrefs.SetFloat(SuccessState.retries, 0f);
		this.uiNextLevel = UnityEngine.Object.FindObjectOfType<UI_NextLevel>();
		base.SetStateFlag("SuccessState_done", false);
		base.SetStateFlag("SuccessState_retry", false);
		Track track = UnityEngine.Object.FindObjectOfType<Track>();
		if (track != null)
		{
			track.DropBlocks();
		}
		UI_BlockButtons uiBlockButtons = UnityEngine.Object.FindObjectOfType<UI_BlockButtons>();
		if (uiBlockButtons != null)
		{
			uiBlockButtons.Clear();
		}
		UI_Timer uiTimer = UnityEngine.Object.FindObjectOfType<UI_Timer>();
		if (uiTimer != null)
		{
			uiTimer.OnGameComplete();
		}
		foreach (UI_OnGameOver uiOnGameOver in UnityEngine.Object.FindObjectsOfType<UI_OnGameOver>())
		{
			uiOnGameOver.Trigger();
		}
		UI_RewardOffer uiRewardOffer = UnityEngine.Object.FindObjectOfType<UI_RewardOffer>();
		if (uiRewardOffer != null)
		{
			this.offerVideo = uiRewardOffer.VideoRequired;
		}
		GameObject floor = GameObject.FindGameObjectWithTag("Floor");
		if (floor != null)
		{
			floor.SetActive(false);
		}
		ReplayUploadManager replayUploadManager = UnityEngine.Object.FindObjectOfType<ReplayUploadManager>();
		UI_Replay uiReplay = UnityEngine.Object.FindObjectOfType<UI_Replay>();
		// Level completion is uploaded only when no UI_Replay is present in the scene.
		if (replayUploadManager != null && uiReplay == null)
		{
			replayUploadManager.UploadLevelComplete();
		}
		Levels levels = UnityEngine.Object.FindObjectOfType<Levels>();
		if (levels != null && levels.InGameLevel != null)
		{
			// Captured before OnInGameLevelComplete is called; the star and heart data are read
			// from this reference afterwards.
			Level inGameLevel = levels.InGameLevel;
			levels.OnInGameLevelComplete();
			this.stars = inGameLevel.GetComponent<Stars>();
			// Each analytics value defaults to -1 when its source component is missing (blockCount
			// defaults to 0 and the replay id to empty).
			int unseenAward = -1;
			if (this.stars != null)
			{
				// Example: if Stars.maxStars is 3 and HighestAwarded is 3, hasFullStars is true,
				// and no video handler is subscribed below unless a reward offer is active.
				this.hasFullStars = (this.stars.HighestAwarded == Stars.maxStars);
				unseenAward = this.stars.AchievedThisGame;
			}
			int remainingHearts = -1;
			Hearts hearts = inGameLevel.GetComponent<Hearts>();
			if (hearts != null)
			{
				remainingHearts = hearts.Remaining;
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
			UI_BlockCounter uiBlockCounter = UnityEngine.Object.FindObjectOfType<UI_BlockCounter>();
			if (uiBlockCounter != null)
			{
				blockCount = uiBlockCounter.Total;
			}
			string lastReplayId = string.Empty;
			if (replayUploadManager != null)
			{
				lastReplayId = replayUploadManager.LastReplayId;
			}
			AnalyticsWrapper analyticsWrapper = UnityEngine.Object.FindObjectOfType<AnalyticsWrapper>();
			if (analyticsWrapper != null)
			{
				analyticsWrapper.OnLevelComplete(inGameLevel.name, unseenAward, remainingHearts, levels.InGameLevel.blocksBrokenScoring, superAchieved, perfect, great, ok, slow, highStreak, averageBreakTime, blockCount, lastReplayId);
			}
		}
		foreach (UI_OnLevelCleared uiOnLevelCleared in UnityEngine.Object.FindObjectsOfType<UI_OnLevelCleared>())
		{
			uiOnLevelCleared.enabled = true;
		}
		UI_StarBar_TimeRemaining timeBar = UnityEngine.Object.FindObjectOfType<UI_StarBar_TimeRemaining>();
		if (timeBar != null)
		{
			timeBar.gameObject.SetActive(false);
		}
		UI_StarBar_BlocksSmashed starBar = UnityEngine.Object.FindObjectOfType<UI_StarBar_BlocksSmashed>();
		if (starBar != null)
		{
			starBar.gameObject.SetActive(false);
		}
		if (this.winSound != null)
		{
			AudioSource audioSource = UnityEngine.Object.FindObjectOfType<AudioSource>();
			if (audioSource != null)
			{
				audioSource.PlayOneShot(this.winSound);
			}
		}
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnGameBackEvent += this.Game_OnGameBackEvent;
			game.OnLevelRetryEvent += this.Game_OnLevelRetryEvent;
			// The two OnWatchVideoEvent subscriptions exclude each other. A live reward offer
			// always listens; otherwise the handler listens only while stars are not full, so it
			// is added at most once per entry.
			if (uiRewardOffer != null && !uiRewardOffer.NoReward)
			{
				game.OnFreeOfferClaimedEvent += this.Game_FreeOfferClaimed;
				game.OnWatchVideoEvent += this.Game_OnWatchVideoEvent;
			}
			if (!this.hasFullStars && (uiRewardOffer == null || uiRewardOffer.NoReward))
			{
				game.OnWatchVideoEvent += this.Game_OnWatchVideoEvent;
			}
		}
	}

	/// <summary>
	/// Retry is handled once: the handler unsubscribes itself before raising the retry flag.
	/// </summary>
	private void Game_OnLevelRetryEvent()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnLevelRetryEvent -= this.Game_OnLevelRetryEvent;
		}
		base.SetStateFlag("SuccessState_retry", true);
	}

	/// <summary>
	/// UI_NextLevel may not exist yet on entry, so it is looked up each frame until found; a
	/// next-level request then raises the done flag.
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

	/// <summary>
	/// Removes every handler that OnEnter or the watch-video handler may have added.
	/// </summary>
	protected override void OnExit()
	{
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null)
		{
			game.OnGameBackEvent -= this.Game_OnGameBackEvent;
			game.OnWatchVideoEvent -= this.Game_OnWatchVideoEvent;
			game.OnVideoWatchedEvent -= this.Game_OnVideoWatchedEvent;
			game.OnFreeOfferClaimedEvent -= this.Game_FreeOfferClaimed;
			game.OnLevelRetryEvent -= this.Game_OnLevelRetryEvent;
		}
	}

	/// <summary>
	/// Ignores success: it always reports the offer as claimed, passing whether stars are full, and
	/// enables the reward prompt.
	/// </summary>
	private void Game_FreeOfferClaimed(bool success)
	{
		UI_OnLevelCleared uiOnLevelCleared = UnityEngine.Object.FindObjectOfType<UI_OnLevelCleared>();
		if (uiOnLevelCleared != null)
		{
			uiOnLevelCleared.OnOfferClaimed(true, this.hasFullStars);
		}
		UI_RewardPrompt uiRewardPrompt = UnityEngine.Object.FindObjectOfType<UI_RewardPrompt>();
		if (uiRewardPrompt != null)
		{
			uiRewardPrompt.enabled = true;
		}
	}

	/// <summary>
	/// A failed watch keeps this subscription, so a later request is still handled. On success this
	/// handler is replaced by the video-watched one, so it completes at most once.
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
		game.OnWatchVideoEvent -= this.Game_OnWatchVideoEvent;
		game.OnVideoWatchedEvent += this.Game_OnVideoWatchedEvent;
	}

	private void Game_OnVideoWatchedEvent(bool success)
	{
		if (success)
		{
			// With a video-required offer, the watched video completes the offer. Clearing
			// offerVideo sends any later successful video to the star-award branch.
			if (this.offerVideo)
			{
				UI_RewardPrompt uiRewardPrompt = UnityEngine.Object.FindObjectOfType<UI_RewardPrompt>();
				if (uiRewardPrompt != null)
				{
					uiRewardPrompt.enabled = true;
				}
				UI_RewardOffer uiRewardOffer = UnityEngine.Object.FindObjectOfType<UI_RewardOffer>();
				if (uiRewardOffer != null)
				{
					uiRewardOffer.RewardOffer_VideoWatched();
				}
				UI_OnLevelCleared uiOnLevelCleared = UnityEngine.Object.FindObjectOfType<UI_OnLevelCleared>();
				if (uiOnLevelCleared != null)
				{
					if (this.hasFullStars)
					{
						uiOnLevelCleared.OnOfferClaimed(true, true);
					}
					else
					{
						uiOnLevelCleared.OnOfferClaimed(true, false);
					}
				}
				this.offerVideo = false;
			}
			else
			{
				// Without an offer, the video grants full stars: Stars records the video award,
				// the level is completed again, and the cleared UI is told that stars are full.
				Levels levels = UnityEngine.Object.FindObjectOfType<Levels>();
				if (levels != null && levels.InGameLevel != null)
				{
					Stars levelStars = levels.InGameLevel.GetComponent<Stars>();
					if (levelStars != null)
					{
						levelStars.OnAwardedByVideo();
					}
					levels.OnInGameLevelComplete();
					this.hasFullStars = true;
					UI_OnLevelCleared uiOnLevelCleared = UnityEngine.Object.FindObjectOfType<UI_OnLevelCleared>();
					if (uiOnLevelCleared != null)
					{
						uiOnLevelCleared.OnAwardFullStars(true);
					}
				}
			}
		}
		else
		{
			// A failed video clears the done flag, undoing an earlier back press.
			base.SetStateFlag("SuccessState_done", false);
		}
	}
}
