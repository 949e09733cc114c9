using UnityEngine;
using UnityEngine.UI;

public class UI_Drill : MonoBehaviour {
	public Image drillImage;

	public float intervalTime = 0.2f;

	public Color redDrill;
	public Color greenDrill;
	public Color yellowDrill;
	public Color blueDrill;

	private Color targetColor;
	private Color currentColor = Color.white;

	private Color nextColor;

	private Block currentBlock;
	private Animator animator;

	private static readonly string YELLOW = "yellow";
	private static readonly string BLUE = "blue";
	private static readonly string GREEN = "green";
	private static readonly string RED = "red";

	void Start () {
		animator = GetComponent<Animator>();
		BlockDetector.OnNextBlock += PrepareNextBlock;
		UI_BlockRemoverPressed.OnButtonPressed += Hit;
	}

	void OnDestroy() {
		BlockDetector.OnNextBlock -= PrepareNextBlock;
		UI_BlockRemoverPressed.OnButtonPressed -= Hit;
	}

	/// <summary>
	/// Any other id keeps the previous colour.
	/// </summary>
	private void PrepareNextBlock(Block block) {
		currentBlock = block;

		if (block.id == BLUE) {
			nextColor = blueDrill;
		} else if (block.id == GREEN) {
			nextColor = greenDrill;
		} else if (block.id == YELLOW) {
			nextColor = yellowDrill;
		} else if (block.id == RED) {
			nextColor = redDrill;
		}

		// if no colour, change the colour immediately
		if (currentColor == Color.white) {
			targetColor = nextColor;
		}
	}

	public void UpdateColor() {
		targetColor = nextColor;
	}

	private bool changeColor;
	private float timer;

	void Update() {
		// Snaps to the target, but the fade below at once sets it back to currentColor, the colour
		// the last fade ended on (white before the first).
		if (drillImage.color != targetColor && !changeColor) {
			drillImage.color = targetColor;
			changeColor = true;
			timer = 0f;
		}

		if (changeColor) {
			// cross fade colour
			drillImage.color = Color.Lerp(currentColor, targetColor, timer / intervalTime);

			// when the interval is over, finish the transition

			if ((timer / intervalTime) >= 1f) {
				changeColor = false;
				currentColor = targetColor;
			}

			// Advances on the in-game time layer, so the fade stops while that layer is paused.
			timer += TimeLayers.InGame.deltaTime;
		}
	}

	// When button clicked 
	public void Hit(Block block) {
		// Only presses matching the current block play the hit animation; none before a block is prepared.
		if (currentBlock != null && block.id == currentBlock.id) {
			if (animator != null) {
				// if already hit
				if (animator.GetAnimatorTransitionInfo(0).IsName("Hit")) {
					// update colour to next
					UpdateColor();
				}

				animator.SetTrigger("Hit");
			}
		}
	}
}
