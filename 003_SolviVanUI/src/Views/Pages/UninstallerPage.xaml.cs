/*
 * A WinUI page that gets its view model from the app's service container or from a caller, and
 * binds its markup to itself.
 */
using Microsoft.UI.Xaml.Controls;
using GalveVo;
using SolviVan.UI.ViewModels.Pages;
using SolviVan.UI.Native.Models;

namespace SolviVan.UI.Views.Pages;

public sealed partial class UninstallerPage : Page, INavigableView<UninstallerViewModel>
{
    public UninstallerViewModel ViewModel { get; }

    public UninstallerPage() : this(App.GetRequiredService<UninstallerViewModel>()) { }

    public UninstallerPage(UninstallerViewModel viewModel)
    {
        ViewModel = viewModel;
        // Bindings resolve against the page itself, so markup reaches view model data through the
        // ViewModel path.
        DataContext = this;
        InitializeComponent();
    }
}
