using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The good twin of UI_BadBonus: one bonus line of the level-end screen, with its coin bonus and
/// icon as well.
/// </summary>
public class UI_Bonus : UI_BadBonus
{
	public TextMeshProUGUI bonusText;
	public Image icon;

	public void SetBonus( int bonus )
	{
		bonusText.text = bonus.ToString();
	}

	public void SetImage( Sprite sprite )
	{
		icon.sprite = sprite;
	}
}
