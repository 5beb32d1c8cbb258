/*
 * The app builds a generic host on a background task as soon as the class is first touched, so
 * host construction overlaps with startup. The constructor claims a single-instance mutex, and any
 * later process exits in OnLaunched without doing its own setup. The first instance opens an IPC
 * listener, starts the core process and the host together, loads settings, and then either shuts
 * down or shows the main window. Core messages can forward app state, kill the process, or
 * navigate. A navigation that arrives before the window exists is parked in _pendingNav and
 * applied at the end of launch.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using Windows.Foundation;
using Windows.Foundation.Collections;
using SolviVan.Contracts.Ipc;
using SolviVan.CoreClient;
using SolviVan.CoreClient.Settings;
using SolviVan.UI.ViewModels;
using SolviVan.UI.ViewModels.Pages;
using CommunityToolkit.Mvvm.DependencyInjection;
using SolviVan.UI.Services.HostServices;
using SolviVan.UI.Services.Navigation;
using SolviVan.UI.Views.Windows;

namespace GalveVo
{
    public partial class App : Application
    {
        // ─── Phase: Host Initialization ──────────────────────
        private static readonly Task<IHost> HostInitTask = Task.Run(BuildHost);

        // ─── Host Construction ────────────────────────────────

        private static IHost BuildHost()
        {
            // The host is only built here; its hosted services run once OnLaunched calls
            // StartAsync.
            return Host
                .CreateDefaultBuilder()
                .ConfigureAppConfiguration(c =>
                {
                    // AppContext.BaseDirectory ends with a separator, so GetDirectoryName yields
                    // the base folder itself rather than its parent.
                    c.SetBasePath(Path.GetDirectoryName(AppContext.BaseDirectory) ?? string.Empty);
                })
                .ConfigureServices((context, services) =>
                {
                    services.AddHostedService<ApplicationHostService>();
                    services.AddCoreServices();
                    services.AddViewModels();
                    services.AddViews();
                })
                .Build();
        }


        // ─── Phase: Host Access ───────────────────────────────

        /// <summary>
        /// Returns the cached host, waiting for its construction if necessary.
        /// </summary>
        public static IHost HostInstance
        {
            // Both this getter and OnLaunched write _launchHost from the same task result, so
            // whichever runs first, the cached host is the same instance.
            get
            {
                IHost? host = _launchHost;
                if (host is null)
                {
                    // This blocks the calling thread, including the UI thread, until BuildHost
                    // finishes, and it rethrows a build exception directly rather than wrapped.
                    host = HostInitTask.GetAwaiter().GetResult();
                    _launchHost = host;
                }
                return host;
            }
        }

        /// <summary>
        /// Shortcut to the host services.
        /// </summary>
        public static IServiceProvider Services => HostInstance.Services;

        /// <summary>
        /// Gets the main window instance.
        /// </summary>
        public static MainWindow? MainWindow { get; private set; }

        public static T GetRequiredService<T>() where T : class
        {
            return HostInstance.Services.GetRequiredService<T>();
        }

        /// <summary>
        /// Any exception, including a host build failure surfaced through HostInstance, becomes
        /// null, so callers must handle a missing service.
        /// </summary>
        public static T? GetService<T>() where T : class
        {
            try
            {
                return HostInstance.Services.GetService<T>();
            }
            catch
            {
                return default;
            }
        }

        // ─── Phase: IPC State ─────────────────────────────────
        
        private static System.Threading.Mutex? _singleInstanceMutex;
        /// <summary>
        /// False in a process that could not take the mutex; it is also passed back when releasing
        /// the mutex.
        /// </summary>
        private static bool _isFirstInstance;
        /// <summary>
        /// Created only by the first instance; it is disposed on a lifecycle Show message, on a
        /// minimized exit, or when the window closes.
        /// </summary>
        private static MelvotroIpcListener? _ipcListener;
        private static IHost? _launchHost;
        /// <summary>
        /// Only the latest early Navigate payload is kept: two messages before the window exists
        /// leave just the second one.
        /// </summary>
        private static string? _pendingNav;

        public App()
        {
            _isFirstInstance = AppBootstrap.TryAcquireSingleInstanceMutex(out _singleInstanceMutex);
            if (!_isFirstInstance)
                return;

            // The empty handlers and SetObserved keep faults from fire-and-forget tasks, such as
            // the startup refresh, from escalating.
            UnhandledException += (s, e) => { };
            AppDomain.CurrentDomain.UnhandledException += (s, e) => { };
            TaskScheduler.UnobservedTaskException += (s, e) => e.SetObserved();

            InitializeComponent();
        }

        /// <summary>
        /// Raised by the listener's MessageReceived event, so work that touches the window is
        /// queued on its DispatcherQueue.
        /// </summary>
        private static void HandleIpcMessage(string kind, string payload)
        {
            if (kind == IpcMessageKinds.AppState)
            {
                // When the service cannot be resolved, the state message is dropped silently.
                var updaterService = GetService<IAppUpdaterService>();
                updaterService?.HandleServiceStateJson(payload);
                return;
            }

            if (kind == IpcMessageKinds.Lifecycle && payload == LifecyclePayloads.Show)
            {
                try
                {
                    _ipcListener?.Dispose();

                    var window = MainWindow;
                    // The close is only queued, and the Kill in finally can end the process before
                    // it runs.
                    window?.DispatcherQueue?.TryEnqueue(() => window.Close());
                }
                finally
                {
                    // Runs in finally, so the mutex is released and the process killed even if
                    // disposing the listener throws.
                    AppBootstrap.ReleaseSingleInstanceMutex(ref _singleInstanceMutex, _isFirstInstance);
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }

                return;
            }

            if (kind == IpcMessageKinds.Navigate)
            {
                var window = MainWindow;
                if (window is not null)
                {
                    window.DispatcherQueue?.TryEnqueue(() =>
                    {
                        window.BringToFront();
                        // The Updates key still brings the window forward but never navigates; the
                        // second BringToFront reasserts focus after the page change.
                        if (!string.IsNullOrEmpty(payload) && !string.Equals(payload, NavigationKeys.Updates, StringComparison.OrdinalIgnoreCase))
                            window.ViewModel.NavigateCommand.Execute(payload);
                        window.BringToFront();
                    });
                }
                else
                {
                    _pendingNav = payload;
                }
            }
        }

        // ─── Launch ───────────────────────────────────────────

        protected override async void OnLaunched(LaunchActivatedEventArgs args)
        {
            // A later instance skipped InitializeComponent in App(); it ends here before it builds a
            // listener, host or window of its own.
            if (!_isFirstInstance)
            {
                Exit();
                return;
            }

            // Index 0 holds the executable path, which is why the navigate scan below starts at 1.
            string[] cmdArgs = Environment.GetCommandLineArgs();

            // Detect if app was launched with --minimized flag (from Windows Startup)
            bool launchedMinimized = cmdArgs.Any(a => string.Equals(a, "--minimized", StringComparison.OrdinalIgnoreCase));

            var externalSplashEvent = AppBootstrap.TryOpenExternalSplashEvent(out bool externalSplashWasOpen);

            // The listener starts before the host is awaited, so messages can arrive early. An
            // AppState message then blocks in HostInstance until the build completes.
            _ipcListener = new MelvotroIpcListener(IpcTopology.CoreToMainPipeName);
            _ipcListener.MessageReceived += HandleIpcMessage;
            _ipcListener.Start();

            // Fire the Core EXE probe in parallel with host initialization so splash stays up
            var coreStartTask = CoreProcessManager.EnsureCoreRunningAsync();

            // Creates (singleton) & builds host asynchronously to keep splash screen responsive
            _launchHost = await HostInitTask.ConfigureAwait(true);
            var launchHost = _launchHost;

            // Both tasks must finish. If either faults, the await throws out of this async void
            // method.
            await Task.WhenAll(coreStartTask, launchHost.StartAsync()).ConfigureAwait(true);
            
            var settings = launchHost.Services.GetRequiredService<ISettingsService>();

            // Load the settings before constructing any window so the UI reflects
            // the actual state from the moment of first render.
            if (settings is SettingsClient settingsClient)
            {
                // Only the SettingsClient implementation gets an explicit load; any other
                // ISettingsService is used as resolved.
                await settingsClient.InitializeAsync().ConfigureAwait(true);
            }

            // Now apply the start-with-Windows preference we just loaded.
            bool startWithWindows = settings.GetValue<bool>(SolviVan.Contracts.Settings.SettingsKeys.StartWithWindowsEnabled, settings.GetValue<bool>(SolviVan.Contracts.Settings.SettingsKeys.StartWithWindowsRegistered, false));
            // This is not awaited. Example: with StartWithWindowsEnabled unset, the value falls
            // back to StartWithWindowsRegistered, and if that is unset too, to false.
            Task.Run(() => StartupManager.RefreshStartWithWin(startWithWindows));

            // A minimized startup launch only keeps running when the persisted preference allows it.
            bool viewAtBoot = settings.GetValue<bool>(SolviVan.Contracts.Settings.SettingsKeys.StartWithWindowsViewAtBoot, true);
            // ViewAtBoot defaults to true. The app quits only when it was started with
            // --minimized and the user has turned that option off.
            if (launchedMinimized && !viewAtBoot)
            {
                // Everything the first instance acquired is released before the hard kill, because
                // Kill skips normal shutdown.
                AppBootstrap.DismissExternalSplash(ref externalSplashEvent, externalSplashWasOpen);
                _ipcListener?.Dispose();
                AppBootstrap.ReleaseSingleInstanceMutex(ref _singleInstanceMutex, _isFirstInstance);

                // Exit the app completely.
                try
                {
                    // The host gets two seconds to stop; a failure or timeout is ignored and the
                    // host is still disposed.
                    await launchHost.StopAsync(TimeSpan.FromSeconds(2));
                }
                catch { /* best effort */ }
                finally
                {
                    launchHost.Dispose();
                }

                System.Diagnostics.Process.GetCurrentProcess().Kill();
                return;
            }

            // MainWindow is assigned only here, which is the point from which HandleIpcMessage
            // stops parking navigations.
            var window = launchHost.Services.GetRequiredService<MainWindow>();
            MainWindow = window;
            window.Closed += async (s, e) =>
            {
                _ipcListener?.Dispose();
                AppBootstrap.ReleaseSingleInstanceMutex(ref _singleInstanceMutex, _isFirstInstance);

                try
                {
                    // _launchHost was set before this handler was attached, so it is non-null
                    // here; shutdown allows five seconds.
                    await _launchHost!.StopAsync(TimeSpan.FromSeconds(5));
                }
                catch { /* best effort */ }
                finally
                {
                    _launchHost!.Dispose();
                }
            };

            window.Activate();
            window.BringToFront();
            // The splash is dismissed only after the window is activated, so there is no gap with
            // nothing visible.
            AppBootstrap.DismissExternalSplash(ref externalSplashEvent, externalSplashWasOpen, window);

            // Only the first argument equal to the Navigate kind that has a following value
            // counts; for [exe, Navigate, X], the app navigates to X.
            for (int i = 1; i < cmdArgs.Length; i++)
            {
                if (cmdArgs[i] == IpcMessageKinds.Navigate && i + 1 < cmdArgs.Length)
                {
                    window.ViewModel.NavigateCommand.Execute(cmdArgs[i + 1]);
                    break;
                }
            }

            // If Core sent a navigate request before the window was ready, honour it now
            if (!string.IsNullOrEmpty(_pendingNav) && !string.Equals(_pendingNav, NavigationKeys.Updates, StringComparison.OrdinalIgnoreCase))
            {
                // This runs after the command-line navigation, so a pending Core request wins, and
                // it is cleared so it applies once.
                window.ViewModel.NavigateCommand.Execute(_pendingNav);
                _pendingNav = null;
            }
        }
    }
}
