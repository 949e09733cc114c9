/*
 * Keeps a text label showing a block's Number over that block. It takes a camera and canvas,
 * finding them in the scene if none are given. It can be removed with an animation or removed at
 * once.
 */
using UnityEngine;

public class UI_BlockNumber : MonoBehaviour
{
	private Block block;
	public UnityEngine.Camera cam;
	public Canvas canvas;
	UnityEngine.UI.Text text;
	Animator animator;

	public Block AttachedBlock { get { return block; } }

	void Update()
	{
		if(block == null || cam == null || text == null || canvas == null)
			return;

		// An overlay canvas works in screen pixels, so the block's world position is projected
		// through the camera. Other canvas modes take the world position directly.
		if(canvas.renderMode == RenderMode.ScreenSpaceOverlay)
		{
			Vector3 screen = cam.WorldToScreenPoint(block.transform.position);
			transform.position = screen;
		}
		else
			transform.position = block.transform.position;
	}

	public void Attach( Block _block )
	{
		block = _block;
		// The animator is looked up here rather than in Start, because Attach runs straight after
		// instantiation.
		animator = GetComponent<Animator>();

		if(cam == null)
			cam = FindObjectOfType<UnityEngine.Camera>();

		if(canvas == null)
			canvas = FindObjectOfType<Canvas>();

		text = GetComponent<UnityEngine.UI.Text>();
		// The number is written once, so later changes to block.Number are not shown.
		if(text != null)
			text.text = block.Number.ToString();
	}

	public void OnDisappear()
	{
		// With an animator, the object stays alive until OnDisappearDone is called. Without one,
		// it is destroyed at once.
		if(animator != null)
			animator.SetTrigger("OnDisappear");
		else
			Destroy( gameObject );
	}

	public void OnDisappearDone()
	{
		Destroy( gameObject );
	}
}
