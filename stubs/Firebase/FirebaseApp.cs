// Stands in for the Firebase app SDK (namespaces Firebase and Firebase.Unity.Editor). The dependency check
// always answers Available, as an already-completed task; SetEditorDatabaseUrl does nothing (the database is local).
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing,
        UnavailablePermission, UnavailableUpdating, UnavailableUpdateRequired, UnavailableOther
    }

    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) { }
    }
}
