#if !NO_LEAD_TEMP_VMS
namespace SolviVan.UI.ViewModels.Pages
{
    public partial class DnsViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, SolviVan.UI.Services.INavigationAware { public void OnNavigatedTo(object? p) { } public void OnNavigatedFrom() { } public bool IsBusy { get; set; } public CommunityToolkit.Mvvm.Input.IAsyncRelayCommand RefreshStatusCommand => null!; }
    public partial class SystemInfoViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject { }
}
#endif
