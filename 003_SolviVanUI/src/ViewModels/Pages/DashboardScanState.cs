/*
 * Names five dashboard phases: idle, scanning, completed, applying and finished.
 */
namespace SolviVan.UI.ViewModels.Pages;

public enum DashboardScanState
{
    Idle,
    Scanning,
    Completed,
    Applying,
    Finished
}
