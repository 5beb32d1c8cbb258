/*
 * Lists the main-app event codes, each given an explicit number.
 */
namespace SolviVan.Contracts.Application;

public enum MainAppEvent
{
    ThemeChanged = 0,
    LanguageChanged = 1,
    RadiusChanged = 2,
    MaterialChanged = 3,
    AppExit = 4,
}
