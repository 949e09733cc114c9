using UnityEngine;

/// <summary>
/// The player's total of one currency, saved in PlayerPrefs under "total_" + the currency's name.
/// The total is read back on first use.
/// </summary>
public class TotalCurrency : MonoBehaviour
{
    public Currency currencyReference;

    private int total;
    private bool loaded;

    public int Total
    {
        get
        {
            if (!loaded)
            {
                total = PlayerPrefs.GetInt(Key, 0);
                loaded = true;
            }
            return total;
        }
    }

    private string Key { get { return "total_" + currencyReference.name; } }

    /// <summary>
    /// Adds amount (negative to spend). animateVisualBar asks the matching UI_TotalCurrency to count
    /// to the new total after delay seconds.
    /// </summary>
    public void Change(int amount, bool saveOnChange = false, bool animateVisualBar = false, float delay = 0f)
    {
        total = Total + amount;

        if (saveOnChange)
        {
            PlayerPrefs.SetInt(Key, total);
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
