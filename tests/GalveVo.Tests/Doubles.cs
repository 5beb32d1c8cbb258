using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using SolviVan.UI.Models;
using SolviVan.UI.Services;

namespace GalveVo.Tests;

/// <summary>
/// An in-test double of a host-bound interface: members answer from <see cref="On"/> by name
/// (a plain value is wrapped into the Task the member returns), otherwise with an empty default;
/// every call is recorded.
/// </summary>
public class Fake<T> : DispatchProxy where T : class
{
    public Dictionary<string, Func<object?[], object?>> On { get; } = new();
    public List<(string Name, object?[] Args)> Calls { get; } = new();
    public T Object => (T)(object)this;

    public static Fake<T> Create() => (Fake<T>)(object)Create<T, Fake<T>>();

    public IEnumerable<object?[]> CallsTo(string name) => Calls.Where(c => c.Name == name).Select(c => c.Args);

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        args ??= [];
        lock (Calls) Calls.Add((method!.Name, args));
        var type = method.ReturnType;
        if (On.TryGetValue(method.Name, out var answer))
        {
            var value = answer(args);
            if (value is Task || !typeof(Task).IsAssignableFrom(type)) return value;
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, [value]);
        }
        if (type == typeof(void)) return null;
        if (type == typeof(Task)) return Task.CompletedTask;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var inner = type.GetGenericArguments()[0];
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(inner).Invoke(null, [inner.IsValueType ? Activator.CreateInstance(inner) : null]);
        }
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}

/// <summary>Runs UI-thread work inline; timers tick only when a test calls <see cref="ManualTimer.Fire"/>.</summary>
public sealed class InlineDispatcher : IDispatcherService
{
    public List<ManualTimer> Timers { get; } = new();
    public bool HasThreadAccess => true;
    public void ExecuteOnUIThread(Action action) => action();
    public Task ExecuteOnUIThreadAsync(Action action) { action(); return Task.CompletedTask; }
    public Task<TResult> ExecuteOnUIThreadAsync<TResult>(Func<TResult> function) => Task.FromResult(function());
    public Task ExecuteOnUIThreadAsync(Func<Task> asyncAction) => asyncAction();
    public Task<TResult> ExecuteOnUIThreadAsync<TResult>(Func<Task<TResult>> asyncFunction) => asyncFunction();
    public IDispatcherTimer CreateTimer() { var timer = new ManualTimer(); Timers.Add(timer); return timer; }
}

public sealed class ManualTimer : IDispatcherTimer
{
    public TimeSpan Interval { get; set; }
    public bool IsEnabled { get; private set; }
    public event EventHandler? Tick;
    public void Start() => IsEnabled = true;
    public void Stop() => IsEnabled = false;
    public void Fire() => Tick?.Invoke(this, EventArgs.Empty);
}

/// <summary>Strings are their keys (as LocalizationService falls back); Format appends the arguments.</summary>
public sealed class KeyLocalization : ILocalizationService
{
    public event EventHandler? LanguageChanged;
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    public IReadOnlyList<LanguageOption> SupportedLanguages { get; } = [new("en-US", "English")];
    public string CurrentLanguageCode { get; private set; } = "en-US";
    public string this[string key] => key;
    public string GetString(string key, string? fallback = null) => key;
    public string Format(string key, params object[] arguments) => key + "|" + string.Join("|", arguments);
    public bool SetLanguage(string languageCode)
    {
        CurrentLanguageCode = languageCode;
        LanguageChanged?.Invoke(this, EventArgs.Empty);
        PropertyChanged?.Invoke(this, new(nameof(CurrentLanguageCode)));
        return true;
    }
}

/// <summary>An in-memory settings store.</summary>
public sealed class MemorySettings : ISettingsService
{
    public Dictionary<string, object?> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
    public TValue? GetValue<TValue>(string key, TValue? defaultValue = default) => Values.TryGetValue(key, out var v) && v is TValue t ? t : defaultValue;
    public bool SetValue<TValue>(string key, TValue value) { Values[key] = value; return true; }
    public bool SetValues(IReadOnlyDictionary<string, object?> values) { foreach (var kv in values) Values[kv.Key] = kv.Value; return true; }
    public Task<bool> SetValuesAsync(IReadOnlyDictionary<string, object?> values, CancellationToken ct = default) => Task.FromResult(SetValues(values));
    public Task ResetAsync(CancellationToken ct = default) { Values.Clear(); return Task.CompletedTask; }
}

public static class TestEnvironment
{
    /// <summary>Local app data (licence store, caches) goes to a temporary folder for the whole run.</summary>
    [ModuleInitializer]
    internal static void IsolateLocalData() =>
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("galvevo-data-").FullName);

    /// <summary>
    /// WinRT can't start here: code under test that reaches a Windows API (a toast, a package
    /// query) fails inside its own try/catch, but the WinRT runtime's module object, whose
    /// constructor failed, would then crash the test host from its finalizer. Give the runtime a
    /// module object that is never finalized.
    /// </summary>
    [ModuleInitializer]
    internal static void KeepWinRTModuleFromFinalizing()
    {
        var moduleType = typeof(WinRT.IObjectReference).Assembly.GetType("WinRT.WinRTModule")!;
        var module = RuntimeHelpers.GetUninitializedObject(moduleType);
        GC.SuppressFinalize(module);
        moduleType.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, module);
    }

    /// <summary>Waits (bounded) until a condition set by background work holds.</summary>
    public static async Task Until(Func<bool> condition, int timeoutMs = 5000)
    {
        var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!condition() && DateTime.UtcNow < deadline) await Task.Delay(20);
        Assert.True(condition(), "condition not met in time");
    }
}

/// <summary>
/// The app's own service collection (AddCoreServices/AddViewModels/AddViews) with the host-bound
/// services replaced by in-test doubles: Core process, window dialogs, dispatcher, Windows
/// resource strings, settings store, clipboard and file picker.
/// </summary>
public sealed class TestHost
{
    public Fake<ICoreService> Core { get; } = Fake<ICoreService>.Create();
    public Fake<IDialogService> Dialogs { get; } = Fake<IDialogService>.Create();
    public Fake<IClipboardService> Clipboard { get; } = Fake<IClipboardService>.Create();
    public Fake<IFilePickerService> FilePicker { get; } = Fake<IFilePickerService>.Create();
    public InlineDispatcher Dispatcher { get; } = new();
    public KeyLocalization Localization { get; } = new();
    public MemorySettings Settings { get; } = new();
    private IServiceProvider? _provider;

    public IServiceProvider Services => _provider ??= Build();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    private IServiceProvider Build()
    {
        var services = new ServiceCollection().AddCoreServices().AddViewModels().AddViews();
        services.AddSingleton(Core.Object);
        services.AddSingleton(Dialogs.Object);
        services.AddSingleton(Clipboard.Object);
        services.AddSingleton(FilePicker.Object);
        services.AddSingleton<IDispatcherService>(Dispatcher);
        services.AddSingleton<ILocalizationService>(Localization);
        services.AddSingleton<ISettingsService>(Settings);
        return services.BuildServiceProvider();
    }
}
