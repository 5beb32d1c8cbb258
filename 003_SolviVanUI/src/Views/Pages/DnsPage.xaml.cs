#pragma warning disable 1591

namespace SolviVan.UI.Views.Pages {
    
    
    public sealed partial class DnsPage : global::Microsoft.UI.Xaml.Controls.Page, INavigableView<global::SolviVan.UI.ViewModels.Pages.DnsViewModel>, global::SolviVan.UI.Services.INavigationAware {
        
        private readonly global::SolviVan.UI.ViewModels.Pages.DnsViewModel _viewModel;

        /// <summary>
        /// Gets the current <see cref="ViewModel"/> instance.
        /// </summary>
        public global::SolviVan.UI.ViewModels.Pages.DnsViewModel ViewModel
        {
            get
            {
                return this._viewModel;
            }
        }

        
        public DnsPage() : 
                this(global::GalveVo.App.GetRequiredService<global::SolviVan.UI.ViewModels.Pages.DnsViewModel>())
        {
        }

        
        public DnsPage(global::SolviVan.UI.ViewModels.Pages.DnsViewModel viewModel)
        {
            this._viewModel = viewModel;
            this.DataContext = this;

            this.InitializeComponent();
        }

        
        public void OnNavigatedTo(object parameter)
        {
            this.ViewModel.OnNavigatedTo(parameter);
        }

        
        public void OnNavigatedFrom()
        {
            this.ViewModel.OnNavigatedFrom();
        }
        
        protected override void OnNavigatedTo(global::Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            this.ViewModel.OnNavigatedTo(e.Parameter);
        }
    }
}

#pragma warning restore 1591
