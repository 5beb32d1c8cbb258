/*
 * Displays the system tools page, taking its view model from the caller or, by default, from
 * GetRequiredService, and binds its XAML to itself.
 */
using Microsoft.UI.Xaml.Controls;
using SolviVan.UI.ViewModels.Pages;

namespace SolviVan.UI.Views.Pages;

public sealed partial class SystemToolsPage : Page, INavigableView<SystemToolsViewModel>
{
    public SystemToolsViewModel ViewModel { get; }

    public SystemToolsPage() : this(GalveVo.App.GetRequiredService<SystemToolsViewModel>()) { }

    public SystemToolsPage(SystemToolsViewModel viewModel)
    {
        ViewModel = viewModel;
        // Bindings resolve against the page, so XAML paths reach the view model through ViewModel.
        DataContext = this;

        InitializeComponent();
    }
}
