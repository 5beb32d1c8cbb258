/*
 * WinUI page that shows a CleanerViewModel, taken from the app's services or passed in, and binds
 * its XAML to itself.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using SolviVan.UI.ViewModels.Pages;
using GalveVo;

namespace SolviVan.UI.Views.Pages;

public sealed partial class CleanerPage : Page, INavigableView<CleanerViewModel>
{
    public CleanerViewModel ViewModel { get; }

    public CleanerPage()
        : this(App.GetRequiredService<CleanerViewModel>())
    {
    }

    public CleanerPage(CleanerViewModel viewModel)
    {
        ViewModel = viewModel;
        // This is set before InitializeComponent, so XAML bindings resolve through the page's
        // ViewModel property from the start.
        DataContext = this;
        InitializeComponent();
    }
}
