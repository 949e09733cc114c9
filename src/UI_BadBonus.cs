/*
 * Holds the text, colour and animation controls for a bonus popup. Callers set the flavour and
 * stat texts, then fire the "Display" animator trigger, either at once or after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_BadBonus : MonoBehaviour
{
	public TextMeshProUGUI flavourText;
	public TextMeshProUGUI statText;

	int bonus;
	Animator animator;

	void Start()
	{
		// The animator is cached here, so Display depends on Start having run.
		animator = GetComponent<Animator>();
	}

	public void SetFlavourText( string bonusText )
	{
		flavourText.text = bonusText;
	}

	public void SetStatTextColour( Color color )
	{
		statText.color = color;
	}

	public void SetStatText( string statText )
	{
		this.statText.text = statText;
	}

	public void DisplayDelayed( float count = 0.0f )
	{
		// Calls Display by name after count seconds, measured in scaled game time.
		Invoke("Display", count);
	}

	public void SetColor( Color backingColor )
	{
		Image image = GetComponent<Image>();
		if(image != null)
			image.color = backingColor;
	}

	public void Display()
	{
		animator.SetTrigger("Display");
	}
}
