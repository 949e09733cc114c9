using UnityEngine;

/// <summary>
/// The player's total of one currency, saved in PlayerPrefs under "total_" + the currency's name.
/// The total is read from PlayerPrefs at each use, so wiping them (delete all data) clears it.
/// </summary>
public class TotalCurrency : MonoBehaviour
{
    public Currency currencyReference;

    public int Total
    {
        get { return PlayerPrefs.GetInt(Key, 0); }
    }

    private string Key { get { return "total_" + currencyReference.name; } }

    /// <summary>
    /// Adds amount (negative to spend). animateVisualBar asks the matching UI_TotalCurrency to count
    /// to the new total after delay seconds.
    /// </summary>
    public void Change(int amount, bool saveOnChange = false, bool animateVisualBar = false, float delay = 0f)
    {
        PlayerPrefs.SetInt(Key, Total + amount);

        if (saveOnChange)
        {
            PlayerPrefs.Save();
        }

        if (animateVisualBar)
        {
            foreach (UI_TotalCurrency ui in FindObjectsOfType<UI_TotalCurrency>())
            {
                if (ui.currencyReference == currencyReference)
                {
                    ui.CountTotal(delay);
                }
            }
        }
    }
}
