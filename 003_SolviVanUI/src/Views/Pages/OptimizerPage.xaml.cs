using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using SolviVan.UI.Services;
using SolviVan.UI.ViewModels.Pages;

#pragma warning disable CS0419, CS1573, CS1584, CS1587, CS1591, CS1712
#nullable disable
namespace SolviVan.UI.Views.Pages
{
	/// <summary>
	/// Interaction logic for OptimizerPage.xaml
	/// </summary>
	public sealed partial class OptimizerPage : Page, INavigableView<OptimizerViewModel>, INavigationAware
	{
		/// <summary>
		/// Readonly and set once in the constructor, so x:Bind OneTime bindings to ViewModel
		/// commands stay valid for the page's lifetime.
		/// </summary>
		private readonly OptimizerViewModel viewModel;

		/// <summary>
		///         <para>Gets the OptimizerViewModel associated with this view, used by the XAML compiler for x:Bind/ElementName resolution.</para>
		/// </summary>
		/// <returns>
		/// <para>The OptimizerViewModel for this page.</para>
		/// </returns>
		public OptimizerViewModel ViewModel => viewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SolviVan.UI.Views.Pages.OptimizerPage" /> class with the default view model.
		/// </summary>
		public OptimizerPage() : this(GalveVo.App.GetRequiredService<SolviVan.UI.ViewModels.Pages.OptimizerViewModel>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SolviVan.UI.Views.Pages.OptimizerPage" /> class with the specified view model.
		/// </summary>
		/// <param name="viewModel">
		/// <para>The view model to use for this page.</para>
		/// </param>
		public OptimizerPage(OptimizerViewModel viewModel)
		{
			this.viewModel = viewModel;
			// DataContext is the page itself, not the view model, so XAML bindings resolve through
			// the ViewModel property; this must be set before InitializeComponent builds the
			// bindings.
			base.DataContext = this;
			InitializeComponent();
		}

		/// <summary>
		///         <para>Invoked immediately after the Page is navigated to.</para>
		/// </summary>
		/// <param name="parameter">
		///         <para>The parameter value passed to the target page.</para>
		/// </param>
		public void OnNavigatedTo(object parameter)
		{
			ViewModel.OnNavigatedTo(parameter);
		}

		/// <summary>
		///         <para>Invoked immediately before the Page is navigated away from.</para>
		/// </summary>
		public void OnNavigatedFrom()
		{
			ViewModel.OnNavigatedFrom();
		}

		/// <summary>
		/// Invoked when page has been navigated to.
		/// </summary>
		/// <param name="e">
		/// <para>The navigation event arguments.</para>
		/// </param>
		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			// The view model's OnNavigatedTo can run twice for one visit, here and through the
			// INavigationAware method, if both are invoked; its handler must tolerate repeated
			// calls.
			ViewModel.OnNavigatedTo(e.Parameter);
		}
	}
}
