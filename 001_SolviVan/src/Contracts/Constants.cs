/*
 * Holds string constants shared by the updater, the IPC contracts and the API client, grouped in
 * nested static classes.
 */
namespace SolviVan.Contracts;

public static class Constants
{
    public static class Updater
    {
        /// <summary>Phase names of <c>ServiceUpdaterStatus.Phase</c>.</summary>
        public const string PhaseIdle = "idle";
        public const string PhaseVerifying = "verifying";
        public const string PhaseLaunchingInstaller = "launching_installer";
        /// <summary>
        /// AppUpdaterPhases.Error reuses this value, so both updater snapshots name their error
        /// phase the same way.
        /// </summary>
        public const string PhaseError = "error";
    }

    public static class Ipc
    {
        /// <summary>
        /// UpdateCheckResponse maps its release and beta channels to these two codes.
        /// </summary>
        public const string ReleaseChannelStable = "stable";
        public const string ReleaseChannelCanary = "canary";
    }

    public static class Api
    {
        /// <summary>The product slug whose download route the updater resolves.</summary>
        public const string UpdaterManifestPath = "optimizer";
    }
}
