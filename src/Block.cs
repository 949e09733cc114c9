/*
 * Drives one falling block: it sizes itself from the screen aspect ratio in Start, falls under
 * gravity toward a target position once dropped, and leaves play through Disappear on a matched
 * break or Crack on a miss. Callers use OnSpawn to register the block with its Track and the
 * number UI and to apply the current skin's material and sound, then Drop or SetTargetPos to set
 * where it lands. Setting Dropped shows the visual and lets Update run. Disappear and Crack share
 * the isDisappearing guard, so whichever runs first wins; both unregister the block before a
 * delayed Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    private static string resolutionDebugKey = "debugResolution";
    private static float MUTED_VOLUME = 0.1f; // Volume modifier for missed block sounds
    /// <summary>
    /// Upper bound applied to velocity after each gravity step in Update.
    /// </summary>
    private static float MAX_SPEED = 2f;

    private bool resolutionSet = false;
    /// <summary>
    /// Screen height divided by width, or a debug device's y/x; read only in Start to derive
    /// height.
    /// </summary>
    private float ratio = 1f;
    /// <summary>
    /// isFalling stays true while the block rests on another block, so Update keeps re-checking
    /// what is below it; it clears only on reaching targetPos.
    /// </summary>
    private bool dropped = false, isDisappearing = false, isCracked = false, isFalling = false;
    private float velocity = 0f; // Vertical velocity
    /// <summary>
    /// Reset every dropped frame; set when the downward raycast finds another block whose target y
    /// is not above this one's.
    /// </summary>
    private bool hasBlockage = false;
    private bool blockLock = false; // flag for if this block is locked into place by another
    /// <summary>
    /// Resting y computed from the ray hit point plus this collider's half-height.
    /// </summary>
    private float blockageHeight;

    // Data fields
    public string id = string.Empty;
    public float fallDetectorLength = 1f;
    public List<Material> blockDebriMaterials = new List<Material>();

    // File referenced fields, internal unless needed for data transfer
    private float height = 1; // Height of the block. Used to stack them
    private AudioClip destroySound;

    // Public referenced fields, often used for pre done setup
    public Transform visual;

    public Transform cracked;
    public Transform blockBreaker;
    private bool isFlipped = false;
    public string overrideConfig;
    public MeshRenderer mesh;
    public string type;
    public BlockSmash defaultSmash;
    private BlockSmash blockSmashPrefab;
    public Color trailColor;
    public BoxCollider2D boxCol;
    public GameObject markObject;
    /// <summary>
    /// Debris effect shown on Disappear: either a BlockSmash already under the block or an instance
    /// of blockSmashPrefab created in Start.
    /// </summary>
    private BlockSmash blockSmashInstance;

    // Private accessor fields for internal use only
    private Track track;

    private Collider2D col;
    private Animator animator;
    private AudioSource audioSource;
    private UI_BlockNumbers uiBlockNumbers;
    private DebugManager debugManager;

    // Public accessor fields
    private Vector3 targetPos;

    private int number;

    // Public accessor properties
    public bool Dropped
    {
        get { return dropped; }
        // Setting true also shows the visual; setting false only stops Update's work and leaves
        // the visual as it is.
        set
        {
            dropped = value;
            if (value)
            {
                ActivateBlock();
            }
        }
    }

    public bool IsDisappearing { get { return isDisappearing; } }
    public bool IsCracked { get { return isCracked; } }
    public float Height { get { return height; } }
    public bool IsFlipped { get { return isFlipped; } }
    public Vector3 TargetPos { get { return targetPos; } }
    public int Number { get { return number; } }

    private void ActivateBlock()
    {
        visual.gameObject.SetActive(true);
    }

    /// <summary>
    /// Chooses the debris prefab: the scene SmashEffectManager's override when the manager and its
    /// override both exist, otherwise defaultSmash.
    /// </summary>
    private void SmashEffect()
    {
        SmashEffectManager smashEffectManager = FindObjectOfType<SmashEffectManager>();
        if (smashEffectManager != null && smashEffectManager.SmashOverride != null)
        {
            blockSmashPrefab = smashEffectManager.SmashOverride;
        }
        else
        {
            blockSmashPrefab = defaultSmash;
        }
        if (blockSmashPrefab == null)
        {
            blockSmashPrefab = defaultSmash;
        }
    }

    /// <summary>
    /// Mirrors the visual horizontally by forcing the sign of its x scale, so repeated calls never
    /// compound; the cracked model gets the visual's whole scale. Nothing changes, not even the
    /// flag, when no visual is assigned or the state already matches.
    /// </summary>
    public void SetFlipped(bool _isFlipped)
    {
        if (visual == null) { return; }
        if (isFlipped == _isFlipped) { return; }
        isFlipped = _isFlipped;

        if (isFlipped)
        {
            Vector3 scale = visual.transform.localScale;
            scale.x = -Mathf.Abs(scale.x);
            visual.transform.localScale = scale;
            if (cracked != null) { cracked.transform.localScale = scale; }
        }
        else
        {
            Vector3 scale = visual.transform.localScale;
            scale.x = Mathf.Abs(scale.x);
            visual.transform.localScale = scale;
            if (cracked != null) { cracked.transform.localScale = scale; }
        }
    }

    private void Start()
    {
        debugManager = FindObjectOfType<DebugManager>();

        col = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();

        SmashEffect();

        // A child tagged SmashParticles takes precedence over the first BlockSmash found in
        // children; the last tagged child wins, and a tagged child without BlockSmash leaves this
        // null so the prefab path is used.
        BlockSmash staticSmash = GetComponentInChildren<BlockSmash>();
        foreach (Transform child in transform)
        {
            if (child.CompareTag("SmashParticles"))
            {
                staticSmash = child.gameObject.GetComponent<BlockSmash>();
            }
        }

        if (staticSmash != null)
        {
            blockSmashInstance = staticSmash;
        }
        else if (blockSmashPrefab != null)
        {
            // Creates a fresh effect, copies this block's debris materials and trail colour into
            // it, and parents it under the block keeping its local transform.
            blockSmashInstance = Instantiate(blockSmashPrefab) as BlockSmash;

            if (blockSmashInstance != null)
            {
                foreach (Material m in blockDebriMaterials)
                {
                    blockSmashInstance.debrisMaterials.Add(m);
                }
                blockSmashInstance.trailColor = trailColor;
            }

            blockSmashInstance.transform.SetParent(transform, false);
        }
        // Kept hidden until Disappear activates it.
        blockSmashInstance.gameObject.SetActive(false);

        // A non-empty debug resolution setting selects a device entry by case-insensitive name; if
        // several entries match, the last one sets the ratio.
        if (debugManager != null && debugManager.SceneConfigs[resolutionDebugKey].Length > 0)
        {
            string debugResGroupName = debugManager.SceneConfigs[resolutionDebugKey].ToLower();

            foreach (ResolutionValues resGroup in debugManager.deviceResolutions)
            {
                string resGroupName = resGroup.deviceName.ToLower();
                if (debugResGroupName == resGroupName)
                {
                    ratio = resGroup.y / resGroup.x;
                    resolutionSet = true;
                }
            }
        }

        // Without a matching debug device, the ratio comes from the current screen resolution.
        if (!resolutionSet)
        {
            Resolution currentRes = Screen.currentResolution;
            ratio = (float)currentRes.height / currentRes.width;
        }

        // Height falls as the ratio grows and is clamped to 1..2. A 1080x1920 portrait screen
        // gives 1920/1080 ≈ 1.778, so 4.79 − 2.79 ≈ 2.0; a 2:1 ratio gives 4.79 − 3.14 = 1.65.
        // Ratios of about 2.41 or more give 1, and landscape screens (any ratio below about 1.78)
        // clamp to 2.
        height = (ratio * -1.57f) + 4.79f;
        if (height < 1f)
        {
            height = 1f;
        }
        else if (height > 2f)
        {
            height = 2f;
        }

        // Set scale
        transform.localScale = new Vector3(height * 3.5f, height, transform.localScale.z);
        // The breaker copies the block's final scale, e.g. (5.775, 1.65, z) for height 1.65.
        if (blockBreaker != null)
        {
            blockBreaker.localScale = transform.localScale;
        }
    }

    private void Update()
    {
        // Undropped blocks neither fall nor check their disappear animation.
        if (!Dropped)
            return;

        // Once the disappear animation has played past its end and is not in a transition, the
        // object is scheduled for destruction 1.5 seconds later.
        if (animator != null && animator.GetBool("disappearing"))
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            if (stateInfo.IsName("BlockDisappear") && stateInfo.normalizedTime > 1.0f && !animator.IsInTransition(0))
            {
                Destroy(gameObject, 1.5f);
            }
        }

        // Cleared before the isFalling check, so a block that has stopped falling reports no
        // blockage.
        hasBlockage = false;

        if (!isFalling)
            return;

        // Shoot a raycast, ignore itself
        RaycastHit2D[] hit = Physics2D.RaycastAll(transform.position, Vector2.down, fallDetectorLength);
        // Takes the first hit in the array that is another Block whose target y is not above this
        // block's; only that hit is used as the support.
        foreach (RaycastHit2D h in hit)
        {
            if (h.collider.gameObject == gameObject)
                continue;

            Block block = h.collider.GetComponent<Block>();

            if (block == null)
                continue;

            if (block.TargetPos.y > targetPos.y)
                continue;

            hasBlockage = true;
            // Rest position: the hit point plus this collider's half-height.
            blockageHeight = (col.bounds.extents.y + h.point.y);
            // Once locked onto a support, the block stays still while a support is still found,
            // skipping gravity entirely.
            if (blockLock)
                return;
            break;
        }
        // Reached when no support was found or the block wasn't locked; clearing the lock lets it
        // fall again if its support went away.
        blockLock = false;

        Vector3 p = transform.position;
        // Apply gravity
        velocity += Physics2D.gravity.y * TimeLayers.InGame.deltaTime;
        if (velocity > MAX_SPEED)
        {
            velocity = MAX_SPEED;
        }
        // Uses the same in-game delta time as the gravity step.
        p.y += velocity * TimeLayers.InGame.deltaTime;

        // With a support below, the block stops on it and locks, but isFalling stays true so each
        // frame re-checks the support. Without one, reaching targetPos ends the fall.
        if (hasBlockage)
        {
            if (p.y <= blockageHeight)
            {
                p.y = blockageHeight;
                velocity = 0f;
                blockLock = true;
            }
        }
        else if (p.y <= targetPos.y)
        {
            p.y = targetPos.y;
            transform.position = p;

            // Falling stops
            isFalling = false;
            velocity = 0f;
            return;
        }

        transform.position = p;
    }

    /// <summary>
    /// Sets the landing target and clears any lock, so the block re-evaluates its support on the
    /// next frame.
    /// </summary>
    [ContextMenu("Drop")]
    public void Drop(Vector3 target)
    {
        SetTargetPos(target);

        isFalling = true;
        blockLock = false;
    }

    /// <summary>
    /// Also restarts falling. If the new target is above the block and nothing supports it, the
    /// next dropped frame snaps it up to the target.
    /// </summary>
    public void SetTargetPos(Vector3 pos)
    {
        targetPos = pos;
        isFalling = true;
    }

    public void Mark()
    {
        if (markObject != null)
        {
            markObject.SetActive(true);
        }
    }

    /// <summary>
    /// Registers the block with its track and the number UI, and uses the first AudioSource found
    /// in the scene for its sounds. Skin material and destroy sound are looked up only when a mesh
    /// is assigned; ids other than blue, green, red and yellow, or missing skin entries, keep the
    /// existing material and sound.
    /// </summary>
    public void OnSpawn(Track _track, int _number)
    {
        track = _track;
        track.AddBlock(this);

        number = _number;
        audioSource = FindObjectOfType<AudioSource>();
        uiBlockNumbers = FindObjectOfType<UI_BlockNumbers>();
        if (uiBlockNumbers != null) { uiBlockNumbers.Add(this); }

        if (mesh != null)
        {
            Skins skins = FindObjectOfType<Skins>();
            if (skins != null)
            {
                if (skins.CurrentBlockSkin != null)
                {
                    if (id == "blue" && skins.CurrentBlockSkin.blue != null)
                    {
                        mesh.material = skins.CurrentBlockSkin.blue;
                    }
                    else if (id == "green" && skins.CurrentBlockSkin.green != null)
                    {
                        mesh.material = skins.CurrentBlockSkin.green;
                    }
                    else if (id == "red" && skins.CurrentBlockSkin.red != null)
                    {
                        mesh.material = skins.CurrentBlockSkin.red;
                    }

                    else if (id == "yellow" && skins.CurrentBlockSkin.yellow != null)
                    {
                        mesh.material = skins.CurrentBlockSkin.yellow;
                    }
                }
                if (skins.CurrentSoundSkin != null)
                {
                    if (id == "blue" && skins.CurrentSoundSkin.blueSmashSound != null)
                    {
                        destroySound = skins.CurrentSoundSkin.blueSmashSound;
                    }
                    else if (id == "green" && skins.CurrentSoundSkin.greenSmashSound != null)
                    {
                        destroySound = skins.CurrentSoundSkin.greenSmashSound;
                    }
                    else if (id == "red" && skins.CurrentSoundSkin.redSmashSound != null)
                    {
                        destroySound = skins.CurrentSoundSkin.redSmashSound;
                    }
                    else if (id == "yellow" && skins.CurrentSoundSkin.yellowSmashSound != null)
                    {
                        destroySound = skins.CurrentSoundSkin.yellowSmashSound;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unregisters only what Disappear or Crack hasn't already removed, since those null the
    /// references.
    /// </summary>
    private void OnDestroy()
    {
        if (uiBlockNumbers != null)
        {
            uiBlockNumbers.Remove(this);
            uiBlockNumbers = null;
        }
        
        if (track == null)
            return;

        track.RemoveBlock(this);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + (Vector3.down * fallDetectorLength));
    }

    /// <summary>
    /// Removes the block from play at once, shows the debris effect, starts the disappear animation
    /// and destroys the object after one second. Sound plays at full volume for the first break
    /// (lastBlockBreak 0) or when the previous break was within Streaks.BLOCK_GREAT_TIME of the
    /// in-game fixed time; otherwise it is scaled by MUTED_VOLUME.
    /// </summary>
    public void Disappear(float lastBlockBreak = 0f)
    {
        // Guard shared with Crack, so a block leaves play only once.
        if (isDisappearing)
            return;

        isDisappearing = true;

        if (uiBlockNumbers != null)
        {
            uiBlockNumbers.Remove(this);
            uiBlockNumbers = null;
        }

        if (track != null)
        {
            track.RemoveBlock(this);
            track = null;
        }

        Destroy(gameObject, 1f);

        blockSmashInstance.gameObject.SetActive(true);

        // Animation
        animator.SetBool("disappearing", true);

        if (audioSource != null && destroySound != null)
        {
            if (lastBlockBreak == 0)
            {
                audioSource.PlayOneShot(destroySound);
            }
            else if (TimeLayers.InGame.fixedTime - lastBlockBreak <= Streaks.BLOCK_GREAT_TIME)
            {
                audioSource.PlayOneShot(destroySound);
            }
            else
            {
                audioSource.PlayOneShot(destroySound, MUTED_VOLUME);
            }
        }
    }

    /// <summary>
    /// Miss counterpart of Disappear: marks the block cracked, fires the miss trigger instead of
    /// showing the debris effect, and always plays the sound muted.
    /// </summary>
    public void Crack(float lastBlockBreak = 0f)
    {
        if (isDisappearing)
            return;

        isDisappearing = true;
        isCracked = true;

        if (uiBlockNumbers != null)
        {
            uiBlockNumbers.Remove(this);
            uiBlockNumbers = null;
        }

        if (track != null)
        {
            track.RemoveBlock(this);
            track = null;
        }

        animator.SetTrigger("miss");
        Destroy(gameObject, 1f);

        if (audioSource != null && destroySound != null)
        {
            audioSource.PlayOneShot(destroySound, MUTED_VOLUME);
        }
    }

    /// <summary>
    /// Fires the debris effect directly, independent of Disappear.
    /// </summary>
    public void Smash()
    {
        if (blockSmashInstance != null)
        {
            blockSmashInstance.OnSmash();
        }
    }
}
