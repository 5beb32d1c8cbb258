/*
 * Reads the page preload level from settings at startup, falling back to Standard, and exposes it
 * through a property that saves each change, raises LevelChanged and, for UltraPreload, starts a
 * background preload. ShouldAutoLoadOnPageEnter turns the current level into a per-page yes/no for
 * loading on entry. PreloadAllAsync resolves page view models from the service provider and starts
 * their load commands, with a flag that keeps runs from overlapping.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using SolviVan.UI.Models;
using SolviVan.UI.ViewModels.Pages;

namespace SolviVan.UI.Services;

/// <summary>
/// 基于设置持久化的预加载策略服务实现。
/// </summary>
public sealed class PageLoadingPolicyService : IPageLoadingPolicyService
{
    private const string SettingsKey = "PagePreloadLevel";
    private readonly ISettingsService _settings;
    private readonly IServiceProvider _services;
    private PagePreloadLevel _currentLevel;
    private bool _preloadRunning;

    public event EventHandler<PagePreloadLevel>? LevelChanged;

    public PageLoadingPolicyService(ISettingsService settings, IServiceProvider serviceProvider)
    {
        _settings = settings;
        _services = serviceProvider;
        // The level is stored as an int, so a value outside the enum, say 99, is replaced with
        // Standard.
        var saved = _settings.GetValue<int>(SettingsKey, (int)PagePreloadLevel.Standard);
        _currentLevel = Enum.IsDefined(typeof(PagePreloadLevel), saved)
            ? (PagePreloadLevel)saved
            : PagePreloadLevel.Standard;
    }

    public PagePreloadLevel CurrentLevel
    {
        get => _currentLevel;
        set
        {
            // Setting the same level again returns here, so it writes nothing, raises no event and
            // starts no second preload.
            if (_currentLevel == value) return;
            _currentLevel = value;
            _settings.SetValue(SettingsKey, (int)value);
            LevelChanged?.Invoke(this, value);
            // The preload is not awaited, so the setter returns at once.
            if (value == PagePreloadLevel.UltraPreload) _ = PreloadAllAsync();
        }
    }

    /// <summary>
    /// Under Standard every page except "dashboard" loads on entry, matched ignoring case, so
    /// "Dashboard" is also skipped; unlisted levels load.
    /// </summary>
    public bool ShouldAutoLoadOnPageEnter(string pageKey) => _currentLevel switch
    {
        PagePreloadLevel.Manual => false,
        PagePreloadLevel.Standard => !string.Equals(pageKey, "dashboard", StringComparison.OrdinalIgnoreCase),
        PagePreloadLevel.Comprehensive => true,
        PagePreloadLevel.UltraPreload => true,
        _ => true
    };

    public async Task PreloadAllAsync()
    {
        // A call made while a run is in progress returns immediately.
        if (_preloadRunning) return;
        _preloadRunning = true;
        try
        {
            try
            {
                await Task.Delay(400);
                // A view model is triggered only if it resolves, holds no items and is not already
                // loading. Commands are not awaited, so the flag clears before their loads finish.
                // Each block has its own try, so one failure does not stop the rest.
                try { var vm = _services.GetService<OptimizerViewModel>(); if (vm is { AllTweaks.Count: 0, IsLoading: false }) _ = vm.LoadTweaksCommand.ExecuteAsync(null); } catch (Exception) { }
                try { var vm = _services.GetService<DebloaterViewModel>(); if (vm is { Apps.Count: 0, IsLoading: false }) _ = vm.LoadAppsCommand.ExecuteAsync(null); } catch (Exception) { }
                try { var vm = _services.GetService<StartupServicesViewModel>(); if (vm is { Services.Count: 0, IsLoading: false }) _ = vm.LoadServicesCommand.ExecuteAsync(null); } catch (Exception) { }
                try { var vm = _services.GetService<UninstallerViewModel>(); if (vm is { Apps.Count: 0, IsLoading: false }) _ = vm.LoadAppsCommand.ExecuteAsync(null); } catch (Exception) { }
                // DNS status refreshes whenever it is not busy, even if status is already shown.
                try { var vm = _services.GetService<DnsViewModel>(); if (vm is { IsBusy: false }) _ = vm.RefreshStatusCommand.ExecuteAsync(null); } catch (Exception) { }
                try { var vm = _services.GetService<CleanerViewModel>(); if (vm is { Categories.Count: 0, IsScanning: false }) _ = vm.ScanCommand.ExecuteAsync(null); } catch (Exception) { }
            }
            catch (Exception) { }
        }
        finally
        {
            _preloadRunning = false;
        }
    }
}
