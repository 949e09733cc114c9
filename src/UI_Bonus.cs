using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One good bonus line of the level-end screen: flavour, stat, coin bonus and icon.
/// </summary>
public class UI_Bonus : MonoBehaviour
{
	public TextMeshProUGUI flavourText;
	public TextMeshProUGUI statText;
	public TextMeshProUGUI bonusText;
	public Image icon;

	Animator animator;

	void Start()
	{
		animator = GetComponent<Animator>();
	}

	public void SetBonus( int bonus )
	{
		bonusText.text = bonus.ToString();
	}

	public void SetFlavourText( string bonusText )
	{
		flavourText.text = bonusText;
	}

	public void SetStatText( string statText )
	{
		this.statText.text = statText;
	}

	public void SetImage( Sprite sprite )
	{
		icon.sprite = sprite;
	}

	public void DisplayDelayed( float count = 0.0f )
	{
		// Seconds, through Invoke, as for the bad bonus.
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
