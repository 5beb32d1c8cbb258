/*
 * A WinUI page that takes its StartupServicesViewModel by injection or from the app's service
 * lookup, keeps it read-only, and binds to itself.
 */
using Microsoft.UI.Xaml.Controls;
using SolviVan.UI.ViewModels.Pages;

namespace SolviVan.UI.Views.Pages
{
    public sealed partial class StartupServicesPage : global::Microsoft.UI.Xaml.Controls.Page,
        INavigableView<SolviVan.UI.ViewModels.Pages.StartupServicesViewModel>
    {
        public SolviVan.UI.ViewModels.Pages.StartupServicesViewModel ViewModel
        {
            get;
        }

        /// <summary>
        /// Used when XAML or navigation constructs the page without arguments.
        /// </summary>
        public StartupServicesPage() : this(GalveVo.App.GetRequiredService<SolviVan.UI.ViewModels.Pages.StartupServicesViewModel>())
        {
        }

        public StartupServicesPage(SolviVan.UI.ViewModels.Pages.StartupServicesViewModel viewModel)
        {
            ViewModel = viewModel;
            // Binding the page itself lets markup reach ViewModel; setting it before
            // InitializeComponent means bindings resolve as the XAML loads.
            DataContext = this;
            this.InitializeComponent();
        }
    }
}
