/*
 * Shows a flavour popup by firing its "Display" animator trigger, at once or after a delay, and
 * can tint its backing Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BadFlavour : MonoBehaviour
{
	Animator animator;

	void Start()
	{
		animator = GetComponent<Animator>();
	}

	public void Display()
	{
		if(animator != null)
			animator.SetTrigger("Display");
	}

	public void Display( float f )
	{
		// Schedules Display by name after f seconds.
		Invoke("Display", f);
	}

	public void SetColor( Color col )
	{
		Image image = GetComponent<Image>();
		if(image != null)
			image.color = col;
	}
}
