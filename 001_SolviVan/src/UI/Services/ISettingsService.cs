/*
 * Contract for reading and writing app settings by key; writes report success as a bool, and batch
 * writes take a key-to-value dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SolviVan.UI.Services;

public interface ISettingsService
{
    T? GetValue<T>(string key, T? defaultValue = default);
    bool SetValue<T>(string key, T value);
    bool SetValues(IReadOnlyDictionary<string, object?> values);
    Task<bool> SetValuesAsync(IReadOnlyDictionary<string, object?> values, CancellationToken ct = default);
    Task ResetAsync(CancellationToken ct = default);
}
