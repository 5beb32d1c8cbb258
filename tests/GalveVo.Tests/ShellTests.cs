/*
 * Checks that every page in the Pages namespace is reachable: each has a navigation destination,
 * is registered in the container, and has a view model registered under its matching name. It also
 * reads the main window's menu tags from the XAML, adds the keys that pages navigate to in code,
 * and resolves each one through LegacyRoutes and then Routes to one of those page types.
 */
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using SolviVan.UI.Services;

namespace GalveVo.Tests;

public class ShellTests
{
    [Fact]
    public void S2_menu_tags_and_page_calls_route_to_registered_pages_with_their_view_models()
    {
        // Builds the same service registrations the app uses, so the DI checks below match the
        // real container.
        var services = new ServiceCollection().AddCoreServices().AddViewModels().AddViews();
        var navigation = new NavigationService(services.BuildServiceProvider());
        var pages = typeof(App).Assembly.GetTypes()
            .Where(t => t.Namespace == "SolviVan.UI.Views.Pages" && typeof(Microsoft.UI.Xaml.Controls.Page).IsAssignableFrom(t))
            .ToList();
        // The expected page count must change whenever a page is added or removed.
        Assert.Equal(13, pages.Count);
        foreach (var page in pages)
        {
            Assert.NotNull(navigation.GetDestinationForPageType(page));
            Assert.Contains(services, d => d.ServiceType == page);
            // The naming rule is that DnsPage needs a registered DnsViewModel. Replace changes
            // every "Page" in the name, not just the suffix.
            Assert.Contains(services, d => d.ServiceType.Name == page.Name.Replace("Page", "ViewModel"));
        }

        // Navigate needs a Frame, which can't exist here, so its two tables are read directly.
        T Field<T>(string name) => (T)typeof(NavigationService).GetField(name, BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        // Routes maps a destination key to its page type; LegacyRoutes redirects older keys to a
        // destination and tab.
        var routes = Field<IReadOnlyDictionary<string, Type>>("Routes");
        var legacy = Field<IReadOnlyDictionary<string, (string Destination, string TabId)>>("LegacyRoutes");
        // Walks up from the test output folder until the UI project folder appears; if it never
        // does, Parent becomes null and the loop throws.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "003_SolviVanUI"))) dir = dir.Parent!;
        // Loads the XAML as plain XML and collects the Tag of each NavigationViewItem.
        var tags = XDocument.Load(Path.Combine(dir.FullName, "003_SolviVanUI/src/Views/Windows/MainWindow.xaml"))
            .Descendants().Where(e => e.Name.LocalName == "NavigationViewItem").Select(e => (string)e.Attribute("Tag")!).ToList();
        Assert.Equal(10, tags.Count);

        // Page calls: SystemTools → DNS, Settings → About, the window's quick actions.
        string[] calls = [NavigationDestination.Dns, "AboutPage", "SoftwareScanner", "ApplicationStartupOptimization", NavigationDestination.Settings];
        foreach (var key in tags.Concat(calls))
        {
            // A legacy key is swapped for its destination, and its TabId is ignored; any other key
            // is used as it is.
            var destination = legacy.TryGetValue(key, out var redirect) ? redirect.Destination : key;
            // The key is passed as the message, so a failure names the tag or call that has no
            // route.
            Assert.True(routes.TryGetValue(destination, out var page), key);
            Assert.Contains(page, pages);
        }
    }
}
