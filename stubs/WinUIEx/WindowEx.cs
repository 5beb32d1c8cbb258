// Stand-in for the WinUIEx library (not served by NuGet here): only the members SolviVan's
// MainWindow uses, implemented over WinUI's own Window and AppWindow.
using Microsoft.UI.Xaml;

namespace WinUIEx;

public class WindowEx : Window
{
}
