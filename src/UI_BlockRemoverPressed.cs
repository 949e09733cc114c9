/*
 * Handles a press on one block-colour button. It plays the press animation, broadcasts the
 * button's block through the static OnButtonPressed event and fires its own tap effect, then asks
 * the scene's BlockDetector to clear that block. A successful clear plays the tap sound, updates
 * the animator's tutorial parameters and launches the projectile and TNT. A failed clear plays the
 * wrong sounds and the projectile's mismatch variant. Whenever the detector reports a mismatch,
 * the wrong-colour, block-meter and no-fail rules are told.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Anim and sound when press
public class UI_BlockRemoverPressed : MonoBehaviour, IPointerDownHandler
{
    public delegate void OnButtonPressedDelegate(Block block);
    /// <summary>
    /// Static, so each subscriber hears presses from every button of this type.
    /// </summary>
    public static event OnButtonPressedDelegate OnButtonPressed;

    // Have block prefab so it knows what block it is
    public Block blockPrefab;
    /// <summary>
    /// A blank button ignores presses and SetInteractable calls entirely.
    /// </summary>
    public bool isBlank;
    /// <summary>
    /// Copied into the shared tap effect instance on every press.
    /// </summary>
    public int index;

    public UI_TapEffect tapEffectPrefab;
    public Canvas tapEffectCanvas;

    private Animator animator;

    private BlockDetector blockDetector;
    private AudioSource audioSource;
    private BlockTutorial blockTutorial;
    private UI_ProjectileEffect projectile;
    private Rule_WrongColour wrongColour;
    private Rule_BlockMeter blockMeter;
    private Rule_NoFail noFail;
    private UI_TutorialFocus uiTutorialFocus;

    private Button button;
    private Skins skins;

    private UI_HammerAnim hammer;
    private UI_Drill drill;
    private UI_TNT tnt;

    // Need to have a unique instance as it have self tween
    private UI_TapEffect uiTapEffectInstance;

    public bool highlight;
    public RectTransform focusTarget;

    /// <summary>
    /// Set by OnDetected and cleared by OnNotDetected; the animator's detectedBlock flag only
    /// follows it at Start, OnDetected and after a successful clear.
    /// </summary>
    private bool detected = false;

    public bool Detected { get { return detected; } }

    void Start()
    {
        // try to find hammer to animate it
        drill = FindObjectOfType<UI_Drill>();
        hammer = FindObjectOfType<UI_HammerAnim>();
        tnt = FindObjectOfType<UI_TNT>();
        blockTutorial = FindObjectOfType<BlockTutorial>();
        projectile = FindObjectOfType<UI_ProjectileEffect>();
        wrongColour = FindObjectOfType<Rule_WrongColour>();
        blockMeter = FindObjectOfType<Rule_BlockMeter>();
        noFail = FindObjectOfType<Rule_NoFail>();
        uiTutorialFocus = FindObjectOfType<UI_TutorialFocus>();

        // Retrieve AudioSource
        Canvas canvas = transform.parent.parent.GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            audioSource = canvas.GetComponent<AudioSource>();
        }

        button = GetComponent<Button>();
        animator = GetComponent<Animator>();

        // initial state
        if (animator != null)
        {
            animator.SetBool("detectedBlock", detected);
        }

        // retrieve current skin tap prefab
        skins = FindObjectOfType<Skins>();
        // The tap effect prefab comes from the current skin, replacing any inspector value;
        // without a skin no instance is made, and presses show no tap effect.
        if (skins != null && skins.CurrentTapButtonSkin != null)
        {
            tapEffectPrefab = skins.CurrentTapButtonSkin.tapEffectPrefab;

            // create instance
            uiTapEffectInstance = Instantiate(tapEffectPrefab);

            if (tapEffectCanvas != null && tapEffectPrefab != null)
            {
                // Masked tap effects keep the canvas in its parent's sort order, while unmasked
                // ones make the canvas use its own.
                tapEffectCanvas.overrideSorting = !tapEffectPrefab.isMasked;
            }
        }
    }

    void Update()
    {
        if (animator != null)
        {
            // Follows the in-game time layer, so press animations slow or pause with the game.
            animator.speed = TimeLayers.InGame.scale;
        }
    }

    /// <summary>
    /// Fires on pointer down, so a press counts before the finger is released.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        Trigger();
    }

    /// <summary>
    /// Runs the same press logic without needing a pointer event.
    /// </summary>
    public void ReplayTrigger()
    {
        Trigger();
    }

    void Trigger()
    {
        // Disabled or blank buttons do nothing, not even the press animation.
        if (button == null || !button.interactable || isBlank)
        {
            return;
        }

        if (animator != null)
        {
            animator.SetTrigger("Pressed");
        }

        // By this point the press animation has already played, even when the prefab is missing.
        if (blockPrefab == null)
        {
            Debug.LogError("Missing block prefab!");
            return;
        }

        // Notify other it is pressed (drill)
        if (OnButtonPressed != null)
        {
            // Subscribers hear every press, right or wrong, before the detector decides.
            OnButtonPressed(blockPrefab);
        }

        // trigger tap effect too
        if (tapEffectPrefab != null && uiTapEffectInstance != null)
        {
            // assign index
            uiTapEffectInstance.index = index;

            uiTapEffectInstance.OnInGame();
            uiTapEffectInstance.OnTap();
        }

        // Looked up on the first press and cached; with no detector in the scene, the press ends
        // after the tap effect, with no sound and no rule checks.
        if (blockDetector == null) {
            blockDetector = FindObjectOfType<BlockDetector>();

            // do nothing
            if (blockDetector == null) {
                return;
            }
        }

        if (blockDetector.AttemptClear(blockPrefab)) {
            if (SoundList.Instance.tapSound != null && audioSource != null)
            {
                audioSource.PlayOneShot(SoundList.Instance.tapSound);
            }

            if (animator != null)
            {
                animator.SetBool("detectedBlock", detected);

                // The break count goes to the animator only when positive; otherwise it is 0,
                // which also covers a scene without a tutorial.
                if (blockTutorial != null && blockTutorial.breaksNeeded > 0)
                {
                    animator.SetInteger("breaksNeeded", blockTutorial.breaksNeeded);
                }
                else
                {
                    animator.SetInteger("breaksNeeded", 0);
                }
            }

          

            if (projectile != null)
            {
                projectile.TriggerEffect(blockPrefab, false);
            }

            if (tnt != null) {
                tnt.Explode();
            }
        } else {
            if (audioSource != null)
            {
                // The generic wrong tap always plays here, and the skin's wrong-colour sound is
                // layered on only while the detector holds blocks.
                if (SoundList.Instance.tapWrongSound != null)
                {
                    audioSource.PlayOneShot(SoundList.Instance.tapWrongSound);
                }

                // Has the actual wrong colour press
                if (blockDetector.detectedBlocks.Count != 0 && skins != null && skins.CurrentSoundSkin != null && skins.CurrentSoundSkin.wrongColourSound != null)
                {
                    audioSource.PlayOneShot(skins.CurrentSoundSkin.wrongColourSound);
                }
            }

            if (projectile != null)
            {
                projectile.TriggerEffect(blockPrefab, true);
            }
        }

        // Checked after either outcome, so the rules follow the detector's own mismatch flag
        // rather than AttemptClear's return value.
        if (blockDetector.LastWasMismatch) {
            if (noFail != null) {
                noFail.OnWrongColour();
            }

            if (wrongColour != null) { 
                wrongColour.OnWrongColour(this);
            }

            if (blockMeter != null) {
                blockMeter.OnWrongColour();
            }
        }
    }

    public void SetInteractable(bool isInteractable)
    {
        if (isBlank)
        {
            return;
        }

        // Fetches the Button itself, so this works when called before Start has run.
        if (button == null)
        {
            button = GetComponent<Button>();

            if (button == null) { 
                return;
            }
        }

        button.interactable = isInteractable;
    }

    /// <summary>
    /// Pushes the tutorial's subtle flag and break count to the animator. It points the tutorial
    /// focus at focusTarget only for a non-subtle step that still needs breaks, and clears the
    /// focus otherwise. With a null tutorial, only the detected field changes.
    /// </summary>
    public void OnDetected(BlockTutorial blockTutorial)
    {
        this.detected = true;

        if (blockTutorial != null)
        {
            if (animator != null)
            {
                animator.SetBool("detectedBlock", detected);
                animator.SetBool("isSubtle", blockTutorial.isSubtle);
                animator.SetInteger("breaksNeeded", blockTutorial.breaksNeeded);
            }

            // only focus if not subtle
            if (!blockTutorial.isSubtle && blockTutorial.breaksNeeded > 0)
            {
                if (uiTutorialFocus != null)
                {
                    uiTutorialFocus.Focus = focusTarget;
                }
            }
            else {
                if (uiTutorialFocus != null)
                {
                    uiTutorialFocus.Focus = null;
                }
            }
        }
    }

    public void OnNotDetected()
    {
        // Only the field changes; the animator keeps its detectedBlock value until the next Start,
        // OnDetected or successful clear.
        this.detected = false;
    }
}
