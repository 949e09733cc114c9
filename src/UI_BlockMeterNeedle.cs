/*
 * Turns a needle gauge to show Rule_BlockMeter's currentValue as a percentage, mapped onto 0 to
 * 180 degrees. Each frame it picks a band light, eases the needle towards the target angle, and
 * runs hot-streak particles above 160 degrees. Block-break events reset the streak timer, and a
 * break at full scale also shakes the whole gauge through a coroutine.
 */
using UnityEngine;

public class UI_BlockMeterNeedle : MonoBehaviour
{
    [HideInInspector]
    public Rule_BlockMeter blockRule;
    public GameObject[] lights;
    public RectTransform needle;
    public ParticleSystem hotStreakParticles;
    public float particleTimer = 5f;
    public float shakeTime = 0.5f;
    public float shakeRange = 5f;
    public float lerpSpeed = 15f;

    float ratio;
    /// <summary>
    /// Full scale: a ratio of 1 maps to 180 degrees.
    /// </summary>
    float maxRotation = 180f;
    float angle;
    float currentAngle;
    int lightIndex;

    float waitTime;
    float hotstreakTimer;
    bool playerIsIdle;

    Coroutine gaugeShaking;
    Quaternion transformDefaultRotation;
    Animator anim;

    // Update is called once per frame
    void Update ()
    {
        if (blockRule != null)
        {
            // The lights read the angle from the previous frame, because UpdateNeedle sets it
            // afterwards.
            UpdateLights();
            UpdateNeedle();
            HotstreakEffects();
        }
    }

    private void OnEnable()
    {
        BlockDetector.OnBlockBrokenEvent += BlockMeterNeedle_BlockBreak;

        anim = GetComponent<Animator>();
        blockRule = FindObjectOfType<Rule_BlockMeter>();

        if (blockRule == null)
            gameObject.SetActive(false);

        GetDefaultValues();
    }

	private void OnDisable()
	{
        BlockDetector.OnBlockBrokenEvent -= BlockMeterNeedle_BlockBreak;
	}
	public void UpdateNeedle()
    {
		ratio = blockRule.currentValue / 100;
		// For example, a currentValue of 50 gives a ratio of 0.5 and an angle of 90.
		angle = maxRotation * ratio;

		Vector3 v;
		Quaternion q;

		v = new Vector3(needle.rotation.x, needle.rotation.y, -angle);
		q = Quaternion.Euler(v);

		// Slerp-style easing: each frame the needle turns a lerpSpeed*deltaTime fraction of the
		// way towards the target.
		needle.rotation =  Quaternion.Lerp(needle.rotation, q, lerpSpeed * TimeLayers.InGame.deltaTime);
        
		// Only an exact full-scale angle counts here. The needle then jitters 1 to 3 degrees back
		// each frame, because the int form of Random.Range excludes its upper bound.
		if (angle == maxRotation && playerIsIdle == false)
		{
            float a = angle + Random.Range(-3, 0);
            needle.eulerAngles = new Vector3(needle.rotation.x, needle.rotation.y, -a);
		}
	}

	public void UpdateLights()
	{
		// Bands: below 60 degrees is red (light 0), above 120 is green (light 2), and anything
		// else is idle.
		if (angle < 60)
		{
			lightIndex = 0;
			anim.SetTrigger ("pulse_redlight");
		}

		else if (angle > 120)
		{
			lightIndex = 2;
			anim.SetTrigger ("pulse_greenlight");
		}

		else
		{
			lightIndex = 1;
			anim.SetTrigger ("back_to_idle");
		}

		TurnOnLight (lightIndex);
	}

	private void HotstreakEffects()
	{
		if (playerIsIdle == false)
		{   
			// Above 160 degrees, which is a ratio over about 0.89, particles play every
			// particleTimer seconds. waitTime is set to particleTimer on enable, so the first
			// burst waits one full interval.
			if (angle > 160)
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
			// Particles stop once the streak timer runs out, and further bursts are blocked until
			// the next block break.
			hotstreakTimer -= TimeLayers.InGame.deltaTime;

			if (hotstreakTimer <= 0)
			{
				hotStreakParticles.Stop();
				playerIsIdle = true;
			}
		}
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

	private void BlockMeterNeedle_BlockBreak()
	{
		if (angle == maxRotation)
		{
			if (gaugeShaking == null)
			{
				gaugeShaking = StartCoroutine(ShakeGauge());
			}

			else
			{
				// Before a new shake starts, the running one is stopped and the rotation is put
				// back, so the new shake is centred on the rest pose and not on a shaken one.
				StopCoroutine(gaugeShaking);
				ResetTransformRotation();
				gaugeShaking = StartCoroutine(ShakeGauge());
			}
		}

		playerIsIdle = false;
		hotstreakTimer = Streaks.BLOCK_GREAT_TIME;
	}

	private System.Collections.IEnumerator ShakeGauge()
	{
        float elapsed = 0;
        Vector3 defaultRotation = transformDefaultRotation.eulerAngles;

        while (elapsed < shakeTime)
		{
            elapsed += Time.deltaTime;
            // Picks an offset in [-shakeRange/2, shakeRange/2): a range of 5 gives -2.5 to 2.5
            // degrees around the default z rotation. This uses scaled Time.deltaTime, not the
            // in-game time layer.
            float zRotation = Random.value * shakeRange - (shakeRange / 2);
            transform.eulerAngles = new Vector3(defaultRotation.x, defaultRotation.y, defaultRotation.z + zRotation);
            yield return null;
        }

        // Restores the exact rest rotation once the shake time has passed.
        transform.rotation = transformDefaultRotation;
	}

	private void GetDefaultValues()
	{
		transformDefaultRotation = transform.rotation;
		waitTime = particleTimer;
	}

	private void ResetTransformRotation()
	{
		transform.rotation = transformDefaultRotation;
	}
}
