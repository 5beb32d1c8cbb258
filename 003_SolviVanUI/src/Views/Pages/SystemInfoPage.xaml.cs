/*
 * WinUI page that takes its view model from the app's service container or a caller, and binds its
 * markup through the page itself.
 */
using Microsoft.UI.Xaml.Controls;
using SolviVan.UI.ViewModels.Pages;
using GalveVo;

namespace SolviVan.UI.Views.Pages;

public sealed partial class SystemInfoPage : Page, INavigableView<SystemInfoViewModel>
{
    public SystemInfoViewModel ViewModel { get; }

    public SystemInfoPage() : this(App.GetRequiredService<SystemInfoViewModel>()) { }

    public SystemInfoPage(SystemInfoViewModel viewModel)
    {
        ViewModel = viewModel;
        // Bindings must path through ViewModel, since the data context is the page, not the view
        // model.
        DataContext = this;

        InitializeComponent();
    }
}
