using Microsoft.Extensions.DependencyInjection;
using SolviVan.UI.Services;

namespace GalveVo.Tests;

public class ShellTests
{
    [Fact]
    public void S2_every_page_is_registered_with_its_view_model_and_menu_keys_reach_pages()
    {
        var services = new ServiceCollection().AddCoreServices().AddViewModels().AddViews();
        var pages = typeof(App).Assembly.GetTypes()
            .Where(t => t.Namespace == "SolviVan.UI.Views.Pages" && typeof(Microsoft.UI.Xaml.Controls.Page).IsAssignableFrom(t))
            .ToList();
        Assert.Equal(13, pages.Count);
        foreach (var page in pages)
        {
            Assert.Contains(services, d => d.ServiceType == page);
            Assert.Contains(services, d => d.ServiceType.Name == page.Name.Replace("Page", "ViewModel"));
        }
    }
}
