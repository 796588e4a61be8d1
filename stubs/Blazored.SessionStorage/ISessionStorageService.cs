// Stand-in for the Blazored.SessionStorage package, which the registry does not serve.
namespace Blazored.SessionStorage;

/// <summary>
/// Typed access to the browser's window.sessionStorage; values are stored as JSON.
/// </summary>
public interface ISessionStorageService
{
    /// <summary>
    /// Returns default when the key is not set.
    /// </summary>
    ValueTask<T?> GetItemAsync<T>(string key, CancellationToken cancellationToken = default);

    ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default);

    ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default);
}
