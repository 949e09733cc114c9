/*
 * Drives a vertical fill meter from Rule_BlockMeter's currentValue, which is read as a percentage.
 * Each frame the meter eases its fill bar towards the target, switches on one of three lights by
 * band, and plays hot-streak particles while the fill stays high. Block-break events reset the
 * streak timer, which keeps the particles going.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockMeter : MonoBehaviour
{
	[HideInInspector]
	public Rule_BlockMeter blockRule;
	public RectTransform heightTransform;
	public Image blockMeter;
	public Gradient meterGradient;
	public GameObject[] lights;	
	public RectTransform fillUI;
	[Range (0, 1)]
	public float fillRatio;
	public float fillSpeed;
	private float currentFillRatio;
	private int lightIndex;
	private Animator animator;
	public ParticleSystem hotStreakParticles;
	public float particleTimer = 5f;
	private float prevFillRatio = 0.5f;

	private float waitTime;
	private float hotstreakTimer;
	private bool playerIsIdle;
  
	// Use this for initialization
	void OnEnable () 
	{
		BlockDetector.OnBlockBrokenEvent += BlockMeter_BlockBreak;

		animator = GetComponent<Animator>();

		if (heightTransform == null)
			heightTransform = GetComponent<RectTransform>();

		// If the scene has no meter rule, the meter disables itself.
		blockRule = FindObjectOfType<Rule_BlockMeter>();

		if (blockRule == null)
			gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		BlockDetector.OnBlockBrokenEvent -= BlockMeter_BlockBreak;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (blockRule != null)
			blockMeter.fillAmount = fillRatio = blockRule.currentValue / 100;
		UpdateFill ();
		HotstreakEffects ();
	}

	public void UpdateFill()
	{
		Vector3 v = fillUI.anchoredPosition;
		// Each frame moves a fillSpeed*deltaTime fraction of the way from the last drawn ratio
		// towards the target, so the bar eases in. It starts from 0.5.
		currentFillRatio = Mathf.Lerp (prevFillRatio, fillRatio, 	fillSpeed * TimeLayers.InGame.deltaTime);
		// The bar slides down by the unfilled share of the height: a ratio of 0.25 on a height of
		// 200 gives y = -150.
		v.y = -heightTransform.rect.height * (1-currentFillRatio);
		fillUI.anchoredPosition = v;


		prevFillRatio = currentFillRatio;

		// Bands: below 0.33 is red (light 0), above 0.66 is green (light 2), and anything else is
		// idle (light 1). The trigger is set again on every frame.
		if (currentFillRatio < 0.33f) 
		{
			lightIndex = 0;
			animator.SetTrigger ("pulse_redlight");
		}

		else if (currentFillRatio > 0.66f) 
		{
			lightIndex = 2;
			animator.SetTrigger ("pulse_greenlight");
		}

		else 
		{
			lightIndex = 1;
			animator.SetTrigger ("back_to_idle");
		}
		TurnOnLight (lightIndex);
	}
	private void TurnOnLight(int index)
	{
		for (int i = 0; i < lights.Length;i++)
		{
			if (i == index)
				lights [i].SetActive (true);
			else
				lights [i].SetActive (false);
		}
	}

	private Color ColorFromGradient( float value )
	{
		return meterGradient.Evaluate(value);
	}

	private void BlockMeter_BlockBreak()
	{
		playerIsIdle = false;
		hotstreakTimer = Streaks.BLOCK_GREAT_TIME;
	}

	private void HotstreakEffects()
	{
		if (playerIsIdle == false)
		{   
			// waitTime starts at 0, so particles start on the first frame above 0.8. After that
			// they restart every particleTimer seconds.
			if (currentFillRatio > 0.8f)
			{
				waitTime -= TimeLayers.InGame.deltaTime;

				if (waitTime <= 0)
				{
					hotStreakParticles.Play();
					waitTime = particleTimer;
				}
			}

			else
			{
				if(hotStreakParticles.isPlaying)
				{
					hotStreakParticles.Stop();
					waitTime = particleTimer;
				}
			}
		}

		if (hotStreakParticles.isPlaying)
		{
			// The streak runs out unless block breaks keep resetting it. Before any break the
			// timer is 0, so particles stop on the frame they play, and the meter stays idle until
			// a break.
			hotstreakTimer -= TimeLayers.InGame.deltaTime;
			
			if (hotstreakTimer <= 0)
			{
				hotStreakParticles.Stop();
				playerIsIdle = true;
			}
		}

	}
}
