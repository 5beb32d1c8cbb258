// Stand-in for the WinUIEx library (not served by NuGet here): its WindowEx base class over WinUI's
// own Window, with no members of its own, since MainWindow uses none beyond Window's.
using Microsoft.UI.Xaml;

namespace WinUIEx;

public class WindowEx : Window
{
}
