/*
 * Page whose view model comes from the app's service container or from a caller.
 */
using Microsoft.UI.Xaml.Controls;
using SolviVan.UI.ViewModels.Pages;

namespace SolviVan.UI.Views.Pages;

public sealed partial class AboutPage : Page, INavigableView<AboutViewModel>
{
    public AboutViewModel ViewModel { get; }

    public AboutPage() : this(GalveVo.App.GetRequiredService<AboutViewModel>())
    {
    }

    public AboutPage(AboutViewModel viewModel)
    {
        ViewModel = viewModel;
        // Set before InitializeComponent so XAML bindings reach the view model through ViewModel.
        DataContext = this;
        InitializeComponent();
    }
}
