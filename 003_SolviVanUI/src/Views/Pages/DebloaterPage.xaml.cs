/*
 * Shows the debloater view model in a WinUI page. The parameterless constructor resolves the model
 * through GalveVo.App and forwards it. The page is its own binding source, so markup reaches the
 * model via ViewModel.
 */
#pragma warning disable 1591

namespace SolviVan.UI.Views.Pages
{
    /// <summary>
    /// DebloaterPage.
    /// </summary>
    public sealed partial class DebloaterPage : global::Microsoft.UI.Xaml.Controls.Page, global::SolviVan.UI.Views.INavigableView<global::SolviVan.UI.ViewModels.Pages.DebloaterViewModel>
    {
        private readonly global::SolviVan.UI.ViewModels.Pages.DebloaterViewModel _viewModel;
        
        public global::SolviVan.UI.ViewModels.Pages.DebloaterViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
        }

        /// <summary>
        /// DebloaterPage
        /// </summary>
        public DebloaterPage() : this(global::GalveVo.App.GetRequiredService<SolviVan.UI.ViewModels.Pages.DebloaterViewModel>())
        {}

        /// <summary>
        /// DebloaterPage
        /// </summary>
        public DebloaterPage(SolviVan.UI.ViewModels.Pages.DebloaterViewModel viewModel)
        {
            _viewModel = viewModel;
            // Bindings resolve against the page itself, so XAML paths go through ViewModel.
            this.DataContext = this;
            // Runs after the field and DataContext are set, so bindings built while the markup
            // loads already see the assigned view model.
            this.InitializeComponent();
        }
    }
}

#pragma warning restore 1591
