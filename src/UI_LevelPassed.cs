/*
 * Animates the level-complete panel: the score and clear time count up from zero over timeToTickUp
 * seconds while up to three stars drop at quarter intervals, followed by particles, a "Super"
 * state for a maximum score, and a finishing sound. OnEnable resets the per-showing flags, finds
 * BlocksBrokenScoring, Levels and Streaks, and reads the level's star ratios. StartTimer reads the
 * final score, the maximum and the clear time, then starts the count. Update advances the count
 * each frame on the in-game time layer, and UpdateRatingFixedTime releases the stars; the
 * remaining public methods are hooks for audio, particles and star drops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_LevelPassed : MonoBehaviour {
    
    public TextMeshProUGUI scoreText;

    public TextMeshProUGUI timerText;

    public float timeToTickUp;
    
    public ParticleSystem superParticles;
    
    public bool onFullStars;
    
    public AudioClip scoreFinishClip;
    
    public AudioSource superAudio;
    
    [Header("Stars")] 

    public UI_StarScore star1;

    /// <summary>
    /// Fraction of maxScore needed for the first star, read from the level's Stars component;
    /// star2Ratio and star3Ratio work the same way for the other two stars.
    /// </summary>
    private float star1Ratio;

    public UI_StarScore star2;

    private float star2Ratio;
    
    public UI_StarScore star3;
    
    private float star3Ratio;

    /// <summary>
    /// Number of stars earned this game, read in FixedTimeRatingSetup; when it is zero, Update
    /// fires "NoStar" instead of dropping stars.
    /// </summary>
    private int starsAchieved = 0;
    
    private float timer; // for intervals
    private float interval; // time / 4, then works backwards

    private float currentTime;
    private float currentScore;
    private float targetScore;
    private float maxScore;

    private float timerCurrent;
    private float timerTarget;

    /// <summary>
    /// While this is true Update does no counting. It is true at start and on every enable, becomes
    /// false in StartTimer, and turns true again when the count finishes.
    /// </summary>
    private bool reset = true; //flips this to true to stop doing all this stuff

    private BlocksBrokenScoring bbs;
    private Levels levels;
    private Streaks streaks;

    private Animator animator;
    private AudioSource audioSource;
    
    /// <summary>
    /// super guards the "Super" trigger so it fires at most once per showing; the Toggled flags do
    /// the same for each star and for the particle burst.
    /// </summary>
    private bool super = false;
    private bool shining = false;

    private bool star1Toggled = false;
    private bool star2Toggled = false;
    private bool star3Toggled = false;
    private bool particlesToggled = false;

    private void OnEnable () {

        currentScore = 0;
        timerCurrent = 0;
        // maxScore starts at 1 so that score ratios are defined before StartTimer reads the real
        // maximum.
        maxScore = 1;
        super = false;

        reset = true;

        star1Toggled = false;
        star2Toggled = false;
        star3Toggled = false;
        particlesToggled = false;

        bbs = FindObjectOfType<BlocksBrokenScoring>();
        levels = FindObjectOfType<Levels>();
        streaks = FindObjectOfType<Streaks>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        if (levels != null && levels.InGameLevel != null) {
            
            Stars starsOnGame = levels.InGameLevel.GetComponent<Stars>();
            
            if (starsOnGame != null) {
                star1Ratio = starsOnGame.star1Ratio;
                star2Ratio = starsOnGame.star2Ratio;
                star3Ratio = starsOnGame.star3Ratio;
            }
        }
        
        if (animator != null) {
            animator.SetTrigger("Display");
        }
    }

    public void StartTimer () {

        // Without BlocksBrokenScoring, the score, maximum and clear time are not refreshed, and
        // currentTime is not reset for a new count.
        if (bbs != null) {
            
            targetScore = bbs.CurrentScore;
            maxScore = bbs.MaximumScore;

            if (streaks != null) {
                timerTarget = streaks.TimeToClear;
            }

            currentTime = timeToTickUp;
        }

        // FixedTimeRatingSetup reads levels.InGameLevel without a null check, so StartTimer needs
        // an in-game level.
        FixedTimeRatingSetup();
        audioSource.Play();
        reset = false;
    }

    private void Update () {

        // shining is never cleared, so "FullStars" fires at most once in this component's
        // lifetime, and it can fire before StartTimer.
        if (onFullStars && !shining) {

            shining = true;
            
            animator.SetTrigger("FullStars");
        }

        if (reset) {
            return;
        }

        if (currentTime > 0) {
            
            currentTime -= TimeLayers.InGame.deltaTime;
            
            // Both values follow the elapsed fraction. With timeToTickUp 2 and 0.5 s gone,
            // currentTime is 1.5 and the ratio is (2 - 1.5) / 2 = 0.25, so a target of 8000 shows
            // as 2000. Mathf.Min holds the ratio at 1 once currentTime passes zero.
            float ratio = Mathf.Min(1f, (timeToTickUp - currentTime) / timeToTickUp);
            
            currentScore = ratio * targetScore;
            timerCurrent = ratio * timerTarget;
            
            // The score shows as six digits, so 2000 becomes "002000"; the time shows with one
            // decimal and a trailing "s".
            scoreText.text = ZeroFill(Mathf.RoundToInt(currentScore), 6);
            
            timerText.text = Math.Round(timerCurrent, 1) + "s";

            // With no stars earned, "NoStar" is set on every counting frame instead of any star
            // being released.
            if (starsAchieved == 0) {
                
                if (animator != null) {
                    animator.SetTrigger("NoStar");
                }
            }
            else {
                UpdateRatingFixedTime();
            }

        } else {

            // The final frame stops the count audio, plays the finish clip, and snaps the display
            // to the exact target score and to the clear time rounded to one decimal.
            AudioComplete();

            reset = true;
            currentScore = targetScore;
            timerCurrent = (float)Math.Round(timerTarget, 1);

            scoreText.text = ZeroFill(Mathf.RoundToInt(currentScore), 6);
            
            timerText.text = Math.Round(timerCurrent, 1) + "s";

            // "StarIdle" is set only when the score fell short of the maximum.
            if (animator != null && bbs != null && bbs.CurrentScore < bbs.MaximumScore) {
                animator.SetTrigger("StarIdle");
            }
        }
    }

    /// <summary>
    /// Enables each star once currentScore / maxScore reaches its ratio, for example ratio 0.5 with
    /// 3000 of 6000 shown, and sets "Super" once the fraction reaches 1.
    /// </summary>
    private void UpdateStars () {

        if (!star1Toggled && star1Ratio <= currentScore / maxScore) {
            star1.enabled = true;
            star1Toggled = true;
            Pulse();
        }

        if (!star2Toggled && star2Ratio <= currentScore / maxScore) {
            star2.enabled = true;
            star2Toggled = true;
            Pulse();
        }

        if (!star3Toggled && star3Ratio <= currentScore / maxScore) {
            star3.enabled = true;
            star3Toggled = true;
            Pulse();
        }


        if (currentScore / maxScore >= 1f && !super) {

            if (animator != null) {
                super = true;
                animator.SetTrigger("Super");
            }
        }
    }

    /// <summary>
    /// timer starts at timeToTickUp like currentTime and loses the same delta each frame, so the
    /// quarter marks line up with the count. With timeToTickUp 2 the interval is 0.5, and the marks
    /// fall after 0.5, 1, 1.5 and 2 seconds.
    /// </summary>
    private void FixedTimeRatingSetup () {
        timer = timeToTickUp;
        interval = timeToTickUp / 4f;
        
        Stars s = levels.InGameLevel.GetComponent<Stars>();

        if (s != null) {
            starsAchieved = s.AchievedThisGame;
        }
    }

    private void UpdateRatingFixedTime () {
        
        timer -= TimeLayers.InGame.deltaTime;

        // Each star is released once its quarter mark has passed and the earned count covers it.
        // At the first star that was not earned, the total-score particles are scheduled half a
        // second later instead.
        if (timer <= timeToTickUp - interval && !star1Toggled) {
            
            if (starsAchieved >= 1) {
                
                star1.enabled = true;

                if (animator != null) {
                    animator.SetTrigger("DropStar");
                }
                
                star1Toggled = true;
            }
            else {
                
                if(!particlesToggled) {
                    Invoke("PlayTotalParticles", 0.5f);
                    particlesToggled = true;
                }
            }
        }

        if (timer <= timeToTickUp - interval * 2 && !star2Toggled) {
            
            if (starsAchieved >= 2) {
                
                star2.enabled = true;

                if (animator != null) {
                    animator.SetTrigger("DropStar");
                }
                
                star2Toggled = true;
            }
            else {
                
                if(!particlesToggled) {
                    Invoke("PlayTotalParticles", 0.5f);
                    particlesToggled = true;
                }
            }
        }

        // The third star needs Stars.maxStars earned. Particles are also scheduled here whenever
        // the final score is below the maximum, even if the third star dropped.
        if (timer <= timeToTickUp - interval * 3 && !star3Toggled) {
            
            if (starsAchieved >= Stars.maxStars) {
                
                star3.enabled = true;

                if (animator != null) {
                    animator.SetTrigger("DropStar");
                }

                star3Toggled = true;
            }

            if (targetScore / maxScore < 1f) {
                
                if(!particlesToggled) {
                    Invoke("PlayTotalParticles", 0.5f);
                    particlesToggled = true;
                }
            }
        }

        // At the last mark, a maximum score sets "Super", and particles not yet scheduled are
        // scheduled 0.7 s later; particlesToggled limits the burst to one per showing.
        if (timer <= timeToTickUp - interval * 4) {
            
            if (targetScore >= maxScore) {

                if (!super && animator != null) {
                    super = true;
                    animator.SetTrigger("Super");
                }
            }


            if(!particlesToggled) {
                Invoke("PlayTotalParticles", 0.7f);
                particlesToggled = true;
            }
        }
    }

    private void PlayTotalParticles () {
        
        // UI_Flavour is looked up only when the delayed call fires, and nothing happens if none
        // exists.
        UI_Flavour f = FindObjectOfType<UI_Flavour>();

        if (f != null) {
            f.TotalParticles();
        }
    }

    /// <summary>
    /// The object and the component are both switched on before playing, so the clip sounds even if
    /// the audio object had been disabled.
    /// </summary>
    public void SuperAudio () {

        if (superAudio != null) {
            superAudio.gameObject.SetActive(true);
            superAudio.enabled = true;
            superAudio.Play();
        }
    }

    private void Pulse () {
        
        if (animator == null) {
            return;
        }
    }

    /// <summary>
    /// Passes DestroyStar to each assigned star widget and skips any that are unassigned.
    /// </summary>
    public void DestroyStars () {
        
        if (star1 != null) star1.DestroyStar();
        if (star2 != null) star2.DestroyStar();
        if (star3 != null) star3.DestroyStar();
    }

    /// <summary>
    /// Utility method to Zero-Fill numbers (just adds "0" to the start of numbers)
    /// </summary>
    private string ZeroFill(int number, int numZeros) {
        // For 42 with 6 digits: 42 is 2 digits long, so 4 zeros are added, and "10000" minus its
        // first character gives "0000", making "000042". A negative number gets the sign before
        // the zeros, so -5 gives "-000005". A number of 6 or more digits gets no zeros.
        int absNumber = Mathf.Abs(number);
        int numZerosToAdd = Mathf.Max(0, numZeros -
                                         Mathf.Floor(absNumber).ToString().Length);
        string zeroString = Mathf.Pow(10, numZerosToAdd).ToString().Substring(1);
        if (number < 0) zeroString = '-' + zeroString;
        return zeroString + absNumber;
    }

    public void StartSuperParticles () {

        if (superParticles != null) {
            superParticles.Play();
        }
    }

    /// <summary>
    /// The finish clip plays as a one-shot after the current sound is stopped; without an
    /// AudioSource on this object, nothing plays.
    /// </summary>
    public void AudioComplete () {

        if (audioSource != null) {
            audioSource.Stop();
            audioSource.PlayOneShot(scoreFinishClip);
        }
    }

    /// <summary>
    /// Star1Drop, Star2Drop and Star3Drop forward to Dropped on the matching star and skip
    /// unassigned stars.
    /// </summary>
    public void Star1Drop () {

        if (star1 != null) {
            star1.Dropped();
        }
    }

    public void Star2Drop () {

        if (star2 != null) {
            star2.Dropped();
        }
    }

    public void Star3Drop () {

        if (star3 != null) {
            star3.Dropped();
        }
    }

}
