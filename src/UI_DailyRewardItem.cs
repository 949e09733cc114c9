/*
 * One cell of the daily-rewards panel. Attach binds a RewardItem, copies its coin flag and shows
 * its name and icon. It listens for a click only when an owning UI_DailyRewards was set first. A
 * click logs the claim, grants the item and plays the Claimed animation with sound, plus particles
 * for coins. Two seconds later it tells the owner to record the claim and close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_DailyRewardItem : MonoBehaviour {
	public TextMeshProUGUI text;
	public Image icon;
	public UI_DailyRewards dailyReward;
	public Animator animator;
	public bool IsCoinReward;
	public AudioClip coinClip;
	public int Day;

	private Button button;
	private RewardItem item;
	private AnalyticsWrapper analytics;


	void Start () {
		if (text == null) {
			text = gameObject.GetComponentInChildren<TextMeshProUGUI>();
		}

		if (icon == null) {
			icon = gameObject.GetComponentInChildren<Image>();
		}

		button = GetComponent<Button>();
		// Replaces any Animator set in the inspector with this object's own.
		animator = GetComponent<Animator>();
	}

	public void Attach(GameObject objectItem) {
		if (objectItem == null) {
			return;
		}

		item = objectItem.GetComponent<RewardItem>();

		if (item != null) {
			IsCoinReward = item.isCoin;
		}

		if (dailyReward != null) {
			button = GetComponent<Button>();

			if (button != null) {
				button.onClick.AddListener(OnGet);
			}
		}

		RefreshUI();
	}

	public void Available() {
		if (animator != null) {
			animator.SetTrigger("Available");
		}
	}

	public void Claimed() {
		if (animator != null) {
			animator.SetTrigger("Claimed");
		}
	}

	private void OnGet() {
		// One claim per item: later clicks before the panel closes grant nothing.
		button.onClick.RemoveListener(OnGet);

		if (analytics == null) {
			analytics = FindObjectOfType<AnalyticsWrapper>();
		}

		if (analytics != null) {
			Dictionary<string, object> options = new Dictionary<string, object>();

			options.Add("DAY", Day);
			// Day is read at click time, so the owner may set it after Attach.
			options.Add("REWARD", item.detailedName);

			analytics.LogGenericEvent("ON_REWARD_CLAIMED", options);
		}

		item.OnGet();
		Claimed();

		AudioSource source = GetComponent<AudioSource>();

		if (IsCoinReward) {
			ParticleSystem particle = GetComponentInChildren<ParticleSystem>();

			if (particle != null) {
				particle.Play();
			}

			if (source != null) {
				// Coin rewards swap in the coin clip; other rewards play whatever clip the source
				// already holds.
				source.clip = coinClip;
			}
		}

		if (source != null) {
			source.Play();
		}

		// The delay lets the claim animation and sound play before the panel closes.
		Invoke("ClaimedItem", 2f);
	}

	public void ClaimedItem() {
		dailyReward.ClaimReward();
	}

	public void RefreshUI() {
		if (item == null) {
			return;
		}

		if (text != null) {
			text.text = item.displayName;
		}

		if (icon != null) {
			icon.sprite = item.icon;
		}
	}
}
