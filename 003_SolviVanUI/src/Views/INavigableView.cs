/*
 * Exposes a view's typed view model; the out modifier makes the interface covariant.
 */
namespace SolviVan.UI.Views;

public interface INavigableView<out TViewModel> where TViewModel : class
{
    TViewModel ViewModel { get; }
}
