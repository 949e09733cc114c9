/*
 * Shows the running total of one currency. Start links to the TotalCurrency with the same Currency
 * reference and shows its value straight away. Once counting is started by CountTotal, Update
 * repeatedly schedules UpdateTotal. When the stored total has changed, UpdateTotal calls Refresh,
 * which records from and target, resets counterUpdateRatio to 0, and fires OnGained or OnLoss.
 * While not up to date, the text follows the interpolation at counterUpdateRatio until
 * OnCounterComplete snaps to the target and stops counting.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_TotalCurrency : MonoBehaviour
{
    public TextMeshProUGUI text;

    public Image icon;

    public Currency currencyReference;

    [Range(0, 1)]
    public float counterUpdateRatio = 1f;

    private Animator animator;

    private TotalCurrency totalCurrency;

    private bool upToDate = true;
    private int prevTotal;
    private int from;
    private int current;
    private int target;
    private float delay;

    private bool doneFirstUpdate = false;

    private bool startCounting = false;

    private void Start()
    {
        if (currencyReference == null)
        {
            return;
        }

        TotalCurrency[] totals = FindObjectsOfType<TotalCurrency>();

        foreach (TotalCurrency total in totals)
        {
            if (total.currencyReference == currencyReference)
            {
                totalCurrency = total;
                break;
            }
        }

        if (totalCurrency == null)
        {
            Debug.LogError("Could not find TotalCurrency with currency reference " + currencyReference.name);
            return;
        }

        animator = GetComponent<Animator>();

        if (currencyReference != null && icon != null)
        {
            icon.sprite = currencyReference.icon;
        }

        Refresh();
    }

    private void Update()
    {
        if(startCounting)
        {
            // While counting, a new Invoke is queued every frame, so UpdateTotal keeps running,
            // each call delay seconds after the frame that queued it.
            Invoke("UpdateTotal", delay);
        }
    }

    public void CountTotal(float waitTime = 0)
    {
        delay = waitTime;
        startCounting = true;
    }

    private void UpdateTotal()
    {
        if (!upToDate)
        {
            // The cast truncates. For example, from 100, target 150 and ratio 0.5 give 125, and
            // right after Refresh the ratio of 0 shows from.
            current = (int)Mathf.Lerp(from, target, counterUpdateRatio);
            // The final value is not written here; OnCounterComplete writes it.
            if (current != target && text != null)
            {
                text.text = current.ToString();
            }
        }
        

        if (totalCurrency == null)
        {
            return;
        }

        if (prevTotal == totalCurrency.Total)
        {
            return;
        }

        Refresh();
    }

    private void Refresh()
    {
        if (totalCurrency == null)
        {
            return;
        }

        // Without an animator, or on the first call from Start, the text jumps straight to the
        // total.
        if (animator != null && doneFirstUpdate)
        {
            text.text = prevTotal.ToString();

            from = current = prevTotal;
            target = totalCurrency.Total;
            // Storing the new target means the next change is compared against this value.
            prevTotal = target;

            counterUpdateRatio = 0;
            upToDate = false;

            if (from < target)
            {
                animator.SetTrigger("OnGained");
            }
            else if (from > target)
            {
                animator.SetTrigger("OnLoss");
            }
        }
        else
        {
            target = from = current = prevTotal = totalCurrency.Total;

            text.text = target.ToString();
        }

        doneFirstUpdate = true;
    }

    public void OnCounterComplete()
    {
        upToDate = true;
        startCounting = false;
        current = target;

        if (text != null)
        {
            text.text = current.ToString();
        }
    }
}
