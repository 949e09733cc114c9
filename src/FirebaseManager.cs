/*
 * Runs Firebase's dependency check once at startup and turns its outcome into one success flag
 * that other components can read or subscribe to. Awake keeps the first manager as the static
 * Instance, and Start begins the asynchronous check. The check's main-thread continuation stores
 * the resulting status and calls Initialise, which derives IsInitialised from it and raises
 * OnInitialiseResult with that value.
 */
using UnityEngine;
using Firebase;
using Firebase.Extensions;

public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Mirrors the unavailable DependencyStatus values; Initialise stores the matching member's
    /// name as the error text.
    /// </summary>
    public enum InitialiseError
    {
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableOther,
        UnavailablePermission,
        UnavailableUpdateRequired,
        UnavailableUpdating,
        UnavailableMissing
    }

    public delegate void InitialiseResultDelegate(bool result);
    /// <summary>
    /// Raised from Initialise with the same value as IsInitialised; a handler attached after it has
    /// fired does not receive the earlier result.
    /// </summary>
    public static event InitialiseResultDelegate OnInitialiseResult;

    public static FirebaseManager Instance { get; private set; } = null;
    public bool IsInitialised { get; private set; }

    private string error = null;
    private DependencyStatus m_dependencyStatus = DependencyStatus.Available;

    private void Awake()
    {
        // A second manager destroys its whole GameObject, so the first one created stays the
        // Instance.
        if (FirebaseManager.Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        IsInitialised = false;
        FirebaseManager.Instance = this;
    }

    private void Start()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
            // A faulted or cancelled check has no Result to read, so it is treated as
            // UnavailableOther and still reaches Initialise, which then reports failure.
            m_dependencyStatus = task.IsFaulted || task.IsCanceled ? DependencyStatus.UnavailableOther : task.Result;
            Initialise();
        });
    }

    public void Initialise()
    {
        Debug.Log("Firebase dependency check result: " + m_dependencyStatus);

        switch (m_dependencyStatus)
        {
            case DependencyStatus.UnavailableDisabled:
                error = InitialiseError.UnavailableDisabled.ToString();
                break;
            case DependencyStatus.UnavailableInvalid:
                error = InitialiseError.UnavailableInvalid.ToString();
                break;
            case DependencyStatus.UnavailableOther:
                error = InitialiseError.UnavailableOther.ToString();
                break;
            case DependencyStatus.UnavailablePermission:
                error = InitialiseError.UnavailablePermission.ToString();
                break;
            case DependencyStatus.UnavailableUpdateRequired:
                error = InitialiseError.UnavailableUpdateRequired.ToString();
                break;
            case DependencyStatus.UnavailableUpdating:
                error = InitialiseError.UnavailableUpdating.ToString();
                break;
            case DependencyStatus.UnavailableMissing:
                error = InitialiseError.UnavailableMissing.ToString();
                break;
        }

        // Available matches no case and leaves error null, giving true; each unavailable status
        // sets a non-empty name, giving false.
        IsInitialised = (error == null || error.Length == 0);

        if (OnInitialiseResult != null)
        {
            OnInitialiseResult.Invoke(IsInitialised);
        }

        if (error != null)
        {
            Debug.Log(error + ": Should be logged as event");
        }
        else if (m_dependencyStatus == DependencyStatus.Available)
        {
            Debug.Log(m_dependencyStatus + ": Should be logged as event");
        }
    }
}
