/*
 * Highlights one of four coloured hammer animators for the upcoming block, and plays its hit
 * animation when the matching block-remover button is pressed. Start subscribes PrepareNextBlock
 * to BlockDetector.OnNextBlock and Hit to UI_BlockRemoverPressed.OnButtonPressed, and OnDestroy
 * removes both. PrepareNextBlock picks the animator from the block's id and remembers the block.
 * Hit compares the pressed block against that remembered one.
 */
using UnityEngine;

public class UI_HammerAnim : MonoBehaviour {

    private static readonly string YELLOW = "yellow";

    private static string BLUE = "blue";
    private static string GREEN = "green";
    private static string RED = "red";

    private static int YELLOW_NUM = 1;
    private static int BLUE_NUM = 2;
    private static int GREEN_NUM = 3;
    private static int RED_NUM = 4;

    private static string YELLOW_ID = "YellowPrep";
    private static string BLUE_ID = "BluePrep";
    private static string GREEN_ID = "GreenPrep";
    private static string RED_ID = "RedPrep";

    public Animator redAnimator;
    public Animator greenAnimator;
    public Animator yellowAnimator;
    public Animator blueAnimator;

    private BlockDetector blockDetector;

    private RectTransform rectTransform;
    private Vector2 targetPos;

    private float time;
    private bool moving;
    
    private Block currentBlock;
    private Animator currentAnim;

    private void Awake () {
        
    }

    private void Start () {
        blockDetector = FindObjectOfType<BlockDetector>();

        BlockDetector.OnNextBlock += PrepareNextBlock;
        UI_BlockRemoverPressed.OnButtonPressed += Hit;
    }

    /// <summary>
    /// Both events are static, so if the handlers were not removed they would keep calling into
    /// this component after it is destroyed.
    /// </summary>
    private void OnDestroy () {
        
        BlockDetector.OnNextBlock -= PrepareNextBlock;
        UI_BlockRemoverPressed.OnButtonPressed -= Hit;
    }

    /// <summary>
    /// Searches every frame until a BlockDetector exists, because PrepareNextBlock ignores all
    /// blocks while none has been found.
    /// </summary>
    private void Update() {
        
        if (blockDetector == null) {
            blockDetector = FindObjectOfType<BlockDetector>();
        }
    }

    public void PrepareNextBlock (Block block) {

        if (block == null) {
            return;
        }

        // The block is stored even when its id matches no colour; in that case currentAnim keeps
        // the previous animator.
        currentBlock = block;

        if (blockDetector != null) {

            if (block.id == BLUE) {
                
                blueAnimator.SetBool("Activated", true);

                // The new animator is switched on first, and the previous one is switched off only
                // when it differs. So blue followed by blue leaves blueAnimator on, while blue
                // followed by red turns blue off.
                if (currentAnim != blueAnimator && currentAnim != null) {
                    currentAnim.SetBool("Activated", false);
                }

                currentAnim = blueAnimator;
            } else if (block.id == YELLOW) {

                yellowAnimator.SetBool("Activated", true);

                if (currentAnim != yellowAnimator && currentAnim != null) {
                    currentAnim.SetBool("Activated", false);
                }

                currentAnim = yellowAnimator;
            } else if (block.id == GREEN) {

                greenAnimator.SetBool("Activated", true);

                if (currentAnim != greenAnimator && currentAnim != null) {
                    currentAnim.SetBool("Activated", false);
                }

                currentAnim = greenAnimator;
            } else if (block.id == RED) {

                redAnimator.SetBool("Activated", true);

                if (currentAnim != redAnimator && currentAnim != null) {
                    currentAnim.SetBool("Activated", false);
                }

                currentAnim = redAnimator;
            }
        }
    }
    
    public void Hit (Block block = null) {

        // A hit plays only when the pressed block's id equals the prepared block's id. currentAnim
        // is set only after currentBlock, so a non-null animator means a block has been stored.
        if (currentAnim == null || currentBlock.id != block.id) {
            return;
        }

        currentAnim.SetTrigger("Hit");
    }

}
