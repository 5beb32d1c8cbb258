/*
 * Holds compile-time string constants for the resource keys the pages and dialogs look up, plus
 * two match tags and a nested group of navigation parameters. Because each member is a const, its
 * value is compiled into every place that uses it. Changing a string here therefore changes every
 * lookup at once, and the resource entry of the same name must be renamed with it. Most values
 * repeat their member name, but the startup-services and optimizer category members do not, so
 * their resource entries go by the value.
 */
namespace SolviVan.UI.Services;

/// <summary>
/// Resource keys of the pages and dialogs. LocalizationService falls back to the key itself when
/// a resource is missing. Two members carry a licence tag searched in Core error text instead of
/// a text key.
/// </summary>
public static class LocalizationKeys
{
    /// <summary>
    /// The value matches the member name, as it does for most members here. The string is what gets
    /// looked up, so renaming the member alone keeps the same key, while editing the string needs
    /// the resource entry renamed too.
    /// </summary>
    public const string ActivateLicense = "ActivateLicense";
    /// <summary>
    /// This member and the next are match text, not resource keys. No resource entry needs these
    /// values, and editing them changes what is matched rather than what is shown.
    /// </summary>
    public const string AdminCoreLicenseCheckError_1 = "LICENSE_CHECK_FAILED";
    /// <summary>
    /// This value is lower-case, while the tag above is upper-case snake text, so the two tags are
    /// spelled differently.
    /// </summary>
    public const string Backup_License_Tag = "license";
    public const string ButtonCleanQuestion = "ButtonCleanQuestion";
    /// <summary>
    /// The Clean-prefixed keys without an underscore sit beside the Cleaner_ ones. Both prefixes
    /// are literal parts of the key string, so neither can be dropped from a resource entry.
    /// </summary>
    public const string CleanCustomRulePathRequired = "CleanCustomRulePathRequired";
    public const string CleanDataConfirmMessage = "CleanDataConfirmMessage";
    public const string CleanDataConfirmNoVao = "CleanDataConfirmNoVao";
    public const string CleanDataConfirmTitle = "CleanDataConfirmTitle";
    public const string CleanReportDetailsTitle = "CleanReportDetailsTitle";
    public const string Cleaner_CommandCleanCancel = "Cleaner_CommandCleanCancel";
    public const string Cleaner_CustomRuleAdded = "Cleaner_CustomRuleAdded";
    public const string Cleaner_CustomRuleRemoved = "Cleaner_CustomRuleRemoved";
    /// <summary>
    /// The daily, weekly and monthly frequency keys each have a Cleaner_Scheduler_Summary_ key for
    /// the same period below, and each needs its own resource entry.
    /// </summary>
    public const string Cleaner_FrequencyDaily = "Cleaner_FrequencyDaily";
    public const string Cleaner_FrequencyMonthly = "Cleaner_FrequencyMonthly";
    public const string Cleaner_FrequencyWeekly = "Cleaner_FrequencyWeekly";
    public const string Cleaner_Scheduler_CommandApply = "Cleaner_Scheduler_CommandApply";
    public const string Cleaner_Scheduler_CommandDisable = "Cleaner_Scheduler_CommandDisable";
    public const string Cleaner_Scheduler_CommandRunFail = "Cleaner_Scheduler_CommandRunFail";
    public const string Cleaner_Scheduler_CommandRunOk = "Cleaner_Scheduler_CommandRunOk";
    public const string Cleaner_Scheduler_CommandRunning = "Cleaner_Scheduler_CommandRunning";
    public const string Cleaner_Scheduler_Disabled = "Cleaner_Scheduler_Disabled";
    public const string Cleaner_Scheduler_NextRun_Disabled = "Cleaner_Scheduler_NextRun_Disabled";
    public const string Cleaner_Scheduler_NextRun_Unknown = "Cleaner_Scheduler_NextRun_Unknown";
    public const string Cleaner_Scheduler_NextRun_Value = "Cleaner_Scheduler_NextRun_Value";
    public const string Cleaner_Scheduler_PremiumTitle = "Cleaner_Scheduler_PremiumTitle";
    public const string Cleaner_Scheduler_Summary_Daily = "Cleaner_Scheduler_Summary_Daily";
    public const string Cleaner_Scheduler_Summary_Monthly = "Cleaner_Scheduler_Summary_Monthly";
    public const string Cleaner_Scheduler_Summary_Weekly = "Cleaner_Scheduler_Summary_Weekly";
    public const string Cleaner_Scheduler_TaskStatus_Disabled = "Cleaner_Scheduler_TaskStatus_Disabled";
    public const string Cleaner_SelectionSummary = "Cleaner_SelectionSummary";
    public const string Cleaner_StatusCleanOk = "Cleaner_StatusCleanOk";
    public const string Cleaner_StatusCleanOkPure = "Cleaner_StatusCleanOkPure";
    public const string Cleaner_StatusCleaning = "Cleaner_StatusCleaning";
    public const string Cleaner_StatusNothingSelected = "Cleaner_StatusNothingSelected";
    public const string Cleaner_StatusReady = "Cleaner_StatusReady";
    public const string Cleaner_StatusResult = "Cleaner_StatusResult";
    public const string Cleaner_StatusScanning = "Cleaner_StatusScanning";
    /// <summary>
    /// CommonCancel and DialogCancel further down are separate keys, so translating one leaves the
    /// other as it was.
    /// </summary>
    public const string CommonCancel = "CommonCancel";
    public const string CommonLoading = "CommonLoading";
    public const string CommonUnknownValue = "CommonUnknownValue";
    /// <summary>
    /// There is one member per weekday, ordered alphabetically rather than by week. Nothing in this
    /// class maps a DayOfWeek to these members, so code that picks one does that mapping itself.
    /// </summary>
    public const string Day_Friday = "Day_Friday";
    public const string Day_Monday = "Day_Monday";
    public const string Day_Saturday = "Day_Saturday";
    public const string Day_Sunday = "Day_Sunday";
    public const string Day_Thursday = "Day_Thursday";
    public const string Day_Tuesday = "Day_Tuesday";
    public const string Day_Wednesday = "Day_Wednesday";
    public const string DialogCancel = "DialogCancel";
    public const string DialogClose = "DialogClose";
    public const string DialogKeepForNow = "DialogKeepForNow";
    public const string DialogTrialWhatYouGet = "DialogTrialWhatYouGet";
    /// <summary>
    /// ErrorTitle and error_title_system_error at the end are two distinct title keys written in
    /// different styles. Each one resolves on its own.
    /// </summary>
    public const string ErrorTitle = "ErrorTitle";
    public const string Error_GenericWithMessage = "Error_GenericWithMessage";
    public const string LicenseRequired = "LicenseRequired";
    public const string LicenseRequiredFeatureBody = "LicenseRequiredFeatureBody";
    public const string LicenseRequiredNote = "LicenseRequiredNote";
    /// <summary>
    /// The values of the StartupServices members use the OptP23 prefix rather than their member
    /// names. A search for the member name will not find the resource entry, and the prefix in the
    /// string has to stay as written.
    /// </summary>
    public const string StartupServicesConfirmBody = "OptP23ConfirmBody";
    public const string StartupServicesConfirmFallback = "OptP23ConfirmFallback";
    public const string StartupServicesConfirmProceed = "OptP23ConfirmProceed";
    public const string StartupServicesConfirmTitle = "OptP23ConfirmTitle";
    public const string StartupServicesConfirmTypedConfirmation = "OptP23ConfirmTypedConfirmation";
    public const string StartupServicesErrorTitle = "OptP23ErrorTitle";
    public const string StartupServicesStatusLoadFailed = "OptP23StatusLoadFailed";
    public const string StartupServicesStatusLoaded = "OptP23StatusLoaded";
    public const string StartupServicesStatusReady = "OptP23StatusReady";
    public const string StartupServicesStatusToggleFailed = "OptP23StatusToggleFailed";
    public const string StartupServicesStatusToggleSuccess = "OptP23StatusToggleSuccess";
    public const string StartupServicesStatusToggling = "OptP23StatusToggling";
    /// <summary>
    /// These values use dots, unlike the other Optimizer keys. The dots are part of the key, so
    /// resource entries must carry them.
    /// </summary>
    public const string OptimizerCategoryAll = "Optimizer.Category.All";
    /// <summary>
    /// The member is spelled CpuTweaks, but its value ends in upper-case CPU, and none of the
    /// category values contain Tweaks.
    /// </summary>
    public const string OptimizerCategoryCpuTweaks = "Optimizer.Category.CPU";
    public const string OptimizerCategoryGamingTweaks = "Optimizer.Category.Gaming";
    public const string OptimizerCategoryMemoryTweaks = "Optimizer.Category.Memory";
    public const string OptimizerCategoryNetworkTweaks = "Optimizer.Category.Network";
    public const string OptimizerCategoryPrivacyTweaks = "Optimizer.Category.Privacy";
    public const string OptimizerCategoryStorageTweaks = "Optimizer.Category.Storage";
    /// <summary>
    /// From here on the Optimizer keys are joined words without dots, matching their member names
    /// again.
    /// </summary>
    public const string OptimizerLoadTweaksFailure = "OptimizerLoadTweaksFailure";
    public const string OptimizerLoadedTweaks = "OptimizerLoadedTweaks";
    public const string OptimizerPresetApplying = "OptimizerPresetApplying";
    public const string OptimizerPresetAutoRestoreMessage = "OptimizerPresetAutoRestoreMessage";
    public const string OptimizerPresetCompleted = "OptimizerPresetCompleted";
    public const string OptimizerPresetConfirmApply = "OptimizerPresetConfirmApply";
    public const string OptimizerPresetConfirmContent = "OptimizerPresetConfirmContent";
    public const string OptimizerPresetConfirmSuggestion = "OptimizerPresetConfirmSuggestion";
    public const string OptimizerPresetConfirmTitle = "OptimizerPresetConfirmTitle";
    public const string OptimizerPresetErrorContent = "OptimizerPresetErrorContent";
    /// <summary>
    /// This licence prompt has its own key, separate from LicenseRequired and
    /// OptimizerTweakDialogLicenseTitle, so each one is translated separately.
    /// </summary>
    public const string OptimizerPresetLicenseRequired = "OptimizerPresetLicenseRequired";
    public const string OptimizerRevertAllConfirmAccent = "OptimizerRevertAllConfirmAccent";
    public const string OptimizerRevertAllConfirmButton = "OptimizerRevertAllConfirmButton";
    public const string OptimizerRevertAllConfirmContent = "OptimizerRevertAllConfirmContent";
    public const string OptimizerRevertAllConfirmMessage = "OptimizerRevertAllConfirmMessage";
    public const string OptimizerRevertAllConfirmSuggestion = "OptimizerRevertAllConfirmSuggestion";
    public const string OptimizerRevertAllConfirmTitle = "OptimizerRevertAllConfirmTitle";
    public const string OptimizerRevertAllStatus = "OptimizerRevertAllStatus";
    public const string OptimizerServicesDisableConfirmDialogAccent = "OptimizerServicesDisableConfirmDialogAccent";
    public const string OptimizerServicesDisableConfirmDialogContent = "OptimizerServicesDisableConfirmDialogContent";
    public const string OptimizerServicesDisableConfirmDialogDefaultRecommendation = "OptimizerServicesDisableConfirmDialogDefaultRecommendation";
    public const string OptimizerServicesDisableConfirmDialogPrimaryButton = "OptimizerServicesDisableConfirmDialogPrimaryButton";
    public const string OptimizerServicesDisableConfirmDialogTitle = "OptimizerServicesDisableConfirmDialogTitle";
    public const string OptimizerServicesLoadFailed = "OptimizerServicesLoadFailed";
    public const string OptimizerServicesLoaded = "OptimizerServicesLoaded";
    public const string OptimizerServicesLoading = "OptimizerServicesLoading";
    public const string OptimizerServicesTab = "OptimizerServicesTab";
    public const string OptimizerServicesToggleCompleted = "OptimizerServicesToggleCompleted";
    public const string OptimizerServicesToggleDialogTitle = "OptimizerServicesToggleDialogTitle";
    public const string OptimizerServicesToggleFailed = "OptimizerServicesToggleFailed";
    public const string OptimizerServicesUpdating = "OptimizerServicesUpdating";
    public const string OptimizerTweakAppliedStatus = "OptimizerTweakAppliedStatus";
    public const string OptimizerTweakApplyingStatus = "OptimizerTweakApplyingStatus";
    public const string OptimizerTweakDialogAdminBlocked = "OptimizerTweakDialogAdminBlocked";
    public const string OptimizerTweakDialogConfirmContent = "OptimizerTweakDialogConfirmContent";
    public const string OptimizerTweakDialogConfirmStatusApply = "OptimizerTweakDialogConfirmStatusApply";
    public const string OptimizerTweakDialogConfirmStatusTitle = "OptimizerTweakDialogConfirmStatusTitle";
    public const string OptimizerTweakDialogConfirmTitle = "OptimizerTweakDialogConfirmTitle";
    public const string OptimizerTweakDialogErrorContent = "OptimizerTweakDialogErrorContent";
    public const string OptimizerTweakDialogErrorTitle = "OptimizerTweakDialogErrorTitle";
    public const string OptimizerTweakDialogLaunchAdminError = "OptimizerTweakDialogLaunchAdminError";
    public const string OptimizerTweakDialogLicenseTitle = "OptimizerTweakDialogLicenseTitle";
    public const string OptimizerTweakDialogRequiresAdmin = "OptimizerTweakDialogRequiresAdmin";
    public const string OptimizerTweakRevertedStatus = "OptimizerTweakRevertedStatus";
    public const string OptimizerTweakReverting = "OptimizerTweakReverting";
    public const string OptimizerTweaksTab = "OptimizerTweaksTab";
    public const string PremiumActionTitle = "PremiumActionTitle";
    public const string PresetGamingTitle = "PresetGamingTitle";
    public const string PresetPerformanceTitle = "PresetPerformanceTitle";
    public const string PresetRecommendedTitle = "PresetRecommendedTitle";
    public const string ProBadgeLabel = "ProBadgeLabel";
    public const string SecurityPathsRequireAdmin = "SecurityPathsRequireAdmin";
    /// <summary>
    /// The TrialExpiredBullet and WelcomeTrialHighlight members are numbered 1 to 4. A fifth item
    /// needs a new member here and a new resource entry, because nothing in this class builds these
    /// keys from a number.
    /// </summary>
    public const string TrialExpiredBullet1 = "TrialExpiredBullet1";
    public const string TrialExpiredBullet2 = "TrialExpiredBullet2";
    public const string TrialExpiredBullet3 = "TrialExpiredBullet3";
    public const string TrialExpiredBullet4 = "TrialExpiredBullet4";
    public const string TrialExpiredDescription = "TrialExpiredDescription";
    public const string TrialExpiredHighlightsTitle = "TrialExpiredHighlightsTitle";
    public const string TrialExpiredSubtitle = "TrialExpiredSubtitle";
    public const string TrialExpiredTitle = "TrialExpiredTitle";
    public const string UpgradeToPro = "UpgradeToPro";
    public const string WelcomeTrial = "WelcomeTrial";
    public const string WelcomeTrialBody = "WelcomeTrialBody";
    public const string WelcomeTrialHighlight1 = "WelcomeTrialHighlight1";
    public const string WelcomeTrialHighlight2 = "WelcomeTrialHighlight2";
    public const string WelcomeTrialHighlight3 = "WelcomeTrialHighlight3";
    public const string WelcomeTrialHighlight4 = "WelcomeTrialHighlight4";
    public const string WelcomeTrialNote = "WelcomeTrialNote";
    /// <summary>
    /// This is the only lower-case snake member; as with most members, its value repeats the name.
    /// </summary>
    public const string error_title_system_error = "error_title_system_error";
}

/// <summary>Localized string groups read by the pages.</summary>
public static class LocalizedStrings
{
    /// <summary>Navigation parameters that make the settings page scroll to its update and about section.</summary>
    public static class Navigation
    {
        /// <summary>
        /// Because both this constant and NavigationDestination.About are const, this value follows
        /// NavigationDestination.About ("AboutPage") when the code is compiled.
        /// </summary>
        public const string TagAbout = NavigationDestination.About;
        /// <summary>
        /// The namespace is written out in full because, inside this nested class, the simple name
        /// Navigation resolves to the class itself. The value comes from NavigationKeys, since
        /// NavigationDestination has no update entry.
        /// </summary>
        public const string TagUpdate = SolviVan.UI.Services.Navigation.NavigationKeys.Updates;
    }
}
