/*
 * Drives the level-complete smash. OnSmash finds the next-level button and may equip a free
 * reward; SmashButton then hides that button and plays the Smash animation. OnSmashComplete fires
 * either when the rate-game window closes or one second later. Animation events call the two
 * particle triggers. Every frame, the animator and all listed particle systems are rescaled by
 * Time.timeScale against the simulation speeds captured at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections.Generic;



// This requires animator to start with
public class UI_BlockSmash : MonoBehaviour {
	public List<Material> debrisMaterials = new List<Material>();
	public List<ParticleSystem> debrisParticleSystems = new List<ParticleSystem>();
	/// <summary>
	/// Base speeds captured by Refresh, one per debris system at the same index; Update multiplies
	/// them by the time scale.
	/// </summary>
	private List<float> debrisParticleSimulationSpeeds = new List<float>();

	public List<ParticleSystem> otherParticleSystems = new List<ParticleSystem>();
	private List<float> otherParticleSimulationSpeeds = new List<float>();

	private Animator animator;
	public UnityEvent OnSmashComplete;

	private Button nextLevelButton;

	void Start () {
		animator = GetComponent<Animator>();
		Refresh();
	}

	public void OnSmash() {
		UI_NextLevel nextLevel =  FindObjectOfType<UI_NextLevel>();

		if (nextLevel != null) {
			// Cached for SmashButton; if OnSmash never runs, SmashButton leaves the button
			// untouched.
			nextLevelButton = nextLevel.GetComponent<Button>();
		}

		// check have reward, if yes, assign random reward
		UI_RewardOffer rewardOffer = FindObjectOfType<UI_RewardOffer>();

		if (rewardOffer != null)
		{
			// if reward exists

			if (!rewardOffer.NoReward)
			{
				// equip
				if (!rewardOffer.VideoRequired)
				{
					rewardOffer.EquipFreeReward();

					SmashButton();	
				}
				else
				{
					SmashButton();
				}
			}
			else
			{
				SmashButton();
			}
		}
		else {
			SmashButton();
		}
	}

	public void SmashButton() {
		if (nextLevelButton != null) {
			// Hides the button's graphics rather than deactivating its object.
			nextLevelButton.GetComponent<Image>().enabled = false;
			nextLevelButton.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
			nextLevelButton.GetComponentInChildren<Image>().enabled = false;

			// Remove button 

			Transform background = nextLevelButton.transform.Find("Default");

			if (background != null) {
				background.gameObject.SetActive(false);
			}

			Transform shine = nextLevelButton.transform.Find("Shine");

			if (shine != null) {
				shine.GetComponent<Image>().enabled = false;
			}
		}

		if (animator != null) {
			animator.SetTrigger("Smash");
		}

		Levels levels = FindObjectOfType<Levels>();

		// Only levels flagged for rating open the rate window, and CompleteSmash then waits for it
		// to close instead of the one-second delay.
		if (levels != null && levels.InGameLevel != null && levels.InGameLevel.rateGame) {
			// attempt highlight rate button
			UI_RateGame uiRateGame = FindObjectOfType<UI_RateGame>();

			if (uiRateGame != null) {
				uiRateGame.WindowClosed.AddListener(CompleteSmash);
				uiRateGame.Display();
			} else {
				Invoke("CompleteSmash", 1f);
			}
		} else {
			Invoke("CompleteSmash", 1f);
		}
	}

	public void CompleteSmash() {
		OnSmashComplete.Invoke();
	}

	// Called on event of scale transform
	public void TriggerDebrisParticles() {
		foreach (ParticleSystem debris in debrisParticleSystems) {
			debris.Play();
		}
	}

	// Called on event of blocks dropping
	public void TriggerOtherParticles() {
		foreach (ParticleSystem otherParticle in otherParticleSystems) {
			otherParticle.Play();
		}
	}

	void Update() {
		// Read every frame so a slowdown or pause reaches the smash animation and particles; for
		// example, a base speed of 2 at time scale 0.5 runs at 1.
		float targetTimeScale = Time.timeScale;

		if (animator != null) {
			animator.speed = targetTimeScale;
		}

		for (int i = 0, length = debrisParticleSystems.Count; i < length; i++) {
			ParticleSystem particle = debrisParticleSystems[i];
			ParticleSystem.MainModule mainModule = particle.main;

			mainModule.simulationSpeed = targetTimeScale * debrisParticleSimulationSpeeds[i];
		}

		for (int i = 0, length = otherParticleSystems.Count; i < length; i++) {
			ParticleSystem particle = otherParticleSystems[i];
			ParticleSystem.MainModule mainModule = particle.main;

			mainModule.simulationSpeed = targetTimeScale * otherParticleSimulationSpeeds[i];
		}
	}

	private void Refresh() {
		debrisParticleSimulationSpeeds.Clear();
		// Update reads the speed list at each system's index, so both lists must keep the same
		// length; Refresh runs only from Start.
		for (int i = 0, length = debrisParticleSystems.Count; i < length && i < debrisParticleSystems.Count; i++) {
			ParticleSystem particle = debrisParticleSystems[i];
			debrisParticleSimulationSpeeds.Add(particle.main.simulationSpeed);

			// assign material

			if (i < debrisMaterials.Count) {
				ParticleSystemRenderer renderer = particle.GetComponent<ParticleSystemRenderer>();

				renderer.material = debrisMaterials[i];
			}

		}

		otherParticleSimulationSpeeds.Clear();
		foreach (ParticleSystem particle in otherParticleSystems) {

			otherParticleSimulationSpeeds.Add(particle.main.simulationSpeed);
		}
	}
}
